/*
 * Covers the designer screen reached by test-token sign-in: the list of shared levels, opening a
 * listed level, and the unscramble toggle.
 */
using System.Linq;
using Xunit;

/// <summary>Designer (JOBS 5-7).</summary>
public class DesignerTests
{
    [Fact]
    public void ListsTheSharedLevelsAndHidesTheLoadingText()
    {
        var play = new Play();
        play.Do("click OnFakeSignIn", "wait 4");
        string screen = play.Screen;
        // Four LevelItem clones means four shared levels are listed; txtData shows a level's rows
        // joined by newlines.
        Assert.Equal(4, screen.Split('\n').Count(l => l == "button LevelItem(Clone)"));
        Assert.Contains("text txtLevelName \"Falling\"", screen);
        Assert.Contains("text txtData \"SUN\nHAT\nBOX\"", screen);
        Assert.DoesNotContain("txtLoading", screen);
    }

    [Fact]
    public void OpensAListedLevelWithItsRulesAndOptions()
    {
        new Play().Level(3);
        // Listed level 3 loads as OGD- and PAT-, and its rule and option flags become active in
        // GameConfigs.
        Assert.Equal(new[] { "OGD-", "PAT-" }, Enumerable.Range(0, 2).Select(Play.Row));
        Assert.True(GameConfigs.instance.HasRule(LevelRules.OrphanFlip));
        Assert.True(GameConfigs.instance.HasOption(LevelOptions.UseRainbowColors));
    }

    [Fact]
    public void UnscrambleToggleSetsTheMode()
    {
        var play = new Play();
        play.Do("click OnFakeSignIn", "wait 4", "click UpdateUnscrambleMode");
        Assert.True(GameConfigs.instance.isUnscrambleMode);
        // A second click turns the mode off again, so the button toggles rather than sets.
        play.Do("click UpdateUnscrambleMode");
        Assert.False(GameConfigs.instance.isUnscrambleMode);
    }
}
