// Part of the replacement for the solving server: the search itself.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Finds the ways to rearrange the letters of the board's remaining words into dictionary words
/// of the same lengths, one for each remaining word, none of them one of the level's own words.
/// </summary>
public class Solver
{
    readonly Dictionary<int, List<(string word, byte[] counts)>> byLength;

    public Solver(IEnumerable<string> words)
    {
        byLength = words.Select(w => w.Trim().ToUpperInvariant())
            .Where(w => w.Length > 0 && w.All(c => c >= 'A' && c <= 'Z'))
            .Distinct()
            .GroupBy(w => w.Length)
            .ToDictionary(g => g.Key, g => g.Select(w => (w, Counts(w))).ToList());
    }

    static byte[] Counts(string letters)
    {
        var counts = new byte[26];
        foreach (char c in letters.ToUpperInvariant())
            if (c >= 'A' && c <= 'Z') counts[c - 'A']++;
        return counts;
    }

    /// <summary>Up to limit solutions, each with its words in the order of the remaining words.</summary>
    public List<string[]> Solve(IList<string> remaining, ICollection<string> defaultWords, int limit)
    {
        var exclude = new HashSet<string>(defaultWords.Select(w => w.Trim().ToUpperInvariant()));
        // Longest first empties the pool fastest; equal lengths sit together for symmetry breaking.
        int[] order = Enumerable.Range(0, remaining.Count).OrderByDescending(i => remaining[i].Length).ToArray();
        var candidates = order.Select(i => byLength.TryGetValue(remaining[i].Length, out var list)
            ? list.Where(e => !exclude.Contains(e.word)).ToList()
            : new List<(string word, byte[] counts)>()).ToArray();

        var solutions = new List<string[]>();
        var chosen = new string[remaining.Count];
        var failed = new HashSet<string>();
        var pool = Counts(string.Concat(remaining));
        if (pool.Sum(c => c) != remaining.Sum(w => w.Length)) return solutions;

        bool Search(int slot, int first)
        {
            if (slot == order.Length)
            {
                solutions.Add((string[])chosen.Clone());
                return true;
            }
            string key = slot + ":" + first + ":" + Convert.ToBase64String(pool);
            if (failed.Contains(key)) return false;
            bool found = false;
            var list = candidates[slot];
            for (int i = first; i < list.Count && solutions.Count < limit; i++)
            {
                var counts = list[i].counts;
                if (!Fits(counts)) continue;
                for (int c = 0; c < 26; c++) pool[c] -= counts[c];
                chosen[order[slot]] = list[i].word;
                bool sameLength = slot + 1 < order.Length && remaining[order[slot + 1]].Length == remaining[order[slot]].Length;
                found |= Search(slot + 1, sameLength ? i : 0);
                for (int c = 0; c < 26; c++) pool[c] += counts[c];
            }
            if (!found) failed.Add(key);
            return found;
        }

        bool Fits(byte[] counts)
        {
            for (int c = 0; c < 26; c++) if (counts[c] > pool[c]) return false;
            return true;
        }

        Search(0, 0);
        return solutions;
    }
}
