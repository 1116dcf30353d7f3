/*
 * Wraps the native settings library behind the TV menu and turns its fixed-buffer and
 * pointer-returning calls into C# strings, lists, dictionaries and small info objects. Most
 * getters give a 512-character StringBuilder to an Interop.SettingsCSharpAPI call, copy its text
 * into a ref parameter and return the native bool unchanged. The list-style methods instead read
 * an ANSI string from a returned pointer and split it on ',', ';' or the '[@@]' record and '[##]'
 * field markers. Some menu ids are answered locally or get extra steps: remote-control, mainmenu,
 * the accessibility shortcut list, the off-timer weekday checkbox, sound output, and satellite
 * pages that read and write vconf keys. Two static locks serialize the submenu and path queries
 * across all callers.
 */
using System.Text;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;


using System.Globalization;

using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System;

using System.Linq;
namespace Tizen.TV.App.Menu
{
    internal partial class DataProvider : Singleton<DataProvider>
    {

        private static readonly object energyRegulationHelptextSync = new object();
        /// <summary>
        /// Held for the whole of GetSubItemList, including the CAF reads and writes for the
        /// accessibility shortcut list, so two callers cannot interleave a native fetch with a tree
        /// sync.
        /// </summary>
        private static readonly object subitemListSync = new object();
        /// <summary>
        /// Held across GetMenuItemPath's native call and parsing. Being static, it is shared by
        /// every DataProvider instance, not just the singleton.
        /// </summary>
        private static readonly object menuitemPathSync = new object();

        public DataProvider()
        {
        }

        /// <summary>
        /// Returns the child menu ids of pSettingsId in native order. For
        /// accessibility-shortcuts-menu it may instead return the list held by TreeSortUtil. The
        /// whole body runs under subitemListSync.
        /// </summary>
        public List<string> GetSubItemList(string pSettingsId)
        {
            lock (subitemListSync)
            {
                FSLogger.InfoC("GetSubItemList !!!");

                // PtrToStringAnsi yields null for a zero pointer, and the empty check below covers
                // that case as well as an empty string. The pointer is only read here; this method
                // does not release it.
                string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetSubItemsListByString(pSettingsId));

                FSLogger.InfoC("builder = %s1", builder);

                if (string.IsNullOrEmpty(builder))
                {
                    return new List<string>();
                }

                // Only the pieces before the last comma are kept, so the list is read as
                // comma-terminated. For example, "a,b," splits into "a", "b", "" and returns [a,
                // b]. If the string has no trailing comma, such as "a,b", only [a] is returned.
                string[] arrayItems = builder.Split(',');
                int nLength = arrayItems.Length;

                FSLogger.InfoC("len= %d1", nLength);
                Console.WriteLine(nLength);

                List<string> listItems = new List<string>();
                for (int i = 0; i < (nLength - 1); i++)
                {
                    listItems.Add(arrayItems[i]);
                }

                // Only this one menu id goes through the frequency-sort path. Every other id
                // returns the native list as parsed.
                if (pSettingsId == "accessibility-shortcuts-menu")
                {
                    FSLogger.InfoC("get accessibility-shortcuts-menu menutree");
                    var versionChanged = TreeSortUtil.CheckIfVersionChange();
                    // The CAF list replaces the native list only when the tree version is
                    // unchanged and auto sort by frequency is on. The version check runs first and
                    // is called once, so its result drives both this test and the branch below.
                    if (!versionChanged && TreeSortUtil.FlagAutoSortByFrequencyOn())
                    {
                        FSLogger.InfoC("version not change, auto sort on, get recommended list from CAF");
                        listItems.Clear();
                        listItems.AddRange(TreeSortUtil.GetRecommendedListFromCAF());
                    }
                    else
                    {
                        FSLogger.InfoC("version changed or auto sort off, get default list");
                        // When the version changed, the freshly parsed native list is sent as the
                        // new initial tree, and that default list is also what this call returns.
                        // When auto sort is merely off, nothing is sent.
                        if (versionChanged)
                        {
                            FSLogger.Info("version changed");
                            //保存默认树到CAF
                            TreeSortUtil.SendInitialMenuTreeToCAF(listItems);
                        }
                    }
                }
                

                return listItems;
            }
        }

        public bool GetItemSettingsUIStyle(string pSettingsId, ref string pListValue)
        {
            FSLogger.InfoC("GetItemSettingsUIStyle,start : %s1", pSettingsId);
            // The native call writes at most what fits into this 512-character buffer. The ref
            // output is assigned whether or not the call succeeds, so callers should look at the
            // returned bool before trusting the text.
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemSettingsUIStyle(pSettingsId, builder);
            pListValue = builder.ToString();
            FSLogger.InfoC("GetItemSettingsUIStyle,pListValue : %s1", pListValue);

            return bRetValue;
        }

        public bool GetItemSettingsUIName(string pSettingsId, ref string pListValue)
        {
            FSLogger.InfoC("GetItemSettingsUIName,start : %s1", pSettingsId);
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemSettingsUIName(pSettingsId, builder);
            pListValue = builder.ToString();
            FSLogger.InfoC("GetItemSettingsUIName,pListValue : %s1 ", pListValue);

            return bRetValue;
        }

