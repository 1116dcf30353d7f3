// Stand-in for the app store server that the app info viewer (001) asks for the built-in app list
// (GET /store/conf/builtin/v1/checkversion?...) and for the versions of one app
// (GET /apps/internal/<id>/support/versions). It listens on 127.0.0.1 only, on the port given, and
// answers from a JSON file of app records: [{"id","packageId","version","targetGroupTag","bgUpdateMode",
// "versions":[..]}, ...]. Every reply carries an ETag (the file's content hash); the list reply is 304 when the
// request's If-None-Match equals it. A refusing server answers every request 403 with
// {"rsp":{"stat":"fail","err":{"code":"403","msg":"..."}}}.
//   dotnet run --project stubs/AppStoreServer -- <port> <apps.json> [refuse]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace AppStoreServer
{
    public sealed class StoreServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string appsFile;
        private readonly Thread thread;

        /// <summary>When true every request is answered 403 with a "fail" reply.</summary>
        public bool Refuse { get; set; }

        /// <summary>Each request's path and query, in order.</summary>
        public System.Collections.Concurrent.ConcurrentQueue<string> Requests { get; } = new System.Collections.Concurrent.ConcurrentQueue<string>();

        public StoreServer(int port, string appsFile)
        {
            this.appsFile = appsFile;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "AppStoreServer" };
            thread.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("AppStoreServer: " + e.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            Requests.Enqueue(context.Request.Url.PathAndQuery);
            Console.Error.WriteLine("AppStoreServer: GET " + context.Request.Url.PathAndQuery);
            string text = File.ReadAllText(appsFile);
            JsonArray apps = JsonNode.Parse(text).AsArray();
            string eTag = "\"" + Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))) + "\"";
            context.Response.AddHeader("ETag", eTag);
            if (Refuse)
            {
                Write(context, 403, Fail("403", "request refused by the store"));
                return;
            }
            if (path == "/store/conf/builtin/v1/checkversion")
            {
                if (context.Request.Headers["If-None-Match"] == eTag)
                {
                    context.Response.StatusCode = 304;
                    return;
                }
                var list = new JsonArray(apps.Select(a => (JsonNode)new JsonObject
                {
                    ["id"] = a["id"]?.ToString(),
                    ["packageId"] = a["packageId"]?.ToString(),
                    ["version"] = a["version"]?.ToString(),
                    ["targetGroupTag"] = a["targetGroupTag"]?.ToString() ?? "",
                    ["bgUpdateMode"] = a["bgUpdateMode"]?.ToString() ?? "",
                }).ToArray());
                Write(context, 200, new JsonObject { ["rsp"] = new JsonObject { ["stat"] = "ok", ["apps"] = list } });
                return;
            }
            string[] parts = path.Trim('/').Split('/');
            if (parts.Length == 5 && parts[0] == "apps" && parts[1] == "internal" && parts[3] == "support" && parts[4] == "versions")
            {
                JsonNode app = apps.FirstOrDefault(a => a["id"]?.ToString() == parts[2]);
                if (app == null)
                {
                    Write(context, 404, Fail("404", "no app " + parts[2]));
                    return;
                }
                JsonNode versions = app["versions"]?.DeepClone() ?? new JsonArray(app["version"]?.ToString());
                Write(context, 200, new JsonObject { ["rsp"] = new JsonObject { ["stat"] = "ok", ["versions"] = versions } });
                return;
            }
            Write(context, 404, Fail("404", "no such api " + path));
        }

        private static JsonObject Fail(string code, string message)
        {
            return new JsonObject { ["rsp"] = new JsonObject { ["stat"] = "fail", ["err"] = new JsonObject { ["code"] = code, ["msg"] = message } } };
        }

        private static void Write(HttpListenerContext context, int status, JsonNode body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            int port = 0;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: AppStoreServer <port> <apps.json> [refuse]");
                Environment.Exit(2);
            }
            using var server = new StoreServer(port, Path.GetFullPath(args[1])) { Refuse = args.Length > 2 && args[2] == "refuse" };
            Console.WriteLine("app store on http://127.0.0.1:" + port + (server.Refuse ? " (refusing)" : ""));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
