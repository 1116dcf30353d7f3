/*
 * Handles "add to home" requests for apps and input sources in one of two ways: it launches a
 * separate media application with the request packed into app-control extra data, or it edits the
 * launcher's component list directly. The Check*Pri methods decide whether an item may be added
 * and at what priority. The AddXToMedia methods build a type/id/origin payload and pass it to
 * LaunchMedia. The AddXToMediaLauncher methods split component IDs into category and instance
 * parts and look up source info. They then remove entries stored under alternative IDs and add or
 * insert the chosen ID, sometimes deferring the work through FSEventManager.Send. Each list
 * operation builds its own AppListManager, so this class keeps no list state between calls.
 */
namespace Tizen.TV.Service.CoBA2.Core
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime;
    using Tizen.Applications;
    using Tizen.Applications.Exceptions;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.Core.Manager;
    using static Tizen.TV.Service.CoBA.Core.AddToHomeManager;

    public class CategoryManager
    {
        private static readonly string LauncherTypeMedia = "Media";

        /// <summary>
        /// Logs every ID in the category control's cache list and then calls Load, discarding its
        /// result. When m_control is null or returns no cache list, nothing is logged or loaded.
        /// </summary>
        public static void UpdateChild(Component category)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            FSLogger.DebugC("UpdateChild of {0}", category?.ID);

            List<string> cache = category.m_control?.CacheList();
            if (cache != null)
            {
                foreach (string id in cache)
                {
                    FSLogger.DebugC(id);
                }

                _ = category.m_control?.Load();
            }
        }

        /// <summary>
        /// Every app request is accepted: priority is overwritten with 10 and true is returned,
        /// whatever storeId holds.
        /// </summary>
        public static bool CheckAddAppPri(ref int priority, string storeId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            FSLogger.DebugC();

            priority = 10;
            return true;
        }

        /// <summary>
        /// Sends addToHomeType "app" with the store id. LaunchMedia makes up to three launch
        /// attempts.
        /// </summary>
        public static void AddAppToMedia(string storeId)
        {
            FSLogger.DebugC();
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("addToHomeType", "app");
            payload.Add("addToHomeId", storeId);
            LaunchMedia(3, payload);
        }

        /// <summary>
        /// Does not go through the media application; the store id goes straight to WebAppCommon's
        /// add-to-home routine.
        /// </summary>
        public static void AddAppToMediaLauncher(string storeId)
        {
            FSLogger.DebugC();
            Singleton<WebAppCommon>.GetInstance().AddToHomeByStoreId(storeId);
        }

        /// <summary>
        /// Returns true with priority 100 for instance IDs containing TVKEY or TVPLUS, and false
        /// when no source info exists. EC_APP sources get true and priority 10 only if they are
        /// live-TV cable boxes, otherwise false. SETTABLE_NOT_REMOVABLE gives priority 10. Any
        /// other setting method returns true and leaves priority as the caller passed it.
        /// </summary>
        public static bool CheckAddSourcePri(ref int priority, string componentId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC();

            Component.SeperateComponentID(componentId, out var categoryId, out var instanceId);

            // The match ignores case because both sides are uppercase; for example, an instance
            // "tvPlus_2" matches.
            if (instanceId.ToUpperInvariant().Contains("TVKEY")
                || instanceId.ToUpperInvariant().Contains("TVPLUS"))
            {
                priority = 100;

                FSLogger.DebugC("{0}, priority: {1}", componentId, priority);
                return true;
            }

            SourceManager.GetInstance().GetSourceInfo(instanceId, out var srcInfo);
            if (srcInfo == null)
            {
                FSLogger.ErrorC("requested [{0}] source info doesn't exist...", instanceId);
                return false;
            }

            switch (srcInfo.SettingMethod)
            {
                case SourceSettingMethod.EC_APP:
                {
                    if (SourceManager.GetInstance().IsLiveTVCableBox(srcInfo))
                    {
                        priority = 10;
                    }
                    else
                    {
                        return false;
                    }

                    break;
                }

                case SourceSettingMethod.SETTABLE_NOT_REMOVABLE:
                {
                    priority = 10;
                    break;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds addToHomeFrom on top of the app payload.
        /// </summary>
        public static void AddSourceToMedia(string componentId, AddToHomeFrom from)
        {
            FSLogger.DebugC("{0}, {1}", componentId, FSLogger.GetEnumName(from));
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("addToHomeType", "source");
            payload.Add("addToHomeId", componentId);
            // Interpolating the enum value writes its member name, not its number.
            payload.Add("addToHomeFrom", $"{from}");
            LaunchMedia(3, payload);
        }

        /// <summary>
        /// Same payload as AddSourceToMedia except the type is "sourceBG".
        /// </summary>
        public static void AddSourceBGToMedia(string componentId, AddToHomeFrom from)
        {
            FSLogger.DebugC("{0}, {1}", componentId, FSLogger.GetEnumName(from));
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("addToHomeType", "sourceBG");
            payload.Add("addToHomeId", componentId);
            payload.Add("addToHomeFrom", $"{from}");
            LaunchMedia(3, payload);
        }

        /// <summary>
        /// Media-origin requests are handed off unsplit. For ApkFile, MediaLauncher and
        /// LauncherBookmarks the ID is split and processed; any other origin does nothing after the
        /// split.
        /// </summary>
        public static void AddSourceToMediaLauncher(string componentId, AddToHomeFrom from, bool background = false)
        {
            FSLogger.InfoC("[{0}] {1}", FSLogger.GetEnumName(from), componentId);

            if (from == AddToHomeFrom.Media)
            {
                // The string may hold several IDs joined by '|', so it goes whole to
                // AddSetupComponent, which runs later through the event manager.
                FSEventManager.Send(x => AddSetupComponent(componentId));
                return;
            }

            Component.SeperateComponentID(componentId, out var categoryId, out var instanceId);

            switch (from)
            {
                case AddToHomeFrom.ApkFile:
                {
                    // Any existing entry is removed first, so the source is re-added rather than
                    // left where it was.
                    CheckAndRemoveComponent(componentId);

                    if (instanceId.ToUpperInvariant().Contains("TVKEY"))
                    {
                        // Drops the first six characters of the instance ID to form the profile
                        // ID, e.g. "TVKEY_P1" becomes "P1".
                        string profileID = instanceId.Substring(6);

                        Singleton<TVKeyManager>.GetInstance().GetTVKeyProfileData(profileID, out var profiles);

                        if (profiles == null)
                        {
                            FSLogger.ErrorC("There is no profile data for {0}, But Add. (profile data will be upated)", instanceId);
                        }

                        // The position comes from the profile's launcherPosition, or 0 without a
                        // profile. InsertComponentToSpecificPosition may move it past entries
                        // whose contentId is QUAVILOR_SERVICE1.
                        InsertComponentToSpecificPosition(
                            profiles?.launcherPosition ?? 0,
                            Component.ComponentID("s/livetv", instanceId),
                            false);
                    }
                    else
                    {
                        SourceManager.GetInstance().GetSourceInfo(instanceId, out var src);
                        // The entry stored under this category with the source type as instance is
                        // removed before the live-TV ID is queued for insertion with no previous
                        // entry. Without source info the type part is null.
                        string newComponentId = Component.ComponentID(categoryId, src?.SourceType.ToString());

                        CheckAndRemoveComponent(newComponentId);

                        FSEventManager.Send(x => CheckAndInsertComponent(null, Component.ComponentID("s/livetv", instanceId), false));
                    }

                    break;
                }

                case AddToHomeFrom.MediaLauncher:
                {
                    // The source may already be listed under its source-type ID, its live-TV ID or
                    // the given ID. All three are removed, and isCheckedDup records whether any
                    // removal happened.
                    SourceManager.GetInstance().GetSourceInfo(instanceId, out var src);
                    SourceCategory sourceCategory = src == null ? SourceCategory.NONE : src.SourceCategory;

                    string liveTvComponentID = Component.ComponentID("s/livetv", instanceId);
                    string sourceTypeComponentID = Component.ComponentID(categoryId, src?.SourceType.ToString());

                    bool isCheckedDup = CheckAndRemoveComponent(sourceTypeComponentID);
                    isCheckedDup |= CheckAndRemoveComponent(liveTvComponentID);
                    isCheckedDup |= CheckAndRemoveComponent(componentId);

                    string newComponentId;
                    // TV-category sources are re-added under the "s/livetv" ID; every other
                    // category keeps the requested ID.
                    if (sourceCategory == SourceCategory.TV)
                    {
                        newComponentId = liveTvComponentID;
                    }
                    else
                    {
                        newComponentId = componentId;
                    }

                    // After a removal the add is deferred through the event manager; otherwise it
                    // runs at once. Background adds pass move false and no userdata; foreground
                    // adds pass move true and HOTPLUG_POSTFIX.
                    if (isCheckedDup)
                    {
                        FSEventManager.Send(x => CheckAndAddComponent(newComponentId, background ? false : true, background ? null : Globals.HOTPLUG_POSTFIX));
                    }
                    else
                    {
                        CheckAndAddComponent(newComponentId, background ? false : true, background ? null : Globals.HOTPLUG_POSTFIX);
                    }

                    break;
                }

                case AddToHomeFrom.LauncherBookmarks:
                {
                    // Bookmarks only add when the ID is absent; no alternative IDs are removed.
                    CheckAndAddComponent(componentId);

                    break;
                }
            }
        }

        /// <summary>
        /// tryTimes is decremented before each attempt and set to 0 on success. With 3, failures
        /// log remaining counts 2, 1 and 0, and then the loop stops. No exception leaves this
        /// method; callers get no success signal.
        /// </summary>
        private static void LaunchMedia(int tryTimes, Dictionary<string, string> payload)
        {
            do
            {
                try
                {
                    --tryTimes;

                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "com.quavilor.tv.home.media";

                    foreach (var item in payload)
                    {
                        appControl.ExtraData.Add(item.Key, item.Value);
                    }

                    AppControl.SendLaunchRequest(appControl);
                    tryTimes = 0;
                    break;
                }
                catch (Exception e)
                {
                    // Only these three exception types are retried. Any other exception ends the
                    // loop after one log line.
                    if (e is LaunchRejectedException || e is global::System.TimeoutException || e is AppNotFoundException)
                    {
                        FSLogger.InfoC($"Remain retry({tryTimes}), Launch Fail: {e.Message}");
                        // In a do-while, continue jumps to the tryTimes > 0 check, so retries stop
                        // once the count reaches 0.
                        continue;
                    }
                    else
                    {
                        tryTimes = 0;
                        FSLogger.InfoC($"Launch Error: {e.Message}");
                    }
                }
            }
            while (tryTimes > 0);
        }

        /// <summary>
        /// Empty tokens, TV-category sources and IDs already in the list are skipped; the rest are
        /// appended to the end. For example, "a|b||c" with b present appends a and c. The app layer
        /// is reloaded only if something was appended.
        /// </summary>
        private static void AddSetupComponent(string id)
        {
            var tokens = id.Split('|');
            var components = AppListManager.GetInstance().Components() ?? new List<string>();
            var isChanged = false;

            foreach (var token in tokens)
            {
                FSLogger.DebugC("comp :{0}", token);
                if (string.IsNullOrEmpty(token))
                {
                    continue;
                }

                Component.SeperateComponentID(token, out var categoryId, out var instanceId);

                SourceManager.GetInstance().GetSourceInfo(instanceId, out var srcInfo);

                SourceCategory sc = srcInfo == null ? SourceCategory.NONE : srcInfo.SourceCategory;

                if (sc == SourceCategory.TV)
                {
                    continue;
                }

                if (components.Contains(token) == true)
                {
                    FSLogger.DebugC("{0} is exist", token);
                    continue;
                }

                isChanged = true;
                components.Add(token);
            }

            if (isChanged == true)
            {
                AppListManager.GetInstance().ReloadAppLayer(components, "Add Setup");
            }
        }

        private static bool CheckAndRemoveComponent(string componentId)
        {
            // Returns true only when the component was present and then removed. The MediaLauncher
            // branch ORs these results to decide whether to defer the add.
            var appList = new AppListManager(null);
            if (appList.CheckComponent(componentId) == true)
            {
                FSLogger.ErrorC("Remove duplicate [{0}] from Launcher", componentId);
                appList.RemoveComponent(componentId);
                return true;
            }
            else
                return false;
        }

        private static void CheckAndAddComponent(string componentId, bool move = true, object userdata = null)
        {
            var appList = new AppListManager(null);
            // Does nothing when the ID is already listed, so repeated calls add at most once per
            // check.
            if (appList.CheckComponent(componentId) == false)
            {
                appList.AddComponent(componentId, move, userdata);
                return;
            }
        }

        private static void CheckAndInsertComponent(string previous, string componentId, bool move = true, object userdata = null)
        {
            var appList = new AppListManager(null);
            // previous is passed through unchanged; ApkFile callers pass null.
            if (appList.CheckComponent(componentId) == false)
            {
                appList.InsertComponent(previous, componentId, move, userdata);
                return;
            }
        }

        private static void InsertComponentToSpecificPosition(int position, string componentId, bool move = true, object userdata = null)
        {
            var appList = new AppListManager(null);

            // A null list from Components is treated as empty, so the skip loop does not run.
            List<string> components = appList.Components() ?? new List<string>();

            // Skips forward past entries whose preview contentId is "QUAVILOR_SERVICE1", so a new
            // entry never lands in front of those pinned service entries. Example: position 0 with
            // SS1 entries at 0 and 1 stops at i = 2 and inserts after index 1.
            int i = position;
            while (i >= 0 && i < components.Count)
            {
                string id = components[i];

                Component.SeperateComponentID(id, out var categoryId, out var instanceId);

                // A new PreviewManager is created for each entry checked, and contentId starts
                // empty before each lookup.
                var preview = new PreviewManager();
                string contentId = "";
                preview.Get(instanceId, "contentId", ref contentId);
                if (contentId == "QUAVILOR_SERVICE1")
                {
                    FSLogger.InfoC("MODIFIED. {0} is SS1. ({1})", i, id);
                    i++;
                }
                else
                    break;
            }

            // Clamping to Count covers positions past the end. With 5 entries and position 7, i
            // stays 7 and previous is the entry at index 4. Position 0 with no skipped entries, or
            // a negative position, gives -1, so previous stays null.
            int previousPositionFromModified = Math.Min(i, components.Count) - 1;
            string previous = null;

            if (previousPositionFromModified >= 0)
                previous = components[previousPositionFromModified];

            FSLogger.InfoC("Requested Position {0}, Modified Position {1}, previous {2}", position, i, previous);

            appList.InsertComponent(previous, componentId, move, userdata);
        }
    }
}
