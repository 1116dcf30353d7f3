/*
 * Base class for settings components shown as Quick Settings function accelerators for the menu
 * app. Derived classes override SetVisible, UpdateEnable and related hooks. The helpers check the
 * caller app and its app-control data, read the power state, and apply an enable flag to the
 * component's elements on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using static Tizen.TV.Service.CoBA.Core.Component;
using static Tizen.TV.Service.CoBA.Core.Vdb;
using BPIFactory = Tizen.TV.Service.CoBA.BPI.BPIFactory;
using Object = Tizen.TV.Service.CoBA.Common.FSEventManager.Object;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingAcceleratorBase : Component
    {
        protected bool settingEnable = true;
        protected readonly object autoLock = new object();

        private FSPowerManager powerManager = new FSPowerManager();
        protected bool useCache = false;

        public CompSettingAcceleratorBase(Component parent, String classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            // SetVisible is virtual, so an override runs here before the derived constructor body
            // and sees only fields set by initializers.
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
            FSLogger.DebugC("UpdateByOnShow : %s1" , AL, ID);
        }

        private void UpdateUIJsonCache()
        {
        }

        public virtual void UpdateEnable()
        {
        }

        /// <summary>
        /// Returns true only when the caller is org.tizen.menu and its app-control data parses as a
        /// string-to-string JSON object whose "type" equals checkType. For example, {"type":"bt"}
        /// with checkType "bt" gives true. Empty data, invalid JSON or non-string values give
        /// false.
        /// </summary>
        protected bool CheckMenuReturnType(string checkType)
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(StringKey.CALLERAPPID);

            FSLogger.DebugC("CallerAppId: %s1, checkType: %s2" , AL, callerAppId, checkType);
            if (callerAppId != "org.tizen.menu")
            {
                return false;
            }
            string appControlData = Singleton<Vdb>.GetInstance().Data(StringKey.APPCONTROLDATA);

            FSLogger.DebugC("AppControlData: %s1" , AL, appControlData);

            if (string.IsNullOrEmpty(appControlData))
            {
                return false;
            }

            Dictionary<string, string> dataDict = null;
            try
            {
                dataDict = JsonSerializer.Deserialize<Dictionary<string, string>>(appControlData);
            }
            catch (JsonException e)
            {
                FSLogger.Exception(e);
            }
            if (dataDict == null)
            {
                FSLogger.InfoC("DeserializeObject: failed %s1" , AL, appControlData);
                return false;
            }

            if (dataDict.ContainsKey("type") && (dataDict["type"] == checkType))
            {
                return true;
            }

            return false;
        }

        protected bool IsStandByMode()
        {
            FSLogger.DebugC("Power State: %s1" , AL, FSLogger.GetEnumName(powerManager?.PowerState()));
            // With no power manager the nullable comparison is false, so the component is treated
            // as not in standby.
            if (powerManager?.PowerState() == FSPowerManager.State.STANDBY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The flag is stored first so the refresh sees it. On the main thread the elements update
        /// at once; from any other thread the update is posted through FSEventManager.
        /// </summary>
        protected void SetEnableStatus(bool enable)
        {
            FSLogger.DebugC("ID: %s1 / enable: %s2" , AL, ID, enable ? "T" : "F");
            settingEnable = enable;
            if (Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
            {
                FSLogger.DebugC("Update by Main Thread");
                UpdateItemByEnable(null);
            }
            else
            {
                FSLogger.DebugC("Update by Worker Thread");
                FSEventManager.Send(UpdateItemByEnable, new Object(this));
            }
        }

        /// <summary>
        /// Does nothing when there are no elements. The lock keeps UpdateElements and UpdateItem
        /// together against other holders of autoLock, and any exception is logged rather than
        /// thrown.
        /// </summary>
        protected virtual void UpdateItemByEnable(Object obj)
        {
            try
            {
                if (Elements == null || Elements.Length == 0)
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
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }
    }
}
