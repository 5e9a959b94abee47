// Stand-in for the game-data server, which is not here: an in-memory HTTP server on a loopback port.
// GET {base}login?bundle&auth_engine&user_id answers now and the last visit (milliseconds, 0 the first time),
// or status 400 with an error when the user id is empty;
// POST {base}game with bundle, auth_engine, user_id and action "save" (with json) keeps the json, and "load"
// gives it back, or a status other than 200 with an error when nothing is kept.
// Usage: dotnet run --project stubs/GameServer -- PORT
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            Start(port);
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>Serves on 127.0.0.1:port until the listener is stopped.</summary>
        public static HttpListener Start(int port)
        {
            var visits = new ConcurrentDictionary<string, long>();
            var saves = new ConcurrentDictionary<string, string>();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var request = context.Request;
                    var fields = Parse(request.HttpMethod == "POST" ? new StreamReader(request.InputStream).ReadToEnd() : request.Url.Query.TrimStart('?'));
                    var user = Field(fields, "bundle") + "/" + Field(fields, "auth_engine") + "/" + Field(fields, "user_id");
                    var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    object answer;
                    if (request.Url.AbsolutePath.EndsWith("/login") && Field(fields, "user_id") == "")
                    {
                        answer = new { now, status = 400, error = "No user id" };
                    }
                    else if (request.Url.AbsolutePath.EndsWith("/login"))
                    {
                        answer = new { now, status = 200, last_visit = visits.TryGetValue(user, out var last) ? last : 0 };
                        visits[user] = now;
                    }
                    else if (request.Url.AbsolutePath.EndsWith("/game") && Field(fields, "action") == "save")
                    {
                        saves[user] = Field(fields, "json");
                        answer = new { now, status = 200 };
                    }
                    else if (request.Url.AbsolutePath.EndsWith("/game") && Field(fields, "action") == "load")
                    {
                        answer = saves.TryGetValue(user, out var json)
                            ? (object)new { now, status = 200, json }
                            : new { now, status = 404, error = "No saved data for " + user };
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                        answer = new { now, status = 404, error = "Unknown request" };
                    }
                    var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
                    context.Response.ContentType = "application/json";
                    await context.Response.OutputStream.WriteAsync(body);
                    context.Response.Close();
                }
            });
            return listener;
        }

        private static Dictionary<string, string> Parse(string form)
        {
            var fields = new Dictionary<string, string>();
            foreach (var pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=', 2);
                fields[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
            }
            return fields;
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            return fields.TryGetValue(name, out var value) ? value : "";
        }
    }
}
