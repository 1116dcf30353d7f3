using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using Tizen.TV.System.Manager;
using Xunit;
using SysEventApi = Tizen.TV.System.SysEvent.SysEvent;

namespace SystemLayer.Tests
{
    public class SystemTests
    {
        [Fact]
        public void FeatureLookupAnswersFromTheFeatureFileAndAbsentKeysAsUnset()
        {
            Assert.True(system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support"));
            Assert.Equal("KANTSU2E", system_info.GetCustomString("com.quavilor/featureconf/product.chipset"));
            Assert.Equal("UN55STANDIN", system_info.GetString(SystemInfoKeye.ModelCode));
            Assert.Equal(55, system_info.GetInt(SystemInfoKeye.PanelSize));
            Assert.False(system_info.GetCustomBoolean("com.quavilor/featureconf/not.listed"));
            Assert.Throws<ArgumentNullException>(() => system_info.GetCustomInt(null));
        }

        [Fact]
        public void VconfKeepsValuesAndTellsWatchersUntilIgnored()
        {
            Assert.Equal("STANDIN-DUID-0001", Vconf.GetString("db/comss/duid"));
            Assert.NotEqual(0, Vconf.GetInt("db/test/never_set", out int _));

            var seen = new List<string>();
            Vconf.VconfCallBack cb = (node, data) =>
            {
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                seen.Add(Vconf.KeynodeGetName(ref keyNode) + "=" + keyNode.intValue);
            };
            Assert.Equal(0, Vconf.NotifyKeyChanged("db/test/volume", cb, IntPtr.Zero));
            Assert.Equal(0, Vconf.SetInt("db/test/volume", 12));
            Assert.Equal(0, Vconf.GetInt("db/test/volume", out int volume));
            Assert.Equal(12, volume);
            Assert.Equal(0, Vconf.IgnoreKeyChanged("db/test/volume", cb));
            Vconf.SetInt("db/test/volume", 13);
            Assert.Equal(new[] { "db/test/volume=12" }, seen);
        }

        [Fact]
        public void DisplayAnswersCountBurnInAndElSensing()
        {
            Assert.Equal(1, DDDisplay.DisplayGetCount());
            Assert.False(DDDisplay.IsOLEDBurnInProtectionInProgress());
            Assert.Equal(QDDisplayError.None, DDDisplay.QDDisplayRequestELSensing(QDDisplayELSensingMode.QD_DISPLAY_EL_SENSING_AFTER_POWER_OFF));
        }

        [Fact]
        public void PowerStateChangeIsStoredAndReported()
        {
            PowerStateChangedEventArgs seen = null;
            EventHandler<PowerStateChangedEventArgs> handler = (s, e) => seen = e;
            Deviced.StateChanged += handler;
            try
            {
                PowerState before = Deviced.DevicePowerGetState();
                Assert.Equal(0, Deviced.DevicePowerSetState(PowerState.Suspend, 1));
                Assert.Equal(PowerState.Suspend, Deviced.DevicePowerGetState());
                Assert.Equal(before, seen.PrevState);
                Assert.Equal(PowerState.Suspend, seen.CurState);
            }
            finally
            {
                Deviced.StateChanged -= handler;
                Deviced.DevicePowerSetState(PowerState.Normal, 1);
            }
        }

        [Fact]
        public void PictureModeIsAnsweredBackAndSignalled()
        {
            int signalled = -1;
            Avocd.AvocCallback cb = (element, value, data) => signalled = value;
            long id = Avocd.AvocRegisterCallbackId("picture-mode-changed", cb, IntPtr.Zero);
            Assert.Equal(0, Avocd.AvocSetPictureMode(LibavocEnum.AvocPictureModee.MODE_IN_THE_BOX, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_USER));
            Avocd.AvocUnregisterCallbackId(id);
            Assert.Equal(0, Avocd.AvocGetPictureMode(out var mode, LibavocEnum.AvocSaveTypee.AvocSaved));
            Assert.Equal(LibavocEnum.AvocPictureModee.MODE_IN_THE_BOX, mode);
            Assert.Equal((int)LibavocEnum.AvocPictureModee.MODE_IN_THE_BOX, signalled);
        }

        [Fact]
        public void SystemSettingIsStoredAndItsWatcherCalled()
        {
            SystemSettingsKey changed = 0;
            system_settings_changed_cb cb = (key, data) => changed = key;
            Assert.Equal(0, SystemSettings.SetChangedCb(SystemSettingsKey.PushFCMToken, cb, IntPtr.Zero));
            Assert.Equal(0, SystemSettings.SetValueString(SystemSettingsKey.PushFCMToken, "token-1"));
            SystemSettings.UnsetChangedCb(SystemSettingsKey.PushFCMToken);
            Assert.Equal(0, SystemSettings.GetValueString(SystemSettingsKey.PushFCMToken, out string token));
            Assert.Equal("token-1", token);
            Assert.Equal(SystemSettingsKey.PushFCMToken, changed);
        }

        [Fact]
        public void FeedbackPlaysOnlyInAnInitializedSession()
        {
            Assert.NotEqual(0, Feedback.FeedbackPlay(FeedbackPattern.Noti));
            Assert.Equal(0, Feedback.FeedbackInitialize());
            Assert.Equal(0, Feedback.FeedbackPlay(Feedback.Pattern.Back));
            Assert.Equal(0, Feedback.FeedbackDeinitialize());
        }
    }
}
