// Stand-in for the platform's RPC ports (Tizen.Applications.RPCPort): a proxy connects to a stub listening
// in this process on the named port (any application id names this program); each connection has a main and
// a callback port, each a queue of parcels. A parcel sent to a stub's main port raises the stub's
// OnReceivedEvent, one sent to a proxy's callback port the proxy's; reading a parcel from a port waits for
// the next one. A connect to a port that nobody listens on here is printed as one line and fails
// (InvalidIOException), as the platform's connect to an app it cannot reach.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Tizen.Applications.RPCPort
{
    public class InvalidIOException : InvalidOperationException
    {
        public InvalidIOException() : base("Invalid I/O on the port")
        {
        }
    }

    public class InvalidProtocolException : InvalidOperationException
    {
        public InvalidProtocolException() : base("Invalid protocol")
        {
        }
    }

    public class InvalidCallbackException : InvalidOperationException
    {
        public InvalidCallbackException() : base("Invalid callback")
        {
        }
    }

    public class NotConnectedSocketException : InvalidOperationException
    {
        public NotConnectedSocketException() : base("Not connected")
        {
        }
    }

    public class Port
    {
        public enum Type
        {
            Main,
            Callback,
        }

        internal readonly BlockingCollection<byte[]> inbox = new BlockingCollection<byte[]>();
        internal Port peer;
        internal Action onReceived;
        private readonly object order = new object();

        /// <summary>Queues the parcel on the other end and tells that end's owner, in sending order.</summary>
        internal void Write(byte[] data)
        {
            Port target = peer ?? throw new InvalidIOException();
            target.inbox.Add(data);
            if (target.onReceived != null)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    lock (target.order)
                    {
                        target.onReceived();
                    }
                });
            }
        }

        internal byte[] Read()
        {
            if (!inbox.TryTake(out byte[] data, TimeSpan.FromSeconds(30)))
            {
                throw new InvalidIOException();
            }
            return data;
        }

        internal void Close()
        {
            peer = null;
            inbox.CompleteAdding();
        }
    }

    /// <summary>A parcel: values written in order and read back in the same order.</summary>
    public class Parcel : IDisposable
    {
        private readonly MemoryStream stream;
        private readonly BinaryWriter writer;
        private readonly BinaryReader reader;

        public Parcel()
        {
            stream = new MemoryStream();
            writer = new BinaryWriter(stream, Encoding.UTF8, true);
        }

        /// <summary>The next parcel that arrived on the port (waits for it).</summary>
        public Parcel(Port port)
        {
            if (port == null)
            {
                throw new InvalidIOException();
            }
            stream = new MemoryStream(port.Read());
            reader = new BinaryReader(stream, Encoding.UTF8, true);
        }

        public void WriteInt(int value) => writer.Write(value);

        public void WriteBool(bool value) => writer.Write(value);

        public void WriteString(string value) => writer.Write(value ?? "");

        public void WriteBundle(Bundle value) => writer.Write(value == null ? "" : value.Encode());

        public int ReadInt() => reader.ReadInt32();

        public bool ReadBool() => reader.ReadBoolean();

        public string ReadString() => reader.ReadString();

        public Bundle ReadBundle()
        {
            string text = reader.ReadString();
            return text.Length == 0 ? new Bundle() : Bundle.Decode(text);
        }

        public void Send(Port port)
        {
            if (port == null)
            {
                throw new InvalidIOException();
            }
            writer.Flush();
            port.Write(stream.ToArray());
        }

        public void Dispose()
        {
            writer?.Dispose();
            reader?.Dispose();
            stream.Dispose();
            GC.SuppressFinalize(this);
        }
    }

    public abstract class StubBase : IDisposable
    {
        private static readonly List<StubBase> listening = new List<StubBase>();
        private readonly Dictionary<string, Port[]> clients = new Dictionary<string, Port[]>();
        private int nextInstance;

        protected StubBase(string portName)
        {
            PortName = portName ?? throw new ArgumentNullException(nameof(portName));
        }

        internal string PortName { get; }

        protected void Listen()
        {
            lock (listening)
            {
                if (!listening.Contains(this))
                {
                    listening.Add(this);
                }
            }
        }

        /// <summary>The client's port of that type (Main: requests and replies; Callback: events to the client).</summary>
        protected Port GetPort(Port.Type t, string instance)
        {
            lock (clients)
            {
                return clients.TryGetValue(instance, out Port[] ports) ? ports[(int)t] : throw new InvalidIOException();
            }
        }

        internal static StubBase Find(string portName)
        {
            lock (listening)
            {
                return listening.FirstOrDefault(s => s.PortName == portName);
            }
        }

        /// <summary>A proxy connects: returns the proxy's ends (main, callback).</summary>
        internal Port[] Accept(string sender, out string instance)
        {
            var stubMain = new Port();
            var stubCallback = new Port();
            var proxyMain = new Port { peer = stubMain };
            var proxyCallback = new Port { peer = stubCallback };
            stubMain.peer = proxyMain;
            stubCallback.peer = proxyCallback;
            string id = instance = sender + "@" + Interlocked.Increment(ref nextInstance);
            stubMain.onReceived = () => OnReceivedEvent(sender, id, stubMain);
            lock (clients)
            {
                clients[id] = new[] { stubMain, stubCallback };
            }
            OnConnectedEvent(sender, id);
            return new[] { proxyMain, proxyCallback };
        }

        internal void Disconnect(string sender, string instance)
        {
            lock (clients)
            {
                if (clients.TryGetValue(instance, out Port[] ports))
                {
                    clients.Remove(instance);
                    ports[0].Close();
                    ports[1].Close();
                }
            }
            OnDisconnectedEvent(sender, instance);
        }

        protected abstract void OnConnectedEvent(string sender, string instance);
        protected abstract void OnDisconnectedEvent(string sender, string instance);
        protected abstract bool OnReceivedEvent(string sender, string instance, Port port);
        protected abstract void OnTerminatedEvent();

        public void Dispose()
        {
            lock (listening)
            {
                listening.Remove(this);
            }
            GC.SuppressFinalize(this);
        }
    }

    public abstract class ProxyBase : IDisposable
    {
        private StubBase stub;
        private string instance;

        /// <summary>The main port: requests out, replies in.</summary>
        protected Port Port { get; private set; }

        /// <summary>The callback port: events from the stub.</summary>
        protected Port CallbackPort { get; private set; }

        protected void Connect(string appId, string portName)
        {
            StubBase target = StubBase.Find(portName);
            if (target == null)
            {
                Console.WriteLine("rpc-port: " + appId + " " + portName + " (not listening here)");
                throw new InvalidIOException();
            }
            Port[] ends = target.Accept(ApplicationManager.CurrentApplication.ApplicationId, out instance);
            stub = target;
            Port = ends[0];
            CallbackPort = ends[1];
            CallbackPort.onReceived = () => OnReceivedEvent(appId, portName);
            OnConnectedEvent(appId, portName, Port);
        }

        protected abstract void OnConnectedEvent(string endPoint, string portName, Port port);
        protected abstract void OnDisconnectedEvent(string endPoint, string portName);
        protected abstract void OnReceivedEvent(string endPoint, string portName);
        protected abstract void OnRejectedEvent(string endPoint, string portName);

        public void Dispose()
        {
            stub?.Disconnect(ApplicationManager.CurrentApplication.ApplicationId, instance);
            stub = null;
            GC.SuppressFinalize(this);
        }
    }
}
