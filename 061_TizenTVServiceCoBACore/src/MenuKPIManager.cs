/*
 * Records menu usage as KPI events: icon and shortcut selections are sent immediately, and a
 * menu-hide event is built when the menu closes. The hide event carries the visible icons, the
 * shortcuts under the last focused launcher item, a hide reason and the time the menu was open.
 * Open and close are tracked through the KeyPadStatus config value: "full" to "partial" starts the
 * timer, and "partial" to "full" queues the hide. Remote-key events set the hide reason while the
 * menu is open, and a focus-out queues a hide. Selections set the reason to "click".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal sealed class MenuKPIManager : Singleton<MenuKPIManager>, OnBPIListener, IConfigStrListener
    {
        /// <summary>
        /// Built from TizenYear followed by "_menu". It is passed as the service name to every
        /// KPILogger send in this class.
        /// </summary>
        private static string serviceName = String.Concat(FSSystemProperty.TizenYear, "_menu");

        /// <summary>
        /// Last KeyPadStatus value seen. It starts empty, so the first change only records the
        /// value and neither the show nor the hide branch fires.
        /// </summary>
        private string currentState = "";
        /// <summary>
        /// Set only through SetCurFocusedComp, and only for items whose parent is a menu category
        /// or the top-menu layer. Queued hides read it when they run, not when they are queued.
        /// </summary>
        private Component lastFocusedLauncherComp = null;
        /// <summary>
        /// For example, a TizenYear of "24" gives 2000 + 24 - 1 = 2023. Show times stamped in an
        /// earlier year are treated as unusable, and the duration is reported as 0.
        /// </summary>
        private static readonly int productYear = 2000 + int.Parse(FSSystemProperty.TizenYear, NumberStyles.Any,
            CultureInfo.InvariantCulture) - 1;

        /// <summary>
        /// Hide reason carried into the next menu-hide event. It changes only when a selection or a
        /// key event overwrites it and is not reset after a hide.
        /// </summary>
        private string reason = "hotkey";
        /// <summary>
        /// Set when the keypad goes from "full" to "partial". It is the start point for the
        /// duration in HideMenu.
        /// </summary>
        private DateTime lastShowTime = DateTime.Now;

        /// <summary>
        /// Listeners are registered only on the Eden profile. Elsewhere no key or keypad events
        /// arrive, so HideMenu is never reached.
        /// </summary>
        private MenuKPIManager()
        {
            if (FSSystemProperty.IsEdenProfile)
            {
                BPIFactory.GetInstance().RegisterEvent(this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.KeyPadStatus, this);
            }
        }

        ~MenuKPIManager()
        {
            if (FSSystemProperty.IsEdenProfile)
            {
                BPIFactory.GetInstance().UnregisterEvent(this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.KeyPadStatus, this);
            }
        }

        public void SendSelectIcon(Component comp)
        {
            try
            {
                FSLogger.DebugC(comp.ID);
                // A later hide reports "click" unless a key event replaces the reason first.
                reason = "click";
                KPIData data = new KPIData();
                data.ContentInfo = comp.ContentInfo();
                data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
                data.TcName = KPIData.TcNameType.SELECT_ICON;
                Singleton<KPILogger>.GetInstance().Send(data, serviceName);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }

        public void SendSelectShortcut(Component comp)
        {
            try
            {
                FSLogger.DebugC(comp.ID);
                reason = "click";
                KPIData data = new KPIData();
                data.ContentInfo = comp.ContentInfo();
                // Requires comp.Parent.Parent. If any lookup here throws, the exception is logged
                // and nothing is sent.
                comp.Parent.Parent.AcceleratorTileCount(out data.AccCount);
                comp.GetAcceleratorTilePositionIndex(out int index);
                // Converted to a 1-based position, so the first tile gives 1.
                data.AccPos = index + 1;
                data.AccSecInfo = comp.AcceleratorSectionInfo();
                data.AccType = comp.AcceleratorType();
                data.AccInfo = HttpUtility.UrlEncode(comp.AcceleratorInfo());
                data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
                data.TcName = KPIData.TcNameType.SELECT_SHORTCUT;
                // The same filled data object is sent twice, once as SELECT_SHORTCUT and once as
                // VW_SELECT_SHORTCUT, with only TcName changed in between.
                Singleton<KPILogger>.GetInstance().Send(data, serviceName);
                data.TcName = KPIData.TcNameType.VW_SELECT_SHORTCUT;
                Singleton<KPILogger>.GetInstance().Send(data, serviceName);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
            }
        }

        internal void SetCurFocusedComp(Component comp)
        {
            // Null input is logged and ignored, so the previously stored component stays in place.
            if (comp == null || comp.Parent == null)
            {
                FSLogger.ErrorC("Parent == null");
                return;
            }

            if (comp.Parent.ClassID == "d/menu.category" || comp.Parent.ClassID == "d/topmenu.layer")
            {
                FSLogger.DebugC("Set current Component: %s1", comp.ID);
                lastFocusedLauncherComp = comp;
            }
        }

        /// <summary>
        /// Builds and sends one MENU hide event for the given launcher item. A null item, meaning
        /// nothing was focused yet, is only logged.
        /// </summary>
        private void HideMenu(Component comp)
        {
            if (comp == null)
            {
                FSLogger.DebugC("lastFocusedLauncherComp is not valid");
                return;
            }

            FSLogger.DebugC(comp.ID);

            try
            {
                KPIData data = new KPIData();
                // Menu-wide visible icons, joined with "|". The shortcut lists below come only
                // from the grandchildren of comp.
                data.TileCount = GetMenuIconInfo(out data.TypeList, out data.InfoList);
                data.ContentInfo = comp.ContentInfo();
                data.CurrentRemoteType = BPIFactory.GetInstance().RemoteType();
                GetAcceInfo(comp, out data.AccTypeList, out data.AccInfoList);
                data.HideReason = reason;
                // Whole seconds since the menu was shown. For example, 42.7 seconds becomes 42
                // after the int cast.
                var duration = lastShowTime.Year >= productYear ? DateTime.Now.Subtract(lastShowTime).TotalSeconds : 0;
                data.Duration = (int)duration;
                data.TcName = KPIData.TcNameType.MENU;
                Singleton<KPILogger>.GetInstance().SendMenuHide(data, serviceName);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        #region OnBPIListener
        void OnBPIListener.OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.QA_REWIND_KEY:
                    // Rewinding counts as "hotkey" only while the menu is open. Otherwise the
                    // current reason stays.
                    if (currentState == "partial")
                    {
                        reason = "hotkey";
                    }
                    break;
                case BPIEvent.QA_UP_EXIT_KEY:
                    reason = "return";
                    break;
                case BPIEvent.QA_DONE_KEY:
                    reason = "exit";
                    break;
                case BPIEvent.QA_MESSAEGE_FOCUS_OUT:
                    if (currentState == "partial")
                    {
                        // The hide runs later on FSEventManager. The lambda reads
                        // lastFocusedLauncherComp at run time and uses whatever reason is current
                        // then.
                        FSEventManager.Send(o => { HideMenu(lastFocusedLauncherComp); });
                    }
                    break;
                case BPIEvent.EVENT_EXTERNAL_SYSTEM_INPUT:
                    if (currentState == "partial")
                    {
                        reason = "External";
                        // Passed straight to KPILogger as well, because an external input closes
                        // the menu without a keypad change being handled here.
                        Singleton<KPILogger>.GetInstance().SetHideReason(reason);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion OnBPIListener

        #region IConfigStrListener
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.KeyPadStatus:
                    {
                        FSLogger.DebugC("%s1, %s2", currentState, changedValue);
                        // "partial" to "full" is a close. It is reported as "hotkey", replacing
                        // any reason set by an earlier key event.
                        if (currentState == "partial" && changedValue == "full")
                        {
                            reason = "hotkey";
                            FSEventManager.Send(o => { HideMenu(lastFocusedLauncherComp); });
                        }
                        else if (currentState == "full" && changedValue == "partial")
                        {
                            // "full" to "partial" is an open, which restarts the duration timer.
                            // Other transitions, such as repeated values, only update
                            // currentState.
                            lastShowTime = DateTime.Now;
                        }
                        // Updated after the checks above, because they compare against the
                        // previous value.
                        currentState = changedValue;
                    }
                    break;

                default:
                    break;
            }
        }
        #endregion IConfigStrListener

        private int launcherPos(Component comp)
        {
            FSLogger.DebugC("%s1, %s2", comp.ID, comp.Parent.ID);
            if (comp.Parent.m_control == null || comp.Parent.m_control.listComponent == null)
            {
                return -1;
            }
            int IsFound = 0;
            int nChildOffset = 0;
            foreach (Component comLauncher in comp.Parent.m_control.listComponent)
            {
                if (comLauncher == comp)
                {
                    IsFound = 1;
                }
                if (comLauncher.Visible)
                {
                    if (IsFound != 1) { nChildOffset++; }
                }
            }
            int IconPos = 1;
            if (comp.Parent.ClassID == "d/menu.category")
            {
                IconPos = 2;
            }
            return nChildOffset + IconPos;
        }


        /// <summary>
        /// Walks every component registered under the top-menu layer and menu-category class IDs
        /// and collects their visible children, skipping the top-menu item itself. For each child
        /// it adds its content type and URL-encoded content info in matching order, so two icons A
        /// and B give "A|B" in both lists.
        /// </summary>
        private int GetMenuIconInfo(out string cTypeList, out string cInfoList)
        {
            int countIcon = 0;
            cTypeList = "";
            cInfoList = "";
            string[] icons = new string[] { "d/topmenu.layer", "d/menu.category" };
            // A fresh AppListManager is created on every call, with a null argument, only to look
            // up components by class ID.
            AppListManager m = new AppListManager(null);
            foreach (string icon in icons)
            {
                List<Component> slideMenuLayer = new List<Component>();
                m.GetComponents(icon, ref slideMenuLayer);
                foreach (Component layer in slideMenuLayer)
                {
                    foreach (Component child in layer.ChildAll())
                    {
                        if (!child.Visible || child.ID == "d/topmenu")
                            continue;
                        if (cTypeList.Length != 0)
                        {
                            cTypeList += "|";
                            cInfoList += "|";
                        }
                        cTypeList += child.ContentType();
                        cInfoList += HttpUtility.UrlEncode(child.ContentInfo());
                        countIcon++;
                    }
                }
            }
            // The count is the number of icons gathered, so an empty menu gives 0.
            return countIcon;
        }

        /// <summary>
        /// Looks two levels below parent and adds each visible grandchild's accelerator type and
        /// URL-encoded info to "|"-joined lists. Children whose ChildAll returns null are skipped,
        /// so an item with no sections leaves both lists empty.
        /// </summary>
        private void GetAcceInfo(Component parent, out string aTypeList, out string aInfoList)
        {
            aTypeList = "";
            aInfoList = "";
            List<Component> children = parent.ChildAll();
            if (children == null)
                return;
            foreach (Component child in children)
            {
                List<Component> children1 = child.ChildAll();
                if (children1 == null)
                    continue;
                foreach (Component child1 in children1)
                {
                    if (!child1.Visible)
                        continue;
                    if (aTypeList.Length != 0)
                    {
                        aTypeList += "|";
                        aInfoList += "|";
                    }
                    aTypeList += child1.AcceleratorType();
                    aInfoList += HttpUtility.UrlEncode(child1.AcceleratorInfo());
                }
            }

            FSLogger.DebugC("AcceleratorTypeList %s1", aTypeList);
            FSLogger.DebugC("AcceleratorInfoList %s1", aInfoList);
        }
    }
}
