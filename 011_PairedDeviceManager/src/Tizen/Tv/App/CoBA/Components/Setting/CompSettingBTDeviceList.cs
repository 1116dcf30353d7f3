/*
 * Settings component that lists paired Bluetooth devices through a single BTDeviceListElementCo
 * element, with items supplied by CompSettingBluetoothCache. After Run registers it for BPI
 * events, each GUI_SHOW_FINISH event rebuilds the element and reloads and updates the whole
 * component, unless the TV is in standby. The most recently constructed instance is kept in a
 * static field for GetInstance. Showing or hiding the component sets Globals.isCobaOpen.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System.Linq;
using static Tizen.TV.Service.CoBA.Core.Vdb;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using Component = Tizen.TV.Service.CoBA.Core.Component;
using Tizen.Network.Bluetooth;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.Service.CoBA.BPI.BPIFactory;

using nuitron = Tizen.NUI;
using Tizen.TV.Network.Bluetooth;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingBTDeviceList : CompSettingAcceleratorBase, OnBPIListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.bt_devices";
        /// <summary>
        /// Set by each constructor call, so GetInstance returns the last instance created, or null
        /// before any.
        /// </summary>
        private static CompSettingBTDeviceList myObj = null;

        CompSettingBluetoothCache compcache = null;
        public CompSettingBTDeviceList(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {

            Tizen.Log.Info(Globals.LOG_TAG, "Component constructor...");
            Tizen.Log.Info(Globals.LOG_TAG, "KM...");
            {
                Elements = new Element[]
                {
                    new BTDeviceListElementCo(this, true,true)
                };
                CurrentElement = Elements[0];
                // The control reads its list items from a new CompSettingBluetoothCache, which
                // delegates to BTDeviceListCommon.
                m_control = new ComponentControl(this, list: new CompSettingBluetoothCache());

            }

            myObj = this;

            // The component is hidden when the Bluetooth support flag is false.
            Visible = BTDeviceListCommon.FlagSupportBt;
            Tizen.Log.Info(Globals.LOG_TAG, "Init completed, Elements added! \n\n");
        }

        ~CompSettingBTDeviceList()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            Tizen.Log.Info(Globals.LOG_TAG, "");

            return new CompSettingBTDeviceList(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            Tizen.Log.Info(Globals.LOG_TAG, "Run...");
            base.Run(syncCount);
            // Registration comes after base.Run, so BPI events reach OnBPIEvent only once this
            // component has run.
            BPIFactory.GetInstance().RegisterEvent(this);
        }

        public void OnBPIEvent(BPIEvent e)
        {
            Tizen.Log.Info(Globals.LOG_TAG, $"CompSettingBTDeviceList OnBPIEvent");
            // Other BPI events are logged and ignored.
            if (e == BPIEvent.GUI_SHOW_FINISH)
            {
                Tizen.Log.Info(Globals.LOG_TAG, $"GUI ShowFinished");
                UpdateAllElements();
            }

        }

        public override void OnSelected(Element element)
        {
            Tizen.Log.Info(Globals.LOG_TAG, "Comp selected");
            base.OnSelected(element);
        }

        public override string AcceleratorInfo()
        {
            return "BD";
        }

        /// <summary>
        /// When the device is moved from the menu setting to the wifi setting, or the sound setting to the voice guide setting, 
        /// the device is no longer in the menu screen, so the focus is maintained on the previous focus.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            Tizen.Log.Info(Globals.LOG_TAG, "WantToMaintainLastFocus");
            string callerAppId = Singleton<Vdb>.GetInstance().Data(StringKey.CALLERAPPID);
            FSLogger.DebugC("CallerAppId: %s1" , AL, callerAppId);
            if (callerAppId == "org.tizen.menu")
            {
                return true;
            }
            return false;
        }

        private void UpdateAllElements()
        {
            Tizen.Log.Info(Globals.LOG_TAG, $"[BT]UpdateAllElements");
            // In standby the refresh is skipped entirely, and the previous elements stay in place.
            if (IsStandByMode())
            {
                Tizen.Log.Info(Globals.LOG_TAG, $"[BT]Skip update stand by powerstate");
                return;
            }
            UpdataAllInformation();
        }


        public static CompSettingBTDeviceList GetInstance()
        {
            return myObj;
        }

        private void UpdataAllInformation(bool forceUpdate = false)
        {
            using (new CheckTime("UpdataAllInformation", "UpdataAllInformation"))
            {
                {
                    // A fresh element replaces the old one so its data is rebuilt, then
                    // ReloadChild and UpdateAll redraw from it, all inside a CheckTime block that
                    // times the work.
                    Elements = new Element[] { new BTDeviceListElementCo(this, true, true) };
                    CurrentElement = Elements[0];
                    Tizen.Log.Info(Globals.LOG_TAG, $"[BT]Reload Child");
                    ReloadChild();
                    Tizen.Log.Info(Globals.LOG_TAG, $"[BT]UpdateAll");
                    UpdateAll();
                }
            }
        }

        public void updateElementsComp()
        {
            Tizen.Log.Info(Globals.LOG_TAG, "Component update ...");
            UpdateItem();
        }

        public override void OnShow()
        {
            base.OnShow();
            // isCobaOpen is a global flag that is true while this component is shown and false
            // after OnHide.
            Globals.isCobaOpen = true;

        }

        public override void OnHide()
        {
            base.OnHide();
            Globals.isCobaOpen = false;

        }
    }
}
