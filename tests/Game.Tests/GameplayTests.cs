/*
 * Plays levels through Play's text commands and checks the board afterwards: swipes and taps move
 * tiles, rules such as orphan flip, select explode, gravity and all-green win change them, and
 * boosters, level buttons, messages and effects respond. Boards are read back with Play.Row, where
 * a dash is an empty cell and # a rock, and tile colours with Colour. Most tests use the built-in
 * TEST level through Play.Test, others a listed level through Play.Level, and moves are followed
 * by a wait so their animations finish before the board is read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Gameplay (JOBS 10-17, 20-24).</summary>
public class GameplayTests
{
    /// <summary>
    /// Hex strings in the same form as the printed tile colours that Colour returns.
    /// </summary>
    const string Highlight = "#4CB04F", Rock = "#616161";

    /// <summary>
    /// Reads the printed colour of the tile's background sprite; an empty cell makes Tile return
    /// null, so this throws there.
    /// </summary>
    static string Colour(int row, int col) => Play.Tile(row, col).objBg.GetComponent<SpriteRenderer>().color.ToString();

    /// <summary>
    /// Returns the first screen line that starts with start, such as the first "tile B" line; First
    /// throws if no line does.
    /// </summary>
    static string Line(string screen, string start) => screen.Split('\n').First(l => l.StartsWith(start));

    /// <summary>
    /// A swipe of 137 pixels ends on the neighbour and only swaps; one of 60 ends on the same tile,
    /// so the release rules act on it too.
    /// </summary>
    static string Swipe(int row, int col, string dx, string dy) => "swipe " + Play.At(row, col) + " " + dx + " " + dy;

    [Fact]
    public void BoardFollowsTheLevelWithHudBannerAndFps()
    {
        var play = new Play().Test();
        string screen = play.Screen;
        Assert.Contains("text txtLevel \"LEVEL: 1\"", screen);
        Assert.Contains("text txtScore \"0\"", screen);
        Assert.Contains("text txtStep \"0\"", screen);
        Assert.Matches("text txtFPS \"[0-9]+\"", screen);
        Assert.True(play.Logged("Ads: banner shown"));
        var board = Play.Find<BoardManager>();
        Assert.Equal(new Vector3(6, 5, 0), board.objBackground.transform.localScale);
        Assert.Equal(1f - 0.1104f, board.objLetterContainer.transform.localScale.x, 4);
    }

    [Fact]
    public void WordsOtherThanTheLevelsOwnAreHighlighted()
    {
        var play = new Play().Test();
        Assert.NotEqual(Highlight, Colour(1, 0));
        play.Do(Swipe(1, 0, "137", "0"), "wait 0.5");
        // Swapping B and A turns BABY-- into ABBY--, a word that is not one of the level's own, so
        // all four of its tiles take the highlight colour.
        Assert.Equal("ABBY--", Play.Row(1));
        Assert.All(Enumerable.Range(0, 4), c => Assert.Equal(Highlight, Colour(1, c)));
    }

    [Fact]
    public void RainbowOptionShadesTilesByRow()
    {
        var play = new Play().Level(3);
        // With rainbow colours, rows 0 and 1 already differ in shade before any word forms.
        Assert.NotEqual(Colour(0, 0), Colour(1, 0));
        play.Do(Swipe(0, 0, "137", "0"), "wait 0.5");
        Assert.Equal("GOD-", Play.Row(0));
        Assert.Equal(Highlight, Colour(0, 0));
    }

    [Fact]
    public void SwipeSwapsNeighboursAndCountsAStep()
    {
        var play = new Play().Test();
        Vector2 start = Camera.main.WorldToScreenPoint(Play.Tile(1, 0).transform.position);
        Player.PointerDown(start);
        play.game.Frame();
        Player.PointerMove(start + new Vector2(60, 0));
        play.game.Frame();
        // Midway through the drag, at 60 pixels, the tile under the pointer is tinted #FFD64F
        // before release.
        Assert.Contains(" #FFD64F", Line(play.Screen, "tile B"));
        Player.PointerMove(start + new Vector2(137, 0));
        Player.PointerUp();
        play.Do("wait 0.5");
        Assert.Equal("ABBY--", Play.Row(1));
        Assert.Contains("text txtStep \"1\"", play.Screen);
        // A swipe into an empty cell and one off the board's left edge move nothing and cost no
        // step.
        play.Do(Swipe(1, 3, "137", "0"), Swipe(0, 0, "-137", "0"), "wait 0.5");
        Assert.Equal("COMEON", Play.Row(0));
        Assert.Equal("ABBY--", Play.Row(1));
        Assert.Contains("text txtStep \"1\"", play.Screen);
    }

    [Fact]
    public void OrphanFlipTurnsATileToRockAndWordFlipAWord()
    {
        var play = new Play().Test();
        play.Do(Swipe(4, 2, "0", "-60"), "wait 0.5");
        // The short downward swipe releases on F itself, and F turns into a rock.
        Assert.Equal("--#IRE", Play.Row(4));
        play.Do(Swipe(1, 0, "137", "0"), "wait 0.5", Swipe(1, 0, "0", "-60"), "wait 0.5");
        // Releasing on a tile of the highlighted ABBY turns the whole word to rocks and raises the
        // score to 4.
        Assert.Equal("####--", Play.Row(1));
        Assert.Contains("text txtScore \"4\"", play.Screen);
    }

    [Fact]
    public void SelectExplodeCostsScoreAndClearGreenCollectsTheWord()
    {
        var play = new Play().Level(4);
        play.Do(Swipe(1, 0, "0", "-60"), "wait 0.5");
        Assert.Equal("-US", Play.Row(1));
        // Select explode empties the released cell and costs one point.
        Assert.Contains("text txtScore \"-1\"", play.Screen);
        play.Do(Swipe(0, 0, "137", "0"), "wait 0.5", Swipe(0, 0, "0", "60"), "wait 0.2");
        Assert.Contains("text ScoreText(Clone) \"+3\"", play.Screen);
        play.Do("wait 1.5");
        Assert.Equal("---", Play.Row(0));
        // The -1 from the explode plus the +3 for the cleared three-letter word gives 2.
        Assert.Contains("text txtScore \"2\"", play.Screen);
    }

    [Fact]
    public void GravityDropsTilesIntoTheGapGainingValue()
    {
        var play = new Play().Level(2);
        play.Do(Swipe(2, 1, "0", "-60"), "wait 1");
        // The emptied cell at row 2, column 1 is refilled from above: each tile in that column
        // drops one row, leaving row 0's cell empty, and each dropped tile now shows value 1.
        Assert.Equal(new[] { "S-N", "HUT", "BAX" }, Enumerable.Range(0, 3).Select(Play.Row));
        Assert.Contains("value 1", Line(play.Screen, "tile U"));
        Assert.Contains("value 1", Line(play.Screen, "tile A"));

        play = new Play().Level(4);
        play.Do(Swipe(1, 0, "0", "-60"), "wait 1");
        // On level 4 a similar explode leaves the row above unchanged, still OGD.
        Assert.Equal("OGD", Play.Row(0));
    }

    [Fact]
    public void AllTilesHighlightedWins()
    {
        var play = new Play().Level(1);
        Assert.DoesNotContain("txtWin", play.Screen);
        // One swap on level 1 highlights every tile, which wins the level.
        play.Do(Swipe(0, 1, "137", "0"), "wait 0.5");
        Assert.Contains("text txtWin \"YOU WIN!\"", play.Screen);
        Assert.Equal(GameState.Win, GameManager.instance.gameState);
    }

    [Fact]
    public void TapTwoTilesTeleportsForThePathLength()
    {
        var play = new Play().Test();
        play.Do("tap " + Play.At(4, 2), "tap " + Play.At(4, 2));
        // Tapping the same tile twice selects and then deselects it.
        Assert.DoesNotContain("selected", play.Screen);
        play.Do("tap " + Play.At(4, 2));
        Assert.Contains("selected", Line(play.Screen, "tile F"));
        play.Do("tap " + Play.At(4, 4), "wait 0.5");
        Assert.Equal("--RIFE", Play.Row(4));
        // Teleporting F to R's cell, two columns away, swaps them and costs two steps.
        Assert.Contains("text txtStep \"2\"", play.Screen);

        // Rocks over RIFE cut it off from C: the swap costs no step.
        play.Do(Swipe(3, 2, "-60", "0"), "wait 0.5", Swipe(3, 3, "60", "0"), "wait 0.5");
        // The 60-pixel horizontal swipes release on M and Y themselves, turning both into rocks.
        Assert.Equal("--##--", Play.Row(3));
        play.Do("tap " + Play.At(4, 2), "tap " + Play.At(0, 0), "wait 0.5");
        Assert.Equal("--CIFE", Play.Row(4));
        Assert.Contains("text txtStep \"2\"", play.Screen);
    }

    [Fact]
    public void BoostersSelectClearBombAndSuperTeleport()
    {
        var play = new Play().Test();
        string screen = play.Screen;
        Assert.Contains("button BoosterItem_BoosterBomb", screen);
        // The correct-one booster is hidden outside unscramble mode.
        Assert.DoesNotContain("BoosterItem_BoosterCorrectOne", screen);
        play.Do("click BoosterItem_BoosterBomb");
        // Clicking a booster selects it, tinting it #0000FF; clicking it again tints it back to
        // #FFFFFF.
        Assert.Contains("button BoosterItem_BoosterBomb #0000FF", play.Screen);
        Assert.Contains("\"Tap a row to explode\"", play.Screen);
        play.Do("click BoosterItem_BoosterBomb");
        Assert.Contains("button BoosterItem_BoosterBomb #FFFFFF", play.Screen);

        play.Do("tap " + Play.At(4, 2), "tap " + Play.At(4, 4), "wait 0.5", "click BoosterItem_BoosterBomb", "tap " + Play.At(4, 3), "wait 0.5");
        Assert.Contains("text CommitWord(Clone) \"RIFE\"", play.Screen);
        // Bombing row 4 commits RIFE and every row above moves down one, leaving row 0 empty.
        Assert.Equal(new[] { "------", "COMEON", "BABY--", "-LIGHT", "--MY--" }, Enumerable.Range(0, 5).Select(Play.Row));

        play.Do("click BoosterItem_BoosterSuperTeleport", "tap " + Play.At(1, 0), "tap " + Play.At(4, 3), "wait 0.5");
        // Super teleport moves C into Y's cell for a single step, 2 to 3, although the two cells
        // are far apart.
        Assert.Equal("--MC--", Play.Row(4));
        Assert.Contains("text txtStep \"3\"", play.Screen);

        // A committed row's rock leaves with it; a rock above moves down with its row.
        play = new Play().Test();
        play.Do(Swipe(4, 2, "0", "-60"), "wait 0.5", Swipe(3, 2, "-60", "0"), "wait 0.5");
        play.Do("click BoosterItem_BoosterBomb", "tap " + Play.At(4, 3), "wait 8");
        Assert.Equal("--#Y--", Play.Row(4));
        // Only one rock remains on screen, at row 4, column 2.
        Assert.Equal(new[] { "tile # " + Play.At(4, 2) }, play.Screen.Split('\n').Where(l => l.EndsWith(" rock")).Select(l => l.Substring(0, l.LastIndexOf(" #"))));
        // The moved rock's screen Y matches that of its neighbour in row 4, so it sits level with
        // its new row.
        Assert.Equal(Play.At(4, 3).Split(' ')[1], Play.At(4, 2).Split(' ')[1]);
    }

    [Fact]
    public void UnscrambleModeShowsCorrectOneAndMarksPlaces()
    {
        var play = new Play();
        play.Do("click OnFakeSignIn", "wait 4", "click UpdateUnscrambleMode", "click LevelItem 4", "wait 4");
        // Unscramble mode swaps the bomb booster for the correct-one booster, and row 0 starts
        // fully highlighted.
        Assert.Contains("button BoosterItem_BoosterCorrectOne", play.Screen);
        Assert.DoesNotContain("BoosterItem_BoosterBomb", play.Screen);
        Assert.All(new[] { 0, 1, 2 }, col => Assert.Equal(Highlight, Colour(0, col)));
        play.Do(Swipe(0, 1, "-188", "0"), "wait 0.5");
        Assert.Equal("GOD", Play.Row(0));
        // After the swap, the first two cells turn #00FFFF while D keeps the highlight colour.
        Assert.Equal(new[] { "#00FFFF", "#00FFFF", Highlight }, new[] { 0, 1, 2 }.Select(col => Colour(0, col)));
        play.Do("click BoosterItem_BoosterCorrectOne", "tap " + Play.At(0, 1), "wait 0.5");
        // Correct one on the middle tile puts row 0 back to OGD.
        Assert.Equal("OGD", Play.Row(0));
    }

    [Fact]
    public void LevelButtonsChangeReplayGoBackAndExplode()
    {
        var play = new Play().Test();
        play.Do("click NextLevel", "wait 0.5");
        Assert.Contains("text txtLevel \"LEVEL: 2\"", play.Screen);
        Assert.Equal("PLANET", Play.Row(0));
        Assert.Equal(4, GameConfigs.instance.gameRows);
        // Two PrevLevel clicks from level 2 stop at level 1.
        play.Do("click PrevLevel", "click PrevLevel", "wait 0.5");
        Assert.Contains("text txtLevel \"LEVEL: 1\"", play.Screen);
        Assert.Equal("HOUSE", Play.Row(0));
        play.Do(Swipe(0, 0, "137", "0"), "wait 0.5", "click Replay", "wait 0.5");
        Assert.Equal("HOUSE", Play.Row(0));
        // Replay restores the level's starting board and resets the step count to 0.
        Assert.Contains("text txtStep \"0\"", play.Screen);
        play.Do("click ExplodeLevel", "wait 1");
        Assert.DoesNotContain("tile ", play.Screen);
        // -15 equals the letter count of the resource level that RulesTests reads, HOUSE, -TAC-,
        // GRAPE, --OG- (5+3+5+2).
        Assert.Contains("text txtScore \"-15\"", play.Screen);
        play.Do("click BackToLevels", "wait 4");
        Assert.NotNull(Play.Find<DesignLevelManager>());
    }

    [Fact]
    public void MessagesCloseOnTap()
    {
        var play = new Play().Test();
        play.Do("click BoosterItem_BoosterBomb", "click MessageWithIcon");
        // Tapping the message box closes the bomb hint.
        Assert.DoesNotContain("Tap a row", play.Screen);
        play.Do("click CheckPulsePlus");
        Assert.Contains("text txtMsg \"Please check pulse+", play.Screen);
        play.Do("click MessageResult");
        Assert.DoesNotContain("Please check pulse+", play.Screen);
    }

    [Fact]
    public void RewardButtonReachesTheAdService()
    {
        var play = new Play().Test();
        play.Do("click ShowRewardAds");
        // The reward button reaches the ad service, which the log confirms.
        Assert.True(play.Logged("Ads: reward ad shown"));
    }

    [Fact]
    public void EffectsAppearAndGo()
    {
        var play = new Play().Level(4);
        play.Do(Swipe(1, 0, "0", "-60"));
        var hit = Player.LiveObjects().Single(g => g.name == "Eff_Hit(Clone)");
        Assert.Contains("effect Eff_Hit(Clone)", play.Screen);
        play.Do(Swipe(0, 0, "137", "0"), "wait 0.5", Swipe(0, 0, "0", "60"), "wait 0.3");
        Assert.Contains("text ScoreText(Clone)", play.Screen);
        // A tile of the word being cleared is scaled above 1 while its effect plays.
        Assert.True(Play.Tile(0, 1).transform.localScale.x > 1.01f);
        play.Do("wait 6");
        // A destroyed Unity object converts to false, so this checks that the hit effect was
        // destroyed, not just hidden.
        Assert.False(hit);
        Assert.DoesNotContain("effect ", play.Screen);
        Assert.DoesNotContain("ScoreText", play.Screen);
    }
}
