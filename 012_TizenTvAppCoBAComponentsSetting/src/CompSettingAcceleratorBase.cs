/*
 * Provides the shared base for quick-settings accelerator components: it reports fixed content and
 * accelerator descriptors, and gives subclasses hooks for visibility, enablement and refresh on
 * show. Subclasses change the enable state through SetEnableStatus. It stores the flag, then
 * redraws either directly on the main thread or by posting UpdateItemByEnable through the event
 * manager, where element and item updates run together under autoLock. CheckMenuReturnType and
 * IsStandByMode are helpers that read the caller's launch data and the power state. A small cache
 * class next to it supplies the network layer items.
 */
using System;
using System.Text.Json;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using System.Threading;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingAcceleratorBase : Component
    {
        /// <summary>
        /// This class's field initializers have already run here, but a subclass's SetVisible
        /// override runs before that subclass's own constructor body, so an override must not
        /// depend on state set there.
        /// </summary>
        public CompSettingAcceleratorBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            // Set Visibility
            SetVisible();
        }
        public virtual void SetVisible()
        {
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
        }
        private void UpdateUIJsonCache()
        {
        }

        public virtual void UpdateEnable()
        {
        }

        /// <summary>
        /// Returns true only when the caller is org.tizen.menu and its launch data has a "type"
        /// value that exactly equals checkType. For example, data {"type":"x"} with checkType "x"
        /// gives true. Another caller, empty data, unparsable data or a missing key all give false.
        /// </summary>
        protected bool CheckMenuReturnType(string checkType)
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC("CallerAppId: %s1, checkType: %s2", callerAppId, checkType);

            if (callerAppId != "org.tizen.menu")
            {
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.DebugC("AppControlData: %s1", appControlData);
            if (string.IsNullOrEmpty(appControlData))
            {
                return false;
            }

            // Every value must be a JSON string. Malformed JSON or non-string values throw from
            // Deserialize, and that exception is caught here and yields null. A literal "null" yields null.
            Dictionary<string, string> dicAppControlData = null;
            try
            {
                dicAppControlData = JsonSerializer.Deserialize<Dictionary<string, string>>(appControlData);
            }
            catch (JsonException e)
            {
                FSLogger.Exception(e);
            }
            if (dicAppControlData == null)
            {
                FSLogger.InfoC("DeserializeObject: failed %s1", appControlData);
                return false;
            }

            // Both the key lookup and the value comparison are case-sensitive, so "Type" or "X"
            // would not match in the example above.
            if (dicAppControlData.ContainsKey("type") &&
                dicAppControlData["type"] == checkType)
            {
                return true;
            }

            return false;
        }
        protected bool IsStandByMode()
        {
            // PowerState is queried once for the log and again for the check; with no power
            // manager the comparison is false, so the component is then treated as not in standby.
            FSLogger.DebugC("Power State: %s1", FSLogger.GetEnumName(powerManager?.PowerState()));
            if (powerManager?.PowerState() == FSPowerManager.State.Standby)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The flag is stored before any redraw is started, so UpdateItemByEnable sees the new
        /// value on either thread.
        /// </summary>
        protected void SetEnableStatus(bool enable)
        {
            FSLogger.DebugC("ID: %s1 / enable: %s2", ID, enable ? "T" : "F");
            settingEnable = enable;
            // Update Item Attribute & Redraw
            if ( Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
            {
                FSLogger.DebugC("Update by Main Thread");
                UpdateItemByEnable(null);
            }
            else
            {
                FSLogger.DebugC("Update by Worker Thread");
                FSEventManager.Send(UpdateItemByEnable,
                                new FSEventManager.Object(this),
                                FSEventManager.Priority.Normal);
            }
        }

        /// <summary>
        /// Enable state written by SetEnableStatus; a component starts out enabled.
        /// </summary>
        protected bool settingEnable = true;
        protected readonly object autoLock = new object();
        /// <summary>
        /// Each component owns its own power manager, which only IsStandByMode reads.
        /// </summary>
        FSPowerManager powerManager = new FSPowerManager();

        /// <summary>
        /// Does nothing until elements exist. It holds autoLock so UpdateElements and UpdateItem
        /// are not interleaved with other code that takes the same lock. Any exception is logged
        /// and swallowed, so a failed redraw does not propagate to the caller.
        /// </summary>
        protected virtual void UpdateItemByEnable(FSEventManager.Object obj)
        {
            try
            {
                if (Elements == null ||
                    Elements.Length == 0)
                {
                    FSLogger.DebugC("Elements is empty");
                    return;
                }

                lock (autoLock)
                {
                    UpdateElements();
                    UpdateItem();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        protected bool useCache = false;
    }
    public class CompSettingNetworkCache : ComponentCache
    {
        /// <summary>
        /// Fills items from the network layer details and returns that call's success flag
        /// unchanged.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.Error("[CobaNS]GetItems Start");
            return NetworkCommon.GetLayerDetails(out items);
        }
    }
}
