// Replacement for the solving server that BackendManager asks whether a board still has a pulse.
// It listens on SOLVE_SERVER_URL (default http://127.0.0.1:5057, loopback only) and searches
// Debian's word list (WORDS_FILE, default /usr/share/dict/words).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

public static class SolveServer
{
    public const int Limit = 100;

    public static void Main()
    {
        string url = (Environment.GetEnvironmentVariable("SOLVE_SERVER_URL") ?? "http://127.0.0.1:5057").TrimEnd('/') + "/";
        var solver = new Solver(File.ReadLines(Environment.GetEnvironmentVariable("WORDS_FILE") ?? "/usr/share/dict/words"));
        var listener = Start(url, solver);
        Console.WriteLine("Solve server listening on " + url);
        Task.Delay(-1).Wait();
        listener.Stop();
    }

    public static HttpListener Start(string url, Solver solver)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context, solver));
            }
        });
        return listener;
    }

    /// <summary>The JSON answer for a path and query, or null for an unknown path.</summary>
    public static string Answer(string path, string query, Solver solver)
    {
        var args = HttpUtility.ParseQueryString(query ?? "");
        string[] Words(string name) => (args[name] ?? "").Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        string[] words = Words("words"), defaultWords = Words("defaultWords");
        switch (path.TrimEnd('/'))
        {
            case "/check-pulse":
                return JsonSerializer.Serialize(new { isAlive = solver.Solve(words, defaultWords, 1).Count > 0 });
            case "/check-pulse-plus":
                var found = solver.Solve(words, defaultWords, Limit);
                return JsonSerializer.Serialize(new
                {
                    solutions = found.Select(s => new { solutions = string.Join(",", s) }),
                    total = found.Count,
                    limit = Limit
                });
            default:
                return null;
        }
    }

    static void Answer(HttpListenerContext context, Solver solver)
    {
        string json = Answer(context.Request.Url.AbsolutePath, context.Request.Url.Query, solver);
        Console.WriteLine(context.Request.Url.PathAndQuery.Replace("%0A", ",") + " -> " + (json ?? "404"));
        var body = Encoding.UTF8.GetBytes(json ?? "{\"error\": \"not found\"}");
        context.Response.StatusCode = json == null ? 404 : 200;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
