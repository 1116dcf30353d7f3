/*
 * Fetches placement data over HTTP through one static worker shared by all FSCielDataManager
 * instances. The first constructor creates the worker, and it is dropped when the count of live
 * instances falls back to zero. A request is identified by its API path plus its serialized header
 * and parameters, and a usable result is cached under that identity for later callers. While one
 * caller's request for an identity is running, others with the same identity poll once a second
 * for up to 30 seconds, then read only from the cache. Listeners are recorded alongside, through
 * weak references.
 */
using System.Web;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System;

using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Class of Placement Information
    /// </summary>
    public sealed partial class FSCielDataManager
    {
        public enum APIType
        {
            Placement
        }

        /// <summary>
        /// Shared by all instances. stCnt counts instances constructed and not yet finalized, and
        /// the worker exists only while that count is above zero.
        /// </summary>
        private static FSCielDataManagerST st = null;
        private static int stCnt = 0;

        /// <summary>
        /// This method is used by constructer.
        /// - initialize the static value
        /// </summary>
        public FSCielDataManager()
        {
            lock (this)
            {
                if (stCnt == 0)
                {
                    st = new FSCielDataManagerST();
                }
                stCnt++;
            }
        }

        /// <summary>
        /// This method is used by destructor.
        /// - release the static value
        /// </summary>
        ~FSCielDataManager()
        {
            lock (this)
            {
                stCnt--;
                // When the last instance is finalized the worker is released, so the next
                // constructor builds a fresh one with an empty cache.
                if (stCnt == 0)
                {
                    st = null;
                }
            }
        }

        /// <summary>
        /// callback by FSCielDataManager
        /// </summary>
        public interface ICielDataChangedListener
        {
            void OnDataUpdate(APIType e, string data);
        }

        /// <summary>
        /// The Data Change Manager
        /// </summary>
        internal class FSCielDataManagerST
        {
            /// <summary>
            /// Number of one-second polls that WaitForRequestDone makes, which caps waiting at
            /// about 30 seconds.
            /// </summary>
            private const int MAX_WAIT_TIME = 30;

            // Store the list of listener.
            public class NotifyKey
            {
                public ICielDataChangedListener listener;
                public Dictionary<string, string> cielDataKey;
            }
            /// <summary>
            /// Listeners are held only weakly; each NotifyKey is kept alive as long as its listener,
            /// so an entry can be collected once the listener is gone.
            /// </summary>
            private List<WeakReference<NotifyKey>> cielDataChangedNotifyList = new List<WeakReference<NotifyKey>>();
            private ConditionalWeakTable<ICielDataChangedListener, NotifyKey> notifyKeyHolder = new ConditionalWeakTable<ICielDataChangedListener, NotifyKey>();
            
            /// <summary>
            /// Keyed by dictionary reference, so built-in key matching never finds an equal request
            /// made by a new call. GetCielDataCache compares serialized forms instead.
            /// </summary>
            private Dictionary<Dictionary<string, string>, string> cielDataCache = new Dictionary<Dictionary<string, string>, string>();
            /// <summary>
            /// Identities of requests now being sent, so concurrent callers wait instead of sending
            /// duplicates.
            /// </summary>
            private List<Dictionary<string, string>> progressList = new List<Dictionary<string, string>>();
            
            public FSCielDataManagerST()
            {
            }

            ~FSCielDataManagerST()
            {
                cielDataChangedNotifyList.Clear();
                lock (cielDataCache)
                {
                    cielDataCache.Clear();
                }
                progressList.Clear();
            }

            public void AddListener(FSHttpRequest.RequestData requestData, ICielDataChangedListener listener)
            {
                FSLogger.DebugC("AddListener");
                NotifyKey key = new NotifyKey();
                key.listener = listener;
                // This identity leaves out header or parameter when they are null, whereas
                // MakeRequestDataObject always adds both keys. The two forms can therefore differ
                // for the same request.
                Dictionary<string, string> cielDataKey = new Dictionary<string, string>();
                cielDataKey.Add("api", "/ciel/ambient/v2/store/placement");
                if (requestData.Header != null)
                {
                    cielDataKey.Add("header", JsonMap.Serialize(requestData.Header));
                }
                if (requestData.Parameter != null)
                {
                    cielDataKey.Add("parameter", JsonMap.Serialize(requestData.Parameter));
                }
                key.cielDataKey = cielDataKey;
                // ConditionalWeakTable does not accept a null key, so a null listener is skipped.
                // Its NotifyKey then has only the weak reference and may be collected at any time.
                if (listener != null)
                {
                    notifyKeyHolder.AddOrUpdate(listener, key);
                }
                cielDataChangedNotifyList.Add(new WeakReference<NotifyKey>(key));
            }

            /// <summary>
            /// Builds the identity used for caching and for progress tracking, adding the keys in
            /// the same order every time. If serialization throws, the error is logged and null is
            /// returned, which makes GetPlacementData return an empty string.
            /// </summary>
            private Dictionary<string, string> MakeRequestDataObject(string api, FSHttpRequest.RequestData requestData)
            {
                try
                {
                    Dictionary<string, string> result = new Dictionary<string, string>();
                    result.Add("api", api);
                    result.Add("header", JsonMap.Serialize(requestData.Header));
                    result.Add("parameter", JsonMap.Serialize(requestData.Parameter));
                    return result;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return null;
            }

            /// <summary>
            /// Scans every cached entry in turn, and a hit needs the serialized keys to match
            /// ordinally, character for character. data is reset to an empty string first, so a
            /// miss leaves it empty.
            /// </summary>
            private bool GetCielDataCache(Dictionary<string, string> requestDataObject, ref string data)
            {
                data = "";
                lock (cielDataCache)
                {
                    foreach (var entry in cielDataCache)
                    {
                        FSLogger.DebugC("Cache: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, entry.Key.ToString());
                        if (String.Equals(JsonMap.Serialize(entry.Key), JsonMap.Serialize(requestDataObject), StringComparison.Ordinal))
                        {
                            FSLogger.ErrorC("CielDataCache have cache data");
                            data = entry.Value;
                            return true;
                        }
                    }
                }
                FSLogger.ErrorC("CielDataCache don't have cache data");
                return false;
            }

            private void SaveCielDataCache(Dictionary<string, string> requestDataObject, string result)
            {
                // Empty results and the text of the BadRequest status name are not cached, so the
                // next call for that identity sends a fresh request.
                if (!string.IsNullOrEmpty(result) && result != FSHttpRequest.CoBAHttpStatusCode.BadRequest.ToString())
                {
                    lock (cielDataCache)
                    {
                        FSLogger.DebugC("Add in CielDataCache");
                        cielDataCache.Add(requestDataObject, result);
                    }
                }
                else
                {
                    FSLogger.ErrorC("result is null or BasRequest");
                }
            }

            /// <summary>
            /// Matches by serialized form, like the cache lookup, because each call builds a new
            /// dictionary instance.
            /// </summary>
            private bool IsProgress(Dictionary<string, string> requestDataObject)
            {
                bool isProgress = false;
                lock (progressList)
                {
                    foreach (var obj in progressList)
                    {
                        if (String.Equals(JsonMap.Serialize(obj), JsonMap.Serialize(requestDataObject), StringComparison.Ordinal))
                        {
                            FSLogger.ErrorC("Request is on progress");
                            isProgress = true;
                            break;
                        }
                    }
                }
                return isProgress;
            }

            private void AddProgress(Dictionary<string, string> requestDataObject)
            {
                FSLogger.DebugC("AddProgressList");
                lock (progressList)
                {
                    progressList.Add(requestDataObject);
                }
            }

            private void RemoveProgress(Dictionary<string, string> requestDataObject)
            {
                FSLogger.DebugC("RemoveProgressList");
                lock (progressList)
                {
                    // Remove matches by reference, so it must get the same dictionary instance
                    // that was added, as GetPlacementData passes it.
                    progressList.Remove(requestDataObject);
                }
            }

            /// <summary>
            /// The cache is checked first, then any running request for the same identity, and only
            /// then is a new HTTP request sent. A waiting caller never sends its own request. If
            /// the cache is still empty after the wait, because the other request failed or the
            /// wait ran out, it returns an empty string. Exceptions are logged and result is
            /// returned, empty if the request threw.
            /// </summary>
            public async Task<string> GetPlacementData(FSHttpRequest.RequestData requestData)
            {
                string result = "";
                try
                {
                    Dictionary<string, string> requestObj = MakeRequestDataObject("/ciel/ambient/v2/store/placement", requestData);

                    if (requestObj == null)
                    {
                        return result;
                    }

                    if (GetCielDataCache(requestObj, ref result) == true)
                    {
                        return result;
                    }

                    if (IsProgress(requestObj) == true)
                    {
                        FSLogger.ErrorC("Wait...");
                        await WaitForRequestDone(requestObj);
                        if (GetCielDataCache(requestObj, ref result) == true)
                        {
                            return result;
                        }
                        FSLogger.ErrorC("Failed to get GetCielDataCache");
                        return "";
                    }

                    // Marked before sending, so callers that arrive during the request find it and
                    // wait.
                    AddProgress(requestObj);
                    try
                    {
                        FSHttpRequest httpRequest = new FSHttpRequest();
                        result = await httpRequest.GetHttpWebRequestData("/ciel/ambient/v2/store/placement", requestData);
                        // The key is removed from progress even if the request throws.
                        SaveCielDataCache(requestObj, result);
                    }
                    finally
                    {
                        RemoveProgress(requestObj);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return result;
            }

            private async Task WaitForRequestDone(Dictionary<string, string> key)
            {
                FSLogger.InfoC("WaitForRequestDone");
                // Runs the polling on a thread-pool thread, so Thread.Sleep does not block the
                // caller. Each pass looks for the key in progressList and returns as soon as it is
                // gone. After MAX_WAIT_TIME passes it returns anyway and gives no sign of the
                // timeout.
                await Task.Run(() =>
                {
                    for (int cnt = 0; cnt < MAX_WAIT_TIME; cnt++)
                    {
                        bool exsist = false;
                        foreach (var obj in progressList)
                        {
                            if (String.Equals(JsonMap.Serialize(obj), JsonMap.Serialize(key), StringComparison.Ordinal))
                            {
                                exsist = true;
                            }
                        }
                        if (!exsist)
                        {
                            return;
                        }
                        Thread.Sleep(1000);
                    }
                    return;
                });
            }
        }

    }
}
