/*
 * Runs check pulse and check pulse+ against the solving server that Play starts, or, when
 * solveServer is false, against a free port where nothing listens. Check pulse shows a checking
 * message and turning tiles, then reports the pulse. Check pulse+ refuses boards with more than
 * three rows left; otherwise it places a counter beside each remaining row, and tapping a counter
 * lists that row's candidate words.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Check pulse and check pulse+ against the solving server (JOBS 18, 19).</summary>
public class PulseTests
{
    [Fact]
    public void CheckPulseSpinsTilesThenReportsThePulse()
    {
        var play = new Play().Test();
        play.Do("click CheckPulse", "wait 0.5");
        string screen = play.Screen;
        Assert.Contains("text MessageChecking \"Checking pulse...\"", screen);
        // While the check runs, tiles appear as turned on screen.
        Assert.Contains(" turned", screen);
        play.Do("wait 5");
        Assert.Contains("text txtMsg \"You have pulse\"", play.Screen);
    }

    [Fact]
    public void CheckPulseWithTheServerDownSaysSo()
    {
        var play = new Play(solveServer: false).Test();
        play.Do("click CheckPulse", "wait 1");
        // An unreachable server is reported in a titled box rather than as a pulse result.
        Assert.Contains("text txtTitle \"CHECK PULSE\"", play.Screen);
        Assert.Contains("text txtBody \"Request has connection error!\"", play.Screen);
    }

    [Fact]
    public void CheckPulsePlusCountsEachRowAndListsItsWords()
    {
        var play = new Play().Test();
        play.Do("click CheckPulsePlus");
        // The TEST level still has five rows, so check pulse+ refuses.
        Assert.Contains("\"Please check pulse+ when there are at most 3 rows remain\"", play.Screen);

        // ABBY and RIFE leave COMEON, -LIGHT and --MY--, two of which start with an empty cell.
        play.Do("swipe " + Play.At(1, 0) + " 137 0", "wait 1", "tap " + Play.At(4, 2), "tap " + Play.At(4, 4), "wait 1");
        play.Do("click CheckPulsePlus", "wait 6");
        string screen = play.Screen;
        Assert.DoesNotContain("Checking pulse...", screen);
        // Each counter line splits into the count at index 1 and its screen X and Y at indexes 2
        // and 3.
        var counters = screen.Split('\n').Where(l => l.StartsWith("counter ")).Select(l => l.Split(' ')).ToList();
        var cell = Camera.main.WorldToScreenPoint(Play.Tile(0, 0).transform.position + new Vector3(-0.4f, 0, 0));
        string left = Math.Round(cell.x).ToString();
        // Counters sit 0.4 world units left of column 0, level with each row's tile at column 3,
        // for rows 0, 2 and 3 only.
        Assert.Equal(new[] { 0, 2, 3 }.Select(row => left + " " + Play.At(row, 3).Split(' ')[1]), counters.Select(c => c[2] + " " + c[3]));
        play.Do("tap " + counters[1][2] + " " + counters[1][3]);
        var words = play.Screen.Split('\n').Where(l => l.StartsWith("text HintWord(Clone)")).Select(l => l.Split('"')[1]).ToList();
        // Tapping the second counter lists as many words as it shows, all five letters long, with
        // MIGHT among them.
        Assert.Equal(int.Parse(counters[1][1]), words.Count);
        Assert.All(words, w => Assert.Equal(5, w.Length));
        Assert.Contains("MIGHT", words);
        // Once the words are listed, no tile is shown turning any more.
        Assert.DoesNotContain(" turned", play.Screen);

        // The level name "Cat #1" reaches the server escaped, and the board's words with it.
        play = new Play().Level(1);
        play.Do("click CheckPulsePlus", "wait 6");
        Assert.Contains("counter ", play.Screen);
    }

    [Fact]
    public void CheckPulsePlusWithoutAnAnswerSaysSo()
    {
        var play = new Play(solveServer: false).Level(2);
        play.Do("click CheckPulsePlus", "wait 5");
        // Without an answer from the server, check pulse+ shows "Can not get pulse!".
        Assert.Contains("text txtMsg \"Can not get pulse!\"", play.Screen);
    }
}
