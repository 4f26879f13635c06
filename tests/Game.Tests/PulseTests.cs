using System.Linq;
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
        Assert.Contains(" turned", screen);
        play.Do("wait 5");
        Assert.Contains("text txtMsg \"You have pulse\"", play.Screen);
    }

    [Fact]
    public void CheckPulseWithTheServerDownSaysSo()
    {
        var play = new Play(solveServer: false).Test();
        play.Do("click CheckPulse", "wait 1");
        Assert.Contains("text txtTitle \"CHECK PULSE\"", play.Screen);
        Assert.Contains("text txtBody \"Request has connection error!\"", play.Screen);
    }

    [Fact]
    public void CheckPulsePlusCountsEachRowAndListsItsWords()
    {
        var play = new Play().Test();
        play.Do("click CheckPulsePlus");
        Assert.Contains("\"Please check pulse+ when there are at most 3 rows remain\"", play.Screen);

        play = new Play().Level(2);
        play.Do("click CheckPulsePlus", "wait 5");
        var counters = play.Screen.Split('\n').Where(l => l.StartsWith("counter ")).Select(l => l.Split(' ')).ToList();
        Assert.Equal(3, counters.Count);
        play.Do("tap " + counters[0][2] + " " + counters[0][3]);
        var words = play.Screen.Split('\n').Where(l => l.StartsWith("text HintWord(Clone)")).ToList();
        Assert.Equal(int.Parse(counters[0][1]), words.Count);
        Assert.Contains("text HintWord(Clone) \"SAX\" #FFFFFF", words);
    }

    [Fact]
    public void CheckPulsePlusWithoutAnAnswerSaysSo()
    {
        var play = new Play(solveServer: false).Level(2);
        play.Do("click CheckPulsePlus", "wait 5");
        Assert.Contains("text txtMsg \"Can not get pulse!\"", play.Screen);
    }
}
