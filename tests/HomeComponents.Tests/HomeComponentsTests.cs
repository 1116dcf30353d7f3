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
using Tizen.TV.DownloadableApplications;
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
        public void LauncherRow_HasOneWebAppTilePerInstalledApp()
        {
            // The web-app service stand-in (stubs/native/was-apps.ini) has 3201000000001 and 3201000000002 installed;
            // 3201000000003 is only in the store and 3201000000004 is still downloading.
            Assert.True(new CompLauncherZeroLayerCache().GetItems(out string[] items));

            Assert.Equal(new[] { "d/webapp@3201000000001", "d/webapp@3201000000002" }, items);
        }

        [Fact]
        public void WebAppTile_SelectedAfterSetupIsAgreed_LaunchesItsApp()
        {
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DisclaimerAgree, "{\"tnc\":\"true\",\"pp\":\"true\"}");
            var launched = new List<string>();
            AppLaunch.LaunchStatusChangedEventHandler handler = e => { lock (launched) launched.Add(e.StoreId + " " + e.State); };
            AppLaunch.LaunchStatusChanged += handler;
            Component tile = CompWebApp.Alloc(null, "3201000000001");
            tile.SetID("3201000000001");

            tile.OnSelected(tile.CurrentElement);

            // The web-app service launches the app by its store id (the stand-in prints "launch: newsreader.web ...").
            for (int i = 0; i < 50 && !launched.Contains("3201000000001 Launched"); i++) Thread.Sleep(100);
            AppLaunch.LaunchStatusChanged -= handler;
            Assert.Contains("3201000000001 Launched", launched);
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
        public void CategoryTile_WithoutExtension_TakesNewPreviewData()
        {
            PreviewManager pm = PreviewManager.GetInstance();
            pm.Set("noext", "{\"title\":\"Old\"}", false);
            var tile = (CompDHCategoryTile)CompDHCategoryTile.Alloc(null, "noext");
            tile.Run();
            pm.Set("noext", "{\"title\":\"New\"}", false);

            tile.CurrentElement.Update();

            Assert.Contains("\"New\"", tile.CurrentElement.UIJson);
            Assert.Contains("\"is_lock\":false", tile.CurrentElement.UIJson);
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
        public void LuxoLayerThatExited_NoLongerFollowsTheDeviceListKey()
        {
            const string key = "db/eden/tv_to_luxo/instanceid_list";
            Component layer = CompSourceLuxoLayer.Alloc(null, "exited");
            layer.Run();
            layer.OnExit();

            Tizen.TV.System.Vconf.SetString(key, "[{\"instanceid\":\"tv1\"}]");
            try
            {
                // The devices the layer last read into SourceData (empty: the key was empty when it was made).
                object sourceData = typeof(SourceData).GetMethod("GetInstance", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                var devices = (List<string>)typeof(SourceData).GetProperty("LuxoDeviceList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sourceData);
                Assert.Empty(devices);
            }
            finally
            {
                Tizen.TV.System.Vconf.SetString(key, "");
            }
        }

        [Fact]
        public void LauncherListMove_ToAnIndexPastTheEnd_KeepsEveryTile()
        {
            var list = new LauncherList(Path.Combine(Path.GetTempPath(), "launcher-move-" + Environment.ProcessId));
            list.SetLauncher(new[] { "A", "B", "C" });

            list.Move(0, 2);
            Assert.Equal(new[] { "B", "C", "A" }, list.Components());

            list.Move(0, 3);
            Assert.Equal(new[] { "B", "C", "A" }, list.Components());
        }

        [Fact]
        public void LauncherListRemoveCache_RightAfterAChange_LeavesTheCacheFileDeleted()
        {
            string path = Path.Combine(Path.GetTempPath(), "launcher-remove-" + Environment.ProcessId);
            var list = new LauncherList(path);
            // The change queues the cache's save on the main loop (smarthub_reset_state is 1, not resetting).
            list.SetLauncher(new[] { "A", "B" });

            list.RemoveCache(path);
            HostLoop.RunPending();

            Assert.False(File.Exists(path + ".1") || File.Exists(path + ".2"));
        }
    }
}
