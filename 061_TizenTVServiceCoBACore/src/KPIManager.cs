/*
 * Builds KPI records describing launcher, menu, sidebar, media and boot events and hands each one
 * to the KPILogger singleton. Most senders start from AllocDefaultData, which fills the tile
 * fields shared by component-based records; they then set TcName and, where a position is
 * reported, shift the value from the PositionIndex helper up by one. GetLauncherInfo, GetRowInfo
 * and GetSideBarInfo read the current component tree through AppListManager and PreviewManager and
 * flatten it into pipe-separated lists for the landing records. SendSelect writes no record
 * itself; it hands the component to MenuKPIManager through FSEventManager. Most senders catch
 * exceptions and log them instead of passing them to the caller.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.TV.Service.CoBA.BPI.BPIFactory;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// KPIManager 
    /// </summary>
    public sealed class KPIManager
    {
        /// <summary>
        /// The Send Launcher Selection KPI
        /// </summary>
        /// <returns>void</returns>
        /// <param name="comp">component</param><since_tizen>5.0</since_tizen>
        static public void SendSelectLauncher(Component comp)
        {
            // The privilege check sits before the try block, so anything it throws is not caught
            // by this method's handler.
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                FSLogger.Debug($"{comp.ID}");
                // The && chain checks each Parent for null before the next one is read. Only a
                // component whose grandparent has ID "d/launcher" and which also has a
                // great-grandparent is logged; any other component produces no record.
                if ((comp.Parent != null) && (comp.Parent.Parent != null) && comp.Parent.Parent.ID == "d/launcher" && comp.Parent.Parent.Parent != null)
                {
                    KPIData data = AllocDefaultData(comp);
                    data.TcName = KPIData.TcNameType.SELECT_LAUNCHER;
                    // The great-grandparent's ID is taken as the tab id, and TabKPIManager maps it
                    // to the tab name stored in the record.
                    string tabId = comp.Parent.Parent.Parent.ID;
                    data.tabName = Singleton<TabKPIManager>.GetInstance().GetTabName(tabId);
                    // index is from 1 in KPI review meeting
                    int positionIndex, count;
                    string positionId;
                    PositionIndex(comp, out positionIndex, out positionId, out count);
                    // A position of 0 from PositionIndex is recorded as 1, a position of 3 as 4.
                    // The positionId and count outputs are not used here.
                    data.PositionIndex = positionIndex + 1;
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                // Failures while building or sending the record are logged at debug level and go
                // no further.
                FSLogger.Debug("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// The Send Add to home Selection KPI
        /// </summary>
        /// <returns>void</returns>
        /// <param name="comp">component</param>
        /// <param name="indexOnLauncher">Sent the exact position atm</param>
        /// <since_tizen>5.0</since_tizen>
        static public void SendAddToHome(Component comp, int indexOnLauncher)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                KPIData data = AllocDefaultData(comp);
                data.TcName = KPIData.TcNameType.SELECT_ADDTOHOME;
                // Unlike the other senders, this value is stored as passed, with no +1 shift, so
                // the caller must already supply it in the recorded form.
                data.PositionIndex = indexOnLauncher;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:%s1", e.Message);
            }
        }


        /// <summary>
        /// The Send Move to home Selection KPI because we have to send to right index on time
        /// </summary>
        /// <returns>void</returns>
        /// <param name="comp">component</param>
        /// <param name="fromPositionIndex">original position</param>
        /// <since_tizen>5.0</since_tizen>
        static public void SendMoveLauncher(Component comp, int fromPositionIndex)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                KPIData data = AllocDefaultData(comp);
                data.TcName = KPIData.TcNameType.SELECT_MOVE;
                //original index
                data.OrigianlPositionIndex = fromPositionIndex + 1;
                //moved index
                int moveToIndex, count;
                string moveToPositionId;
                // The position is read at send time, so it reflects where the component sits after
                // the move.
                PositionIndex(comp, out moveToIndex, out moveToPositionId, out count);
                data.PositionIndex = moveToIndex + 1;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// PIGInfo 
        /// </summary>
        public class PIGInfo
        {
            /// <summary>
            /// set or get the SourceType
            /// </summary><since_tizen>5.0</since_tizen>
            public string SourceType { get; set; }
            /// <summary>
            /// set or get the SourceInfo
            /// </summary><since_tizen>5.0</since_tizen>
            public string SourceInfo { get; set; }
            /// <summary>
            /// set or get the ClickType
            /// </summary><since_tizen>5.0</since_tizen>
            public string ClickType { get; set; }
            /// <summary>
            /// set or get the TimeFocus
            /// </summary><since_tizen>5.0</since_tizen>
            public int TimeFocus { get; set; }
            /// <summary>
            /// set or get the Title
            /// </summary><since_tizen>5.0</since_tizen>
            public string Title { get; set; } = "null";
            /// <summary>
            /// set or get the ChInfo
            /// </summary><since_tizen>5.0</since_tizen>
            public string ChInfo { get; set; } = "null";
            /// <summary>
            /// set or get the ActionInfo
            /// </summary><since_tizen>5.0</since_tizen>
            public string ActionInfo { get; set; }
        }


        /// <summary>
        /// SendSelectPIG
        /// </summary>
        /// <param name="info">info</param><since_tizen>5.0</since_tizen>
        static public void SendSelectPIG(PIGInfo info)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                // A bare KPIData is used because no component is involved, so none of the tile
                // fields from AllocDefaultData are set.
                KPIData data = new KPIData();
                //log for action VW_PIGWATCHING
                data.TcName = KPIData.TcNameType.SELECT_PIG;
                data.ClickType = info.ClickType;
                data.SourceType = info.SourceType;
                data.SourceInfo = info.SourceInfo;
                data.TimeFocus = info.TimeFocus;
                Singleton<KPILogger>.GetInstance().Send(data);
                //log for action VW_SELECT_PIG
                data.TcName = KPIData.TcNameType.VW_SELECT_PIG;
                // The second record is built by changing the same data object after the first
                // Send. ClickType, SourceType, SourceInfo and TimeFocus therefore keep their
                // values, and only TcName and the two content fields differ.
                data.ContentType = info.Title;
                data.ContentInfo = info.ChInfo;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:%s1", e.Message);
            }
        }

        /// <summary>
        /// SendSelect
        /// </summary>
        /// <param name="comp">Component</param><since_tizen>5.0</since_tizen>
        static public void SendSelect(Component comp)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // Null-conditional access lets a missing ancestor print as empty instead of throwing.
            // The line is logged at error level on every call.
            FSLogger.Error($"SendSelect {comp.ID} {comp.Parent?.ID} {comp.Parent?.Parent?.Parent?.ClassID}");

            // The using block disposes the timer on every exit path, including the early return
            // when there is no parent.
            using (CheckTime checkTime = new CheckTime("SendSelect:" + comp.ID)) //5ms
            {
                if (comp.Parent == null)
                {
                    FSLogger.Error("Parent == null");
                    return;
                }
                else
                {
                    checkTime.Check();
                    // The two branches are checked in order. A parent of class "d/menu.category"
                    // or "d/topmenu.layer" counts as an icon selection. Otherwise the three-level
                    // ancestry test below decides whether it counts as a shortcut. If neither
                    // matches, nothing is sent.
                    if (comp.Parent.ClassID == "d/menu.category" || comp.Parent.ClassID == "d/topmenu.layer")
                    {
                        //class_id="d/menu.category" instance_id="global:iframe_base_menu_category_0"
                        //class_id="d/topmenu.layer" instance_id="global:iframe_coba_topmenu_layer_0"
                        FSEventManager.Send((FSEventManager.Object o) =>
                        {
                            Singleton<MenuKPIManager>.GetInstance().SendSelectIcon(comp);
                        });
                    }
                    else if(comp.Parent.Parent != null && comp.Parent.Parent.Parent != null)
                    {
                        checkTime.Check();
                        // Parentheses group the second test: a "d/menu.category" great-grandparent
                        // matches whatever the grandparent is, but "d/partialuilauncher" matches
                        // only when the grandparent is "s/setting" or "s/source".
                        if (comp.Parent.Parent.Parent.ClassID == "d/menu.category" ||
                            (comp.Parent.Parent.Parent.ClassID == "d/partialuilauncher" && 
                                (comp.Parent.Parent.ClassID == "s/setting" || comp.Parent.Parent.ClassID == "s/source")))
                        {
                            FSEventManager.Send((FSEventManager.Object o) =>
                            {
                                Singleton<MenuKPIManager>.GetInstance().SendSelectShortcut(comp);
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// BootingInfo 
        /// </summary>
        public class BootingInfo
        {
            /// <summary>
            /// BootingInfo 
            /// </summary><since_tizen>5.0</since_tizen>
            public int MainStart = 0;
            /// <summary>
            /// BootingInfo 
            /// </summary><since_tizen>5.0</since_tizen>
            public int MainEnd = 0;
            /// <summary>
            /// BootingInfo 
            /// </summary><since_tizen>5.0</since_tizen>
            public int CreateStart = 0;
            /// <summary>
            /// BootingInfo 
            /// </summary><since_tizen>5.0</since_tizen>
            public int CreateEnd = 0;
            /// <summary>
            /// BootingInfo 
            /// </summary><since_tizen>5.0</since_tizen>
            public int Ready = 0;
            /// <summary>
            /// BootingInfo 
            /// </summary><since_tizen>5.0</since_tizen>
            public int Show = 0;
            /// <summary>
            /// BootingInfo 
            /// </summary><since_tizen>5.0</since_tizen>
            public string Extra = "";
        }
        /// <summary>
        /// SendBootingInfo
        /// </summary>
        /// <param name="info">info</param><since_tizen>5.0</since_tizen>
        static public void SendBootingInfo(BootingInfo info)
        {
            // This method has no try block, so exceptions from the config adapter or the logger
            // reach the caller.
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.Debug("");
            KPIData data = new KPIData();
            // The out argument writes the BOOTING_TYPE config value straight into the record's
            // AutoStart field.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BOOTING_TYPE, out data.AutoStart);
            data.TcName = KPIData.TcNameType.BOOTING_HOME;
            // The boot timings and the Extra text are copied field by field from the caller's
            // BootingInfo.
            data.MainStart = info.MainStart;
            data.MainEnd = info.MainEnd;
            data.CreateStart = info.CreateStart;
            data.CreateEnd = info.CreateEnd;
            data.Ready = info.Ready;
            data.Show = info.Show;
            data.Extra = info.Extra;
            Singleton<KPILogger>.GetInstance().Send(data);
        }

        /// <summary>
        /// Send Max Popup
        /// </summary><since_tizen>5.0</since_tizen>
        static internal void SendMaxPopup()
        {
            // No privilege check is made here; the record carries only its TcName.
            try
            {
                KPIData data = new KPIData();
                data.TcName = KPIData.TcNameType.SELECT_MAXPOP;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:%s1", e.Message);
            }
        }
        /// <summary>
        /// comp.PositionIndex takes ref parameters, which need assigned values. This helper sets
        /// them to 0, empty and 0 first, then exposes them as out parameters so callers can pass
        /// undeclared locals.
        /// </summary>
        private static void PositionIndex(Component comp,  out int positionIndex, out string positionId, out int count)
        {
            positionIndex = 0;
            positionId = "";
            count = 0;
            comp.PositionIndex(ref positionIndex, ref positionId, ref count);
        }
        /// <summary>
        /// Send Delete
        /// </summary><since_tizen>5.0</since_tizen>
        static internal void SendDeleteLauncher(Component comp)
        {
            try
            {
                // Same pattern as the launcher selection: the default tile fields plus a position
                // shifted by one.
                KPIData data = AllocDefaultData(comp);
                data.TcName = KPIData.TcNameType.DEL_LAUNCHER;
                int index, count;
                string positionId;
                PositionIndex(comp, out index, out positionId, out count);
                data.PositionIndex = index+ 1;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:%s1", e.Message);
            }
        }


        /// <summary>
        /// Send Display of the PodiumWindow
        /// </summary><since_tizen>5.0</since_tizen>
        static internal void SendShowMedia()
        {
            // Only TcName is set, and there is no try block, so a failure in Send reaches the
            // caller.
            KPIData data = new KPIData();
            data.TcName = KPIData.TcNameType.IMPRESSION_MEDIA;
            Singleton<KPILogger>.GetInstance().Send(data);
        }

        /// <summary>
        /// Send Hide of the PodiumWindow
        /// </summary>
        /// <param name="hideReason">It may be "return" or "selected"</param>
        /// <param name="selectedComp">It might be null, When it is null, only LANDING_MEDIA log is shown. </param><since_tizen>5.0</since_tizen>
        static internal void SendHideMedia(int duration, string hideReason, Component selectedComp)
        {
            try
            {
                // One LANDING_MEDIA record is meant per tab in TabKPIManager's list, in list
                // order.
                foreach (string currentTabId in Singleton<TabKPIManager>.GetInstance().GetTabList())
                {
                    //apps tab data is generated in different x-001 seq
                    if (currentTabId.Contains("apps"))
                        return;
                    KPIData data = null;
                    // With a selected component the record carries that tile's default fields.
                    // Without one it is a bare record.
                    if (selectedComp != null)
                    {
                        data = AllocDefaultData(selectedComp);
                    }
                    else
                    {
                        data = new KPIData();
                    }
                    data.tabName = Singleton<TabKPIManager>.GetInstance().GetTabName(currentTabId);
                    string typeList;
                    string infoList;
                    string idList;
                    // The launcher lists do not depend on currentTabId, so each iteration collects
                    // the same type, info and id lists again.
                    GetLauncherInfo(out typeList, out infoList, out idList);
                    data.TcName = KPIData.TcNameType.LANDING_MEDIA;
                    data.Duration = duration;
                    // get Launcher Profile info
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BOOTING_TYPE, out data.AutoStart);
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_APPS_APP_BEING_LAUNCHED, out data.AppBooting);
                    data.HideReason = hideReason;
                    // get the All applications id/time info
                    data.TypeList = typeList;
                    data.InfoList = infoList;
                    data.IDList = idList;
                    // set the RowList
                    if (Singleton<ContentKPIManager>.GetInstance().IsUGSupported())
                    {
                        data.RowNum = 0;
                        data.RowTitles = "";
                        data.RowIDs = "";
                        Singleton<KPILogger>.GetInstance().Send(data);
                        return;
                    }
                    else
                    {
                        // get the Row info
                        data.RowNum = GetRowInfo(currentTabId, out data.RowTitles, out data.RowIDs);
                    }
                    Singleton<KPILogger>.GetInstance().Send(data);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:%s1", e.Message);
            }
        }

        // SendDisableTVPlus
        static internal void SendDisableTVPlus(Component comp)
        {
            try
            {
                // A bare record is used here, so the tile fields from AllocDefaultData are absent
                // and only the shifted position is reported.
                KPIData data = new KPIData();
                // get Current Selected tab info
                data.TcName = KPIData.TcNameType.DISABLE_TVPLUS;
                int index, count;
                string positionId;
                PositionIndex(comp, out index, out positionId, out count);
                data.PositionIndex = index+ 1;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch(Exception e)
            {
                // Unlike the other senders, this handler logs the whole exception at error level.
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Send Hide of the PodiumWindow
        /// </summary>
        /// <param name="barReference">It may be "WW", "WW with DC", "apps", or "home"</param>
        /// <param name="barHideReason">It may be "Return" , "Selected" or "Instant Off"</param>
        /// <param name="selectedComp">It might be null, When it is null, only LANDING_SIDEBAR log is shown. </param><since_tizen>5.0</since_tizen>
        static internal void SendHideSideBar(string barReference, string barHideReason, Component selectedComp)
        {
            KPIData data = null;
            string selectedId = "";
            try
            {
                // Without a selected component, the caller's barHideReason is replaced by "Instant
                // off" or "return" depending on the power state. TileID is set to the literal text
                // "null".
                if (selectedComp == null)
                {
                    FSPowerManager powerManager = new FSPowerManager();
                    if (powerManager.PowerState() == FSPowerManager.State.INSTANT_OFF)
                    {
                        barHideReason = "Instant off";
                    }
                    else
                    {
                        barHideReason = "return";
                    }
                    data = new KPIData();
                    data.TileID = "null";
                }
                else
                {

                    data = AllocDefaultData(selectedComp);
                    // selectedId stays empty when no component is given. That empty id matches no
                    // sidebar entry, so the reported position becomes 0.
                    data.TileID = selectedComp.ID;
                    selectedId = selectedComp.ID;
                }
                data.TcName = KPIData.TcNameType.LANDING_SIDEBAR;
                data.BarReference = barReference;
                data.BarHideReason = barHideReason;
                int index;
                // The TileCount set by AllocDefaultData is overwritten here by the number of
                // visible sidebar entries.
                data.TileCount = GetSideBarInfo(selectedId, out data.IDList, out index);
                data.PositionIndex = index;
                Singleton<KPILogger>.GetInstance().Send(data);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception:%s1", e.Message);
            }
        }
        /// <summary>
        /// Fills the fields shared by component-based records: the visible child count for
        /// AppListManager.Type.All, the component's content type, content info and ID, and the
        /// current remote type from BPIFactory.
        /// </summary>
        private static KPIData AllocDefaultData(Component comp)
        {
            KPIData data = new KPIData();
            data.TileCount = AppListManager.GetInstance().VisibleChildCount(AppListManager.Type.All);
            data.ContentType = comp.ContentType();
            data.ContentInfo = comp.ContentInfo();
            data.TileID = comp.ID;
            data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
            return data;
        }

        /// <summary>
        /// IMPRESSION_MEDIA KPI will use below function.
        /// This function use all contentType list
        /// </summary>
        private static void GetLauncherInfo(out string cTypeList, out string cInfoList, out string cIDList)
        {
            cTypeList = "";
            cInfoList = "";
            cIDList = "";
            // Only "d/launcher.layer" components are scanned. The loop would take more class ids
            // if they were added to this array.
            string[] typeList = {"d/launcher.layer"};
            // A new AppListManager is built here instead of using the shared GetInstance one.
            AppListManager appList = new AppListManager(null);
            foreach(string classId in typeList)
            {
                List<Component> list = new List<Component>();
                appList.GetComponents(classId, ref list);
                // If no launcher layer is found, the method returns with all three lists empty and
                // skips the debug logging.
                if (list.Count == 0)
                {
                    return;
                }
                List<Component> components = new List<Component>(list[0].ChildAll());
                // Every launcher layer found is walked, and all their children are appended in
                // order.
                foreach (Component launcherComp in list)
                {
                    foreach (Component app in launcherComp.ChildAll())
                    {
                        // A separator is added before each item once the type list is non-empty,
                        // so apps A and B produce "typeA|typeB" and the same shape in the info and
                        // id lists.
                        if (cTypeList.Length != 0)
                        {
                            cTypeList += "|";
                            cInfoList += "|";
                            cIDList += "|";
                        }
                        cTypeList += app.ContentType();
                        cInfoList += app.ContentInfo();
                        cIDList += app.ID;
                    }

                }
            }
            FSLogger.Debug("ContentTypeList %s1", cTypeList);
            FSLogger.Debug("ContentInfoList %s1", cInfoList);
            FSLogger.Debug("ContentIDList %s1", cIDList);
        }

        /// <summary>
        /// LANDING_MEDIA KPI will use below function.
        /// This function use on one tabId
        /// </summary>
        private static int GetRowInfo(string tabId, out string titleList, out string rowIds)
        {
            int rowCount = 0;
            titleList = "";
            rowIds = "";
            List<Component> list = new List<Component>();
            // tabId is passed as the class id for the lookup, and only the first match's control
            // list is read.
            AppListManager.GetInstance().GetComponents(tabId, ref list);
            if (list.Count != 0)
            {
                foreach (Component comp in list[0].m_control.listComponent)
                {
                    if (comp.Visible)
                    {
                        string title = "";
                        string endpoints = "";
                        // Rows whose instance id contains "OnNow" get the fixed title "OnNow"
                        // instead of a PreviewManager lookup.
                        if (comp.InstanceID.Contains("OnNow"))
                        {
                            //1) title for on-now is "OnNow"
                            //2) even more 'row_identifier' does not give on-now like 'on-now', 'on_now', 'Now'
                            title = "OnNow"; // just string to differentiate general rows from On-Now
                        }
                        else
                        {
                            PreviewManager.GetInstance().Get(comp.InstanceID, "title", ref title);
                        }
                        // The row identifier is looked up for every visible row, On-Now rows
                        // included.
                        PreviewManager.GetInstance().Get(comp.InstanceID, "row_identifier", ref endpoints);
                        // Empty titles and identifiers are skipped, so the two lists can hold
                        // different numbers of entries.
                        if (!string.IsNullOrEmpty(title))
                        {
                            titleList += title + "|";
                        }
                        if (!string.IsNullOrEmpty(endpoints))
                        {
                            rowIds += endpoints + "|";
                        }
                    }
                }
                // The count covers every row in the control list, hidden ones included, while the
                // title and id lists cover only visible rows.
                rowCount = list[0].m_control.listComponent.Count;
            }
            if (!string.IsNullOrEmpty(titleList))
            {
                // Each entry was added with a trailing "|", so the last one is cut: "A|B|" becomes
                // "A|B".
                titleList = titleList.Substring(0, titleList.LastIndexOf('|'));
            }
            if (!string.IsNullOrEmpty(rowIds))
            {
                rowIds = rowIds.Substring(0, rowIds.LastIndexOf('|'));
            }
            return rowCount;
        }

        /// <summary>
        /// Returns the number of visible sidebar entries and builds a pipe-separated list of their
        /// IDs. index is the 1-based position of the matching entry, or 0 when none matches.
        /// </summary>
        private static int GetSideBarInfo(string id, out string list, out int index)
        {
            int cnt = 0;
            index = 0;
            bool isFT = false;
            list = "";
            string currentId = id;
            // "s/source" and "s/setting" are looked up as the "d/menu.category" entry.
            if (id == "s/source" || id == "s/setting")
            {
                id = "d/menu.category";
            }
            List<Component> sideBarList = new List<Component>();
            // Sidebar entries are read from the first "s/firstscreen" component's control list.
            AppListManager.GetInstance().GetComponents("s/firstscreen", ref sideBarList);
            if (sideBarList.Count != 0)
            {
                foreach (Component sideBarComp in sideBarList[0].m_control.listComponent)
                {
                    if (sideBarComp.Visible)
                    {
                        // The count includes visible entries with an empty ID, but those are
                        // neither listed nor counted toward index.
                        cnt++;
                        if (!string.IsNullOrEmpty(sideBarComp.ID))
                        {
                            list += sideBarComp.ID + "|";
                            // index grows up to and including the match, then stops. With visible
                            // IDs X, Y, Z and id Y, index ends at 2.
                            if (!isFT)
                            {
                                if (string.Equals(sideBarComp.ID, id))
                                {
                                    isFT = true;
                                }
                                index++;
                            }
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(list))
            {
                list = list.Substring(0, list.LastIndexOf('|'));
            }

            // If no entry matched, the partial count is discarded and 0 is reported.
            if (!isFT)
            {
                index = 0;
            }
            FSLogger.DebugC("%s1 %d1 %d2", cnt, index, list);
            return cnt;
        }

        /// <summary>
        /// SendMenuSelect
        /// </summary>
        /// <param name="menu">MenuItem</param>
        /// <param name="element">Element</param>
        /// <since_tizen>5.0</since_tizen>
        [Obsolete("SendMenuSelect is deprecated")]
        static public void SendMenuSelect(MenuItem menu, Element element)
        {
            // Nothing is recorded; the call only logs the menu ID at error level.
            FSLogger.Error($"SendMenuSelect is deprecated {menu.ID}");
        }
    }
}
