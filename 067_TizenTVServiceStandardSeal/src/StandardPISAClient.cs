/*
 * Sends JSON requests to a local service through a Pisa IPC proxy and routes the replies back to
 * callers, either blocking or by callback. Init stores the caller name and retry period, then
 * connects. TryConnect, under ThisLock, rebuilds the proxy through InitInternal and waits on
 * TryConnected, which the proxy's OPEN callback sets through OnInitCallback. SendSync and
 * SendAsync tag each request with a session id whose high bits mark it as sync or async, then send
 * it as a bundle on a background task. Replies from both message callbacks go through
 * OnMessageCallback, which uses the id to wake a waiting SendSync or to run a stored async
 * callback.
 */
using System;
using System.Text;
using System.Threading;
using System.Text.Json;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using System.Collections.Concurrent;
using Tizen.TV.Service.Pisa.IPC;

namespace Tizen.TV.Service.StandardSeal
{
    internal class StandardPISAClient
    {
        /// <summary>
        /// Reported to the registered init callback as "sealayer_version" each time the proxy
        /// opens.
        /// </summary>
        private static string SealayerVersion = "1.0.0";
        private static PisaIPCProxy Proxy = null;
        /// <summary>
        /// Passed to SetConnect and to every callback registration, so it must be set before
        /// InitInternal runs.
        /// </summary>
        private static string CallerClassName = "";
        private static readonly object ThisLock = new object();
        /// <summary>
        /// Reset before each connection attempt and set by OnInitCallback when the proxy reports
        /// OPEN; TryConnect waits on it.
        /// </summary>
        private static readonly AutoResetEvent TryConnected = new AutoResetEvent(false);
        private const int DsealPISAPort = 9166;

        /// <summary>
        /// TryAdd keeps the first delegate stored under a name, so registering the same name again
        /// leaves the old one in place. Only "SetSealInitCallback" is looked up here.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ReceiveDelegate> RegisteredCallback = new ConcurrentDictionary<string, ReceiveDelegate>();
        /// <summary>
        /// Holds one callback per pending async session; OnMessageCallback removes it on the first
        /// matching reply, so each callback runs at most once.
        /// </summary>
        private static readonly ConcurrentDictionary<uint, ReceiveDelegate> AsyncCallback = new ConcurrentDictionary<uint, ReceiveDelegate>();
        /// <summary>
        /// SendSync adds an entry before sending and removes it after the reply or the timeout, so
        /// a reply that arrives later finds no entry.
        /// </summary>
        private static readonly ConcurrentDictionary<uint, WaitItem> SyncSession = new ConcurrentDictionary<uint, WaitItem>();

        /// <summary>
        /// The init callback is started on this scheduler, not on the IPC callback thread.
        /// </summary>
        private static global::System.Threading.Tasks.TaskScheduler Scheduler = Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler();
        /// <summary>
        /// RetryPeriod is the wait per attempt in ms; MaxRetryCount is the number of reconnects
        /// after the first attempt, so at most 4 InitInternal calls and, with the default, about
        /// 12000 ms of waiting.
        /// </summary>
        private static int RetryPeriod = 3000;
        private static readonly int MaxRetryCount = 3;

        /// <summary>
        /// Pairs the signal a blocked SendSync waits on with the reply text that OnMessageCallback
        /// stores before setting it.
        /// </summary>
        private class WaitItem
        {
            public readonly AutoResetEvent Replied = new AutoResetEvent(false);
            public string Response;

            ~WaitItem()
            {
                Replied.Dispose();
            }
        }

        private static class MessageType
        {
            /// <summary>
            /// Flags in bits 24 and 25 of a session id; OnMessageCallback checks Sync first.
            /// </summary>
            public const uint Sync = 0x1000000;
            public const uint Async = 0x2000000;

