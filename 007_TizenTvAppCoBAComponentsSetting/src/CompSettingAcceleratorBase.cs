/*
 * The base for quick-settings accelerator components. It sets visibility from the multiview state.
 * It rebuilds its elements from a per-ID UI JSON cache when one exists and writes that cache on
 * show once every element has JSON. Enable changes are stored and then applied to elements on the
 * main thread under a lock. It collects the voice command IDs of the current menu and selects the
 * matching item when a command arrives.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Config;
using Tizen.TV.Service.GameBar;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingAcceleratorBase : Component
    {
        public CompSettingAcceleratorBase(Component parent, string classId, string instanceId)
                : base(parent, classId, instanceId)
        {
            SetVisible();

            // A cache hit replaces real elements with placeholders that carry only the stored
            // JSON. This lets the component be shown before subclasses produce fresh JSON.
            CompSettingCommon.CacheInfo cacheInfo = CompSettingCommon.GetUIJsonCache(ID);
            try
            {
                if (cacheInfo != null)
                {
                    useCache = true;
                    // The element count comes from the cache entry. CurrentElement is taken as the
                    // first placeholder, so the entry is expected to hold at least one element.
                    Elements = new Element[cacheInfo.numOfElement];
                    for (int n = 0; n < cacheInfo.numOfElement; ++n)
                    {
                        Elements[n] = new CompSettingCommon.CacheElement(this);
                        Elements[n].UIJson = cacheInfo.jsons[n];
                    }
                    CurrentElement = Elements[0];
                }
                else
                {
                    useCache = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception while rebuilding from the cache is logged, and construction
                // continues.
                FSLogger.Error(ex);
            }
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // The mobile-selection flag is read once and then reset to "false" in the store. Each
            // flag therefore applies to a single selection only.
            isMobileSelection = Singleton<Vdb>.GetInstance().DataCustomKey(CompSettingMobileManager.VDB_MOBILEONSELECTED)?.ToString() == "true" ? true : false;
            Singleton<Vdb>.GetInstance().SetCustomKey(CompSettingMobileManager.VDB_MOBILEONSELECTED, "false");
        }

        public virtual void SetVisible()
        {
            // Only IDs that the multiview registry marks as disable-able are affected. For all
            // other IDs, Visible is left as it is.
            if (Singleton<CompSettingMultiviewVisible>.GetInstance().IsDisable(ID))
            {
                bool visible = CompSettingCommon.IsMultiViewOff();
                FSLogger.DebugC("Disable comp ID: %s1, visible: %s2", ID, visible ? "T" : "F");
                if (visible)
                {
                    // With multiview off, subclasses decide through DefaultVisible. With multiview
                    // on, the component is hidden.
                    Visible = DefaultVisible();
                }
                else
                {
                    Visible = false;
                }
            }
        }

        public virtual bool DefaultVisible()
        {
            return true;
        }

        public override string ContentInfo()
        {
            return "org.tizen.menu";
        }

        public override string ContentType()
        {
            return "settings";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Quick Settings";
        }

        public override string AcceleratorType()
        {
            return "function";
        }

        public virtual string VoiceSelectCommandSid()
        {
            return "";
        }

        public virtual void UpdateByOnShow()
        {
            FSLogger.DebugC("UpdateByOnShow : %s1", ID);
            // The cache is written only when no entry exists yet for this ID, so later shows keep
            // the first stored JSON.
            if (CompSettingCommon.GetUIJsonCache(ID) == null)
            {
                UpdateUIJsonCache();
            }
        }

        private void UpdateUIJsonCache()
        {
            // Caching is skipped when the running package is the settings process itself.
            if (DB.PACKAGE_NAME == CompSettingCommon.PROCESS_NAME)
            {
                return;
            }

            using (new CheckTime("UpdateUIJsonCache " + ID))
            {
                if (Elements.Length == 0)
                {
                    return;
                }

                CompSettingCommon.CacheInfo info = new CompSettingCommon.CacheInfo();
                info.numOfElement = 0;
                info.jsons = new string[Elements.Length];
                for (int n = 0; n < Elements.Length; ++n)
                {
                    string ret = Elements[n].UIJson;
                    // The cache is all-or-nothing. If, say, the second of three elements has no
                    // JSON, nothing is stored, and the next UpdateByOnShow tries again.
                    if (string.IsNullOrEmpty(ret))
                    {
                        return;
                    }
                    info.jsons[info.numOfElement] = ret;
                    info.numOfElement++;
                }

                CompSettingCommon.SetUIJsonCache(ID, info);
            }
        }


        public virtual void UpdateEnable()
        {
        }

        /// <summary>
        /// Returns true only when three conditions hold: the settings app was launched by
        /// "org.tizen.menu", the launch data parses as a string-to-string JSON object, and its
        /// "type" equals checkType. For example, {"type":"x"} checked against "x" gives true.
        /// </summary>
        protected bool CheckMenuReturnType(string checkType)
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.SETTING_LAUNCH_CALLER_APPID);
            FSLogger.DebugC("CallerAppId: %s1, checkType: %s2", callerAppId, checkType);

            if (callerAppId != "org.tizen.menu")
            {
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.SETTING_LAUNCH_APPCONTROL_DATA);
            FSLogger.DebugC("AppControlData: %s1", appControlData);
            if (string.IsNullOrEmpty(appControlData))
            {
                return false;
            }

            // Launch data must be a flat JSON object of string values; other JSON makes the
            // deserializer throw, and that is caught here and yields null.
            Dictionary<string, string> resultObj = null;
            try
            {
                resultObj = JsonSerializer.Deserialize<Dictionary<string, string>>(appControlData);
            }
            catch (JsonException e)
            {
                FSLogger.Exception(e);
            }
            if (resultObj == null)
            {
                FSLogger.InfoC("DeserializeObject: failed %s1", appControlData);
                return false;
            }

            string resultMenuType;
            // Launch data without a "type" key, or with a different value, counts as a mismatch.
            if (resultObj.ContainsKey("type"))
            {
                resultMenuType = resultObj["type"];
                if (resultMenuType == checkType)
                {
                    return true;
                }
            }

            return false;
        }

        protected bool IsStandByMode()
        {
            FSLogger.DebugC("Power State: %s1", FSLogger.GetEnumName(_powerManager?.PowerState()));
            // A null power manager compares unequal to STANDBY, so it reads as not in standby.
            if (_powerManager?.PowerState() == FSPowerManager.State.STANDBY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the flag first, then applies it to elements. The work runs on the main thread,
        /// either directly or posted to the event queue at high priority.
        /// </summary>
        protected void SetEnableStatus(bool enable)
        {
            FSLogger.DebugC("ID: %s1 / enable: %s2", ID, enable ? "T" : "F");
            settingEnable = enable;
            if (Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
            {
                FSLogger.DebugC("Update by Main Thread");
                UpdateItemByEnable(null);
            }
            else
            {
                FSLogger.DebugC("Update by Worker Thread");
                FSEventManager.Send(UpdateItemByEnable, new FSEventManager.Object(this), FSEventManager.Priority.APP_HIGH);
            }
        }

        protected virtual void UpdateItemByEnable(FSEventManager.Object obj)
        {
            try
            {
                if (Elements == null || Elements.Length == 0)
                {
                    FSLogger.DebugC("Elements is empty");
                    return;
                }

                // Holding autoLock keeps the per-element enable pass and the element and item
                // refresh together as one step.
                lock (autoLock)
                {
                    foreach (var element in Elements)
                    {
                        (element as SettingAcceleratorElementBase)?.UpdateEnable(settingEnable);
                    }
                    this.UpdateElements();
                    this.UpdateItem();
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Returns null when there is no current element or menu. Otherwise it returns the
        /// non-empty voice command IDs of CompSettingMenuBase items, in menu order. The
        /// flagRegister argument does not affect the result.
        /// </summary>
        public virtual List<string> VoiceMenuCommandSid(bool flagRegister)
        {
            if (CurrentElement == null || CurrentElement.Menu == null)
            {
                return null;
            }

            List<string> retList = new List<string>();
            foreach (MenuItem menuItem in CurrentElement.Menu)
            {
                string commandSid = (menuItem as CompSettingMenuBase)?.VoiceMenuCommandSid();
                if(String.IsNullOrEmpty(commandSid))
                {
                    continue;
                }
                 retList.Add(commandSid);
             }

            return retList;
        }

        public override void OnVoiceCommand(string sid)
        {
            FSLogger.DebugC("Handle command: %s1", sid);

            // Voice commands are ignored while a message box is shown or while in moving mode.
            if (BPIFactory.GetInstance().IsMessageBoxVisible())
            {
                FSLogger.DebugC("Message Box status do not handle voice command");
                return;
            }

            if (BPIFactory.GetInstance().IsMovingMode())
            {
                FSLogger.DebugC("Moving Mode status do not handle voice command");
                return;
            }

            foreach (MenuItem menuItem in CurrentElement.Menu)
            {
                string commandSid = (menuItem as CompSettingMenuBase)?.VoiceMenuCommandSid();
                if(String.IsNullOrEmpty(commandSid))
                {
                    continue;
                }
                // The first menu item whose command ID equals the spoken one is selected, and the
                // search stops there.
                if (sid == commandSid)
                {
                    menuItem.OnSelected();
                    return;
                }
             }
        }

        /// <summary>
        /// Guards the element update in UpdateItemByEnable.
        /// </summary>
        protected readonly object autoLock = new object();
        /// <summary>
        /// Starts enabled; only SetEnableStatus changes it.
        /// </summary>
        protected bool settingEnable = true;

        private FSPowerManager _powerManager = new FSPowerManager();

        /// <summary>
        /// Set to true when the constructor found a cache entry for this ID.
        /// </summary>
        protected bool useCache = false;
        protected bool isMobileSelection = false;
    }
}
