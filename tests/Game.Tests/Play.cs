using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game from the start, in game time, with the solving server on a free loopback
/// port of this machine.
/// </summary>
public sealed class Play
{
    static readonly ConcurrentQueue<string> log = new ConcurrentQueue<string>();
    static HttpListener server;
    public readonly GameStart game;

    static Play()
    {
        // The frame loop holds the test's own pool thread; the continuations need others at once.
        System.Threading.ThreadPool.SetMinThreads(16, 16);
        Application.logMessageReceived += (message, _, _) => log.Enqueue(message);
    }

    public Play(bool solveServer = true)
    {
        if (server == null)
        {
            string url = "http://127.0.0.1:" + FreePort();
            server = SolveServer.Start(url + "/", new Solver(File.ReadLines("/usr/share/dict/words")));
            Environment.SetEnvironmentVariable("SOLVE_SERVER_URL", url);
        }
        Environment.SetEnvironmentVariable("SOLVE_SERVER_URL", solveServer ? server.Prefixes.First().TrimEnd('/') : "http://127.0.0.1:" + FreePort());
        log.Clear();
        game = new GameStart(realTime: false);
    }

    static int FreePort()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    /// <summary>Runs the commands; returns what the last one printed.</summary>
    public string Do(params string[] commands)
    {
        string output = null;
        foreach (var command in commands) output = game.Execute(command);
        return output;
    }

    public string Screen => Do("screen");

    public bool Logged(string text) => log.Any(m => m != null && m.Contains(text));

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>Opens Gameplay on the built-in TEST level.</summary>
    public Play Test() { Do("click OnGameSignIn", "wait 4"); return this; }

    /// <summary>Signs in with the test token and opens the n-th listed level.</summary>
    public Play Level(int n) { Do("click OnFakeSignIn", "wait 4", "click LevelItem " + n, "wait 4"); return this; }

    public static Letter Tile(int row, int col) => Find<BoardManager>().arrLetters[row, col];

    /// <summary>The tile's screen position, "X Y", for tap and swipe.</summary>
    public static string At(int row, int col)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Tile(row, col).transform.position);
        return Math.Round(p.x) + " " + Math.Round(p.y);
    }

    public static string Row(int row) =>
        string.Concat(Enumerable.Range(0, GameConfigs.instance.gameCols).Select(c =>
            Tile(row, c) == null ? "-" : Tile(row, c).isRock ? "#" : Tile(row, c).character));
}