            /// <summary>
            /// Builds flag | (low 8 bits of thread id &lt;&lt; 16) | 16 random bits. Example: Sync,
            /// thread 5, random 0x1234 gives 0x01051234. The top bits stay clear, so the value fits
            /// a positive int when cast.
            /// </summary>
            public static uint GetUniqueId(uint primaryKey)
            {
                uint lowerKey = (uint)(Thread.CurrentThread.ManagedThreadId & 0xFF);
                uint randomKey = (uint)(new Random().Next(0x10000));
                return primaryKey | (lowerKey << 16) | randomKey;
            }

            public static bool IsSync(uint key)
            {
                return (key & Sync) == Sync;
            }

            public static bool IsAsync(uint key)
            {
                return (key & Async) == Async;
            }
        }

        /// <summary>
        /// Blocks the caller until TryConnect finishes, which can take several retry periods.
        /// </summary>
        public static void Init(string callerAppId, int retryPeriod = 3000)
        {
            lock (ThisLock)
            {
                // With no caller id, the current tick count is used as the connection name.
                CallerClassName = string.IsNullOrEmpty(callerAppId) ? global::System.DateTime.Now.Ticks.ToString() : callerAppId;
                RetryPeriod = retryPeriod;
            }

            TryConnect();
        }

        /// <summary>
        /// Disconnects and unregisters only while connected; a proxy that exists but is not
        /// connected is left as is. Returns false only when teardown throws.
        /// </summary>
        public static bool Destroy()
        {
            lock (ThisLock)
            {
                SealLogger.D("Start");
                try
                {
                    if (Proxy!=null && Proxy.IsConnected())
                    {
                        Proxy.SetDisconnect();
                        UnregisterCallback();
                        Proxy = null;
                    }
                }
                catch (Exception e)
                {
                    SealLogger.E($"error: {e}");
                    return false;
                }
                SealLogger.D("End");
                return true;
            }
        }

        /// <summary>
        /// Empty or null names are logged and ignored.
        /// </summary>
        public static void SetCallback(string callbackName, ReceiveDelegate cbFunc)
        {
            SealLogger.D("Start, Caller: " + CallerClassName);
            if (string.IsNullOrEmpty(callbackName))
            {
                SealLogger.E("Callback name is null or empty");
                return;
            }
            try
            {
                RegisteredCallback.TryAdd(callbackName, cbFunc);
                SealLogger.D("callbackName: " + callbackName);
                SealLogger.D($"RegisteredCallback.Count: {RegisteredCallback.Count}");
            }
            catch (Exception e)
            {
                SealLogger.E($"error: {e}");
            }
        }

        /// <summary>
        /// Always returns the string built by ResponseMessageManage: the judged reply, or an error
        /// result on invalid input, failed connection, timeout or exception. The caller blocks for
        /// up to 30000 ms plus any connection time.
        /// </summary>
        public static string SendSync(string request)
        {
            SealLogger.D("Start, Caller: " + CallerClassName);
            var manage = new ResponseMessageManage();

            try
            {
                uint sessionId = MessageType.GetUniqueId(MessageType.Sync);
                JsonObject json = JsonNode.Parse(request).AsObject();
                // Add throws if the request already has an "id"; the catch below then returns an
                // error result.
                json.Add("id", (int)sessionId);
                var message = json.ToJsonString();

                manage.response.id = (int)sessionId;
                manage.response.module = (string)json["module"];
                manage.response.func = (string)json["func"];

                // Validation runs before connecting, so an invalid request never triggers a
                // connection attempt.
                if (!manage.CheckIsValid())
                {
                    SealLogger.E("input request is invalid");
                    return manage.GetResponse();
                }

                if (!TryConnect())
                {
                    SealLogger.E("IPC is down, return");
                    manage.SetErrorResult("IPC is down");
                    return manage.GetResponse();
                }

                // The entry is stored before sending so that a fast reply still finds its waiter.
                WaitItem item = new WaitItem();
                SyncSession[sessionId] = item;
                SendInternal(sessionId, manage.response.module, message);

                SealLogger.D($"Tried to send message, waiting for responseMsg {sessionId} ...");
                if (item.Replied.WaitOne(30000))
                {
                    SealLogger.D($"ResponseObject {sessionId} received.");
                    manage.JudgeResult(item.Response);
                }
                else
                {
                    SealLogger.E($"Timeout ({30000} ms) for receiving responseMsg {sessionId}");
                    manage.SetErrorResult("timeout for receiving responseMsg");
                }

                WaitItem waitItem;
                // Removed whether or not a reply came.
                SyncSession.TryRemove(sessionId, out waitItem);
            }
            catch (Exception e)
            {
                SealLogger.E($"error: {e}");
                manage.SetErrorResult(e.Message);
            }

            SealLogger.D("End");
            return manage.GetResponse();
        }

