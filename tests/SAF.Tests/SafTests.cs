using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using Xunit;
using Path = System.IO.Path;

namespace SAF.Tests
{
    /// <summary>A view that records the router's calls.</summary>
    public class RecordingView : IBaseView
    {
        public static readonly List<string> Calls = new List<string>();
        public static int Created;
        private readonly string name = "V" + (++Created);

        public void RenderView(ViewInfo viewInfo = null) => Calls.Add(name + ".Render");
        public void ShowView(ViewInfo viewInfo = null) => Calls.Add(name + ".Show");
        public void HideView(ViewInfo viewInfo = null) => Calls.Add(name + ".Hide");
        public void ResumeView(ViewInfo viewInfo = null) => Calls.Add(name + ".Resume:" + viewInfo?.currentViewInfo.focusWidgetID);
        public void PauseView(ViewInfo viewInfo = null) => Calls.Add(name + ".Pause");
        public void DestroyView(ViewInfo viewInfo = null) => Calls.Add(name + ".Destroy");
    }

    public class TestRouter : RouterBase
    {
        public TestRouter() : base("test")
        {
            RouterController.GetInstance().SetRouterInstance(this);
        }

        public override IBaseView createViewInstance(string viewName, Type[] typeArr = null, object[] objArr = null)
            => viewName == "Recording" ? new RecordingView() : null;
    }

    /// <summary>Loaded as a plug-in by the factories.</summary>
    public class SamplePlugIn : UIPlugIn
    {
    }

    public class SampleUtility
    {
        public int Add(int a, int b) => a + b;
    }

    public class SafApp : SAFUIApplication
    {
        public SafApp() : base("com.test.saf") { }
        public void Create() => OnCreate();
    }

    public class SafTests
    {
        [Fact]
        public void AppRestoresFocusedViewAfterWindowFocusOutAndIn()
        {
            var app = new SafApp();
            app.Create();
            var view = new FluxView { Focusable = true };
            Window.Instance.Add(view);
            SAFFocusMgr.GetInstance().SetFocus(view);
            var raise = (EventHandler<Window.FocusChangedEventArgs>)typeof(Window).GetField("FocusChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Window.Instance);

            raise(Window.Instance, new Window.FocusChangedEventArgs { FocusGained = false });
            SAFFocusMgr.GetInstance().ClearFocus();
            raise(Window.Instance, new Window.FocusChangedEventArgs { FocusGained = true });

            Assert.Same(view, SAFFocusMgr.GetInstance().GetFocus());
        }

        [Fact]
        public void RouterOpensModalOverPageAndBackPastHistoryReturnsToFirstPage()
        {
            var router = new TestRouter();
            RecordingView.Calls.Clear();
            router.Navigate("Recording");
            var modal = new ViewInfo();
            modal.currentViewInfo.focusWidgetID = "Options";
            modal.navigateViewInfo.ViewType = ViewType.ViewModal;
            modal.navigateViewInfo.IsDestroyView = true;
            router.Navigate("Recording", modal);
            var first = RecordingView.Calls[0].Split('.')[0];
            var second = RecordingView.Calls.Last().Split('.')[0];

            router.Back(7);

            Assert.Equal(1, RouterController.GetInstance().GetListCount("test"));
            Assert.DoesNotContain(first + ".Hide", RecordingView.Calls);
            Assert.Equal(new[] { second + ".Hide", second + ".Destroy", first + ".Show", first + ".Resume:Options" }, RecordingView.Calls.Skip(5));
            Assert.Null(router.Navigate("Missing"));
        }

        [Fact]
        public void FocusRuleWithReverseLinksBothViews()
        {
            var a = new FluxView();
            var b = new FluxView();
            SAFFocusMgr.GetInstance().SetNextItemRule(a, View.FocusDirection.Right, b, true);

            Assert.Same(b, SAFFocusMgr.GetInstance().GetNextItemRule(a, View.FocusDirection.Right));
            Assert.Same(a, SAFFocusMgr.GetInstance().GetNextItemRule(b, View.FocusDirection.Left));
        }

        [Fact]
        public void WorkerThreadIsNotTheUIThread()
        {
            UITaskSchedulerService.Instance.GetUITaskScheduler();
            bool onUIThread = true;
            ThreadMgr.ThreadStart(() => onUIThread = UITaskSchedulerService.Instance.IsOnUIThread()).Join();

            Assert.False(onUIThread);
        }

        [Fact]
        public void CollectionMoveRaisesMove()
        {
            var collection = new DataCollectionBase();
            collection.AddModel("A");
            collection.AddModel("B");
            collection.AddModel("C");
            NotifyCollectionChangedEventArgs raised = null;
            collection.CollectionChanged += (s, e) => raised = e;

            collection.MoveModel(0, 2);

            Assert.Equal(new object[] { "B", "C", "A" }, collection.GetDataList());
            Assert.Equal(NotifyCollectionChangedAction.Move, raised.Action);
            Assert.Equal(2, raised.NewStartingIndex);
        }

        [Fact]
        public void TtsSpeaksOnlyWhileSettingIsOn()
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                Tizen.TV.System.Vconf.SetBool("db/setting/accessibility/tts", false);
                TtsWrapper.GetInstance().Play("silent");
                Tizen.TV.System.Vconf.SetBool("db/setting/accessibility/tts", true);
                TtsWrapper.GetInstance().Init();
                TtsWrapper.GetInstance().Play("My Contents");
            }
            finally
            {
                Console.SetOut(previous);
            }

