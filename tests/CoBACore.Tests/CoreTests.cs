using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace CoBACore.Tests
{
    /// <summary>A presentation for the tests: records every BPI call; AddItem returns a node named after the entity.</summary>
    public class RecordingBpi : DispatchProxy
    {
        public readonly List<(string method, object[] args)> Calls = new List<(string, object[])>();

        public static (BPIBase bpi, RecordingBpi record) Create()
        {
            BPIBase bpi = Create<BPIBase, RecordingBpi>();
            return (bpi, (RecordingBpi)(object)bpi);
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            lock (Calls) Calls.Add((method.Name, args));
            switch (method.Name)
            {
                case "MainThreadID": return Environment.CurrentManagedThreadId;
                case "AddItem": return "node:" + ((Entity)args[1]).ID;
            }
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    /// <summary>The running application whose data folder (a temporary one) holds Core's caches.</summary>
    internal class TestApp : Application
    {
    }

    public class Root : Component
    {
        public Root(Component parent, string instanceId) : base(parent, "t/root", instanceId) { }
    }

    public class EchoService : IHandleService
    {
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            callback?.Invoke(command + ":" + values["name"]);
        }
    }

    /// <summary>One class: the tests share the process-wide presentation (BPIFactory).</summary>
    public partial class CoreTests
    {
        static CoreTests()
        {
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cobacore-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("AUL_ROOT_PATH", root);
            new TestApp();
            DB.Initialize("com.quavilor.tv.cobacore-tests");
            FSEventManager.Initialize();
        }

        [Fact]
        public void ComponentManager_CreatesNewestVersionOfClassFromComponentDll()
        {
            Package package = PackageManager.GetPackage("com.quavilor.tv.cobacore-sample");
            ComponentManager manager = Singleton<ComponentManager>.GetInstance();

            int files = manager.LoadDllComponents(package, package.RootPath + "/shared/res/", true, false);
            Component created = manager._Instance("t/sample", "first", null);

            Assert.Equal(1, files);
            Assert.True(manager.AvailableClassID("t/sample"));
            Assert.Equal("CompSampleV2", created.GetType().Name);
            Assert.Equal("t/sample@first", created.ID);
            Assert.Null(manager._Instance("t/missing", "x", null));
        }

        [Fact]
        public void PopupsReachThePresentation()
        {
            var (bpi, record) = RecordingBpi.Create();
            BPIFactory.SetInstance(bpi);

            var box = new MessageBox("Title", "Body", new List<MessageBox.Button> { new MessageBox.Button("OK") });
            Assert.True(box.Show());
            Assert.True(new ToastPopup("Saved").Show());

            Assert.Contains(record.Calls, c => c.method == "ShowMessageBox" && c.args[0] == box);
            Assert.Contains(record.Calls, c => c.method == "ShowToastPopup" && ((ToastPopup)c.args[0]).Message() == "Saved");
        }

        [Fact]
        public void RunningComponents_BuildsTheEntityTreeInThePresentation()
        {
            var (bpi, record) = RecordingBpi.Create();
            BPIFactory.SetInstance(bpi);

            var root = new Root(null, "home");
            var child = new Root(root, "tile");
            root.Run();
            child.Run();

            Assert.Equal("node:t/root@home", root.Node);
            var adds = record.Calls.FindAll(c => c.method == "AddItem");
            Assert.Equal(new object[] { null, root }, adds[0].args);
            Assert.Equal(new object[] { "node:t/root@home", child }, adds[1].args);
        }

        [Fact]
        public void ThreadPool_TakesMoreThan500ComponentsQueuedBeforeItsThreadStarts()
        {
            var pool = new ComponentThreadPool();
            var queued = new List<Component>();
            for (int i = 0; i < 501; i++)
            {
                var comp = new Root(null, "queued" + i);
                queued.Add(comp);
                Assert.True(pool.AddComponents(comp, new string[0]));
            }

            pool.Set(queued);

            var pending = new List<Component>();
            pool.GetComponents(pending);
            Assert.Equal(501, pending.Count);
            GC.SuppressFinalize(pool);
        }

        [Fact]
        public void MenuHideReport_CountsEveryVisibleMenuIcon()
        {
            var version = CoBAVersionManager.CoBAVersion;
            CoBAVersionManager.CoBAVersion = CoBAVersionManager.Version.CoBA_2;
            try
            {
                var screen = new Root(null, "screen");
                var layer = new Root(screen, null) { ClassID = "d/topmenu.layer" };
                screen.m_control = new ComponentControl(screen, null);
                screen.m_control.listComponent.Add(layer);
                layer.m_control = new ComponentControl(layer, null);
                layer.m_control.listComponent.Add(new Root(layer, "tv"));
                layer.m_control.listComponent.Add(new Root(layer, "apps"));
                AppListManager.GetInstance().SetRootComponent(screen);

                object count = typeof(MenuKPIManager).GetMethod("GetMenuIconInfo", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Singleton<MenuKPIManager>.GetInstance(), new object[] { null, null });

                Assert.Equal(2, count);
            }
            finally
            {
                AppListManager.GetInstance().SetRootComponent(null);
                CoBAVersionManager.CoBAVersion = version;
            }
        }

        [Fact]
        public void ServiceManager_InvokesRegisteredCommandAndRepliesUntilUnregistered()
        {
            ServiceManager services = Singleton<ServiceManager>.GetInstance();
            object registration = services.RegisterCommand("echo", "replies with the name", new EchoService());
            object reply = null;

            Assert.True(services.IsServiceReady("echo"));
            Assert.True(services.InvokeService("echo", new Dictionary<string, string> { { "name", "tv" } }, r => reply = r));
            services.UnregisterCommand(registration);

            Assert.Equal("echo:tv", reply);
            Assert.False(services.InvokeService("echo"));
        }
    }
}
