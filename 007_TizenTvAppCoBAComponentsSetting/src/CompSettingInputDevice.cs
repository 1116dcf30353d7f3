/*
 * Provides a settings accelerator that, when selected, records a selection metric and launches the
 * settings app on its "device-manager" page. It holds one InputDeviceElement, whose UI data is
 * reloaded from ResourceInputDevice on every Update. If the inherited useCache flag is set at
 * construction, the element is not built there; the first UpdateByOnShow builds and refreshes it,
 * then clears the flag.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingInputDevice: CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.input_device";

        #region Life Cycle
        /// <summary>
        /// Elements are built here only when useCache is false; otherwise Elements stays unset
        /// until UpdateByOnShow creates them.
        /// </summary>
        public CompSettingInputDevice(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug();

            if (!useCache)
            {
                Elements = new Element[] { new InputDeviceElement(this) };
                CurrentElement = Elements[0];
            }
        }
        ~CompSettingInputDevice()
        {}

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug();
            return new CompSettingInputDevice(parent, instanceId);
        }
        #endregion

        #region BPI
        public override string VoiceSelectCommandSid()
        {
            return "COM_TV_SID_MENU_INPUT_DEVICE_MANAGER";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug();
            base.OnSelected(element);
            KPIManager.SendSelect(this);
            CompSettingCommon.LaunchSettingApp("device-manager", CompSettingCommon.RelocateType.None, false, false);
        }

        public override string AcceleratorInfo()
        {
            return "ID";
        }

        /// <summary>
        /// Reads CustomAppId from Vdb and returns true only when it equals the menu app id; any
        /// other value, including null, gives false.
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
        /// On the first show after a cached construction, the element is created and pushed through
        /// UpdateElements and UpdateItem before useCache is cleared, so later shows run only the
        /// base update.
        /// </summary>
        public override void UpdateByOnShow()
        {
            if (useCache)
            {
                Elements = new Element[] { new InputDeviceElement(this) };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }
            useCache = false;
            base.UpdateByOnShow();
        }
        #endregion
    }

    internal sealed class InputDeviceElement: SettingAcceleratorElementBase
    {
        #region Life Cycle
        public InputDeviceElement(Entity parent) : base(parent)
        {
        }
        #endregion

        #region BPI Interface
        /// <summary>
        /// UIJson is reset before base.Update, so the base always works on freshly loaded resource
        /// data.
        /// </summary>
        public override void Update()
        {
            UIJson = ResourceInputDevice.Data();
            base.Update();
        }
        #endregion
    }
}
