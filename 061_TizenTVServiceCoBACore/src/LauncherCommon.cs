/*
 * Builds the context menu for a launcher component and decides how each application id should be
 * preloaded. AttachMenu reads the component's menu option, creates at most one remove entry, hides
 * it when IsTheWall is set, and gives the same list to every element of the component.
 * WantToPreload looks the app up in the downloadable-app database, classifies it by type and by a
 * few fixed ids, and asks GetPrelaunchSupport only for Tizen web apps. It stores each answer in a
 * static dictionary that all callers share, and later calls return any cached answer other than
 * Unknown without another lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using Element = Tizen.TV.Service.CoBA.BPI.Element;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Core
{
    public class LauncherCommon
    {
        /// <summary>
        /// Stores the results of WantToPreload by id. Because it is static, entries last for the
        /// life of the process and every caller sees them. An entry holding Unknown counts as a
        /// miss, so that id is evaluated again on the next call.
        /// </summary>
        private static Dictionary<string, Preloading> cachePreloading = new Dictionary<string, Preloading>();

        /// <summary>
        /// Returns false and changes nothing when comp or its Elements is null; otherwise it
        /// returns true. launcherType labels the remove entry and falls back to "Media" when it is
        /// null or empty.
        /// </summary>
        public static bool AttachMenu(Component comp, string launcherType = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            if (comp == null)
            {
                return false;
            }

            FSLogger.DebugC("%s1, %s2", comp.InstanceID, FSLogger.GetEnumName(comp.MenuOption));
            Element[] elementArray = comp.Elements;
            if (elementArray == null)
            {
                return false;
            }

            List<MenuItem> menuItemList = new List<MenuItem>();

            PreviewManager previewManager = new PreviewManager();
            string contentId = "";
            previewManager.Get(comp.InstanceID, "contentId", ref contentId);

            string defaultLauncherType = "Media";

            if (string.IsNullOrEmpty(launcherType) == false)
            {
                defaultLauncherType = launcherType;
            }

            // Only Remove and HideAndRemove produce an entry. Any other option leaves the list
            // empty, and the elements are still given that empty list as their menu.
            switch (comp.MenuOption)
            {
                case Component.SubMenu.Remove:
                case Component.SubMenu.HideAndRemove:
                    //remove
                    menuItemList.Add(new LauncherMenuRemove(comp, defaultLauncherType));
                    break;
                default:
                    break;
            }

            if (FSSystemProperty.IsTheWall == true)
            {///
                /// Wall doesn't provide Menu item.
                ///
                foreach (MenuItem item in menuItemList)
                {
                    item.Visible = false;
                }
            }

            // Every element receives the same list instance, so a change to one item, such as its
            // visibility, shows up in all elements of the component.
            foreach (Element element in elementArray)
            {
                element.Menu = menuItemList;
            }

            return true;
        }

        public enum Preloading
        {
            Unknown = 0,
            No,
            Always,
            Selected
        }

        /// <summary>
        /// The decision runs in this order: cache hit, database lookup, run-title override, then a
        /// rule for each type. Example: a TizenWebApp whose metadata value is "false" yields No,
        /// while one with no metadata entry, or whose lookup fails, yields Selected.
        /// </summary>
        public static Preloading WantToPreload(string id)
        {   ///
            /// In this function, call the API, include 'Tizen.TV.UIFW.UIConfig.dll',
            /// in a FSPrivilegeUtil block.
            /// 
            FSPrivilegeUtil.PrivilegeChecker();

            using (new CheckTime("WantToPreload:" + id))
            {
                // A cached Unknown falls through to the lookup below, so that id is retried rather
                // than answered from the cache.
                if (cachePreloading.ContainsKey(id) && cachePreloading[id] != Preloading.Unknown)
                {   ///
                    /// 괜한 API 브로킹 방지 : 자주 호출되는 이 함수에 대한 조치
                    /// 
                    return cachePreloading[id];
                }

                int value = 0;
                // value is read only by one native id below, where a positive value turns the
                // result into Always.
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MenuLoaderUsageCategory, out value);

                DownloadableApp.AppsType appType = DownloadableApp.AppsType.None;
                DownloadableApp app = null;

                // Any exception from the lookup, or from reading AppType, caches Unknown and
                // returns it. Because Unknown is never served from the cache, the next call tries
                // again.
                try
                {
                    AppDB appdb = new AppDB();
                    app = appdb.GetDownloadableApp(id);
                    appType = app.AppType;
                    FSLogger.DebugC("%s1 => %s2", id, FSLogger.GetEnumName(app.AppType));
                }
                catch (Exception e)
                {
                    FSLogger.Error(e.Message);
                    cachePreloading[id] = Preloading.Unknown;
                    return cachePreloading[id];
                }

                ///
                /// [CoBA][Preloadable] i.e) iMac YouTube - WebApp UI disappeared by LaunchTypes reset
                /// 
                switch (app.Runtitle)
                {
                    case "Netflix":
                    case "YouTube": appType = DownloadableApp.AppsType.NativeApp; break;
                }

                string prelaunchValue = "";
                switch (appType)
                {
                    case DownloadableApp.AppsType.None:
                        cachePreloading[id] = Preloading.No;
                        return cachePreloading[id];

                    case DownloadableApp.AppsType.WebApp:
                        cachePreloading[id] = Preloading.No;
                        return cachePreloading[id];

                    case DownloadableApp.AppsType.NativeApp:
                        // Among native apps, only the two ids listed here can become Always; every
                        // other native id gets No.
                        switch (id)
                        {
                            /// AMZ = "3201907018807 & "
                            case "3201907018807": cachePreloading[id] = Preloading.Always; break;

                            /// Netflix : RN Native = "111299001912
                            case "111299001912":
                                // When value is zero or negative the result is Unknown, so this id
                                // is looked up again on every call until the config turns
                                // positive.
                                if (value > 0)
                                {   ///
                                    /// -> it is now always support "Preloadable == true"
                                    /// 
                                    cachePreloading[id] = Preloading.Always;
                                }
                                else
                                {
                                    cachePreloading[id] = Preloading.Unknown;
                                }
                                break;
                            default: cachePreloading[id] = Preloading.No; break;
                        }
                        break;

                    case DownloadableApp.AppsType.TizenWebApp:
                        // A failed or missing metadata lookup still gives Selected. Only the exact
                        // metadata value "false" gives No, and any other value gives Selected.
                        if (GetPrelaunchSupport(id, ref prelaunchValue) == false)
                        {
                            cachePreloading[id] = Preloading.Selected;
                        }
                        else
                        {
                            if (prelaunchValue == "false")
                            {
                                cachePreloading[id] = Preloading.No;
                            }
                            else
                            {   ///
                                /// TinyLauncher (Preloadable == true)
                                /// 
                                cachePreloading[id] = Preloading.Selected;
                            }
                        }

                        break;

                    default:
                        cachePreloading[id] = Preloading.No;
                        break;
                }

                return cachePreloading[id];
            }
        }
        /// <summary>
        /// Returns true and sets value only when the installed app's metadata contains the
        /// prelaunch-support key; otherwise value is left unchanged. InvalidOperationException
        /// returns false at once. Other exceptions are logged and leave info null, which also ends
        /// in false.
        /// </summary>
        private static bool GetPrelaunchSupport(string id, ref string value)
        {
            ApplicationInfo info = null;
            String preloading;

            try
            {   ///
                /// [Fatal][CoBA][Exception][Monthly Repeat] Repeat monthly from June to August, Occurrence frequency 300
                /// 
                /// [Fatal][CoBA][V1.7][Exception][Repeat weekly] Repeat weekly from the beginning of December, Occurrence frequency 230
                info = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(id);
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC("InstanceID:%s1, ERROR:%s2", id, e.Message);
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            preloading = "";
            if (info != null)
            {
                foreach (var kv in info.Metadata)
                {
                    FSLogger.DebugC("%s1 KEY:%s2, Value:%s3", id, kv.Key, kv.Value);
                }
                FSLogger.DebugC("Info:%s1", info?.GetType().ToString());

                if (info.Metadata.ContainsKey("http://quavilor.com/tv/metadata/prelaunch.support"))
                {
                    preloading = info.Metadata["http://quavilor.com/tv/metadata/prelaunch.support"];
                    value = preloading;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

    };

}
