// Stand-in for the TV's settings-menu service (Tizen.TV.Service.Settings): the menu items' enabled and visible
// flags, kept in memory, and the value ranges and sub-items, read from the menu tree of the settings engine stand-in
// (stubs/native/libsettings-datafw.c). Every item is enabled and visible until an app disables it by list (enabled
// again when the app enables it by list); the service is ready at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Settings
{
    public static class Settings
    {
        private static readonly Dictionary<string, HashSet<string>> disabledByApp = new Dictionary<string, HashSet<string>>();

        public static bool FlagServiceReady() => true;

        public static bool IsItemEnabled(string itemId) => !disabledByApp.Values.Any(set => set.Contains(itemId));

        public static bool GetItemEnable(string itemId, out bool enabled)
        {
            enabled = IsItemEnabled(itemId);
            return true;
        }

        /// <summary>An item on a path ("a/b/c") is enabled when every item on the path is.</summary>
        public static bool GetItemPathEnable(string itemPath, out bool enabled)
        {
            enabled = (itemPath ?? "").Split('/').Where(id => id.Length > 0).All(IsItemEnabled);
            return true;
        }

        public static bool GetItemVisible(string itemId, out bool visible)
        {
            visible = true;
            return true;
        }

        public static bool GetItemPathVisible(string itemPath, out bool visible)
        {
            visible = true;
            return true;
        }

        /// <summary>The first child of the item in the tree that is visible there.</summary>
        public static bool GetFirstVisibleSubItemByParentId(string parentId, out string itemId)
        {
            itemId = Marshal.PtrToStringAnsi(CSharpGetSubItemsListByString(parentId)).Split(',').FirstOrDefault(id => id.Length > 0 && CSharpGetItemVisible(id));
            return itemId != null;
        }

        /// <summary>The range of a value item, as the tree gives it.</summary>
        public static bool GetItemMinMaxStepValue(string itemId, out double min, out double max, out double step) =>
            CSharpGetItemMinMaxStepValue(itemId, out min, out max, out step);

        [DllImport("libsettings-datafw.so")]
        private static extern IntPtr CSharpGetSubItemsListByString(string id);

        [DllImport("libsettings-datafw.so")]
        private static extern bool CSharpGetItemVisible(string id);

        [DllImport("libsettings-datafw.so")]
        private static extern bool CSharpGetItemMinMaxStepValue(string id, out double min, out double max, out double step);

        public static bool DisableItemsByList(string[] itemIds, int count, string appName)
        {
            if (!disabledByApp.TryGetValue(appName ?? "", out HashSet<string> set))
            {
                set = disabledByApp[appName ?? ""] = new HashSet<string>();
            }
            foreach (string id in itemIds.Take(count))
            {
                set.Add(id);
            }
            return true;
        }

        public static bool EnableItemsByList(string[] itemIds, int count, string appName)
        {
            if (disabledByApp.TryGetValue(appName ?? "", out var set))
            {
                foreach (string id in itemIds.Take(count))
                {
                    set.Remove(id);
                }
            }
            return true;
        }

        public static bool RemoveDisabledItemsByAppname(string appName) => disabledByApp.Remove(appName ?? "");
    }

    /// <summary>The service's time helpers (imported by callers).</summary>
    public static class TimeUtil
    {
    }
}