        /// <summary>
        /// Unlike SendSync, parse errors and a duplicate "id" are not caught and reach the caller,
        /// and a null callback is only detected after parsing. On failure the callback runs at once
        /// on the caller's thread.
        /// </summary>
        public static void SendAsync(string request, ReceiveDelegate cbFunc)
        {
            SealLogger.D("Start, Caller: " + CallerClassName);

            uint sessionId = MessageType.GetUniqueId(MessageType.Async);
            JsonObject json = JsonNode.Parse(request).AsObject();
            json.Add("id", (int)sessionId);
            var message = json.ToJsonString();

            ResponseMessageManage manage = new ResponseMessageManage();
            manage.response.id = (int)sessionId;
            manage.response.module = (string)json["module"];
            manage.response.func = (string)json["func"];

            if (cbFunc == null)
            {
                SealLogger.E("callback is null, return");
                return;
            }

            if (!manage.CheckIsValid())
            {
                SealLogger.E("input request is invalid");
                cbFunc(manage.GetResponse());
                return;
            }

            if (!TryConnect())
            {
                SealLogger.E("IPC is down, return");
                manage.SetErrorResult("IPC is down");
                cbFunc(manage.GetResponse());
                return;
            }

            // Stored before sending so that an early reply can find it.
            AsyncCallback[sessionId] = cbFunc;
            SendInternal(sessionId, manage.response.module, message);
            SealLogger.D("End");
        }

        /// <summary>
        /// Replaces any existing proxy and disconnects it first. Callbacks are registered before
        /// SetConnect so the OPEN notification cannot be missed. Exceptions are only logged;
        /// TryConnect sees the outcome through IsConnected.
        /// </summary>
        private static void InitInternal()
        {
            SealLogger.D($"DsealPISAPort: {DsealPISAPort}, CallerClassName: {CallerClassName}");
            try
            {
                if (Proxy != null)
                {
                    Proxy.SetDisconnect();
                    UnregisterCallback();
                    Proxy = null;
                }
                Proxy = new PisaIPCProxy();
                if (Proxy == null)
                {
                    SealLogger.E("new Proxy returned null");
                    return;
                }
                RegisterCallback();
                Proxy.SetConnect(DsealPISAPort, CallerClassName);
            }
            catch (Exception e)
            {
                SealLogger.E($"error: {e}");
            }
            SealLogger.D("End");
        }

        /// <summary>
        /// Holds ThisLock for the whole attempt, so concurrent senders queue behind one connection
        /// attempt and then take the fast path if it succeeded.
        /// </summary>
        private static bool TryConnect()
        {
            lock (ThisLock)
            {
                if (CheckStatusInternal())
                {
                    return true;
                }

                // Clears any earlier signal so that an OPEN from a previous proxy does not end
                // this wait.
                TryConnected.Reset();
                InitInternal(); // first try

                int count = 0;
                // Trace with MaxRetryCount 3: waits fail with count 0, 1 and 2, each followed by
                // count++ and a reconnect; after the fourth failed wait count is 3 and the loop
                // ends.
                while (!TryConnected.WaitOne(RetryPeriod) && count < MaxRetryCount)
                {
                    count++;
                    SealLogger.E($"Didn't connect in {RetryPeriod} ms, retrying...{count}");
                    InitInternal();
                }

                // The result comes from IsConnected, not from whether the event was signalled.
                if (CheckStatusInternal())
                {
                    SealLogger.D("Successfully connected");
                    return true;
                }

                SealLogger.E("Connection failed");
                return false;
            }
        }

