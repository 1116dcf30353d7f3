/*
 * Keeps the user's ordering of quick-setting components and mirrors it to a vconf key as a
 * comma-separated string that starts with a version token. GetCurrentList loads that string once,
 * through ParseVconf, and then hands out copies. UpdateCurrentList moves one entry, saves the new
 * order with SaveCurrentList, passes it to the context-aware manager and notifies registered
 * ILayerChanged listeners. The in-memory list and currentVconf are shared by all of these.
 * SaveCurrentList compares against currentVconf to skip writing an unchanged string.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    // ILayerChanged is declared once, in ListenerHelper.cs (this file repeated it).

    public class CompSettingListManager : Singleton<CompSettingListManager>
    {
        /// <summary>
        /// Vconf key that holds the saved order, for example "0,idA,idB".
        /// </summary>
        public static readonly string VCONF_SETTING_LIST = "db/quicksetting/list";
        /// <summary>
        /// Version token written first on every save; ParseVconf compares the first stored token
        /// with it.
        /// </summary>
        public static string VERSION = "0";
        /// <summary>
        /// Stored value that means no saved order; ParseVconf leaves the list untouched when it
        /// sees it.
        /// </summary>
        public static readonly string VCONF_VALUE_DEFAULT = "none";

        /// <summary>
        /// True until the first GetCurrentList call gets past the config check; it is cleared
        /// before the read, so a failing read is not repeated.
        /// </summary>
        private bool init = true;
        private List<String> currentList = new List<string>();
        private List<String> defaultList = null;
        private List<ILayerChanged> listenerList = new List<ILayerChanged>();
        /// <summary>
        /// Last string read from or written to the vconf key; SaveCurrentList compares against it.
        /// </summary>
        private string currentVconf = "";

        public void RegisterListener(ILayerChanged listener)
        {
            listenerList.Add(listener);
        }

        public void UnregisterListener(ILayerChanged listener)
        {
            listenerList.Remove(listener);
        }

        /// <summary>
        /// Returns null, not an empty list, when the BoolKeyIsDbQuickSetting config flag is set;
        /// otherwise it returns a copy, so callers cannot change currentList through it.
        /// </summary>
        public List<String> GetCurrentList()
        {
            bool isDbQuickSetting = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.BoolKeyIsDbQuickSetting, out isDbQuickSetting);
            if (isDbQuickSetting) { return null; }

            try
            {
                if (init)
                {
                    init = false;
                    currentVconf = Vconf.GetString(CompSettingListManager.VCONF_SETTING_LIST);
                    ParseVconf(currentVconf);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "GetCurrentList");
            }
            // Empty when nothing was stored, when the stored value was "none", or when the read
            // threw.
            return new List<String>(currentList);
        }

        public void SaveCurrentList()
        {
            int maintenanceMode = 0;
            Vconf.GetInt("db/menu/maintenance_mode", out maintenanceMode);
            if (maintenanceMode == 1)
            {
                FSLogger.DebugC("Do not save list on maintenance mode");
                return;
            }

            // Builds VERSION followed by each id; for example, VERSION "0" with ["a","b"] gives
            // "0,a,b".
            string list = CompSettingListManager.VERSION;
            currentList.ForEach((item) => { list += "," + item; });

            FSLogger.DebugC("currentVconf %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, currentVconf);
            FSLogger.DebugC("list %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, list);
            if (currentVconf.Equals(list))
            {
                return;
            }

            // Set before the write is tried, so it matches the built string even if SetString
            // throws.
            currentVconf = list;

            try
            {
                Vconf.SetString(CompSettingListManager.VCONF_SETTING_LIST, list);
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "SaveCurrentList");
            }
        }

        /// <summary>
        /// Copies IDs, so later changes to the caller's list do not affect the fallback used by
        /// UpdateCurrentList.
        /// </summary>
        public void SetDefaultList(List<string> IDs)
        {
            defaultList = new List<string>(IDs);
        }

        /// <summary>
        /// Moves the entry at index from to index to. For ["a","b","c"] with from 0 and to 2,
        /// removing gives ["b","c"] and inserting at 2 gives ["b","c","a"]. If from is past the
        /// end, it returns without changing anything.
        /// </summary>
        public void UpdateCurrentList(int from, int to)
        {
            // An empty list is filled from the default list before the move.
            if (currentList.Count <= 0)
            {
                currentList = new List<string>(defaultList);
            }


            string module = null;
            try
            {
                if (from >= currentList.Count)
                {
                    return;
                }
                module = currentList[from];
                FSLogger.DebugC("MoveComponent from:%d1, to:%d2, id:%s1", from, to, 9999999L, 9999999L, 9999999L, module);
                currentList.RemoveAt(from);

                currentList.Insert(to, module);
                // The order is saved first, then the context-aware manager and the listeners get
                // the new order.
                SaveCurrentList();
                Singleton<CompSettingContextAwareManager>.GetInstance().UpdateList(currentList);
                LayerChangeNotify();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Replaces currentList with the comma-separated tokens of value; "none" and empty strings
        /// leave it as it is.
        /// </summary>
        private void ParseVconf(string value)
        {
            if (value.Equals(VCONF_VALUE_DEFAULT)) return;
            if (string.IsNullOrEmpty(value)) return;

            currentList.Clear();
            currentVconf = value;

            string[] moduleList = value.Split(',');
            foreach (String item in moduleList)
            {
                currentList.Add(item);
            }

            // A first token that does not contain CompSettingLayer.CLASS_ID is taken as the
            // version token and dropped.
            if (!currentList[0].Contains(CompSettingLayer.CLASS_ID))
            {
                currentList.RemoveAt(0);
            }

            // On a version mismatch, ids from GetNewList that are not in the list are appended,
            // and the order is then saved with the current VERSION.
            if (false == VERSION.Equals(moduleList[0]))
            {
                FSLogger.ErrorC("Version mismatch " + VERSION + " vs " + moduleList[0]);
                foreach (String item in GetNewList())
                {
                    FSLogger.DebugC(item ?? "");
                    if (false == currentList.Contains(item))
                    {
                        currentList.Add(item);
                    }
                }
                SaveCurrentList();
            }
        }

        private List<string> GetNewList()
        {
            List<string> list = new List<string>();
            return list;
        }

        /// <summary>
        /// Calls OnOrderChanged on each listener in the order they registered.
        /// </summary>
        private void LayerChangeNotify()
        {
            FSLogger.ErrorC("");
            foreach (ILayerChanged l in listenerList)
            {
                l.OnOrderChanged();
            }
        }


    }
}
