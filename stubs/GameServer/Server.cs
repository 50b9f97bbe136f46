// Stand-in for the game's backend and content CDN: one HTTP server on 127.0.0.1 that the game
// reaches as its proxy (absolute-form requests) or directly, routed on the URL path only.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace GameServer
{
    public static class Server
    {
        // Starts listening on 127.0.0.1:port (0 = a free port) and returns "http://127.0.0.1:<port>".
        public static string Start(string contentDir, string storeFile, int port = 0)
        {
            var site = new Site(contentDir ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "content"),
                new Store(storeFile ?? "gameserver-store.json"));
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().UseUrls("http://127.0.0.1:" + port);
            builder.Services.AddSingleton<IHostLifetime, NoLifetime>(); // leave Ctrl+C and SIGTERM to the process
            var app = builder.Build();
            app.Run(async c =>
            {
                string body = await new StreamReader(c.Request.Body).ReadToEndAsync();
                var (status, type, bytes) = site.Answer(c.Request.Path.Value ?? "/", body);
                c.Response.StatusCode = status;
                c.Response.ContentType = type;
                await c.Response.Body.WriteAsync(bytes);
            });
            app.Start();
            return app.Urls.First().TrimEnd('/');
        }

        public static void Main(string[] args)
        {
            int port = 0;
            string store = null, content = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--store") store = args[i + 1];
                else if (args[i] == "--content") content = args[i + 1];
            }
            Console.WriteLine("listening on " + Start(content, store, port));
            Thread.Sleep(Timeout.Infinite);
        }

        class NoLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken token) => Task.CompletedTask;
            public Task StopAsync(CancellationToken token) => Task.CompletedTask;
        }
    }

    // The CDN part: answers from the content folder (public.json, questions.json); the rest goes to the store.
    class Site
    {
        // Copy of the game's question-file key (ClueManager.GetKey): 12 monthly slots of 36 characters.
        const string Key = "GNyIpJ2fiJ9QoXkc6GMK2mMxiw3WxRUdnbPdWx9Zf3mZ81xXMu7DtwElslXsWXwhD6IAXMjcVrbGOP9pnAhZ9wCbasdHSDyoib8XkWk19Hy0x4T8185TP5uyPIIr4muo0Y1CJT7B7k3vlxA2igpLGJmpuY5F2gq5DSjzxPDCH3HVzJ4CHZKhxSc8ksMYgDMdjmEno4gBYVSq6TBc3ySDsi0RJ2dADxBtgp3AQNImSGwLV2OrETJo8udBgaNrLWrr1lX7WmV82ooEKZcZ2G4HzE6nh1HsYT9sM8M5nHYreUjPSioX8jaJDSmBPzlpF2eu1N16kAWgjEDeJJfVVSYwpPp3Oi8qAD1KHiAsAnSgoA6bTq85mh2uaGq0x85lh8eEbGdH2YSONNElDsLKgAQgEW6jCXkuNxruIInLinUfFMC9y8xj";
        const string Page = "<html itemscope itemtype=\"http://schema.org/WebPage\"><body>ok</body></html>";
        readonly string dir;
        readonly Store store;

        public Site(string contentDir, Store store)
        {
            dir = contentDir;
            this.store = store;
        }

        public (int, string, byte[]) Answer(string path, string body)
        {
            Match m;
            if (path == "/")
                return Ok("text/html", Page);
            if (path.EndsWith("/content/prod/public.json"))
                return (200, "application/json", File.ReadAllBytes(Path.Combine(dir, "public.json")));
            if (path.EndsWith("/content/prod/TOC.json"))
            {
                string updated = File.GetLastWriteTimeUtc(Path.Combine(dir, "questions.json")).ToString("yyyy-MM-ddTHH:mm:ssZ");
                var grades = Questions().Select(q => (int)q["grade"]).Distinct().OrderBy(g => g)
                    .Select(g => (JsonNode)new JsonObject { ["grade"] = g, ["lastUpdatedOn"] = updated });
                return Ok("application/json", new JsonObject { ["grades"] = new JsonArray(grades.ToArray()) }.ToJsonString(Store.Json));
            }
            if ((m = Regex.Match(path, @"/content/prod/G(\d+)/TOC\.json$")).Success)
            {
                var ids = Questions().Where(q => (int)q["grade"] == int.Parse(m.Groups[1].Value)).Select(q => (JsonNode)(int)q["question_id"]);
                return Ok("application/json", new JsonObject { ["questions"] = new JsonArray(ids.ToArray()) }.ToJsonString(Store.Json));
            }
            if ((m = Regex.Match(path, @"/content/(prod|test)/G(\d+)/Q(\d+)\.(enc|json)$")).Success && (m.Groups[1].Value == "prod") == (m.Groups[4].Value == "enc"))
            {
                var q = Questions().FirstOrDefault(x => (int)x["grade"] == int.Parse(m.Groups[2].Value) && (int)x["question_id"] == int.Parse(m.Groups[3].Value));
                if (q == null)
                    return Ok("text/plain", "not found", 404);
                return m.Groups[1].Value == "test" ? Ok("application/json", q.ToJsonString(Store.Json)) : (200, "application/octet-stream", Encrypt(q.ToJsonString(Store.Json)));
            }
            string answer = store.Answer(path.Substring(path.LastIndexOf('/') + 1), body);
            return answer == null ? Ok("text/plain", "not found", 404) : Ok("application/json", answer);
        }

        static (int, string, byte[]) Ok(string type, string text, int status = 200) => (status, type, Encoding.UTF8.GetBytes(text));

        JsonArray Questions() => JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "questions.json")))["questions"].AsArray();

        // As ClueManager.OpenSSLDecrypt reads it: 16-byte IV, then AES-128-CBC/PKCS7 with the key of the day.
        static byte[] Encrypt(string json)
        {
            var now = DateTime.Now;
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(Key.Substring((now.Month - 1) * 36, 10) + now.ToString("yyyydd"));
            return aes.IV.Concat(aes.EncryptCbc(Encoding.UTF8.GetBytes(json), aes.IV)).ToArray();
        }
    }
}
