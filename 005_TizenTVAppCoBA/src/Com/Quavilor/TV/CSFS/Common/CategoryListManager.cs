/*
 * Keeps the ordered list of category ids, loading it from a cache file at construction and
 * refreshing it from a server. A refresh starts either from the timer set up in the constructor or
 * from a config string change that carries a new non-empty value. Either way, ServerCheck runs
 * RequestCategoryInfo on a parallel task, and DoHttpAsync sends a GET request and parses the
 * reply. If the parsed list is non-empty and differs from the current one, including in order,
 * removed ids go to LauncherVconfManager. The new list is then saved to the cache file, written as
 * JSON to a config string, and announced to every live listener. Listeners are held as weak
 * references, and registration, removal and notification all lock listListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service;
using Tizen.TV.Network;
using Newtonsoft.Json.Linq;
using Tizen.TV.Network.Curl;
namespace Com.Quavilor.TV.CSFS.Common
{
    internal class CategoryListManager : Singleton<CategoryListManager>, ITimer, IConfigStrListener
    {
        /// <summary>
        /// Cache file read by LoadFile and written by SaveItems: the first line holds the item
        /// count, then one id per line, e.g. "2", "a", "b".
        /// </summary>
        internal static readonly string CATEGORY_DB_PATH = DB.PATH_DATA + ".categoryCache";
        /// <summary>
        /// Config string key that WriteVconf fills with the current list as JSON; OnComplete reads
        /// it back and rewrites it when it holds "none".
        /// </summary>
        internal static readonly string CATEGORY_VCONF = "db/eden/category/list";

        /// <summary>
        /// Delay handed to the timer created in the constructor; when that timer fires, OnTimer
        /// starts a server check.
        /// </summary>
        private static readonly uint TIMER_DELAY = 15000;

        #region local variables

        /// <summary>
        /// Current category ids in server order; OnComplete replaces it as a whole rather than
        /// editing it, and GetCategories hands out copies.
        /// </summary>
        private List<string> itemList = null;

        /// <summary>
        /// Weak references, so registering does not keep a listener alive; collected entries are
        /// swept out only in UnregisterCategoryListChangedListener.
        /// </summary>
        private List<WeakReference<ICategoryChanged>> listListener = new List<WeakReference<ICategoryChanged>>();
        private CSTimer timer = null;        

        /// <summary>
        /// Last non-empty value seen by OnChange; a new value triggers a request only when it
        /// differs from this one.
        /// </summary>
        private string atoken = "";
        #endregion
        public CategoryListManager()
        {
            itemList = new List<string>();
            // Loading before the timer starts lets GetCategories return the cached list until the
            // first server reply arrives.
            LoadFile();
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CATEGORY_LIST_URL, this);
            // The timer's callback, OnTimer, makes the first server check unless OnChange stops
            // the timer before it fires.
            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
            timer.Start();
        }

        public void RegisterCategoryChangedListener(ICategoryChanged listener)
        {
            lock (listListener)
            {
                // Duplicates are not checked: a listener registered twice is notified twice, and
                // one unregister call removes both entries.
                listListener.Add(new WeakReference<ICategoryChanged>(listener));
            }
        }

        public void UnregisterCategoryListChangedListener(ICategoryChanged listener)
        {
            lock (listListener)
            {
                // Collected targets are swept out only when the given listener is present;
                // otherwise the list is left untouched.
                if (listListener.Exists(item => item.TryGetTarget(out var key) && key == listener))
                {
                    listListener.RemoveAll(item => item.TryGetTarget(out var key) && key == listener);
                    listListener.RemoveAll(item => !item.TryGetTarget(out var key) || key == null);
                }
            }
        }

        private void LoadFile()
        {
            // Cleared first so a missing file gives an empty list instead of stale entries.
            itemList.Clear();

            try
            {
                if (!FSFile.Exists(CATEGORY_DB_PATH))
                {
                    return;
                }
                int i;
                using (var sr = new FSStreamReader(CATEGORY_DB_PATH))
                {
                    // The count comes from the first line written by SaveItems; an unparsable
                    // count throws and is logged, leaving the list empty, while ids read before a
                    // later failure stay in the list.
                    int cItem = int.Parse(sr.ReadLine(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                    for (i = 0; i < cItem; i++)
                    {
                        itemList.Add(sr.ReadLine());
                    }
                }
            }
            catch(Exception e)
            {
                FSLogger.Error(e, "LoadFile");
            }
        }

        internal void SaveItems(List<string> list)
        {
            try
            {
                // Writes the same format LoadFile reads; failures are only logged, and OnComplete
                // still updates the in-memory list and the config string.
                using (var sw = new FSStreamWriter(CATEGORY_DB_PATH))
                {
                    int count = list.Count;
                    sw.WriteLine(count.ToString());
                    FSLogger.DebugC("%d1", count);
                    foreach (string item in list)
                    {
                        sw.WriteLine(item);
                        FSLogger.DebugC(item);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "SaveItems");
            }
        }

        internal List<string> GetCategories()
        {
            // A copy, so callers cannot change itemList and a later replacement does not affect
            // what they hold.
            return new List<string>(itemList);
        }

        public bool OnTimer()
        {
            ServerCheck();
            return false;
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            using (new CheckTime("Atoken changed"))
            {
               

                // Stopping the timer drops the timed first check once a config value arrives, and
                // the check is made here instead; the key argument is not checked.
                if (timer != null)
                {
                    timer.Stop(true);
                }
                // An empty value clears atoken without a request, so the next non-empty value
                // triggers a request, even if it equals the earlier one.
                if (String.IsNullOrEmpty(changedValue))
                {
                    atoken = "";
                }
                else if (changedValue != atoken)
                {
                    atoken = changedValue;
                    ServerCheck();
                }
            }
        }

        private void ServerCheck()
        {
                // RequestCategoryInfo runs on a parallel task, so the timer and config callbacks
                // return without waiting for the network.
                FSParallelThread.Task(o =>
                {
                    RequestCategoryInfo();
                    return null;
                },null , false,5000);
        }

        private void RequestCategoryInfo()
        {
            try
            {
                var api = "/home/v1/categories";

                FSLogger.Debug();
                var pack = new RequestDataPackage();
                pack.API = api;
                // The read results are not checked; duid and ccOut are sent as they come back.
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DUID, out var duid);
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CONFIG_COUNTRY, out var ccOut);
                CurlManager.GetInfoLinkFirmcodeout(out StringBuilder infoLink, out StringBuilder firmwareCode);

                var timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();
                // If the resolution cannot be read, 1080 is sent instead.
                var success = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CURRENT_RESOLUTION, out var displayResolve);
                if (!success)
                {
                    displayResolve = 1080;
                }

                string resolution = displayResolve.ToString();
                // SortedDictionary keeps the parameters in key order: countrycode, firmcode,
                // modelid, resolution, timestamp.
                pack.Parameter = new SortedDictionary<string, string>
                {
                    ["modelid"] = duid,
                    ["countrycode"] = ccOut,
                    ["firmcode"] = firmwareCode.ToString(),
                    ["timestamp"] = timestamp,
                    ["resolution"] = resolution,
            };

                // DoHttpAsync is async void and returns at its first await, so it handles its own
                // failures and the catch below does not see them.
                DoHttpAsync(pack);
            }
            catch(Exception e)
            {
                // Failures are only logged at debug level; no retry is scheduled here.
                FSLogger.DebugC("Exception occur: %s1", e.Message);
            }
        }
  
        private async void DoHttpAsync(RequestDataPackage inputData)
        {
            string jsonData = "";
            FSLogger.Debug("DoHttpAsync");

            try
            {
               
                HttpRequest httpRequest = new HttpRequest();
                // GET request built from the package, with the API path plus
                // "/firstscreen/cachekey" as the third argument.
                jsonData = await httpRequest.RequestData(inputData, RequestMethodType.GET, inputData.API + "/firstscreen/cachekey");

            }
            catch (System.Net.WebException webException)
            {
                // Each catch only logs and leaves jsonData empty, so the parsing step below is
                // skipped and the current list is kept.
                FSLogger.ErrorC("Status: %s1", FSLogger.GetEnumName(webException.Status));
                FSLogger.ErrorC("Message: %s1",webException.Message);
                webException?.Response?.Close();
            }
            catch (System.UriFormatException e)
            {
                FSLogger.Error(e);
            }
            catch (System.Threading.Tasks.TaskCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (System.OperationCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (System.InvalidOperationException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            FSLogger.DebugC("JSON DATA // : %s1", jsonData);

            if (!String.IsNullOrEmpty(jsonData))
            {
                try
                {
                    var newList = ParseJson(jsonData);
                    // An empty result is ignored, so a reply without categories or with a parse
                    // failure never clears the cached list.
                    if (newList.Count <= 0)
                    {
                        FSLogger.ErrorC("newList has no item");
                    }
                    else
                    {
                        OnComplete(newList);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        private List<string> ParseJson(string rawData)
        {
            List<string> list = new List<string>();
            FSLogger.DebugC("json:%s1",rawData);
            if (String.IsNullOrEmpty(rawData))
            {
                return list;
            }
            // JObject.Parse is outside the try, so malformed JSON throws up to DoHttpAsync, which
            // logs it.
            JObject jobjResult = JObject.Parse(rawData);
            if (jobjResult["rsp"] == null || jobjResult["rsp"]["categories"] == null)
            {
                FSLogger.ErrorC("JSON Error. %s1", rawData);
                return list;
            }
            try
            {
                JArray resultsArr = JArray.Parse(jobjResult["rsp"]["categories"].ToString());
                // Ids are ordered by their "order" value, numerically when both values are
                // integers and otherwise as text, so "1","2","10" give the order "1","2","10". A
                // duplicate order makes Add throw, and
                // the catch then empties the list, so the whole response is dropped. A missing
                // order counts as "0".
                var sortedList = new SortedDictionary<string, string>(Comparer<string>.Create((a, b) =>
                    long.TryParse(a, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var na)
                    && long.TryParse(b, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var nb)
                        && na != nb ? na.CompareTo(nb) : string.Compare(a, b)));
                foreach (JObject affiliate in resultsArr)
                {
                    // A category without "id" makes this lookup throw, and the catch then drops
                    // the whole response; array elements that are not JSON objects fail the
                    // foreach cast the same way.
                    if (!String.IsNullOrEmpty(affiliate["id"].ToString()))
                    {                        
                        var order = affiliate["order"]?.ToString() ?? "0";
                        sortedList.Add(order, affiliate["id"].ToString());
                    }
                }
                // Values come out in ascending order, e.g. orders "2","1" with ids x,y give [y,
                // x].
                list = new List<string>(sortedList.Values);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                list.Clear();
            }
            return list;
        }

        private void OnComplete(List<string> newList)
        {
            foreach (string item in newList)
            {
                FSLogger.ErrorC(item);
            }
            // SequenceEqual is order-sensitive, so the same ids in a new order count as a change.
            if (!itemList.SequenceEqual(newList))
            {
                //check to eos category
                CheckEOSCategory(newList);
                itemList = newList;
                SaveItems(itemList);
                WriteVconf();

                lock (listListener)
                {
                    foreach (WeakReference<ICategoryChanged> item in listListener)
                    {
                        // Collected references are skipped here, not removed.
                        item.TryGetTarget(out var listener);

                        if (listener != null)
                        {
                            // listener is declared per iteration, so each queued callback captures
                            // its own listener.
                            FSEventManager.Send<FSEventManager.Object>(o =>
                            {
                                listener.OnCategoryChanged();
                            });
                        }
                    }
                }
            }
            else
            {
                FSLogger.DebugC("SAME");
                //VCONF Recovery Code (when result is same)
                FSConfigAdapter.GetInstance().GetConfigStr(CATEGORY_VCONF, out var vconfft);
                // Restores the config string from itemList when it reads "none" while the list is
                // unchanged; an empty list is not written here.
                if (string.Equals(vconfft, "none") && itemList.Count > 0)
                {
                    WriteVconf();
                }
            }
            
        }

        private void CheckEOSCategory(List<string> newList)
        {
            List<string> eosList = new List<string>();

            // Example: old [a,b,c] and new [b,d] give [a,c]; added ids are not reported, and an
            // empty list is still passed on when nothing was removed.
            foreach (var serviceCategory in itemList)
            {
                if (!newList.Contains(serviceCategory))
                {
                    eosList.Add(serviceCategory);
                }
            }

            Singleton<LauncherVconfManager>.GetInstance().CategoryServiceEnd(eosList);
        }

        private void WriteVconf()
        {
            var writeData = new JObject();
            JArray categories = new JArray();

            foreach (var item in itemList)
            {
                // Builds e.g. {"categories":[{"id":"a"},{"id":"b"}]}; an empty itemList gives
                // {"categories":[]}.
                var vrt = new JObject
                {
                    { "id", item }
                };
                categories.Add(vrt);
            }

            writeData.Add("categories", categories);
            var ccVconfData = JsonConvert.SerializeObject(writeData);
            FSConfigAdapter.GetInstance().SetConfigStr(CATEGORY_VCONF, ccVconfData);
        }



        public interface ICategoryChanged
        {
            /// <summary>
            /// Queued through FSEventManager.Send after the list changes; it carries no data, so
            /// listeners read the new list through GetCategories.
            /// </summary>
            void OnCategoryChanged();
        }

        internal enum ItemType
        {
            Section = 0,
            Tile
        }
    }
}
