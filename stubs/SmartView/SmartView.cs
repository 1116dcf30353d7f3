// Stand-in for the TV's multiscreen framework client (namespace SmartView): Service.GetLocal, channels with
// connect/disconnect, per-event message listeners and Publish. Channels of one name share an in-process hub.
using System;
using System.Collections.Generic;

namespace SmartView
{
    public class Error
    {
        public Error(long code, string name, string message) { Code = code; Name = name; Message = message; }
        public long Code { get; }
        public string Name { get; }
        public string Message { get; }
    }

    public class Client
    {
    }

    public class Message
    {
        public Message(string eventName, object data, Client from) { EventName = eventName; Data = data; From = from; }
        public string EventName { get; }
        public object Data { get; }
        public Client From { get; }
    }

    public class Service
    {
        private static readonly Service local = new Service();
        private readonly Dictionary<string, List<Channel>> hubs = new Dictionary<string, List<Channel>>();

        /// <summary>Answers the TV's own service at once.</summary>
        public static void GetLocal(Action<Service, Error> result) => result?.Invoke(local, null);

        public Channel CreateChannel(string uri) => new Channel(this, uri);

        internal void Join(Channel c) { lock (hubs) { if (!hubs.TryGetValue(c.Uri, out var l)) hubs[c.Uri] = l = new List<Channel>(); if (!l.Contains(c)) l.Add(c); } }
        internal void Leave(Channel c) { lock (hubs) { if (hubs.TryGetValue(c.Uri, out var l)) l.Remove(c); } }
        internal List<Channel> Members(string uri) { lock (hubs) { return hubs.TryGetValue(uri, out var l) ? new List<Channel>(l) : new List<Channel>(); } }
    }

    public class Channel
    {
        private readonly Service service;
        private readonly Dictionary<string, List<Action<Message>>> listeners = new Dictionary<string, List<Action<Message>>>();
        private Action<Error> onError;
        private bool connected;

        internal Channel(Service service, string uri) { this.service = service; Uri = uri; }

        public string Uri { get; }
        public Client Me { get; } = new Client();

        public bool IsConnected() => connected;

        public void Connect(Action<Client, Error> result = null)
        {
            connected = true;
            service.Join(this);
            result?.Invoke(Me, null);
        }

        public void Disconnect(Action<Client, Error> result = null)
        {
            connected = false;
            service.Leave(this);
            result?.Invoke(Me, null);
        }

        public void SetOnErrorListener(Action<Error> listener) => onError = listener;

        public void AddOnMessageListener(string eventName, Action<Message> listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(eventName, out var l)) listeners[eventName] = l = new List<Action<Message>>();
                l.Add(listener);
            }
        }

        public void RemoveOnMessageListeners(string eventName = null)
        {
            lock (listeners)
            {
                if (eventName == null) listeners.Clear(); else listeners.Remove(eventName);
            }
        }

        /// <summary>Delivers the message to the listeners of the event on every connected channel of this name.</summary>
        public void Publish(string eventName, object data, string target = "all")
        {
            if (!connected)
            {
                onError?.Invoke(new Error(-1, "NotConnected", "channel is not connected"));
                return;
            }
            var msg = new Message(eventName, data, Me);
            foreach (var c in service.Members(Uri))
            {
                c.Deliver(msg);
            }
        }

        private void Deliver(Message msg)
        {
            List<Action<Message>> l;
            lock (listeners)
            {
                if (!listeners.TryGetValue(msg.EventName, out var found)) return;
                l = new List<Action<Message>>(found);
            }
            foreach (var a in l) a(msg);
        }
    }
}