        /// <summary>
        /// All handlers share CallerClassName; UnregisterCallback removes them in reverse order.
        /// </summary>
        private static void RegisterCallback()
        {
            SealLogger.D("RegisterCallback");
            Proxy.RegisterUserCallback(PisaIPCProxyCallbackTypes.OPEN, OnPisaProxyOpened, CallerClassName);
            Proxy.RegisterUserCallback(PisaIPCProxyCallbackTypes.CLOSE, OnPisaProxyClosed, CallerClassName);
            Proxy.RegisterUserCallback(PisaIPCProxyCallbackTypes.ERROR, OnPisaProxyError, CallerClassName);
            Proxy.RegisterUserCallback(PisaIPCProxyCallbackTypes.MESSAGE, OnPisaProxyMessage, CallerClassName);
            Proxy.RegisterBundleCallback(OnPisaProxyBundleMessage, CallerClassName);
        }

        private static void UnregisterCallback()
        {
            SealLogger.D("UnregisterCallback");
            Proxy.UnregisterBundleCallback();
            Proxy.UnregisterUserCallback(PisaIPCProxyCallbackTypes.MESSAGE);
            Proxy.UnregisterUserCallback(PisaIPCProxyCallbackTypes.ERROR);
            Proxy.UnregisterUserCallback(PisaIPCProxyCallbackTypes.CLOSE);
            Proxy.UnregisterUserCallback(PisaIPCProxyCallbackTypes.OPEN);
        }

        /// <summary>
        /// Bundle replies carry the JSON in their "result" parameter and then follow the same path
        /// as plain messages.
        /// </summary>
        private static void OnPisaProxyBundleMessage(PisaIPCBundle bundle, Object data)
        {
            bundle.GetParamString("result", out string response);
            SealLogger.D("responseMsg: " + response);
            SealLogger.D("data: " + data);
            OnMessageCallback(response);
        }

        private static void OnPisaProxyMessage(string response, Object data)
        {
            SealLogger.D("responseMsg: " + response);
            SealLogger.D("data: " + data);
            OnMessageCallback(response);
        }

        /// <summary>
        /// The OPEN notification is what wakes TryConnect, by way of OnInitCallback.
        /// </summary>
        private static void OnPisaProxyOpened(string response, Object data)
        {
            SealLogger.D("PisaClient - Opened");
            SealLogger.D("responseMsg: " + response);
            SealLogger.D("data: " + data);
            OnInitCallback(SealayerVersion);
        }

        /// <summary>
        /// Only logged; waiting SendSync calls end by their timeout.
        /// </summary>
        private static void OnPisaProxyError(string response, Object data)
        {
            SealLogger.D("PisaClient - Error");
            SealLogger.D("responseMsg: " + response);
            SealLogger.D("data: " + data);
        }

        private static void OnPisaProxyClosed(string response, Object data)
        {
            SealLogger.D("PisaClient - Closed");
            SealLogger.D("responseMsg: " + response);
            SealLogger.D("data: " + data);
        }

        /// <summary>
        /// Packs the session id, the module as "Class" and the full JSON as "Req", then returns
        /// before the send happens.
        /// </summary>
        private static void SendInternal(uint sessionId, string className, string sendMessage)
        {
            PisaIPCBundle bundle = new PisaIPCBundle();
            bundle.SetParamInt("id", (int)sessionId);
            bundle.SetParamString("Class", (string)className);
            bundle.SetParamString("Req", (string)sendMessage);

            Task.Run(() =>
            {
                SealLogger.D("RequestMessage: " + sendMessage);
                try
                {
                    // Up to 5 sends, sleeping 200, 400, 800, 1600 and 3200 ms after each failure
                    // (6200 ms in all). A final failure is only logged, so SendSync times out and
                    // an async callback does not run. Proxy is read at send time, and an exception
                    // from a null proxy is caught below.
                    for (int i = 0, msec = 200; i < 5 && !Proxy.SendBundle(bundle); msec <<= 1)
                    {
                        Thread.Sleep(msec);
                        SealLogger.E("retry count: " + (++i));
                    }
                }
                catch (Exception e)
                {
                    SealLogger.E($"error: {e}");
                }
                SealLogger.D("End");
            });
        }

