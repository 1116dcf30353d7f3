extern alias qs;
extern alias eden;
using Newtonsoft.Json.Linq;
using Xunit;
using ResourceSleepTimer = eden::Tizen.Tv.App.CoBA.Components.Setting.ResourceSleepTimer;

namespace Settings.Tests
{
    public class QuickSettingsTests
    {
        [Fact]
        public void HostLoaderRegistersTheQuickSettingsFromThePackageFolder()
        {
            string dll = System.IO.Path.Combine(new Tizen.Applications.ApplicationInfo("com.quavilor.tv.coba.setting").SharedResourcePath, "CompSetting.dll");
            object manager = Tizen.TV.Dotnet.ReflectionEliminator.ComponentLoader.Invoke(dll);
            Assert.Equal("ComponentVersionManager", manager.GetType().Name);
        }

        [Fact]
        public void RunningSleepTimerShowsItsMinutes()
        {
            var tile = JObject.Parse(ResourceSleepTimer.Data(30, false));
            Assert.Equal("Sleep Timer", (string)tile["title"]);
            Assert.Equal("30 min", (string)tile["subtitle"]);
        }
    }
}
