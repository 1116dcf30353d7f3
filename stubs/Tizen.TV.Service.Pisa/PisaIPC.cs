// Stand-in for the platform's PISA IPC client (Tizen.TV.Service.Pisa.IPC): a proxy connected to a
// local PISA server by port. Here the connection is a TCP stream on this machine (the host is the
// setting PISA_IPC_HOST, default 127.0.0.1); a bundle travels as one line of JSON, and each line the
// server sends back is delivered as a bundle whose "result" is that line (or, without a bundle
// callback, as a MESSAGE).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Tizen.TV.Service.Pisa.IPC
{
    public enum PisaIPCProxyCallbackTypes
    {
        OPEN,
        CLOSE,
        ERROR,
        MESSAGE,
    }

    public delegate void PisaIPCProxyCallback(string response, object data);
    public delegate void PisaIPCBundleCallback(PisaIPCBundle bundle, object data);

    /// <summary>
    /// Named parameters of one message.
    /// </summary>
    public class PisaIPCBundle
    {
        internal readonly Dictionary<string, object> Params = new Dictionary<string, object>();

        public void SetParamInt(string key, int value) => Params[key] = value;
        public void SetParamString(string key, string value) => Params[key] = value;

        public bool GetParamString(string key, out string value)
        {
            value = Params.TryGetValue(key, out var v) ? v as string : null;
            return value != null;
        }
    }

    public class PisaIPCProxy
    {
        private readonly ConcurrentDictionary<PisaIPCProxyCallbackTypes, (PisaIPCProxyCallback cb, object data)> _callbacks = new ConcurrentDictionary<PisaIPCProxyCallbackTypes, (PisaIPCProxyCallback, object)>();
        private (PisaIPCBundleCallback cb, object data)? _bundleCallback;
        private readonly object _sendLock = new object();
        private TcpClient _client;
        private StreamWriter _writer;

        public void RegisterUserCallback(PisaIPCProxyCallbackTypes type, PisaIPCProxyCallback callback, object data) => _callbacks[type] = (callback, data);
        public void UnregisterUserCallback(PisaIPCProxyCallbackTypes type) => _callbacks.TryRemove(type, out _);
        public void RegisterBundleCallback(PisaIPCBundleCallback callback, object data) => _bundleCallback = (callback, data);
        public void UnregisterBundleCallback() => _bundleCallback = null;

        /// <summary>
        /// Connects in the background; OPEN is called once connected, ERROR when the server cannot
        /// be reached.
        /// </summary>
        public void SetConnect(int port, string name)
        {
            var host = Environment.GetEnvironmentVariable("PISA_IPC_HOST") ?? "127.0.0.1";
            new Thread(() =>
            {
                try
                {
                    var client = new TcpClient();
                    client.Connect(host, port);
                    var stream = client.GetStream();
                    lock (_sendLock)
                    {
                        _client = client;
                        _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    }
                    Call(PisaIPCProxyCallbackTypes.OPEN, name);
                    Receive(client, new StreamReader(stream, Encoding.UTF8));
                }
                catch (Exception e)
                {
                    Call(PisaIPCProxyCallbackTypes.ERROR, e.Message);
                }
            }) { IsBackground = true }.Start();
        }

        public void SetDisconnect()
        {
            lock (_sendLock)
            {
                _client?.Close();
                _client = null;
                _writer = null;
            }
        }

        public bool IsConnected()
        {
            lock (_sendLock)
            {
                return _client != null && _client.Connected;
            }
        }

        public bool SendBundle(PisaIPCBundle bundle)
        {
            lock (_sendLock)
            {
                if (_writer == null) return false;
                try
                {
                    _writer.WriteLine(JsonSerializer.Serialize(bundle.Params));
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }

        private void Receive(TcpClient client, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var bundleCallback = _bundleCallback;
                    if (bundleCallback != null)
                    {
                        var bundle = new PisaIPCBundle();
                        bundle.SetParamString("result", line);
                        bundleCallback.Value.cb(bundle, bundleCallback.Value.data);
                    }
                    else
                    {
                        Call(PisaIPCProxyCallbackTypes.MESSAGE, line);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (_sendLock)
            {
                if (_client == client)
                {
                    _client = null;
                    _writer = null;
                }
            }
            Call(PisaIPCProxyCallbackTypes.CLOSE, "closed");
        }

        private void Call(PisaIPCProxyCallbackTypes type, string response)
        {
            if (_callbacks.TryGetValue(type, out var entry))
            {
                entry.cb(response, entry.data);
            }
        }
    }
}
