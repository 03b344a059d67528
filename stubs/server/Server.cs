// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the game's
// endpoints by path alone (/runner/ver.php, video.php, now.php, uuid.php, load.php, save.php,
// record.php), whatever the host, so the game reaches it through http_proxy. It always answers
// 200 with the body the game parses, and keeps its state in a file (see Store.cs).
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace RunnerServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.TryParse(Environment.GetEnvironmentVariable("RUNNER_SERVER_PORT"), out var p) ? p : 8642;
            int i = Array.IndexOf(args, "--port");
            if (i >= 0 && i + 1 < args.Length) port = int.Parse(args[i + 1]);
            string data = Environment.GetEnvironmentVariable("RUNNER_SERVER_DATA");
            if (string.IsNullOrEmpty(data))
                data = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".runner-server", "data.json");
            string version = Environment.GetEnvironmentVariable("RUNNER_SERVER_VERSION");
            string now = Environment.GetEnvironmentVariable("RUNNER_SERVER_NOW");

            using var host = ServerHost.Start(port, data, string.IsNullOrEmpty(version) ? "1.0.0" : version, string.IsNullOrEmpty(now) ? null : now);
            Console.Error.WriteLine($"[server] listening on {host.Url} (data {data}, version {host.Version})");
            host.WaitForShutdown();
        }
    }

    public sealed class ServerHost : IDisposable
    {
        public const string Salt = "YOUR_SALT_HERE";

        public int Port { get; private set; }
        public string Url => "http://127.0.0.1:" + Port;
        public string DataFile { get; private set; }
        public string Version { get; private set; }
        public string FixedNow { get; private set; }

        WebApplication app;
        Store store;

        // Starts the server on 127.0.0.1:port (0 picks a free port; Port tells which).
        public static ServerHost Start(int port, string dataFile, string version = "1.0.0", string fixedNow = null)
        {
            var h = new ServerHost { DataFile = dataFile, Version = version ?? "1.0.0", FixedNow = fixedNow, store = new Store(dataFile) };
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.Services.Configure<ConsoleLifetimeOptions>(o => o.SuppressStatusMessages = true);
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            h.app = builder.Build();
            h.app.Run(h.Handle);
            h.app.StartAsync().GetAwaiter().GetResult();
            string addr = h.app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
                .Features.Get<IServerAddressesFeature>().Addresses.First();
            h.Port = new Uri(addr).Port;
            return h;
        }

        public void Stop()
        {
            if (app == null) return;
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
            app = null;
        }

        public void Dispose() => Stop();

        // Blocks until Ctrl+C or SIGTERM.
        public void WaitForShutdown() => app.WaitForShutdownAsync().GetAwaiter().GetResult();

        public string Now() => FixedNow ?? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        async Task Handle(HttpContext ctx)
        {
            var req = ctx.Request;
            IFormCollection form = req.HasFormContentType ? await req.ReadFormAsync() : null;
            string Get(string key) => form != null && form.ContainsKey(key) ? form[key].ToString() : req.Query.ContainsKey(key) ? req.Query[key].ToString() : null;

            string path = req.Path.Value ?? "";
            string body, type = "application/json; charset=utf-8";
            switch (path)
            {
                case "/runner/ver.php":
                    body = Newer(Version, Get("ver")) ? Reply(1, Url + "/update") : Reply(0, "");
                    break;
                case "/runner/video.php":
                    body = Reply(0, Url + "/video.mp4");
                    break;
                case "/runner/now.php":
                    body = Now();
                    type = "text/plain; charset=utf-8";
                    break;
                case "/runner/uuid.php":
                    body = Reply(0, store.NewUser());
                    break;
                case "/runner/load.php":
                {
                    string data = store.Load(Get("uid"));
                    body = data == null ? Reply(404, "") : Reply(0, data);
                    break;
                }
                case "/runner/save.php":
                {
                    string uid = Get("uid") ?? "";
                    if (Get("pwd") != Md5(Salt + uid)) { body = Reply(1, "bad pwd"); break; }
                    store.Save(uid, Get("data"));
                    body = Reply(0, "ok");
                    break;
                }
                case "/runner/record.php":
                {
                    int.TryParse(Get("race"), out var race);
                    if (Get("action") == "save")
                    {
                        store.AddRecord(race, Get("uid"), Get("data"), Get("frames"), Now());
                        body = Reply(0, "ok");
                    }
                    else
                    {
                        var best = store.Best(race, 2);
                        body = best.Count == 0 ? Reply(1, "no record") : JsonSerializer.Serialize(new { err = 0, data = best }, Store.Json);
                    }
                    break;
                }
                default:
                    body = Reply(1, "unknown");
                    break;
            }

            string sent = form == null ? req.QueryString.Value : string.Join("&", form.Select(kv => kv.Key + "=" + kv.Value));
            Console.Error.WriteLine($"[server] {req.Method} {req.Host}{path} {Cut(sent, 120)} -> {Cut(body, 160)}");
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = type;
            await ctx.Response.WriteAsync(body);
        }

        static string Reply(int err, string data) => JsonSerializer.Serialize(new { err, data }, Store.Json);

        static string Cut(string s, int n) => s == null ? "" : s.Length <= n ? s : s.Substring(0, n) + "...";

        public static string Md5(string s)
        {
            using var md5 = MD5.Create();
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
        }

        // True if version a is newer than b, comparing dotted parts as numbers.
        public static bool Newer(string a, string b)
        {
            string[] x = (a ?? "").Split('.'), y = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                long p = i < x.Length ? Num(x[i]) : 0, q = i < y.Length ? Num(y[i]) : 0;
                if (p != q) return p > q;
            }
            return false;
        }

        static long Num(string s)
        {
            string digits = new string(s.Trim().TakeWhile(char.IsDigit).ToArray());
            return long.TryParse(digits, out var n) ? n : 0;
        }
    }
}
