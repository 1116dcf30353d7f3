/*
 * Reads the wizard mode setting and, when it is "OFF" or "OSU_TERMS_SETUP", fetches Make Your
 * SmartHub data and reconciles SS1 launcher entries in the app list. SS1Worker picks the fetched
 * entries whose contentId is "QUAVILOR_SERVICE1" or whose launcherAppType is "SS1". It marks
 * existing d/webapp components that carry that contentId but are no longer fetched, then posts
 * both lists through FSEventManager.Send to cbCheckSS1App. That callback removes the stale
 * components, writes preview metadata and requests icons for each SS1 app, and moves or inserts
 * each component so its list position follows the sorted order. IconResult counts successful icon
 * downloads for one app and, on the second, makes its component visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA2.Core
{
    public class SS1Manager: Singleton<SS1Manager>
    {
        public void CheckSS1() 
        {
            string wizardMode;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COBA_WIZARD_MODE, out wizardMode);
            FSLogger.ErrorC("wizardMode:%s1", wizardMode);
            // Only these two mode values start the worker; any other value returns without
            // fetching anything.
            if (wizardMode == "OFF" || wizardMode == "OSU_TERMS_SETUP")
            {
                FSLogger.DebugC("");
                SS1Worker ss1 = new SS1Worker();
                ss1.Start();
            }
        }

        /// <summary>
        /// One instance is shared by an app's focused and unfocused icon slots, so its counter sees
        /// both download callbacks.
        /// </summary>
        private class IconResult : FSFileDownloader.FSResult
        {
            /// <summary>
            /// Counts successful downloads: the first success makes it 1 and the second makes it 2,
            /// which triggers the visibility update exactly once.
            /// </summary>
            private int flag = 0;
            private string storeId = "";
            private string focused = "";
            private string unfocused = "";

            public IconResult(string storeId)
            {
                this.storeId = storeId;
            }
            public override void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url)
            {
                FSLogger.ErrorC("%s1, %s2, %s3, %d1", flag, url.srcUrl, url.fullfilename);
                FSLogger.ErrorC("result : %s1", FSLogger.GetEnumName(result));

                // A failed download returns before counting and before the base handler, so the
                // visibility update never runs if either icon fails.
                if (result != FSDLResult.FS_DOWNLOAD_OK && result != FSDLResult.FS_DOWNLOAD_EXISTS_OK)
                {
                    return;
                }

                flag++;
                PreviewManager pm = new PreviewManager();
                // File names containing 104X104.png or 304X304.png are stored as the unfocused
                // icon; any other name is stored as the focused icon.
                if (url.fullfilename.Contains("104X104.png") || url.fullfilename.Contains("304X304.png"))
                {
                    pm.Set(storeId, "unfocused_icon", url.fullfilename, true);
                }
                else
                {
                    pm.Set(storeId, "focused_icon", url.fullfilename, true);
                }

                if (flag == 2)
                {
                    // Runs through the event manager. It looks up the d/webapp component for this
                    // app, checks only the first match, and calls UpdateAll only if that component
                    // was hidden.
                    FSEventManager.Send(delegate (FSEventManager.Object obj) {
                        AppListManager cbManager = new AppListManager(null);
                        List<Component> components = new List<Component>();

                        string id = Component.ComponentID("d/webapp", storeId);
                        cbManager.GetComponents(id, ref components);

                        if(components != null && components.Count > 0)
                        {
                            if (!components[0].Visible)
                            {
                                FSLogger.ErrorC("%s1 update", storeId);
                                components[0].Visible = true;
                                components[0].UpdateAll();                                
                            }
                        }
                    });
                }

                base.OnFSResult(result, url);
            }
        }

        private class SS1Worker : MakeYourSmarthub.ISmartHubListener
        {
            /// <summary>
            /// Holds the data cache that OnComplete reads after the request started by Start has
            /// finished.
            /// </summary>
            private MakeNextHome mysh = new MakeNextHome();

            public void Start()
            {
                mysh.RequestMakeYourSmartHub(this);
            }

            public void OnComplete(bool success)
            {
                FSLogger.DebugC("");

                if (!success)
                {
                    FSLogger.ErrorC("Failed to get mysh data");
                    return;
                }

                List<MakeYourSmarthub.Data> myshList = mysh.GetMakeYourSmartHubCache();
                if (myshList == null || myshList.Count == 0)
                {
                    FSLogger.ErrorC("list is null or empty");
                    return;
                }

                List<MakeYourSmarthub.Data> ss1AppList = new List<MakeYourSmarthub.Data>();

                foreach (var item in myshList)
                {
                    // An item matched only by launcherAppType is given the "QUAVILOR_SERVICE1"
                    // contentId. That value is stored in preview data later, so the next run's
                    // contentId check recognizes the item.
                    if (String.Equals(item.contentId, "QUAVILOR_SERVICE1") || String.Equals(item.launcherAppType, "SS1"))
                    {
                        FSLogger.ErrorC("QUAVILOR_SERVICE1 app is found! appId[%s1] title[%s2]", item.appId, item.title);
                        item.contentId = "QUAVILOR_SERVICE1";
                        ss1AppList.Add(item);
                    }
                }

                PreviewManager pm = new PreviewManager();
                List<string> removeList = new List<string>();
                List<string> AppListManagerComponents = AppListManager.GetInstance().Components() ?? new List<string>();

                // Finds components that were SS1 apps before but are no longer fetched. For
                // example, if A and B both carry the SS1 contentId and only A is fetched, B's id
                // goes into removeList.
                foreach (string id in AppListManagerComponents)
                {
                    Component.SeperateComponentID(id, out string type, out string instanceId);
                    if (type == "d/webapp")
                    {
                        string contentId = "";
                        pm.Get(instanceId, "contentId", ref contentId);
                        if (String.Equals(contentId, "QUAVILOR_SERVICE1"))
                        {
                            bool ss1AppFoundFlag = ss1AppList.Where(item => item.appId == instanceId).FirstOrDefault() != null;
                            if (!ss1AppFoundFlag)
                            {
                                FSLogger.DebugC("%s1 SS1 -> Launcher App", instanceId);
                                removeList.Add(id);
                            }
                        }
                    }
                }
                // Nothing is posted when both lists are empty.
                if (removeList.Count != 0 || ss1AppList.Count != 0)
                {
                    if (ss1AppList.Count != 0)
                    {
                        // Sorts by ascending order so the list index becomes the target position.
                        // For example, orders 5 and 2 become [2, 5], and the order-2 app goes to
                        // position 0.
                        ss1AppList.Sort((data1, data2) => data1.order.CompareTo(data2.order));
                    }
                    // cbCheckSS1App reads this array by index: 0 is removeList and 1 is
                    // ss1AppList.
                    FSEventManager.Send(cbCheckSS1App, new FSEventManager.Object(null, new object[] { removeList, ss1AppList }));
                }
            }

            private void cbCheckSS1App(FSEventManager.Object o)
            {
                List<string> removeList = (List<string>)((object[])o.param)[0];
                List<MakeYourSmarthub.Data> ss1AppList = (List<MakeYourSmarthub.Data>)((object[])o.param)[1];
                FSLogger.ErrorC("removeList: %d1, ss1AppList: %d2", removeList.Count, ss1AppList.Count);

                // Remove SS1 contentId from launcher app
                PreviewManager pm = new PreviewManager();
                foreach (var id in removeList)
                {
                    FSLogger.DebugC("Remove Component: %s1", id);
                    Component.SeperateComponentID(id, out string type, out string instanceId);
                    // Clears the SS1 contentId and fixed position before removing the component,
                    // so the metadata no longer marks it as SS1.
                    pm.Set(instanceId, "contentId", "", false);
                    pm.Set(instanceId, "fixed_position", "false", true);
                    AppListManager.GetInstance().RemoveComponent(id);
                }

                // Each app's index i is its target position, and apps are placed in ascending
                // order, so earlier moves are not disturbed by later ones.
                for (int i = 0; i < ss1AppList.Count; i++)
                {
                    FSLogger.DebugC("SS1 App %s1, %s2, %s3", ss1AppList[i].appId, ss1AppList[i].title, ss1AppList[i].order);
                    string appId = ss1AppList[i].appId;
                    string id = Component.ComponentID("d/webapp", appId);

                    IconResult iconResult = new IconResult(appId);
                    // The third slot has no result handler, so only the first two slots feed
                    // IconResult's counter.
                    FSWebApp.Icons icons = new FSWebApp.Icons(new FSWebApp.Icons.Icon(iconResult), new FSWebApp.Icons.Icon(iconResult), new FSWebApp.Icons.Icon(null));
                    FSWebApp.RequestIcon(ss1AppList[i].appId, ss1AppList[i].icon, ref icons);

                    pm.Set(appId, "title", ss1AppList[i].title, false);
                    pm.Set(appId, "stored_id", ss1AppList[i].appId, false);
                    pm.Set(appId, "contentId", ss1AppList[i].contentId, false);
                    pm.Set(appId, "type", "WebAppLauncher", false);
                    pm.Set(appId, "fixed_position", "true", true);

                    // Re-read on every pass because earlier moves and inserts change component
                    // positions.
                    List<string> Components = AppListManager.GetInstance().Components() ?? new List<string>();
                    bool exist = Components.Contains(id);
                    if (exist)
                    {
                        // Move Component
                        int from = Components.IndexOf(id);
                        // For example, if the id sits at index 3 while i is 0, MoveComponent(3, 0)
                        // brings it to the front.
                        if (from != i)
                        {
                            AppListManager.GetInstance().MoveComponent(from, i);
                        }

                        pm.Save();
                    }
                    else
                    {
                        // A new component is inserted only when CheckComponent returns false for
                        // it.
                        if (AppListManager.GetInstance().CheckComponent(id) == false)
                        {
                            FSLogger.DebugC("InsertComponent: %s1", id);
                            AppListManager.GetInstance().InsertComponent(null, id);
                        }
                    }
                }
            }
        }
    }
}
