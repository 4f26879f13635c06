using System;
using System.Collections.Concurrent;
using System.Threading;

/// <summary>
/// The start: opens Home and reads commands from standard input, one a line, while the frames run
/// in real time. End of input quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true }.Start();

        var game = new GameStart(realTime: true);
        while (true)
        {
            if (!lines.TryTake(out var command))
            {
                game.Frame();
                continue;
            }
            string output = game.Execute(command);
            if (output == null) return;
            Console.Out.Write(output);
            Console.Out.Flush();
        }
    }
}
