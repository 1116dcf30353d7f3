using System;
using System.IO;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.MyContents;
using Xunit;

namespace MyContents.Tests
{
    /// <summary>029: the device list, loaded as the program loads it, on a USB stick (the media folder).</summary>
    public class DeviceListTests
    {
        [Fact]
        public void ADeviceFoundByGetAllDeviceIsAnnouncedOnTheMainLoopThread()
        {
            string media = Path.Combine(Path.GetTempPath(), "mycontents-devices-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(media);
            Environment.SetEnvironmentVariable("TV_MEDIA_ROOT", media);
            // This thread is the program's main loop, as OnCreate makes it.
            SynchronizationContext.SetSynchronizationContext(null);
            UITaskSchedulerService.Instance.GetUITaskScheduler();
            int connectThread = -1;
            MCDeviceProvider.GetInstance().RegisterListener(device => connectThread = Environment.CurrentManagedThreadId, null, null);
            MCDeviceProvider.GetInstance().GetAllDevice();
            HostLoop.RunFor(1000);
            Directory.Delete(media);
            Assert.Equal(Environment.CurrentManagedThreadId, connectThread);
        }

        [Fact]
        public void AHeaderDestroyedBeforeTheDeviceIsUpdatedNoLongerShowsItsMemory()
        {
            string media = Path.Combine(Path.GetTempPath(), "mycontents-devices-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(media);
            Environment.SetEnvironmentVariable("TV_MEDIA_ROOT", media);
            SynchronizationContext.SetSynchronizationContext(null);
            UITaskSchedulerService.Instance.GetUITaskScheduler();
            // Browsing this USB stick, past the first launch (the header then shows each memory update at once).
            MCLaunchParamters.GetInstance().DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
            MCLaunchParamters.GetInstance().MountPath = media;
            MCGlobal.GetInstance().IsFirstLaunch = false;
            var head = new MCHeadView(new Tizen.TV.FLUX.Component.Layout());
            head.RenderView();
            head.DestroyView();
            // The first listing adds the stick, the second updates it.
            MCDeviceProvider.GetInstance().GetAllDevice();
            HostLoop.RunFor(1000);
            MCDeviceProvider.GetInstance().GetAllDevice();
            HostLoop.RunFor(1000);
            Directory.Delete(media);
            Assert.Equal("", head.memVoiceText);
        }
    }
}
