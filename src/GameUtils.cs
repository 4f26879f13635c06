using System;
using UnityEngine;

/// <summary>
/// Shared helpers for comparing strings.
/// </summary>
public static class GameUtils
{

    /// <summary>
    ///     So sanh neu chu A = chu a
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static bool IsEqual(string a, string b)
    {
        // Compares without regard to case; null inputs throw.
        return a.ToUpper() == b.ToUpper();
    }
}
