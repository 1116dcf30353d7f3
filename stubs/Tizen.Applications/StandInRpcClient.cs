// Stand-in for another application process on the device that talks with this program over RPC ports (the
// business-process / view plug-in apps that ask the home app for message boxes, toasts and CoBA services). They
// speak the CoBA custom IPC framing (060 CustomIPC): a parcel of method id, function id and encoded bundle.
// Host input lines:
//   rpc <app id> <port> <function> key=value ...   connects as <app id> to <port> listening here and sends the
//                                                   function with the bundle (a sync call; values are URL-escaped:
//                                                   %20 for a space); prints "rpc-reply: ..."
//   rpc listen <port>                               that app listens on <port>; every call it gets is printed as
//                                                   "rpc-received: <port> <function> key=value ..."
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications.RPCPort
{
    internal static class StandInRpcClient
    {
        private const int SendSync = 4;

        private static readonly Dictionary<string, Port[]> connections = new Dictionary<string, Port[]>();
        private static readonly List<ListeningApp> listeners = new List<ListeningApp>();

        private sealed class ListeningApp : StubBase
        {
            internal ListeningApp(string port) : base(port)
            {
                Listen();
            }

            protected override void OnConnectedEvent(string sender, string instance) { }

            protected override void OnDisconnectedEvent(string sender, string instance) { }

            protected override void OnTerminatedEvent() { }

            protected override bool OnReceivedEvent(string sender, string instance, Port port)
            {
                using (var parcel = new Parcel(port))
                {
                    parcel.ReadInt();
                    string function = parcel.ReadString();
                    string bundle = parcel.ReadString();
                    Console.WriteLine("rpc-received: " + PortName + " " + function + Words(bundle));
                }
                return true;
            }
        }

        /// <summary>Handles an "rpc ..." input line; false for any other line.</summary>
        internal static bool HostLine(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "rpc" && words[1] == "listen")
            {
                listeners.Add(new ListeningApp(words[2]));
                return true;
            }
            if (words.Length < 4 || words[0] != "rpc")
            {
                return false;
            }
            string key = words[1] + " " + words[2];
            if (!connections.TryGetValue(key, out Port[] ends))
            {
                StubBase target = StubBase.Find(words[2]);
                if (target == null)
                {
                    Console.WriteLine("rpc-port: " + words[2] + " (not listening here)");
                    return true;
                }
                ends = target.Accept(words[1], out _);
                connections[key] = ends;
            }
            var data = new Bundle();
            foreach (string word in words.Skip(4))
            {
                int eq = word.IndexOf('=');
                if (eq > 0)
                {
                    data.AddItem(word.Substring(0, eq), Uri.UnescapeDataString(word.Substring(eq + 1)));
                }
            }
            using (var parcel = new Parcel())
            {
                parcel.WriteInt(SendSync);
                parcel.WriteString(words[3]);
                parcel.WriteString(data.Encode());
                parcel.Send(ends[0]);
            }
            using (var reply = new Parcel(ends[0]))
            {
                reply.ReadInt();
                reply.ReadString();
                Console.WriteLine("rpc-reply: " + words[3] + Words(reply.ReadString()));
            }
            return true;
        }

        private static string Words(string encoded)
        {
            if (string.IsNullOrEmpty(encoded))
            {
                return "";
            }
            Bundle b = Bundle.Decode(encoded);
            return string.Concat(b.Keys.Select(k => " " + k + "=" + (b.TryGetItem(k, out string v) ? v : "")));
        }
    }
}
