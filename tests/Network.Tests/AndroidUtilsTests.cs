using System;
using System.Collections.Generic;
using Tizen.TV.Android.Utils;
using Xunit;

namespace Network.Tests
{
    public class AndroidUtilsTests
    {
        [Fact]
        public void ChannelRequestsPassWithArgumentsAndThrowWithout()
        {
            Assert.Equal(0, ChannelManager.StartService("{\"package\":\"com.example.app\"}"));
            Assert.Equal(0, ChannelManager.SendBroadcast("{\"action\":\"com.example.PING\"}"));
            Assert.Equal(0, ChannelManager.SendCustomAction("play", ""));
            Assert.Equal(0, ChannelManager.SetAndroidHome("com.example.launcher"));
            Assert.Throws<ArgumentException>(() => ChannelManager.StartService(""));
        }

        [Fact]
        public void MultiviewAllowListComesFromTheNativeList()
        {
            Assert.Equal(new List<string> { "com.example.videoplayer", "com.example.sportsapp" },
                ConfigManager.GetAllowList(ConfigManager.AllowListType.MultiView));
            Assert.True(ConfigManager.IsMultiviewSupportAndroidApp("com.example.sportsapp"));
            Assert.False(ConfigManager.IsMultiviewSupportAndroidApp("com.example.other"));
        }

        [Fact]
        public void AppMgtChannelRunsServicesAndReportsEachChange()
        {
            IntPtr ch = AppMgtChannel.ChannelInit();
            List<uint> codes = new List<uint>();
            GBinderUtils.GBinderLocalTransactFunc cb = (IntPtr obj, IntPtr req, uint code, uint flags, ref int status, IntPtr data) =>
            {
                codes.Add(code);
                return IntPtr.Zero;
            };
            Assert.Equal(0, AppMgtChannel.RegisterEventCallBack(ch, cb, IntPtr.Zero));

            Assert.Equal(0, AppMgtChannel.StartService(ch, "org.example.drawer", "android.app.Service", 1));
            Assert.Equal(1, AppMgtChannel.IsServiceRunning(ch, "org.example.drawer/android.app.Service"));
            Assert.Equal(0, AppMgtChannel.PublishBinderService(ch, "org.example.drawer", "android.app.Service", "drawer"));
            Assert.Equal(0, AppMgtChannel.StopService(ch, "org.example.drawer", "android.app.Service"));
            Assert.Equal(0, AppMgtChannel.IsServiceRunning(ch, "org.example.drawer/android.app.Service"));
            Assert.True(AppMgtChannel.PublishBinderService(ch, "org.example.drawer", "android.app.Service", "drawer") < 0);
            Assert.Equal(new List<uint> { 1, 2 }, codes);

            Assert.Equal(0, AppMgtChannel.UnregisterEventCallBack(ch));
            AppMgtChannel.ChannelDestroy(ch);
            GC.KeepAlive(cb);
        }
    }
}
