/*
 * Routes events and data from this view process to stub applications over IPC, keeping one
 * IPC_Proxy per stub application ID and tracking which stub is currently targeted. Each public
 * send method checks its arguments, packs the values into a Bundle under fixed keys, calls
 * ProxyInit so the proxy for the target exists and becomes current, then sends through that proxy.
 * Some event kinds are not sent at once: they are stored in a per-stub CompEventHandler along with
 * the focused layer and item indexes, and IPCDisconnected clears them. BPI events go to every
 * proxy registered so far. DBPath works from the stub chosen by the last ProxyInit call and
 * blocks, relaunching that stub, until its database file and a ready marker appear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common.CustomIPC;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// The fields below are shared by every call on the single instance and are read and written
    /// without locking.
    /// </summary>
    public class IPCManager : Singleton<IPCManager>
    {
        /// <summary>
        /// the current layer index
        /// </summary>
        private int layerIndex = -1;

        /// <summary>
        /// the current item index
        /// </summary>
        private int itemIndex = -1;

        /// <summary>
        /// File name joined to the current stub's shared directory in DBPath.
        /// </summary>
        private static readonly string DB_FILE = "sqlite.db";

        /// <summary>
        /// Current target stub, set only through ProxyInit; it stays empty until the first valid
        /// ProxyInit. DBPath, the launch requests in WaitExistsFilePath and the BPI log lines read
        /// it, so they follow whichever stub was targeted last.
        /// </summary>
        internal string stubAppID = "";

        /// <summary>
        /// One proxy per stub application ID, added by ProxyInit; nothing here removes entries, so
        /// a proxy outlives its stub's disconnection.
        /// </summary>
        private Dictionary<string, IPC_Proxy> proxyList = new Dictionary<string, IPC_Proxy>();

        /// <summary>
        /// Per-stub stores for deferred component events, created on the first storable event for
        /// that stub and emptied by IPCDisconnected.
        /// </summary>
        private Dictionary<string, CompEventHandler> handlerList = new Dictionary<string, CompEventHandler>();

        /// <summary>
        /// Native watchdog call made periodically from the wait loop in WaitExistsFilePath.
        /// </summary>
        [DllImport("libsmart-deadlock.so")]
        private static extern int smart_deadlock_watchdog_notify();

        /// <summary>
        /// Input the current focused layer index
        /// </summary>
        public void FocusedLayerIndex(int index)
        {
            FSLogger.DebugC("newIndex=%d1", index);
            // The index stays -1 until the first call, and the latest value is copied as text into
            // each event stored by SendEvent.
            this.layerIndex = index;
        }

        /// <summary>
        /// Input the current focused item index
        /// </summary>
        public void FocusedItemIndex(int index)
        {
            FSLogger.DebugC("newIndex=%d1", index);
            // Stored events pick up this value at the moment they are stored, not when they are
            // later delivered.
            this.itemIndex = index;
        }

        /// <summary>
        /// Send event to specific process
        /// </summary>
        /// <param name="ipcEvent">the event type</param>
        /// <param name="UID">the UID</param>
        /// <param name="stubAppID">stub appid for send</param>
        public void SendEvent(IPCEvent ipcEvent, string UID, string stubAppID)
        {
            FSLogger.DebugC("Event: %s1 UID: %s2 StubAppID: %s3, Index[%d1,%d2]"
              , FSLogger.GetEnumName(ipcEvent), UID, stubAppID, layerIndex, itemIndex);

            // A whitespace-only UID is rejected, but stubAppID is rejected only when null or
            // empty.
            if (string.IsNullOrWhiteSpace(UID))
            {
                FSLogger.ErrorC("UID is null or empty.");
                return;
            }
            else if (string.IsNullOrEmpty(stubAppID))
            {
                FSLogger.ErrorC("stubAppID is null or empty.");
                return;
            }
            // Storable events are recorded rather than sent, together with the current indexes;
            // for example layerIndex 2 and itemIndex 5 are stored as "2" and "5".
            if (CompEventHandler.NeedToStore(ipcEvent))
            {
                if (!handlerList.ContainsKey(stubAppID))
                {
                    // The proxy is registered before the handler is created, so a stub with a
                    // handler also has a proxy entry.
                    ProxyInit(stubAppID);
                    handlerList.Add(stubAppID, new CompEventHandler(stubAppID));
                }
                handlerList[stubAppID].SetCompEvent(UID, ipcEvent.ToString(), layerIndex.ToString(), itemIndex.ToString());
                return;
            }

            using (Bundle data = new Bundle())
            {
                data.AddItem(CommonKey.KEY_FIRST_PARAM, UID);

                // ProxyInit adds the proxy if missing, which keeps the indexer on the next line
                // from throwing KeyNotFoundException.
                ProxyInit(stubAppID);
                proxyList[stubAppID].Send(ipcEvent.ToString(), data);
            }
        }

        /// <summary>
        /// send OnSelected event to component (1 params)
        /// </summary>
        /// <param name="UID">the UID</param>
        /// <param name="stubAppID">stub appid for send</param>
        /// <param name="componentID">component ID for send</param>
        public void SendOnSelected(string UID, string stubAppID, string componentID)
        {
            // With no element index or parent, both are passed as null; the parent later becomes
            // an empty string.
            SendOnSelected(UID, stubAppID, componentID, null, null);
        }

        /// <summary>
        /// send OnSelected event to component (2 params)
        /// </summary>
        /// <param name="UID">the UID</param>
        /// <param name="stubAppID">stub appid for send</param>
        /// <param name="componentID">component ID for send</param>
        /// <param name="elementIndex">element index for send</param>
        public void SendOnSelected(string UID, string stubAppID, string componentID, int elementIndex)
        {
            SendOnSelected(UID, stubAppID, componentID, elementIndex.ToString(), null);
        }

        /// <summary>
        /// send OnSelected event to component (3 params)
        /// </summary>
        /// <param name="UID">the UID</param>
        /// <param name="stubAppID">stub appid for send</param>
        /// <param name="componentID">component ID for send</param>
        /// <param name="elementIndex">element index for send</param>
        /// <param name="parentComponentID">parent component ID for send</param>
        public void SendOnSelected(string UID, string stubAppID, string componentID, int elementIndex, string parentComponentID)
        {
            SendOnSelected(UID, stubAppID, componentID, elementIndex.ToString(), parentComponentID);
        }

        /// <summary>
        /// Common body of the three public overloads; the element index arrives as text, so the
        /// one-parameter overload passes null for it.
        /// </summary>
        private void SendOnSelected(string UID, string stubAppID, string componentID, string elementIndex, string parentComponentID)
        {
            FSLogger.DebugC("ComponentID[%s1] UID[%s2] StubAppID[%s3] elementIndex[%s4] Parent[%s5]", componentID, UID, stubAppID, elementIndex, parentComponentID);

            if (string.IsNullOrWhiteSpace(UID))
            {
                FSLogger.ErrorC("UID is null or empty.");
                return;
            }
            else if (string.IsNullOrEmpty(stubAppID))
            {
                FSLogger.ErrorC("stubAppID is null or empty.");
                return;
            }
            else if (string.IsNullOrEmpty(componentID))
            {
                FSLogger.ErrorC("componentID is null or empty.");
                return;
            }

            // Turning a null parent into an empty string means the ParentID key always carries a
            // string.
            if (parentComponentID == null)
            {
                parentComponentID = string.Empty;
            }
            using (Bundle data = new Bundle())
            {
                data.AddItem(CommonKey.KEY_FIRST_PARAM, UID);
                data.AddItem(CommonKey.KEY_SECOND_PARAM, componentID);
                data.AddItem(CommonKey.KEY_THIRD_PARAM, elementIndex);
                FSLogger.DebugC("%s1", FSLogger.GetEnumName(KeyChecker.GetInstance().LastInputRemoteType));
                // The remote type is sent as the enum's underlying integer written as text, taken
                // from KeyChecker at send time.
                data.AddItem("RemoteType", ((int)KeyChecker.GetInstance().LastInputRemoteType).ToString());
                data.AddItem("ParentID", parentComponentID);

                ProxyInit(stubAppID);
                proxyList[stubAppID].Send(IPCEvent.OnSelected.ToString(), data);
            }
        }

        /// <summary>
        /// send OnMenuSelected event to component
        /// </summary>
        /// <param name="UID">the UID</param>
        /// <param name="stubAppID">stub appid for send</param>
        /// <param name="componentID">component ID for send</param>
        /// <param name="menuIndex">menu index for send</param>
        public void SendOnMenuSelected(string UID, string stubAppID, string componentID, string menuIndex)
        {
            FSLogger.DebugC("SendOnMenuSelected ComponentID: %s1 UID: %s2 StubAppID: %s3 menuIndex: %s4",
               componentID, UID, stubAppID, menuIndex);

            if (string.IsNullOrWhiteSpace(UID))
            {
                FSLogger.ErrorC("UID is null or empty.");
                return;
            }
            else if (string.IsNullOrEmpty(stubAppID))
            {
                FSLogger.ErrorC("stubAppID is null or empty.");
                return;
            }
            else if (string.IsNullOrEmpty(componentID))
            {
                FSLogger.ErrorC("componentID is null or empty.");
                return;
            }

            using (Bundle data = new Bundle())
            {
                data.AddItem(CommonKey.KEY_FIRST_PARAM, UID);
                data.AddItem(CommonKey.KEY_SECOND_PARAM, componentID);
                // The menu index is passed through as given; it is not checked for null or empty.
                data.AddItem("menuIndex", menuIndex);

                ProxyInit(stubAppID);
                proxyList[stubAppID].Send(IPCEvent.OnMenuSelected.ToString(), data);
            }
        }

        /// <summary>
        /// send data to relevant component
        /// </summary>
        /// <param name="stubAppID">stub appid for send</param>
        /// <param name="data">data for send</param>
        public void SendCompEvent(string stubAppID, string data)
        {
            FSLogger.DebugC("compEvent: %s1, StubAppID:%s2", data, stubAppID);

            if (string.IsNullOrWhiteSpace(data))
            {
                FSLogger.ErrorC("data is null or empty.");
                return;
            }
            else if (string.IsNullOrEmpty(stubAppID))
            {
                FSLogger.ErrorC("stubAppID is null or empty.");
                return;
            }

            using (Bundle bundle = new Bundle())
            {
                // The whole payload string goes under the first-parameter key and is delivered
                // through the proxy's dedicated SendCompEvent call, not through Send with an event
                // name.
                bundle.AddItem(CommonKey.KEY_FIRST_PARAM, data);

                ProxyInit(stubAppID);
                proxyList[stubAppID].SendCompEvent(bundle);
            }
        }

        /// <summary>
        /// Send on move event to specific process
        /// </summary>
        /// <param name="UID">the UID</param>
        /// <param name="stubAppID">stub appid for send</param>
        /// <param name="from">the from index for move</param>
        /// <param name="to">the to index for move</param>
        public void SendOnMove(string UID, string stubAppID, int from, int to)
        {
            FSLogger.DebugC("RequestMove UID: %s1 from: %d1 to: %d2"
                    , UID, from, to);

            // Unlike SendEvent, a whitespace-only UID passes this check.
            if (string.IsNullOrEmpty(UID))
            {
                FSLogger.ErrorC("UID is null or empty.");
                return;
            }
            else if (string.IsNullOrEmpty(stubAppID))
            {
                FSLogger.ErrorC("stubAppID is null or empty.");
                return;
            }

            using (Bundle dataBundle = new Bundle())
            {
                // The indexes travel as text; moving from 3 to 0 sends "3" and "0", with the UID
                // under its own key.
                dataBundle.AddItem(CommonKey.KEY_FIRST_PARAM, from.ToString());
                dataBundle.AddItem(CommonKey.KEY_SECOND_PARAM, to.ToString());
                dataBundle.AddItem("UID", UID);

                ProxyInit(stubAppID);
                proxyList[stubAppID].SendOnMove(dataBundle);
            }
        }

        /// <summary>
        /// Send event to specific process
        /// </summary>
        /// <param name="bpiEvent">the event type</param>
        public void SendEvent(BPIEvent bpiEvent)
        {
            // The stubAppID logged here is the field, that is the last stub chosen by ProxyInit.
            FSLogger.DebugC("Event: %s1 StubAppID: %s2", FSLogger.GetEnumName(bpiEvent), stubAppID);
            using (Bundle data = new Bundle())
            {
                data.AddItem(CommonKey.KEY_FIRST_PARAM, bpiEvent.ToString());

                // The same bundle is broadcast to every registered proxy; if no proxy has been
                // created yet, nothing is sent.
                foreach (KeyValuePair<string, IPC_Proxy> iter in proxyList)
                {
                    iter.Value.NotifyBPIEvent(IPCEvent.OnBPIEvent, data);
                }
            }
        }

        /// <summary>
        /// Send event to specific process
        /// </summary>
        /// <param name="bpiEvent">the event type</param>
        /// <param name="stubAppID">the app ID for send</param>
        public void SendEvent(BPIEvent bpiEvent, string stubAppID = null)
        {
            FSLogger.DebugC("Event: %s1 StubAppID: %s2", FSLogger.GetEnumName(bpiEvent), stubAppID);
            using (Bundle data = new Bundle())
            {
                // A given stub is registered first so that it is included in the broadcast below;
                // a null or empty ID just broadcasts to the existing proxies.
                if (!string.IsNullOrEmpty(stubAppID))
                {
                    ProxyInit(stubAppID);
                }

                data.AddItem(CommonKey.KEY_FIRST_PARAM, bpiEvent.ToString());

                foreach (KeyValuePair<string, IPC_Proxy> iter in proxyList)
                {
                    iter.Value.NotifyBPIEvent(IPCEvent.OnBPIEvent, data);
                }
            }
        }

        /// <summary>
        /// Send common event (view case)
        /// </summary>
        /// <param name="dic">the data for send</param>
        /// <param name="stubAppID">the app ID for send</param>
        public void SendCommonEvent(Dictionary<string, string> dic, string stubAppID)
        {
            // The dictionary must be non-empty and contain a "type" entry before anything is sent.
            if (dic == null || dic.Count == 0)
            {
                FSLogger.ErrorC("dic is null or empty.");
                return;
            }
            if (!dic.ContainsKey("type"))
            {
                FSLogger.ErrorC("dic is null or empty.");
                return;
            }

            FSLogger.DebugC("SendCommonEvent: %s1, %s2: ",  stubAppID, dic["type"]);
            if (string.IsNullOrEmpty(stubAppID))
            {
                FSLogger.ErrorC("stubAppID is null or empty.");
                return;
            }
            using (Bundle data = new Bundle())
            {
                // Every key and value is copied into the bundle unchanged, so the receiver sees
                // the same keys, "type" included.
                foreach (KeyValuePair<string, string> iter in dic)
                {
                    data.AddItem(iter.Key, iter.Value);
                }

                ProxyInit(stubAppID);
                proxyList[stubAppID].Send("CommonEvent", data);
            }
        }

        /// <summary>
        /// Send reply async to BPI process
        /// </summary>
        /// <param name="ret">the return data for send</param>
        /// <param name="stubAppID">stub appid for send</param>
        public void InvokeReplyCB(Dictionary<string, string> ret, string stubAppID)
        {
            FSLogger.DebugC("");
            if (string.IsNullOrEmpty(stubAppID))
            {
                FSLogger.ErrorC("stubAppID is null or empty.");
                return;
            }
            using (Bundle data = new Bundle())
            {
                // All entries of ret become bundle items with the same keys; an empty dictionary
                // sends an empty bundle.
                foreach (KeyValuePair<string, string> iter in ret)
                {
                    data.AddItem(iter.Key, iter.Value);
                }

                ProxyInit(stubAppID);
                proxyList[stubAppID].Send("InvokeReplyCB", data);
            }
        }

        /// <summary>
        /// Send reply async to BPI process
        /// </summary>
        /// <param name="id">the id for send</param>
        /// <param name="index">the index for send</param>
        /// <param name="stubAppID">stub appid for send</param>
        public void InvokeMsgBoxButtonCB(int id, int index, string stubAppID)
        {
            FSLogger.DebugC("");
            if (string.IsNullOrEmpty(stubAppID))
            {
                FSLogger.ErrorC("stubAppID is null or empty.");
                return;
            }
            using (Bundle data = new Bundle())
            {
                // Both integers are sent as text under the first and second parameter keys.
                data.AddItem(CommonKey.KEY_FIRST_PARAM, id.ToString());
                data.AddItem(CommonKey.KEY_SECOND_PARAM, index.ToString());

                ProxyInit(stubAppID);
                proxyList[stubAppID].Send("InvokeMsgBoxButtonCB", data);
            }
        }

        /// <summary>
        /// Makes the given stub the current target and adds a proxy for it if none exists; a null
        /// or empty ID changes nothing.
        /// </summary>
        public void ProxyInit(string updateStubAppID)
        {
            FSLogger.DebugC("stubAppID: %s1, udpateStubAppID: %s2", stubAppID, updateStubAppID);
            if (string.IsNullOrEmpty(updateStubAppID))
            {
                FSLogger.ErrorC("updateStubAppID is null or empty.");
                return;
            }

            // The early return assumes the current stub already has a proxy, which holds because
            // the field is only ever assigned just before the proxy is added.
            if (stubAppID == updateStubAppID)
            {
                FSLogger.DebugC("App is same");
                return;
            }

            // The target switches even when the proxy already exists, so later DBPath calls use
            // this stub.
            stubAppID = updateStubAppID;

            if (!proxyList.ContainsKey(stubAppID))
            {
                proxyList.Add(stubAppID, new IPC_Proxy(stubAppID));
            }
        }

        public string DBPath()
        {
            // The path depends on the current stub, so ProxyInit must have picked the right stub
            // before this call.
            string db_file_path = "/home/owner/apps_rw/" + stubAppID + "/shared/trusted/" + DB_FILE;
            // Waits first until the database file exists and starts with the expected header, then
            // until the db_ready marker exists; the path is returned even if a wait runs out.
            WaitExistsFilePath(db_file_path, true);

            // wait for db initialization
            string db_ready_path = "/home/owner/apps_rw/" + stubAppID + "/shared/trusted/db_ready";
            WaitExistsFilePath(db_ready_path);
            return db_file_path;
        }

        internal void IPCDisconnected(string stubAppID)
        {
            // Only the stored events are dropped; the proxy stays in proxyList and is reused on
            // the next send.
            if (handlerList.ContainsKey(stubAppID))
            {
                handlerList[stubAppID].Clear();
            }
        }

        private void WaitExistsFilePath(string filePath, bool needCheckDBHeader = false)
        {
            // When the header must be checked, the loop runs even if the file already exists, so
            // at least one launch request is sent; without that flag an existing file returns at
            // once.
            if (!File.Exists(filePath) | needCheckDBHeader)
            {
                int i;
                // Up to 999 passes with a 100 ms sleep each, about 100 seconds in all.
                for (i = 1; i < 1000; ++i)
                {
                    // On passes 1, 51, 101 and so on, that is every 50 passes or about 5 seconds,
                    // the stub is asked to launch; any exception is swallowed so the waiting
                    // continues.
                    if (i % 50 == 1) // retry every 5 sec
                    {
                        AppControl appControl = new AppControl();
                        appControl.ApplicationId = stubAppID;
                        appControl.ExtraData.Add("ICULoadDisable", "ICULoadDisable");

                        try
                        {
                            AppControl.SendLaunchRequestAsync(appControl);
                        }
                        catch
                        {
                        }
                    }

                    // On passes 25, 75, 125 and so on, halfway between launch requests, the native
                    // watchdog is notified and a nonzero result is only logged.
                    if (i % 50 == 25)
                    {
                        FSLogger.ErrorC("[%d1]smart_deadlock_watchdog_notify", i);
                        int ret = smart_deadlock_watchdog_notify();
                        if (ret != 0)
                        {
                            FSLogger.ErrorC("watchdog notify returns error: %d1", ret);
                        }
                    }

                    // A file that exists but fails the header check keeps the loop going, so a
                    // partly written file is retried.
                    if (File.Exists(filePath))
                    {
                        if (needCheckDBHeader)
                        {
                            if (CheckDBHeader(filePath))
                            {
                                FSLogger.InfoC("CheckDBHeader(%s1)", filePath);
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    Thread.Sleep(100);
                    FSLogger.InfoC("Waiting for %s1... : %s2", filePath, stubAppID);
                }

                // i reaches 1000 only when no pass hit a break; the timeout is reported through
                // FSLogger.Exception and control returns to the caller.
                if (i >= 1000)
                {
                    FSLogger.Exception(new Exception("Waiting for file to exist for more than 100 seconds !!"));
                }
            }
        }

        /// <summary>
        /// Returns true only when the file is at least 16 bytes long and its first bytes match
        /// IsDBHeader; any exception is logged and gives false.
        /// </summary>
        private bool CheckDBHeader(string path)
        {
            try
            {
                const int HEADER_SIZE = 16;
                byte[] buf = new byte[HEADER_SIZE];

                using (FileStream fs = File.OpenRead(path))
                {
                    long file_size = fs.Length;
                    // A file shorter than the 16-byte header, such as one still being created,
                    // gives false so the caller keeps waiting.
                    if (file_size < HEADER_SIZE)
                    {
                        return false;
                    }

                    fs.Read(buf, 0, HEADER_SIZE);
                    if (IsDBHeader(buf))
                    {
                        return true;
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                FSLogger.Error(e);
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            // returning false lets the caller retry
            return false;
        }

        /// <summary>
        /// Compares fixed byte values at positions 0 through 5 and 7 through 12; position 6 and
        /// positions 13 to 15 are not checked. The caller always passes a 16-byte buffer, so every
        /// index used is in range.
        /// </summary>
        private bool IsDBHeader(byte[] buf)
        {
            return (buf[0] == 0x53 && buf[1] == 0x51 && buf[2] == 0x4c && buf[3] == 0x69 &&
            buf[4] == 0x74 && buf[5] == 0x65 && buf[7] == 0x66 && buf[8] == 0x6f &&
            buf[9] == 0x72 && buf[10] == 0x6d && buf[11] == 0x61 && buf[12] == 0x74);
        }
    }
}
