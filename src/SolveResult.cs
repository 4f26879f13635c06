/*
 * Serializable shapes that JsonUtility fills from the solve server's hint response.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Solution
{
    /// <summary>
    /// One comma-separated word list, which BackendManager.SplitSolution splits and groups by
    /// length.
    /// </summary>
    public string solutions;
}

[Serializable]
public class HintResult
{
    public Solution[] solutions;
    public int total;
    public int limit;
}

[Serializable]
public class SplitSolution
{
    private Dictionary<int, List<string>> splitSolutions;
}
