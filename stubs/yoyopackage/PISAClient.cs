// Stand-in for the PISA websocket client library (yoyopackage.PISAClient) that SAF's
// SAFAPIWebsocketConnection (065) starts: init connects to the local "Dseal" server on port 9166
// through the PISA IPC proxy (stubs/Tizen.TV.Service.Pisa); once connected, the callback registered
// as "SetSealInitCallback" receives {"sealayer_version":"1.0.0"}, on the given scheduler when one is set.
// A callback is a delegate taking one LitJson.JsonData and returning a string.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using LitJson;
using Tizen.TV.Service.Pisa.IPC;

namespace yoyopackage
{
    public static class PISAClient
    {
        private const int DsealPort = 9166;
        private static readonly ConcurrentDictionary<string, Delegate> callbacks = new ConcurrentDictionary<string, Delegate>();
        private static TaskScheduler scheduler;
        private static PisaIPCProxy proxy;

        public static void SetScheduler(TaskScheduler taskScheduler, Thread uiThread)
        {
            scheduler = taskScheduler;
        }

        public static void SetCallback(string callbackName, Delegate callback)
        {
            if (!string.IsNullOrEmpty(callbackName) && callback != null)
            {
                callbacks[callbackName] = callback;
            }
        }

        /// <summary>
        /// Connects; a failed connection is tried again after retryPeriod ms, up to 3 more times.
        /// </summary>
        public static void init(string appName, int retryPeriod)
        {
            Connect(appName, retryPeriod, 3);
        }

        private static void Connect(string appName, int retryPeriod, int retries)
        {
            var p = new PisaIPCProxy();
            p.RegisterUserCallback(PisaIPCProxyCallbackTypes.OPEN, (response, data) =>
            {
                proxy = p;
                var version = new JsonData();
                version["sealayer_version"] = "1.0.0";
                Call("SetSealInitCallback", version);
            }, null);
            p.RegisterUserCallback(PisaIPCProxyCallbackTypes.ERROR, (response, data) =>
            {
                if (retries > 0)
                {
                    Thread.Sleep(retryPeriod);
                    Connect(appName, retryPeriod, retries - 1);
                }
            }, null);
            p.SetConnect(DsealPort, appName);
        }

        private static void Call(string name, JsonData value)
        {
            if (!callbacks.TryGetValue(name, out var cb))
            {
                return;
            }

            if (scheduler != null)
            {
                Task.Factory.StartNew(() => cb.DynamicInvoke(value), CancellationToken.None, TaskCreationOptions.None, scheduler);
            }
            else
            {
                cb.DynamicInvoke(value);
            }
        }
    }
}