        private static bool CheckStatusInternal()
        {
            bool status = Proxy != null && Proxy.IsConnected();
            SealLogger.D($"CheckSealInitStatus: {status}");
            return status;
        }

        /// <summary>
        /// Expects a JSON object with a numeric "id" and an "rsp"; async replies also need "class"
        /// and "req". A missing property throws and is logged, which for a sync reply leaves the
        /// waiter to time out.
        /// </summary>
        protected static void OnMessageCallback(Object obj)
        {
            SealLogger.D("Start");
            try
            {
                string recved = obj?.ToString();

                JsonDocument jsonDoc = JsonDocument.Parse(recved);
                var sessionId = jsonDoc.RootElement.GetProperty("id").GetUInt32();

                if (MessageType.IsSync(sessionId))
                {
                    SealLogger.D("It's SendSync responseMsg");
                    if (SyncSession.TryGetValue(sessionId, out WaitItem item))
                    {
                        var rsp = jsonDoc.RootElement.GetProperty("rsp");
                        // A string rsp is unwrapped and any other kind is kept as raw JSON:
                        // "rsp":"ok" gives ok, and "rsp":{"a":1} gives {"a":1}.
                        item.Response = rsp.ValueKind == JsonValueKind.String ? rsp.ToString() : rsp.GetRawText();
                        item.Replied.Set();
                    }
                    else
                    {
                        SealLogger.D("SendSync had left before responseMsg arrived");
                    }
                }
                else if (MessageType.IsAsync(sessionId))
                {
                    SealLogger.D("It's SendAsync responseMsg");
                    // TryRemove makes a duplicate reply with the same id do nothing.
                    if (AsyncCallback.TryRemove(sessionId, out ReceiveDelegate cbFunc))
                    {
                        SealLogger.D("Calling AsyncCallback");
                        ResponseMessageManage manage = new ResponseMessageManage();
                        manage.response.id = (int)sessionId;
                        manage.response.module = jsonDoc.RootElement.GetProperty("class").GetString();
                        manage.response.func = jsonDoc.RootElement.GetProperty("req").GetString();
                        var rsp = jsonDoc.RootElement.GetProperty("rsp");
                        string rspStr = rsp.ValueKind == JsonValueKind.String ? rsp.ToString() : rsp.GetRawText();
                        manage.JudgeResult(rspStr);
                        SealLogger.D("callback rsp = " + manage.GetResponse());
                        // Runs on the IPC callback thread, unlike the init callback.
                        cbFunc(manage.GetResponse());
                        SealLogger.D("AsyncCallback end");
                    }
                }
                else
                {
                    SealLogger.E("wrong type, message is not sync or async");
                }
                jsonDoc.Dispose();
            }
            catch (Exception e)
            {
                SealLogger.E($"error: {e}");
            }
            SealLogger.D("End");
        }

        /// <summary>
        /// Sets TryConnected first, so TryConnect wakes even if the rest of this method throws.
        /// </summary>
        private static void OnInitCallback(Object obj)
        {
            try
            {
                TryConnected.Set();
                string result = obj?.ToString();
                SealLogger.D("result: " + (result ?? "null"));

                // With the default version this gives {"sealayer_version":"1.0.0"}.
                JsonObject temp = new JsonObject();
                temp.Add("sealayer_version", result);
                var initData = temp.ToJsonString();

                if (RegisteredCallback.TryGetValue("SetSealInitCallback", out ReceiveDelegate cbFunc))
                {
                    SealLogger.D("Calling SealInitCallback");
                    // Queued to the UI scheduler so this IPC callback does not block on the
                    // registered handler.
                    Task.Factory.StartNew(() => cbFunc(initData), new CancellationToken(), TaskCreationOptions.PreferFairness, Scheduler);
                }
                else
                {
                    SealLogger.D("There's no SealInitCallback");
                }
            }
            catch (Exception e)
            {
                SealLogger.E($"error: {e}");
            }
        }
    }
}