            Assert.Contains("tts: My Contents", output.ToString());
            Assert.DoesNotContain("silent", output.ToString());
        }

        [Fact]
        public void TtsPiecesOfMixedTextStayWithinTheClientLimit()
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                Tizen.TV.System.Vconf.SetBool("db/setting/accessibility/tts", true);
                TtsWrapper.GetInstance().Init();
                TtsWrapper.GetInstance().Play(new string('a', 1000) + new string('\uAC00', 1000));
            }
            finally
            {
                Console.SetOut(previous);
            }

            var pieces = output.ToString().Split('\n').Where(l => l.StartsWith("tts: ")).Select(l => l.Substring(5).TrimEnd('\r')).ToList();
            Assert.Equal(new string('a', 1000) + new string('\uAC00', 1000), string.Concat(pieces));
            Assert.All(pieces, p => Assert.True(System.Text.Encoding.UTF8.GetByteCount(p) <= 2000));
        }

        [Fact]
        public void EventMediatorCallsEachHandlerOnceUntilRemoved()
        {
            var got = new List<object>();
            _EventHandler handler = o => got.Add(o);
            EventMediator.On("SafTestEvent", handler);
            EventMediator.On("SafTestEvent", handler);
            EventMediator.Trigger("SafTestEvent", 1);
            EventMediator.Remove("SafTestEvent", handler);
            EventMediator.Trigger("SafTestEvent", 2);

            Assert.Equal(new object[] { 1 }, got);
        }

        private static string InstallSamplePlugIn()
        {
            string res = Path.Combine(PackageManager.GetPackage("com.quavilor.tv.saf-sample").RootPath, "shared", "res");
            Directory.CreateDirectory(res);
            File.Copy(typeof(SafTests).Assembly.Location, Path.Combine(res, "SAF.Tests.dll"), true);
            File.WriteAllText(Path.Combine(res, "SamplePlugIn.json"), "{\"libName\":\"SAF.Tests.dll\",\"className\":\"SAF.Tests.SamplePlugIn\"}");
            return res;
        }

        [Fact]
        public void UIPlugInLoadsFromInstalledPackageOnly()
        {
            string res = InstallSamplePlugIn();

            Assert.IsType<SamplePlugIn>(UIPlugInFactory.Instance.CreateUIPlugIn("SamplePlugIn"));
            Assert.Null(UIPlugInFactory.Instance.CreateUIPlugIn("SamplePlugIn", "com.quavilor.tv.saf-sample", typeof(SafTests).Assembly.Location, "SAF.Tests.dll", "SAF.Tests.SamplePlugIn"));
            Assert.Null(UIPlugInFactory.Instance.CreateUIPlugIn("SamplePlugIn", "com.not.installed", Path.Combine(res, "SAF.Tests.dll"), "SAF.Tests.dll", "SAF.Tests.SamplePlugIn"));
        }

        [Fact]
        public void UtilityPlugInCallsApiByName()
        {
            string res = InstallSamplePlugIn();
            string info = "{\"appID\":\"com.quavilor.tv.saf-sample\",\"libPath\":\"" + Path.Combine(res, "SAF.Tests.dll") + "\",\"className\":\"SAF.Tests.SampleUtility\"}";

            var plugIn = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("Sample", info);

            Assert.Equal(5, plugIn.CallAPI("Add", new object[] { 2, 3 }));
            Assert.Null(plugIn.CallAPI("Missing", null));
        }
    }
}