        /// <summary>
        /// Fills pParentID from the native parent lookup using the same 512-character buffer
        /// pattern as the getters above.
        /// </summary>
        public bool GetParentItemID(string pSettingsId, ref string pParentID)
        {
            FSLogger.InfoC("GetItemSettingsUIName,start : %s1", pSettingsId);
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetParentItemID(pSettingsId, builder);
            pParentID = builder.ToString();
            FSLogger.InfoC("GetItemSettingsUIName,pListValue : %s1 ", pParentID);

            return bRetValue;
        }
        

        /// <summary>
        /// Parses a "key,value;key,value;" string into a dictionary. For example, "min,0;max,100;"
        /// gives {min: 0, max: 100}. As in GetSubItemList, the piece after the last ';' is dropped.
        /// </summary>
        public Dictionary<string, string> GetItemSettingsUIArgsList(string pSettingsId)
        {
            FSLogger.InfoC("GetItemSettingsUIArgsList !!!");

            string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetItemSettingsUIArgsList(pSettingsId));

            FSLogger.InfoC("builder String = %s1", builder);

            if (string.IsNullOrEmpty(builder))
            {
                return new Dictionary<string, string>();
            }

            string[] arrayItems = builder.Split(';');

            FSLogger.InfoC("len = %d1", arrayItems.Length);

            Dictionary<string, string> pairs = new Dictionary<string, string>();

            int nLength = arrayItems.Length;
            for (int i = 0; i < (nLength - 1); i++)
            {
                // Each entry must contain a comma, because subItem[1] is read directly. Only the
                // first two comma pieces are used, so "a,b,c" maps a to b.
                string[] subItem = arrayItems[i].Split(',');
                FSLogger.InfoC("GetItemSettingsUIArgsList,key : %s1 value : %s2", subItem[0], subItem[1]);
                // Dictionary.Add throws ArgumentException if the native string repeats a key. This
                // method does not catch it.
                pairs.Add(subItem[0], subItem[1]);
            }
            
