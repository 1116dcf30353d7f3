/*
 * Provides the Bluetooth device list accelerator. It is shown only when Bluetooth is supported,
 * and once its element updates, only while multi-view is off. When the base class is not using the
 * cache, the single element is created in the constructor. Otherwise, creation waits until the
 * component is shown, and the cache flag is then cleared so later shows keep that element.
 * Selecting the entry opens the Bluetooth setting app placed below the panel.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingBTDeviceList : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.bt_devices";

        public CompSettingBTDeviceList(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompSettingBTDeviceList");

            if (useCache == false)
            {
                Elements = new Element[] {
                new BTDeviceListElement(this)
            };
                CurrentElement = Elements[0];
            }

            Visible = SoundOutputCommon.FlagSupportBt;
        }

        ~CompSettingBTDeviceList()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC("CompSettingBTDeviceList Alloc");
            return new CompSettingBTDeviceList(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_SPEAKER_LIST";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("CompSettingBTDeviceList OnSelected");
            base.OnSelected(element);
            KPIManager.SendSelect(this);
            CompSettingCommon.LaunchSettingApp("add-bluetooth-keyboard", CompSettingCommon.RelocateType.Below);
        }

        public override string AcceleratorInfo()
        {
            return "BD";
        }

        public override bool WantToMaintainLastFocus()
        {
            string packageName = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC($"CallerAppId: {packageName}");
            // Focus is kept only when the caller app ID matches this package exactly. Any other
            // ID, including an empty one, returns false.
            if (packageName == "org.tizen.menu")
            {
                return true;
            }
            return false;
        }

        public override void UpdateByOnShow()
        {
            if (useCache)
            {
                Elements = new Element[] {
                    new BTDeviceListElement(this)
                };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }
            useCache = false;
            base.UpdateByOnShow();
        }

    }

    internal sealed class BTDeviceListElement : SettingAcceleratorElementBase
    {
        public BTDeviceListElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            // This sets the owning component's visibility on every update, so turning multi-view
            // on hides the list even though the constructor made it visible.
            Parent.Visible = SoundOutputCommon.FlagSupportBt && CompSettingCommon.IsMultiViewOff();
            UIJson = ResourceBTDeviceList.Data();
            base.Update();
        }
    }
}
