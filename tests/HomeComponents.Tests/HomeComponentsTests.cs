using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Tizen.Applications;
using Tizen.Tv.App.CoBA.Components.Home;
using Tizen.Tv.App.CoBA.Components.TerraBottom;
using com.quavilor.tv.homeupdateview;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace HomeComponents.Tests
{
    /// <summary>The running application whose data folder (a temporary one) holds Core's caches.</summary>
    internal class TestApp : Application
    {
    }

    /// <summary>A presentation for the tests: answers every BPI call with a default value.</summary>
    public class QuietBpi : DispatchProxy
    {
        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == "MainThreadID") return Environment.CurrentManagedThreadId;
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    /// <summary>One class: the tests share the process-wide CoBA state (component manager, preview store).</summary>
    public class HomeComponentsTests
    {
        static HomeComponentsTests()
        {
            string root = Path.Combine(Path.GetTempPath(), "homecomponents-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("AUL_ROOT_PATH", root);
            new TestApp();
            DB.Initialize("com.quavilor.tv.homecomponents-tests");
            FSEventManager.Initialize();
            BPIFactory.SetInstance(DispatchProxy.Create<BPIBase, QuietBpi>());
        }

        private static readonly Package Newhome = PackageManager.GetPackage("com.quavilor.tv.coba.newhome");

        [Fact]
        public void ComponentManager_FindsTheDHCategoryAndTerraBottomClassesInTheNewhomePackage()
        {
            ComponentManager manager = Singleton<ComponentManager>.GetInstance();

            manager.LoadDllComponents(Newhome, Newhome.RootPath + "/shared/res/", true, false);

            Assert.True(manager.AvailableClassID("d/dhcategory"));
            Assert.True(manager.AvailableClassID("s/terra.bottom.item"));
            Component tile = manager._Instance("d/dhcategory.layer.tile", "content1", null);
            Assert.Equal("CompDHCategoryTile", tile.GetType().Name);
            Assert.Equal("d/dhcategory.layer.tile@content1", tile.ID);
        }

        [Fact]
        public void ComponentManager_FindsTheSourceClassesInTheNewhomePackage()
        {
            ComponentManager manager = Singleton<ComponentManager>.GetInstance();

            manager.LoadDllComponents(Newhome, Newhome.RootPath + "/shared/res/", true, false);

            Assert.True(manager.AvailableClassID("s/source"));
            Assert.True(manager.AvailableClassID("s/source.layer"));
            Assert.True(manager.AvailableClassID("s/source.layer.tv"));
            Assert.True(manager.AvailableClassID("s/source.layer.hdmi"));
        }

        [Fact]
        public void PreviewRow_ShowsTilesInsideTheirDisplayWindowOnly()
        {
            PreviewManager pm = PreviewManager.GetInstance();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            pm.Set("always", "{\"title\":\"A\"}", false);
            pm.Set("now", "{\"title\":\"B\",\"extension\":{\"display_from\":\"" + (now - 60) + "\",\"display_until\":\"" + (now + 3600) + "\"}}", false);
            pm.Set("expired", "{\"title\":\"C\",\"extension\":{\"display_from\":\"" + (now - 7200) + "\",\"display_until\":\"" + (now - 3600) + "\"}}", false);
            pm.SetChilds("row1", new List<string> { "always", "expired" }, false);

            var list = new CompDHCategoryLayerList(null) { InstanceID = "row1" };

            Assert.True(list.GetItems(out string[] items));
            Assert.Equal(new[] { "d/dhcategory.layer.tile@always" }, items);
        }

        [Fact]
        public void TerraBottomUp_LaunchesTheHomeAtTheContentBrowser()
        {
            var item = (CompTerraBottomItem)CompTerraBottomItem.Alloc(null, "UP");

            item.OnSelected(item.CurrentElement);

            AppControl sent = null;
            for (int i = 0; i < 50 && sent == null; i++)
            {
                lock (AppControl.SentRequests) sent = AppControl.SentRequests.LastOrDefault(a => a.ApplicationId == "com.quavilor.tv.csfs");
                if (sent == null) Thread.Sleep(100);
            }
            Assert.NotNull(sent);
            Assert.Equal("1", sent.ExtraData.Get<string>("contentbrowser"));
        }

        [Fact]
        public void UpdateApp_WritesTheUpdateTriggerOnlyWhenTheVersionsDiffer()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(HomeUpgradeService.CURRENT_HOME_VERSION_FILE));
            Directory.CreateDirectory(Path.GetDirectoryName(HomeUpgradeService.COMPLETED_HOME_VERSION_FILE));
            string trigger = "/opt/share/webappservice/common/.major_shu";
            Directory.CreateDirectory(Path.GetDirectoryName(trigger));
            File.Delete(trigger);
            File.WriteAllText(HomeUpgradeService.CURRENT_HOME_VERSION_FILE, "2.0.1\n");
            File.WriteAllText(HomeUpgradeService.COMPLETED_HOME_VERSION_FILE, "2.0.1\n");

            new HomeUpgradeService().CompareHomeVersion();
            Assert.False(File.Exists(trigger));

            File.WriteAllText(HomeUpgradeService.COMPLETED_HOME_VERSION_FILE, "2.0.0\n");
            new HomeUpgradeService().CompareHomeVersion();
            Assert.True(File.Exists(trigger));
            Assert.Equal(0, new FileInfo(trigger).Length);
            File.Delete(trigger);
        }
    }
}
