using System.Linq;
using Xunit;

/// <summary>The solving server's search, on a small word list.</summary>
public class SolverTests
{
    static readonly Solver solver = new Solver(new[] { "cat", "act", "Tac", "dog", "god", "it's", "cot", "ad", "tag" });

    static string[] Found(string[] words, string[] defaultWords, int limit = 100) =>
        solver.Solve(words, defaultWords, limit).Select(s => string.Join(",", s)).OrderBy(s => s).ToArray();

    [Fact]
    public void RearrangesLettersAcrossWordsOfTheSameLengths()
    {
        Assert.Equal(new[] { "ACT,DOG", "CAT,DOG", "TAC,DOG" }, Found(new[] { "CAD", "OGT" }, new[] { "CAD", "OGT", "GOD" }));
        Assert.Equal(new[] { "AD,COT" }, Found(new[] { "TA", "DCO" }, new string[0]));
    }

    [Fact]
    public void NoArrangementMeansNoPulse()
    {
        Assert.Empty(Found(new[] { "XYZ" }, new string[0]));
        Assert.Empty(Found(new[] { "TAC" }, new[] { "CAT", "ACT", "TAC" }));
        Assert.Single(Found(new[] { "CAD", "OGT" }, new[] { "GOD" }, limit: 1));
    }

    [Fact]
    public void AnswersInTheFormsBackendManagerReads()
    {
        Assert.Equal("{\"isAlive\":true}", SolveServer.Answer("/check-pulse", "?levelName=T&words=TCA&defaultWords=TCA", solver));
        Assert.Equal("{\"isAlive\":false}", SolveServer.Answer("/check-pulse", "?words=QQQ&defaultWords=", solver));
        Assert.Equal("{\"solutions\":[{\"solutions\":\"CAT\"},{\"solutions\":\"ACT\"},{\"solutions\":\"TAC\"}],\"total\":3,\"limit\":100}",
            SolveServer.Answer("/check-pulse-plus", "?words=TCA&defaultWords=TCA", solver));
    }
}
