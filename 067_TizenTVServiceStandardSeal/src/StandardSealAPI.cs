/*
 * Exposes a single shared object that forwards initialization, synchronous and asynchronous
 * requests, named callback registration and teardown to StandardPISAClient. Most calls are wrapped
 * in debug logging.
 */
using System;

using System.Collections.Concurrent;


using Tizen;

using System.Threading.Tasks;

namespace Tizen.TV.Service.StandardSeal
{
    /// <summary>
    /// Takes a string and returns a string; used both for asynchronous replies and for named
    /// callbacks.
    /// </summary>
    public delegate string ReceiveDelegate(string InValue);


    public class StandardSealAPI
    {
        /// <summary>
        /// Created once when the type is first used; Instance always returns this same object.
        /// </summary>
        internal static readonly StandardSealAPI instance = new StandardSealAPI();

        // return the single instance of the standard seal API
        public static StandardSealAPI Instance()
        {
            return instance;
        }

        // send message to pisa server synchronously
        public string SendSyncRequest(string request)
        {
            SealLogger.D("Start, request = " + request);
            string response = StandardPISAClient.SendSync(request);
            SealLogger.D("End, response = " + response);
            return response;
        }

        // send message to pisa server asynchronously
        public void SendAsyncRequest(string request, ReceiveDelegate callback)
        {
            SealLogger.D("Start, request = " + request);
            // Returns without waiting; the reply is delivered through callback.
            StandardPISAClient.SendAsync(request, callback);
        }

        // call pisa module to initialize
        public void SyncInit(string callerAppId, int retryPeriod = 3000)
        {
            SealLogger.D("Start");
            StandardPISAClient.Init(callerAppId, retryPeriod);
            SealLogger.D("End");
        }

        // call pisa module to initialize
        public async global::System.Threading.Tasks.Task AsyncInit(string callerAppId, int retryPeriod = 3000)
        {
            SealLogger.D("Start");
            // Init runs on a thread-pool thread so the caller is not blocked, and any exception
            // from Init surfaces when the returned task is awaited.
            await Task.Run(() =>
            {
                StandardPISAClient.Init(callerAppId, retryPeriod);
            }
            );
        }

        // call pisa module to destroy
        public void Destroy()
        {
            SealLogger.D("Start");
            StandardPISAClient.Destroy();
            SealLogger.D("End");
        }

        /// <summary>
        /// Registers cbFunc with StandardPISAClient under callbackName.
        /// </summary>
        public void SetCallback(string callbackName, ReceiveDelegate cbFunc)
        {
            SealLogger.D("Start");
            StandardPISAClient.SetCallback(callbackName, cbFunc);
            SealLogger.D("End");
        }
    }
}