            return pairs;
        }

        /// <summary>
        /// Returns the ';'-separated path for a menu id, in native order. For example,
        /// "mainmenu;picture;expert;" gives [mainmenu, picture, expert]. The piece after the final
        /// ';' is dropped, and null or empty input gives an empty list.
        /// </summary>
        public List<string> GetMenuItemPath(string pSettingsId)
        {
            FSLogger.InfoC("GetMenuItemPath !!!");
            lock (menuitemPathSync)
            {

                string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetMenuItemPath(pSettingsId));

                FSLogger.InfoC("builder String = %s1", builder);

                if (string.IsNullOrEmpty(builder))
                {
                    return new List<string>();
                }

                string[] arrayItems = builder.Split(';');
                int nLength = arrayItems.Length;

                FSLogger.InfoC("len = %d1", nLength);

                List<string> listItems = new List<string>();

                for (int i = 0; i < nLength - 1; i++)
                {
                    FSLogger.InfoC("GetMenuItemPath,temp[%d1] : %s1", i, arrayItems[i]);
                    listItems.Add(arrayItems[i]);
                }

                return listItems;

            }
        }
        

        /// <summary>
        /// remote-control always reports the "title" style without asking the native library. Every
        /// other id uses the buffer pattern.
        /// </summary>
        public bool GetItemStyle(string pSettingsId, ref string pListValue)
        {
            FSLogger.InfoC("GetItemStyle : %s1", pSettingsId);
            if (pSettingsId == "remote-control")
            {
                FSLogger.InfoC("remote-control UIStyle title");
                pListValue = "title";
                return true;
            }
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemStyle(pSettingsId, builder);
            pListValue = builder.ToString();

            return bRetValue;
        }

        /// <summary>
        /// The native call fills two buffers: the display name of the selected value and the raw
        /// value itself. Both ref outputs are overwritten even when the call returns false.
        /// </summary>
        public bool GetItemValue(string menuid, ref string pSelectedItemValueName, ref string pSelectedItemValue)
        {
            FSLogger.InfoC("GetItemValue : %s1 ", menuid);
            StringBuilder builder1 = new StringBuilder(512);
            StringBuilder builder2 = new StringBuilder(512);

            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemValue(menuid, builder1, builder2);

            pSelectedItemValueName = builder1.ToString();
            pSelectedItemValue = builder2.ToString();

            FSLogger.InfoC("pSelectedItemValueName : %s1", pSelectedItemValueName);
            FSLogger.InfoC("pSelectedItemValue : %s1", pSelectedItemValue);

            return bRetValue;
        }
        /// <summary>
        /// Same as GetItemValue, but only the name buffer is filled, by the KPI variant of the
        /// native call.
        /// </summary>
        public bool GetItemKPIValue(string menuid, ref string pSelectedItemValueName)
        {
            FSLogger.InfoC("GetItemValue : %s1 ", menuid);
            StringBuilder builder1 = new StringBuilder(512);

            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemKPIValue(menuid, builder1);

            pSelectedItemValueName = builder1.ToString();

            FSLogger.InfoC("pSelectedItemValueName : %s1", pSelectedItemValueName);

            return bRetValue;
        }

        /// <summary>
        /// TTS variant of GetItemValue, with the same two-buffer contract, filled by the native
        /// call meant for text-to-speech.
        /// </summary>
        public bool GetItemValueTTS(string menuid, ref string pSelectedItemValueName, ref string pSelectedItemValue)
        {
            FSLogger.InfoC("GetItemValue : %s1 ", menuid);
            StringBuilder builder1 = new StringBuilder(512);
            StringBuilder builder2 = new StringBuilder(512);

            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemValueTTS(menuid, builder1, builder2);

            pSelectedItemValueName = builder1.ToString();
            pSelectedItemValue = builder2.ToString();

            FSLogger.InfoC("pSelectedItemValueName : %s1", pSelectedItemValueName);
            FSLogger.InfoC("pSelectedItemValue : %s1", pSelectedItemValue);

            return bRetValue;
        }

        public bool GetSubListItemVisible(string menuid, string value)
        {

            return Interop.SettingsCSharpAPI.CSharpGetSubListItemVisible(menuid, value);


        }


        /// <summary>
        /// Same comma-terminated format and last-piece drop as GetSubItemList. There is no lock and
        /// no special menu ids here.
        /// </summary>
        public List<string> GetItemDataList(string pSettingsId)
        {
            string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetItemDataList(pSettingsId));

            FSLogger.InfoC("builder = %s1", builder);

            if (string.IsNullOrEmpty(builder))
            {
                return new List<string>();
            }

            string[] arrayItems = builder.Split(',');
            int nLength = arrayItems.Length;

            FSLogger.InfoC("len = %d1", nLength);

            List<string> listItems = new List<string>();
            for (int i = 0; i < (nLength - 1); ++i)
            {
                FSLogger.InfoC("GetSubItemList,item : %s1 ", (arrayItems[i]));
                listItems.Add(arrayItems[i]);
            }

            return listItems;
        }

        /// <summary>
        /// Returns the native string unparsed, which is null when the native pointer is zero.
        /// </summary>
        public string GetItemDataListByString(string pSettingsId)
        {
            return Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetItemDataListByString(pSettingsId)); ;
        }


        /// <summary>
        /// mainmenu is answered locally with the translated COM_TV_SID_SETTINGS string and always
        /// returns true. Other ids use the 512-character buffer.
        /// </summary>
        public bool GetItemDisplayName(string menuid, ref string pDisplayName)
        {
            if (menuid == "mainmenu")
            {
                pDisplayName = GetTranslationStr("COM_TV_SID_SETTINGS");
                return true;
            }
            else
            {
                StringBuilder builder = new StringBuilder(512);
                bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemDisplayName(menuid, builder);

                pDisplayName = builder.ToString();
                return bRetValue;
            }
        }

        /// <summary>
        /// Returns the native ident level of the item unchanged.
        /// </summary>
        public int GetItemGroupId(string menuid)
        {
            return Interop.SettingsCSharpAPI.CSharpGetItemIdentLevel(menuid);
        }

        public bool GetItemFlagDynamicVisible(string menuid)
        {
            var v = Interop.SettingsCSharpAPI.CSharpGetItemFlagDynamicVisible(menuid);

            FSLogger.Info($"{menuid} {v}");

            return v;
        }

        public bool GetItemVisible(string menuid)
        {
            var v = Interop.SettingsCSharpAPI.CSharpGetItemVisible(menuid);
            FSLogger.Info($"{menuid} {v}");

            return v;
        }

        /// <summary>
        /// remote-control short-circuits to enabled. For other ids, bSkipCheckSubitems is forwarded
        /// to the native local-enable check unchanged.
        /// </summary>
        public bool GetItemEnable(string menuid, bool bSkipCheckSubitems = false)
        {
            if (menuid == "remote-control")
            { 
                FSLogger.Info($"remote-control is always enable");
                return true;
            }
            var v = Interop.SettingsCSharpAPI.CSharpGetItemEnableLocal(menuid, bSkipCheckSubitems);
            FSLogger.Info($"{menuid} enable {v}");

            return v;
        }

        public bool GetItemPathVisible(string menuid)
        {
            var v = Interop.SettingsCSharpAPI.CSharpGetItemPathVisible(menuid);
            FSLogger.Info($"{menuid} {v}");

            return v;
        }

        public bool GetItemPathEnable(string menuid)
        {
            var v = Interop.SettingsCSharpAPI.CSharpGetItemPathEnable(menuid);
            FSLogger.Info($"{menuid} {v}");

            return v;
        }

        public bool GetSubListItemEnable(string menuid, string value)
        {
            var v = Interop.SettingsCSharpAPI.CSharpGetSubListItemEnable(menuid, value);
            FSLogger.Info($"{menuid} {v}");

            return v;
        }

        /// <summary>
        /// Looks up the display name of the list entry whose value equals pValue under pMenuItemID.
        /// The four FindListItemIcon methods below follow the same value-keyed, buffer-filling
        /// pattern for each icon state.
        /// </summary>
        public bool FindListItemDisplayNameByValue(string pMenuItemID, string pValue, ref string pRetListItemDisplayName)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpFindListItemDisplayNameByValue(pMenuItemID, pValue, builder);
            pRetListItemDisplayName = builder.ToString();

            return bRetValue;
        }

        public bool FindListItemIconNormalByValue(string pMenuItemID, string pValue, ref string pRetListItemIconNormal)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpFindListItemIconNormalByValue(pMenuItemID, pValue, builder);
            pRetListItemIconNormal = builder.ToString();

            return bRetValue;
        }

        public bool FindListItemIconFocusedByValue(string pMenuItemID, string pValue, ref string pRetListItemIconFocused)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpFindListItemIconFocusedByValue(pMenuItemID, pValue, builder);
            pRetListItemIconFocused = builder.ToString();

            return bRetValue;
        }

        public bool FindListItemIconSelectedByValue(string pMenuItemID, string pValue, ref string pRetListItemIconSelected)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpFindListItemIconSelectedByValue(pMenuItemID, pValue, builder);
            pRetListItemIconSelected = builder.ToString();

            return bRetValue;
        }

        public bool FindListItemIconDimmedByValue(string pMenuItemID, string pValue, ref string pRetListItemIconDimmed)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpFindListItemIconDimmedByValue(pMenuItemID, pValue, builder);
            pRetListItemIconDimmed = builder.ToString();

            return bRetValue;
        }

        /// <summary>
        /// The help and description getters that follow share the 512-character buffer contract.
        /// The ref output is set even when the native call fails.
        /// </summary>
        public bool GetItemHelpImagePath(string pSettingsId, ref string pHelpImagePath)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemHelpImagePath(pSettingsId, builder);

            pHelpImagePath = builder.ToString();

            return bRetValue;
        }

        public bool GetItemHelpText(string pSettingsId, ref string pHelpTextPath)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemHelpText(pSettingsId, builder);

            pHelpTextPath = builder.ToString();

            return bRetValue;
        }

        public bool GetItemDescriptionImagePath(string pSettingsId, ref string pDesImagePath)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemDescriptionImagePath(pSettingsId, builder);

            pDesImagePath = builder.ToString();

            return bRetValue;
        }

        public bool GetItemDescriptionText(string pSettingsId, ref string pDesText)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemDescriptionText(pSettingsId, builder);

            pDesText = builder.ToString();

            return bRetValue;
        }

        public bool GetItemHelpStyle(string pSettingsId, ref string pHelpStyle)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemHelpStyle(pSettingsId, builder);

            pHelpStyle = builder.ToString();

            return bRetValue;
        }

        /// <summary>
        /// Builds the custom help entries for an item. When the native string is missing or empty,
        /// it falls back to a single entry made from the plain help image and help text.
        /// </summary>
        public List<HELP_CUSTOM_DATA> GetItemHelpCustomListData(string pSettingsId)
        {

            string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetItemHelpCustomListData(pSettingsId));

            FSLogger.InfoC("builder = %s1", builder);
            if (string.IsNullOrEmpty(builder))
            {
                FSLogger.InfoC("ERROR case");
                HELP_CUSTOM_DATA tempdata = new HELP_CUSTOM_DATA();

                // The fallback entry gets only its image path and text, so strValue keeps its
                // default. The calls go through the singleton instance rather than this.
                Singleton<DataProvider>.GetInstance().GetItemHelpImagePath(pSettingsId, ref tempdata.strImagePath);
                Singleton<DataProvider>.GetInstance().GetItemHelpText(pSettingsId, ref tempdata.strText);

                return new List<HELP_CUSTOM_DATA>() { tempdata };
            }

            // Records are separated by "[@@]" and fields by "[##]". For example,
            // "i1[##]t1[##]v1[@@]i2[##]t2[##]v2[@@]" yields two entries. The empty piece after the
            // last "[@@]" is skipped by the check below.
            string[] arrayItems = builder.Split("[@@]");
            List<HELP_CUSTOM_DATA> listItems = new List<HELP_CUSTOM_DATA>();

            foreach (string item in arrayItems)
            {
                FSLogger.InfoC("GetGroupIDListInParent,item: " + item);
                if (!string.IsNullOrEmpty(item))
                {
                    string[] arrayItem = item.Split("[##]");
                    int nSLen = arrayItem.Length;
                    HELP_CUSTOM_DATA data = new HELP_CUSTOM_DATA();

                    // A record needs at least three fields, in the order image path, text, value.
                    // Shorter records are logged and skipped, and any fields after the third are
                    // ignored.
                    if (nSLen <= 2)
                    {
                        FSLogger.Error("skip " + item);
                        continue;
                    }
                    data.strImagePath = arrayItem[0];
                    data.strText = arrayItem[1];
                    data.strValue = arrayItem[2];

                    listItems.Add(data);

                    FSLogger.InfoC("text = %s1", data.strText);
                    FSLogger.InfoC("strValue = %s1", data.strValue);
                    FSLogger.InfoC("item image : %s1,",data.strImagePath);
                }
            }

            int nLLen = listItems.Count();
            FSLogger.InfoC("nLLen = %d1", nLLen);

            return listItems;
        }

        /// <summary>
        /// Writes a menu value through the native setter. PreViewFlag is forwarded unchanged. The
        /// off-timer weekday checkbox is handled before the native call.
        /// </summary>
        public bool SetItemValue(string pSettingsId, string value, bool PreViewFlag = false)
        {
            FSLogger.InfoC("pSettingsId: %s1", pSettingsId);
            FSLogger.InfoC("value: %s1", value);

            // This id never reaches the native setter. Its value is parsed as an integer and
            // written straight to a vconf key, and the method returns true.
            if ("offtimer1-weekcheckbox" == pSettingsId)
            {
                // Int32.Parse throws FormatException for non-numeric text and OverflowException
                // outside the int range. Neither is caught here.
                int weekvalue = Int32.Parse(value, CultureInfo.InvariantCulture);
                Tizen.TV.System.Vconf.SetInt("db/menu/system/time/offtimer1/manual", weekvalue);
                return true;
            }

            bool bRetValue = Interop.SettingsCSharpAPI.CSharpSetItemValue(pSettingsId, value, PreViewFlag);

            FSLogger.InfoC("return: %s1", (bRetValue ? "T" : "F"));

            // The view switch depends only on the id and value, not on bRetValue. It happens even
            // if the native set reported failure.
            if (pSettingsId == "soundoutput" && value == "2000")
            {
                CurrentState.CurrentView = AppView.View_FullScreenAppFromMenu;
            }

            return bRetValue;
        }

        /// <summary>
        /// Returns whatever the native call left in the buffer. The bool result is only logged, so
        /// a failed lookup gives the buffer's content, possibly an empty string, rather than an
        /// error.
        /// </summary>
        public string GetTranslationStr(string msgid)
        {
            FSLogger.InfoC("GetTranslationStr start" + msgid);

            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetTranslationStr(msgid, builder);
            FSLogger.InfoC("bRetValue = " + bRetValue);
            FSLogger.InfoC("sData = " + builder);

            string TranslationString = builder.ToString();
            FSLogger.InfoC("pTranslationString = " + TranslationString);

            return TranslationString;
        }

        /// <summary>
        /// Title icon lookups, here and in GetItemTitleSecondIconPath, use the 512-character buffer
        /// pattern, and msgid is passed as the menu id.
        /// </summary>
        public bool GetItemTitleIconPath(string msgid, ref string pIconPath)
        {

            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemTitleIconPath(msgid, builder);

            pIconPath = builder.ToString();

            return bRetValue;
        }

        public bool GetItemTitleSecondIconPath(string msgid, ref string pIconPath)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemTitleSecondIconPath(msgid, builder);

            pIconPath = builder.ToString();

            return bRetValue;
        }

        public bool GetResourceFile(string msgid, ref string pSourceFile)
        {

            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetResourceFile(msgid, builder);

            pSourceFile = builder.ToString();

            return bRetValue;
        }

        /// <summary>
        /// The native call fills both the disable text and a flag, which is copied into bToast
        /// through a local out variable because bToast is a ref parameter.
        /// </summary>
        public bool GetItemDisableText(string msgid, ref string pDisableText, ref bool bToast)
        {
            StringBuilder builder = new StringBuilder(512);
            bool bTempToast;

            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemDisableText(msgid, builder, out bTempToast);

            pDisableText = builder.ToString();
            bToast = bTempToast;

            return bRetValue;
        }

        public bool GetItemPinFlag(string menuid)
        {
            return Interop.SettingsCSharpAPI.CSharpGetItemPinFlag(menuid);
        }

        /// <summary>
        /// The ref parameters are passed to the native call as out, so their incoming values are
        /// ignored and the native side must assign all three.
        /// </summary>
        public void GetDate(string sMenuId, ref int pMonth, ref int pDay, ref int pYear)
        {
            Interop.SettingsCSharpAPI.CSharpGetDate(sMenuId, out pMonth, out pDay, out pYear);
        }

        /// <summary>
        /// Forwards month, day and year unchanged. Range checks, if any, are left to the native
        /// side.
        /// </summary>
        public void SetDate(string sMenuId, int nMonth, int nDay, int nYear)
        {
            Interop.SettingsCSharpAPI.CSharpSetDate(sMenuId, nMonth, nDay, nYear);
        }

        /// <summary>
        /// b24HourFormat tells the native side how to report the hour. pAmPm is filled as an out
        /// value in either format.
        /// </summary>
        public void GetTime(string sMenuId, bool b24HourFormat, ref int pHour, ref int pMin, ref int pAmPm)
        {
            Interop.SettingsCSharpAPI.CSharpGetTime(sMenuId, b24HourFormat, out pHour, out pMin, out pAmPm);
        }

        public void SetTime(string sMenuId, bool b24HourFormat, int nHour, int nMin, int nAmPm)
        {
            Interop.SettingsCSharpAPI.CSharpSetTime(sMenuId, b24HourFormat, nHour, nMin, nAmPm);
        }

        /// <summary>
        /// The after-action type is read into a local out variable and then copied to the ref
        /// parameter, so the ref parameter is overwritten even when the lookup fails.
        /// </summary>
        public bool FindListItemAfterActionTypeByValue(string msgid, string pValue, ref ITEM_AFTER_ACTION_SETTING_TYPE nRetListItemAferActionType)
        {
            ITEM_AFTER_ACTION_SETTING_TYPE TempRetListItemAferActionType;

            bool bRetValue = Interop.SettingsCSharpAPI.CSharpFindListItemAfterActionTypeByValue(msgid, pValue, out TempRetListItemAferActionType);
            nRetListItemAferActionType = TempRetListItemAferActionType;

            return bRetValue;
        }

        /// <summary>
        /// The native bool result is discarded. The buffer text, which may be empty, is returned as
        /// the valid id.
        /// </summary>
        public string GetValidId(string menuid)
        {
            FSLogger.InfoC("menuid = %s1", menuid);
            StringBuilder builder = new StringBuilder(512);

            Interop.SettingsCSharpAPI.CSharpGetValidId(menuid, builder);
            string pId = builder.ToString();
            FSLogger.InfoC("pId = %s1", pId);

            return pId;
        }

        public bool UpdateSpeaker(int value)
        {
            return Interop.SettingsCSharpAPI.CSharpUpdateSpeaker(value);

        }

        /// <summary>
        /// Returns the raw native device string without splitting it. The result is null when the
        /// native pointer is zero.
        /// </summary>
        public string GetQSymphonyDeviceInfo()
        {
            string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetQSymphonyDeviceInfo());
            FSLogger.InfoC("builder = %s1", builder);

            return builder;
        }

        /// <summary>
        /// When the device SID is "REP.DEVICE.TV" a single translated string is used. Otherwise, a
        /// template is combined with the translated device SID through CombinateStrings, which
        /// translates its own arguments as well.
        /// </summary>
        public string GetSoundOutputTitle()
        {

            string TranslationString;
            if (GUIConfig.DeviceSID == "REP.DEVICE.TV")
            {
                TranslationString = GetTranslationStr("COM_SID_SELECT_AUDIO_DEVICE_PLAY_TV");
            }
            else
            {
                TranslationString = CombinateStrings(GetTranslationStr("PJT_SID_SELECT_AUDIO_DEVICE_PLAY_TV"), GetTranslationStr(GUIConfig.DeviceSID));
            }

            FSLogger.InfoC("result111 = %s1", TranslationString);

            return TranslationString;
        }

        /// <summary>
        /// Parses speakers as "[@@]"-separated records of five "[##]" fields: type as an int, name,
        /// unfocused icon, icon, and selected as a bool. For example, "1[##]TV
        /// Speaker[##]a.png[##]b.png[##]True" gives one entry with eType 1 and bSelect true.
        /// </summary>
        public List<SPEAKER_ITEM_INFO> GetSpeakerList()
        {

            string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetSpeakerList());

            FSLogger.InfoC("builder = %s1", builder);

            if (string.IsNullOrEmpty(builder))
            {
                return new List<SPEAKER_ITEM_INFO>();
            }

            string[] arrayItems = builder.Split("[@@]");
            int nLength = arrayItems.Length;

            FSLogger.InfoC("len = %d1", nLength);

            List<SPEAKER_ITEM_INFO> listItems = new List<SPEAKER_ITEM_INFO>();

            // Unlike the other parsers, every piece is processed, including a trailing one. So
            // each piece must carry at least five fields, or the indexing below throws
            // IndexOutOfRangeException.
            for (int i = 0; i < nLength; ++i)
            {
                FSLogger.InfoC("GetGroupIDListInParent,item : %s1 ", arrayItems[i]);
                string[] arrayItem = arrayItems[i].Split("[##]");
                int nSLen = arrayItem.Length;
                FSLogger.InfoC("nSLen = %d1", nSLen);
                FSLogger.InfoC("nSLen = %s1", arrayItem[0]);
                SPEAKER_ITEM_INFO tempData = new SPEAKER_ITEM_INFO();
                // int.Parse uses the invariant culture. Boolean.Parse accepts "True" or "False" in
                // any letter case and throws FormatException for anything else.
                tempData.eType = int.Parse(arrayItem[0], CultureInfo.InvariantCulture);
                tempData.strName = arrayItem[1];
                tempData.strUnFocusIconImage = arrayItem[2];
                tempData.strIconImage = arrayItem[3];
                tempData.bSelect = Boolean.Parse(arrayItem[4]);

                listItems.Add(tempData);

            }

            int nLLen = listItems.Count();
            FSLogger.InfoC("nLLen = %d1", nLLen);

            return listItems;
        }

        /// <summary>
        /// Expects four comma-separated integers in the order vertical position, horizontal
        /// position, vertical zoom, horizontal zoom. For example, "2,-3,100,95" gives nPosV 2,
        /// nPosH -3, nZoomV 100, nZoomH 95. Empty input returns a default-constructed object.
        /// </summary>
        public POSITION_ZOOM_INFO GetPositionAndZoomInfo()
        {
            string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetPositionAndZoomInfo());

            FSLogger.InfoC("builder = %s1", builder);

            if (string.IsNullOrEmpty(builder))
            {
                return (new POSITION_ZOOM_INFO());
            }

            string[] arrayItems = builder.Split(',');
            int nSLen = arrayItems.Length;
            FSLogger.InfoC("nSLen = %d1", nSLen);
            FSLogger.InfoC("nSLen = %s1", arrayItems[0]);

            POSITION_ZOOM_INFO PositionAndZoomInfo = new POSITION_ZOOM_INFO();
            PositionAndZoomInfo.nPosV = int.Parse(arrayItems[0], CultureInfo.InvariantCulture);
            PositionAndZoomInfo.nPosH = int.Parse(arrayItems[1], CultureInfo.InvariantCulture);
            PositionAndZoomInfo.nZoomV = int.Parse(arrayItems[2], CultureInfo.InvariantCulture);
            PositionAndZoomInfo.nZoomH = int.Parse(arrayItems[3], CultureInfo.InvariantCulture);

            return PositionAndZoomInfo;
        }

        /// <summary>
        /// Same four-integer format and parsing as GetPositionAndZoomInfo, read from the MM variant
        /// of the native call.
        /// </summary>
        public POSITION_ZOOM_INFO GetPositionAndZoomMMInfo()
        {
            string builder = Marshal.PtrToStringAnsi(Interop.SettingsCSharpAPI.CSharpGetPositionAndZoomMMInfo());

            FSLogger.InfoC("builder = %s1", builder);

            if (string.IsNullOrEmpty(builder))
            {
                return (new POSITION_ZOOM_INFO());
            }

            string[] arrayItems = builder.Split(',');
            int nSLen = arrayItems.Length;
            FSLogger.InfoC("nSLen = %d1", nSLen);
            FSLogger.InfoC("nSLen = %s1", arrayItems[0]);

            POSITION_ZOOM_INFO PositionAndZoomInfo = new POSITION_ZOOM_INFO();
            PositionAndZoomInfo.nPosV = int.Parse(arrayItems[0], CultureInfo.InvariantCulture);
            PositionAndZoomInfo.nPosH = int.Parse(arrayItems[1], CultureInfo.InvariantCulture);
            PositionAndZoomInfo.nZoomV = int.Parse(arrayItems[2], CultureInfo.InvariantCulture);
            PositionAndZoomInfo.nZoomH = int.Parse(arrayItems[3], CultureInfo.InvariantCulture);

            return PositionAndZoomInfo;
        }

        /// <summary>
        /// Passes the handle direction and window sizes straight to the native adjust call and
        /// returns its result. The MM and reset methods below are single pass-throughs in the same
        /// way.
        /// </summary>
        public bool SetPositionAndZoomInfo(int nHandleDirection, int nWinV, int nWinH)
        {
            return Interop.SettingsCSharpAPI.CSharpAdjustPositionAndZoomHandle(nHandleDirection, nWinV, nWinH);
        }

        public bool SetPositionAndZoomMMInfo(int nHandleDirection)
        {
            return Interop.SettingsCSharpAPI.CSharpAdjustPositionAndZoomMMHandle(nHandleDirection);
        }

        public bool ResetPositionAndZoomInfo()
        {
            return Interop.SettingsCSharpAPI.CSharpResetPositionAndZoom();
        }

        public bool ResetPositionAndZoomMMInfo()
        {
            return Interop.SettingsCSharpAPI.CSharpResetPositionAndZoomMM();
        }

        /// <summary>
        /// Refreshes the speaker type before the speaker list, in that order, in one call.
        /// FreshSpeakerType refreshes only the first of the two.
        /// </summary>
        public void FreshSpeakerData()
        {
            FSLogger.Info("START");
            Interop.SettingsCSharpAPI.CSharpFreshSpeakerType();
            Interop.SettingsCSharpAPI.CSharpFreshSpeakerList();
            FSLogger.Info("END");
        }

        public void FreshSpeakerType()
        {
            FSLogger.Info("START");
            Interop.SettingsCSharpAPI.CSharpFreshSpeakerType();
            FSLogger.Info("END");
        }

        public void UpdateDisabledItemList()
        {
            FSLogger.Info("START");
            Interop.SettingsCSharpAPI.CSharpUpdateDisabledItemList();
            FSLogger.Info("END");
        }

        public bool GetItemPreView(string msgid)
        {
            FSLogger.InfoC("GetItemPreView %s1", msgid);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemPreView(msgid);
            FSLogger.InfoC("GetItemPreView %s1", bRetValue.ToString());
            return bRetValue;
        }

        public int GetTimeFormatType()
        {
            return Interop.SettingsCSharpAPI.CSharpGetTimeFormatType();
        }

        /// <summary>
        /// nTimer is passed as out, so the native side sets it and the caller's earlier value is
        /// discarded.
        /// </summary>
        public void GetItemTimeOutSeconds(string menuid, ref int nTimer)
        {
            Interop.SettingsCSharpAPI.CSharpGetItemTimeOutSeconds(menuid, out nTimer);
        }

        public void LaunchAirPlay()
        {
            Interop.SettingsCSharpAPI.CSharpLaunchAirPlay();
        }

        /// <summary>
        /// debugType is forwarded unchanged and selects what the native provider writes into the
        /// 512-character buffer.
        /// </summary>
        public bool GetProviderInfo(string pSettingsId, int debugType, ref string strDebugInfo)
        {

            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetProviderInfo(pSettingsId, debugType, builder);
            strDebugInfo = builder.ToString();

            return bRetValue;
        }

        /// <summary>
        /// Three buffers receive the message text and two button labels. nButtonCount is passed on
        /// as out, so the native side sets it directly.
        /// </summary>
        public bool GetMessageBoxInfoByPlugIn(string sMenuID, ref string strDisplayText, ref string strFirstButtonText, ref string strSecondButtonText, ref int nButtonCount)
        {

            StringBuilder builderDisplayText = new StringBuilder(512);
            StringBuilder builderFirstButtonText = new StringBuilder(512);
            StringBuilder builderSecondButtonText = new StringBuilder(512);

            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetMessageBoxInfoByPlugIn(sMenuID, builderDisplayText, builderFirstButtonText, builderSecondButtonText, out nButtonCount);

            strDisplayText = builderDisplayText.ToString();
            strFirstButtonText = builderFirstButtonText.ToString();
            strSecondButtonText = builderSecondButtonText.ToString();

            return bRetValue;
        }

        public void BixbyInit()
        {
            Interop.SettingsCSharpAPI.CSharpBixbyInit();
        }

        /// <summary>
        /// Forwards the visibility flag to the native side, with START and END logged around the
        /// call.
        /// </summary>
        public void SetMenuVisible(bool bVisible)
        {
            FSLogger.Info("START");
            Interop.SettingsCSharpAPI.CSharpSetMenuVisible(bVisible);
            FSLogger.Info("END");
        }

        public void SetUpdateSlider(bool bUpdateSlider)
        {
            Interop.SettingsCSharpAPI.CSharpSetUpdateSlider(bUpdateSlider);
        }

        public bool GetItemHotKey(string menuid, ref string pHotKeyName)
        {

            StringBuilder builder = new StringBuilder(512);
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpGetItemHotKeyName(menuid, builder);

            pHotKeyName = builder.ToString();

            return bRetValue;
        }

        /// <summary>
        /// Creates a tuner control for each call, reads one quality byte from it and disposes it
        /// before returning. Profile.ASTRA and 1 are passed as given.
        /// </summary>
        public int GetSignalQuality()
        {
            
            ITunerControl TunerControl = TVServiceAPI.Instance().CreateTunerControl(Profile.ASTRA, 1);
            byte quarity = 0;
            int ret = TunerControl.GetSignalQuality(ref quarity);
            FSLogger.Info($"ret : {ret}, quality : {quarity}");
            TunerControl?.Dispose();
            // A positive return code means the quality byte is valid, and it is widened to int. A
            // zero or negative code gives 0.
            return (ret > 0) ? quarity : 0;
        }

        /// <summary>
        /// Runs before a page opens. The two-tuner unicable page marks the satcr status key as 1,
        /// and the LNB and positioner pages ask their plugin to tune the selected transponder.
        /// </summary>
        public void PreparePage(string menuID)
        {
            if (menuID== "satcr-unicable-settings-2tuner")
            {
                Tizen.TV.System.Vconf.SetInt("memory/menu/broadcasting/satellitesystem/satcr_status", 1);
            }

            if (menuID == "lnb-settings" || menuID == "pos-set-user-mode")
            {
                FSLogger.InfoC("tune event");
                Interop.SettingsCSharpAPI.CSharpSendPluginKeyEvent(menuID, "TuneSelectedTransponder");
            }
        }

        /// <summary>
        /// Runs when a page closes. For the unicable and slot detect or verify pages, the satcr
        /// status key decides whether the source is restored or the key is cleared. The LNB and
        /// positioner pages always send SetSource.
        /// </summary>
        public void PreparePopPage(string menuID)
        {
            if (menuID== "satcr-unicable-settings-2tuner" || menuID == "satcr-detect-slot-frequency-slot1" || menuID == "satcr-detect-slot-frequency-slot2" ||
                menuID == "satcr-verify-slot-frequency-slot1" || menuID == "satcr-verify-slot-frequency-slot2")
            {
                int status=0;
                // status starts at 0, so if the read leaves it unchanged the else branch resets
                // the key.
                Tizen.TV.System.Vconf.GetInt("memory/menu/broadcasting/satellitesystem/satcr_status", out status);

                // Only a status of 2 sends SetSource. Any other value, including the 1 written by
                // PreparePage, is reset to 0 without a source change.
                if (status == 2)
                {
                    FSLogger.InfoC("set source satcr!");
                    Interop.SettingsCSharpAPI.CSharpSendPluginKeyEvent(menuID, "SetSource");
                }
                else
                {
                    Tizen.TV.System.Vconf.SetInt("memory/menu/broadcasting/satellitesystem/satcr_status", 0);
                }
            }

            if (menuID == "lnb-settings" || menuID == "pos-set-user-mode")
            {
                FSLogger.InfoC("set source lnb!");
                Interop.SettingsCSharpAPI.CSharpSendPluginKeyEvent(menuID, "SetSource");
            }

        }
    
        public bool GetItemPathPinFlag(string menuid)
        {
            FSLogger.Info("GetItemPathPinFlag " + menuid);
            return Interop.SettingsCSharpAPI.CSharpGetMenuItemPathPinFlag(menuid);
        }

        /// <summary>
        /// Translates strIn and every word argument, including the null defaults, then has the
        /// native side combine them into one string. The combined text is returned whatever the
        /// native bool says.
        /// </summary>
        public string CombinateStrings(string strIn,string pWordA, string pWordB = null, string pWordC = null, string pWordD = null)
        {
            StringBuilder builder = new StringBuilder(512);
            // 511 is passed as the length limit, one less than the builder's 512-character
            // capacity.
            bool bRetValue = Interop.SettingsCSharpAPI.CSharpCombinateStrings(builder,511,
                GetTranslationStr(strIn),GetTranslationStr(pWordA), GetTranslationStr(pWordB), GetTranslationStr(pWordC),  GetTranslationStr(pWordD));
            FSLogger.InfoC("bRetValue = " + bRetValue);
            FSLogger.InfoC("sData = " + builder);

            string TranslationString = builder.ToString();
            FSLogger.InfoC("pTranslationString = " + TranslationString);
            return TranslationString;
        }
    }
}
