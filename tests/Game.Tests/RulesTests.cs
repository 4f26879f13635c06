/*
 * Checks the rules beneath the jobs on freshly built components: GameConfigs' rule and option
 * masks, LevelManager's dictionary and level parsing, and Packer's float packing. Configs resets
 * the player and builds a GameConfigs with the given masks. Levels builds a LevelManager on top of
 * it, with a three-word dictionary and the given level data.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: rule masks, dictionary and level parsing, Packer (JOBS 25).</summary>
public class RulesTests
{
    static GameConfigs Configs(int rule, int option)
    {
        Player.Reset();
        GameConfigs configs = null;
        Player.Build(() => configs = new GameObject("GameConfigs").AddComponent<GameConfigs>());
        configs.levelData.rules.rule = rule;
        configs.levelData.options.option = option;
        return configs;
    }

    [Fact]
    public void HasRuleAndHasOptionNeedEveryBitOfTheMask()
    {
        // 48 holds the bits of Gravity and SelectExplode but not AllGreenWin, so any mask that
        // includes AllGreenWin fails.
        var configs = Configs(48, 1);
        Assert.True(configs.HasRule(LevelRules.Gravity));
        Assert.True(configs.HasRule(LevelRules.Gravity | LevelRules.SelectExplode));
        Assert.False(configs.HasRule(LevelRules.AllGreenWin));
        Assert.False(configs.HasRule(LevelRules.Gravity | LevelRules.AllGreenWin));
        Assert.True(configs.HasOption(LevelOptions.UseRainbowColors));
        Assert.False(Configs(14, 0).HasOption(LevelOptions.UseRainbowColors));
    }

    static LevelManager Levels(bool designer, string data)
    {
        var configs = Configs(1, 0);
        configs.isDesingerMode = designer;
        configs.levelData.data = data;
        LevelManager levels = null;
        Player.Build(() =>
        {
            levels = new GameObject("LevelManager").AddComponent<LevelManager>();
            // The dictionary mixes CRLF and LF line ends and ends with a newline.
            levels.txtAssetDict = new TextAsset("CAT\r\nDOG\r\nBIRD\n");
        });
        return levels;
    }

    [Fact]
    public void DictionaryIsGroupedByWordLength()
    {
        var levels = Levels(true, "AB");
        Assert.Equal(new List<string> { "CAT", "DOG" }, levels.arrSplitDict[3]);
        Assert.Equal(new List<string> { "BIRD" }, levels.arrSplitDict[4]);
        // The trailing newline leaves one empty entry, grouped under length 0.
        Assert.Equal(new List<string> { "" }, levels.arrSplitDict[0]);
    }

    [Fact]
    public void DesignerLevelSplitsRowsAndDashedWords()
    {
        var levels = Levels(true, "  come-on \r\n\r\n-baby--\n");
        // Designer data is trimmed and upper-cased, a blank line stays an empty row, and default
        // words are split at dashes with empty pieces dropped.
        Assert.Equal(new[] { "COME-ON", "", "-BABY--" }, levels.arrLevelWords);
        Assert.Equal(new List<string> { "COME", "ON", "BABY" }, levels.listDefaultWords);
    }

    [Fact]
    public void ResourceLevelSetsTheBoardSizeFromItsRows()
    {
        // Outside designer mode the given data is ignored and the resource level is read, which
        // sets the board to 4 rows by 5 columns.
        var levels = Levels(false, "");
        Assert.Equal(new[] { "HOUSE", "-TAC-", "GRAPE", "--OG-" }, levels.arrLevelWords);
        Assert.Equal(4, GameConfigs.instance.gameRows);
        Assert.Equal(5, GameConfigs.instance.gameCols);
        Assert.Equal(new List<string> { "HOUSE", "TAC", "GRAPE", "OG" }, levels.listDefaultWords);
        Assert.True(levels.HasNextLevel());
        levels.level = 3;
        // Level 3 is the last one, so there is no next level.
        Assert.False(levels.HasNextLevel());
    }

    [Fact]
    public void PackerPacksTwoThreeAndFourValues()
    {
        // Two values use 12 bits each: 1 maps to 4095 and 0.5 to 2047, stored as low + high *
        // 4096; three values use 8 bits, giving 255 + 127 * 256; four use 6 bits, so 1 maps to 63.
        Assert.Equal(4095f + 2047 * 4096, Packer.ToFloat(1f, 0.5f));
        Assert.Equal(255f + 127 * 256, Packer.ToFloat(1f, 0.5f, 0f));
        Assert.Equal(63f, Packer.ToFloat(1f, 0f, 0f, 0f));
        // For the vector, -1 contributes 0 and 2 gives the same 63 as 1, placed in the fourth
        // 6-bit slot at shift 18.
        Assert.Equal(63f * (1 << 18), Packer.ToFloat(new Vector4(-1f, 0f, 0f, 2f)));
    }
}
