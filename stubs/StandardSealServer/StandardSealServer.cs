// Stand-in for the TV's local "Dseal" PISA server that the Standard Seal client (067) talks to on
// port 9166. It listens on 127.0.0.1 only. Each request line is a bundle {"id", "Class", "Req"}
// where Req is the caller's JSON request {module, func, id, ...}; the answer line is
// {"id", "class": module, "req": func, "rsp": ...}. The answer of a request comes from the
// handler registered for its module and function; an unknown module or function is answered
// "invalid module" / "invalid function", as the server does.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandardSealServer
{
    public class SealServer : IDisposable
    {
        public const int DefaultPort = 9166;

        private readonly TcpListener _listener;
        private readonly ConcurrentDictionary<string, Func<JsonObject, JsonNode>> _handlers = new ConcurrentDictionary<string, Func<JsonObject, JsonNode>>();

        public SealServer(int port = DefaultPort)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// The handler gets the request object and returns the reply's "rsp" (a string or any
        /// JSON value).
        /// </summary>
        public void Handle(string module, string func, Func<JsonObject, JsonNode> handler) => _handlers[module + "/" + func] = handler;

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose() => _listener.Stop();

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // Stopped (Dispose) before the loop asked for the next client.
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        writer.WriteLine(Answer(line));
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private string Answer(string line)
        {
            var bundle = JsonNode.Parse(line).AsObject();
            var request = JsonNode.Parse((string)bundle["Req"]).AsObject();
            var module = (string)request["module"];
            var func = (string)request["func"];

            JsonNode rsp;
            if (_handlers.TryGetValue(module + "/" + func, out var handler))
                rsp = handler(request);
            else if (!_handlers.Keys.Any(k => k.StartsWith(module + "/", StringComparison.Ordinal)))
                rsp = "invalid module";
            else
                rsp = "invalid function";

            var answer = new JsonObject
            {
                ["id"] = (int)bundle["id"],
                ["class"] = module,
                ["req"] = func,
                ["rsp"] = rsp,
            };
            return answer.ToJsonString();
        }
    }
}
