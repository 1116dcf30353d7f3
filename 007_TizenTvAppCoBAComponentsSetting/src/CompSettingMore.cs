/*
 * Provides a quick-settings accelerator whose selection records a metric and launches the settings
 * app with default arguments. When the inherited useCache flag is set at construction, building
 * its single MoreElement waits for the first UpdateByOnShow. On signage devices it also listens
 * for BPI events between Run and OnExit: MBM sets CompSettingCommon.ShowState to true and
 * HomeButton sets it to false. It does this only when the package name differs from the settings
 * process name.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingMore: CompSettingAcceleratorBase, OnBPIListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.more";

        #region Life Cycle
        public CompSettingMore(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            if (!useCache)
            {
                Elements = new Element[] { new MoreElement(this) };
                CurrentElement = Elements[0];
            }
        }
        ~CompSettingMore()
        {}

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // Registration and the removal in OnExit use the same IsSignage check, so on other
            // devices neither runs.
            if(FSSystemProperty.IsSignage)
            {
                BPIFactory.GetInstance().RegisterEvent(this);
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (FSSystemProperty.IsSignage)
            {
                BPIFactory.GetInstance().UnregisterEvent(this);
            }
        }

        /// <summary>
        /// Events other than MBM and HomeButton are only logged; inside the settings process itself
        /// ShowState is never changed here.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Info($"Event: {FSLogger.GetEnumName(e)}");

            if (e == BPIEvent.MBM)
            {
                if (DB.PACKAGE_NAME != CompSettingCommon.PROCESS_NAME)
                {
                    CompSettingCommon.ShowState = true;
                }
            }
            else if (e == BPIEvent.HomeButton)
            {
                if (DB.PACKAGE_NAME != CompSettingCommon.PROCESS_NAME)
                {
                    CompSettingCommon.ShowState = false;
                }
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug();
            return new CompSettingMore(parent, instanceId);
        }
        #endregion

        #region BPI
        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_QUICK_ALL_SETTINGS";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug();
            base.OnSelected(element);
            KPIManager.SendSelect(this);
            CompSettingCommon.LaunchSettingApp();
        }

        public override string AcceleratorInfo()
        {
            return "MO";
        }

        /// <summary>
        /// Returns true only when the CustomAppId from Vdb equals the menu app id.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            string caller = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CustomAppId);
            FSLogger.Debug($"CallerAppId: {caller}");

            if (caller == "org.tizen.menu")
                return true;
            else return false;
        }

        /// <summary>
        /// Cached path builds and refreshes the element once, then clears useCache so later shows
        /// run only the base update.
        /// </summary>
        public override void UpdateByOnShow()
        {
            if (useCache)
            {
                Elements = new Element[] { new MoreElement(this) };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }
            useCache = false;
            base.UpdateByOnShow();
        }
        #endregion
    }

    internal sealed class MoreElement: SettingAcceleratorElementBase
    {
        #region Life Cycle
        public MoreElement(Entity parent): base(parent)
        {}
        #endregion

        #region BPI Interface
        /// <summary>
        /// UIJson is empty when the parent is a virtual Component with no parent of its own;
        /// otherwise it is reloaded from ResourceMore before the base update.
        /// </summary>
        public override void Update()
        {
            if (Parent is Component parent && parent.Parent == null && parent.IsVirtual)
            {
                UIJson = string.Empty;
            }
            else
            {
                UIJson = ResourceMore.Data();
            }
            base.Update();
        }
        #endregion
    }
}
