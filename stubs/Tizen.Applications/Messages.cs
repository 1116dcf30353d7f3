// Stand-in for the platform's message ports (Tizen.Applications.Messages): a message sent to a port that is
// listening here (this program's, or one of an application whose stand-in runs in this process, see
// StandInApplications) is delivered to it (a copy of the bundle, on the host loop); a message to any other
// application's port is printed as one line ("message: <app id> <port> key=value ...") and dropped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications.Messages
{
    public class MessagePort : IDisposable
    {
        private static readonly List<MessagePort> listening = new List<MessagePort>();

        public MessagePort(string portName, bool trusted)
        {
            if (string.IsNullOrEmpty(portName))
            {
                throw new ArgumentException("Invalid port name", nameof(portName));
            }
            PortName = portName;
            this.trusted = trusted;
        }

        private string ownerAppId;

        /// <summary>A port of the given application (a stand-in of that application running in this process).</summary>
        public MessagePort(string portName, bool trusted, string appId) : this(portName, trusted)
        {
            ownerAppId = appId;
        }

        /// <summary>The application that owns this port: this program's unless given.</summary>
        public string AppId => ownerAppId ?? ApplicationManager.CurrentApplication.ApplicationId;

        private readonly bool trusted;

        public string PortName { get; }

        public bool Listening { get; private set; }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void Listen()
        {
            lock (listening)
            {
                if (Listening)
                {
                    throw new InvalidOperationException("Already listening: " + PortName);
                }
                listening.Add(this);
                Listening = true;
            }
        }

        public void StopListening()
        {
            lock (listening)
            {
                if (!Listening)
                {
                    throw new InvalidOperationException("Not listening: " + PortName);
                }
                listening.Remove(this);
                Listening = false;
            }
        }

        public void Send(Bundle message, string remoteAppId, string remotePortName)
        {
            Send(message, remoteAppId, remotePortName, false);
        }

        public void Send(Bundle message, string remoteAppId, string remotePortName, bool trusted)
        {
            if (message == null || remoteAppId == null || remotePortName == null)
            {
                throw new ArgumentNullException(message == null ? nameof(message) : remoteAppId == null ? nameof(remoteAppId) : nameof(remotePortName));
            }
            MessagePort target = Find(remoteAppId, remotePortName, trusted);
            if (target == null)
            {
                Console.WriteLine("message: " + remoteAppId + " " + remotePortName + message.Describe());
                return;
            }
            var args = new MessageReceivedEventArgs(message.Copy(), new RemoteValues(AppId, PortName));
            HostLoop.Deliver(() => target.MessageReceived?.Invoke(target, args));
        }

        internal static MessagePort Find(string appId, string portName, bool trusted)
        {
            lock (listening)
            {
                return listening.FirstOrDefault(p => p.AppId == appId && p.PortName == portName && p.trusted == trusted);
            }
        }

        public void Dispose()
        {
            lock (listening)
            {
                listening.Remove(this);
                Listening = false;
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>The sender of a received message.</summary>
    public class RemoteValues
    {
        internal RemoteValues(string appId, string portName)
        {
            AppId = appId;
            PortName = portName;
        }

        public string AppId { get; }
        public string PortName { get; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        internal MessageReceivedEventArgs(Bundle message, RemoteValues remote)
        {
            Message = message;
            Remote = remote;
        }

        public Bundle Message { get; }

        public RemoteValues Remote { get; }
    }

    /// <summary>A port of another application: running when that application listens on it here.</summary>
    public class RemotePort : IDisposable
    {
        private readonly string appId;
        private readonly string portName;
        private readonly bool trusted;

        public RemotePort(string appId, string portName, bool trusted)
        {
            this.appId = appId ?? throw new ArgumentNullException(nameof(appId));
            this.portName = portName ?? throw new ArgumentNullException(nameof(portName));
            this.trusted = trusted;
        }

        public bool IsRunning() => MessagePort.Find(appId, portName, trusted) != null;

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
