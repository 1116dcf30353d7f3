extern alias qs;
extern alias eden;
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Xunit;
using CompSettingAcceleratorBase = qs::Tizen.Tv.App.CoBA.Components.Setting.CompSettingAcceleratorBase;
using CompSettingSoundOutputLayerCache = qs::Tizen.Tv.App.CoBA.Components.Setting.CompSettingSoundOutputLayerCache;
using ResourceSleepTimer = eden::Tizen.Tv.App.CoBA.Components.Setting.ResourceSleepTimer;
using SubtitleData = qs::Tizen.Tv.App.CoBA.Components.Setting.SubtitleData;
using SubtitleUpdater = qs::Tizen.Tv.App.CoBA.Components.Setting.SubtitleUpdater;

namespace Settings.Tests
{
    /// <summary>The running application whose data folder (a temporary one) holds the CoBA caches.</summary>
    internal class TestApp : Application
    {
    }

    /// <summary>A presentation for the tests: answers every BPI call with a default value.</summary>
    public class QuietBpi : DispatchProxy
    {
        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == "MainThreadID") return Environment.CurrentManagedThreadId;
            if (method.Name == "GetLibrary") return new QuietLibrary();
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    /// <summary>The presentation's library: started timers fire when the test lets time pass (Elapse).</summary>
    internal class QuietLibrary : Tizen.TV.Service.CoBA.BPI.Library.LibraryBase
    {
        private static readonly System.Collections.Generic.List<Timer> started = new System.Collections.Generic.List<Timer>();

        private class Timer : Tizen.TV.Service.CoBA.BPI.Library.CSTimer
        {
            public Tizen.TV.Service.CoBA.BPI.Library.ITimer Handler;
            public override void Start(string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0) { lock (started) started.Add(this); }
            public override void Stop(bool sync = false) { lock (started) started.Remove(this); }
            public override void SetHandler(Tizen.TV.Service.CoBA.BPI.Library.ITimer timer) => Handler = timer;
            public override void Delete() => Stop();
        }

        public override Tizen.TV.Service.CoBA.BPI.Library.CSTimer GetTimer(uint ms) => new Timer();

        /// <summary>Each timer started so far fires once.</summary>
        public static void Elapse()
        {
            Timer[] due;
            lock (started) { due = started.ToArray(); started.Clear(); }
            foreach (Timer timer in due) timer.Handler?.OnTimer();
        }
    }

    /// <summary>The CoBA state of the test process, set up once: the app, its data folder, the event loop and a presentation.</summary>
    internal static class Host
    {
        private static bool started;

        public static void Start()
        {
            if (started) return;
            started = true;
            Environment.SetEnvironmentVariable("AUL_ROOT_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "settings-tests-" + Environment.ProcessId));
            new TestApp();
            DB.Initialize("com.quavilor.tv.settings-tests");
            FSEventManager.Initialize();
            BPIFactory.SetInstance(DispatchProxy.Create<BPIBase, QuietBpi>());
        }

        /// <summary>
        /// The host loop's context as the test's thread sees it: work posted to it waits for the loop's next turn, and
        /// it counts the async methods started on it (the components' rebuilds) until they have finished.
        /// </summary>
        private class LoopContext : System.Threading.SynchronizationContext
        {
            private int running;

            public bool Busy => System.Threading.Volatile.Read(ref running) > 0;

            public override void OperationStarted() => System.Threading.Interlocked.Increment(ref running);

            public override void OperationCompleted() => System.Threading.Interlocked.Decrement(ref running);

            public override void Post(System.Threading.SendOrPostCallback d, object state) => HostLoop.Post(() => d(state));

            public override void Send(System.Threading.SendOrPostCallback d, object state) => d(state);
        }

        private static readonly LoopContext loop = new LoopContext();

        /// <summary>
        /// Makes the test's thread the host loop's thread (in place of the test framework's context, which would wait
        /// at the end of the test for rebuilds whose continuations only the loop runs).
        /// </summary>
        public static void OnLoop() => System.Threading.SynchronizationContext.SetSynchronizationContext(loop);

        /// <summary>Runs the loop's pending work until the rebuilds started on it have finished, for at most 5 s.</summary>
        private static void Settle()
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(5);
            HostLoop.RunPending();
            while (loop.Busy && DateTime.UtcNow < deadline)
            {
                System.Threading.Thread.Sleep(5);
                HostLoop.RunPending();
            }
        }

        /// <summary>Loads the component DLLs of an installed package, as the host's component manager does.</summary>
        public static void Load(string packageId)
        {
            Package package = PackageManager.GetPackage(packageId);
            Singleton<ComponentManager>.GetInstance().LoadDllComponents(package, package.RootPath + "/shared/res/", true, false);
        }

        /// <summary>Creates the component by class id as a parent's list would, and runs it.</summary>
        public static Component Create(string classId, string instanceId = null)
        {
            Component component = Singleton<ComponentManager>.GetInstance()._Instance(classId, instanceId, null);
            component.Run();
            return component;
        }

        /// <summary>What the component shows once pending work, its rebuilds and due timers have run.</summary>
        public static JObject Shown(Component component)
        {
            Settle();
            QuietLibrary.Elapse();
            Settle();
            return JObject.Parse(component.CurrentElement.UIJson);
        }
    }

    /// <summary>
    /// The quick-settings tiles (007) as the home app gets them: the component manager loads CompSetting.dll from
    /// the package folder and creates each tile by its class id; the quick settings are open (the presentation's
    /// input-selector view event reached the settings root).
    /// </summary>
    [Collection("CoBA components")]
    public partial class QuickSettingsTests
    {
        static QuickSettingsTests()
        {
            Host.Start();
            Host.Load("com.quavilor.tv.coba.setting");
            ((OnBPIListener)Singleton<ComponentManager>.GetInstance()._Instance("s/setting", null, null)).OnBPIEvent(BPIEvent.INPUT_SELECTOR_VIEW);
        }

        private static Component Tile(string classId, string instanceId = null) => Host.Create(classId, instanceId);

        private static JObject Shown(Component tile) => Host.Shown(tile);

        [Fact]
        public void RunningSleepTimerShowsItsMinutes()
        {
            var tile = JObject.Parse(ResourceSleepTimer.Data(30, false));
            Assert.Equal("Sleep Timer", (string)tile["title"]);
            Assert.Equal("30 min", (string)tile["subtitle"]);
        }

        [Fact]
        public void GameModeTileTurnsTheDeviceGameModeOnAndShowsItWhenShownAgain()
        {
            Host.OnLoop();
            Avocd.AvocSetGameMode(LibavocEnum.AvocSaveTypee.AVOC_SAVE_TO_LOCAL, LibavocEnum.AvocGameModee.AVOC_GAME_MODE_OFF);
            Component tile = Tile("s/setting.layer.gamemode");
            Assert.Equal("Off", (string)Shown(tile)["subtitle"]);

            tile.OnSelected(tile.Elements.Single(e => e.ElementID.EndsWith("@On")));

            Avocd.AvocGetGameMode(LibavocEnum.AvocSaveTypee.AVOC_SAVE_TO_LOCAL, out LibavocEnum.AvocGameModee mode);
            Assert.Equal(LibavocEnum.AvocGameModee.AVOC_GAME_MODE_ON, mode);
            ((CompSettingAcceleratorBase)tile).UpdateByOnShow();
            Assert.Equal("On", (string)Shown(tile)["subtitle"]);
        }

        [Fact]
        public void CaptionOnTileSwitchesCaptionsOnAndTheCaptionTileShowsIt()
        {
            Host.OnLoop();
            Vconf.SetInt("db/menu/caption/caption", 0);
            Component caption = Tile("s/setting.layer.caption");
            Assert.Equal("Off", (string)Shown(caption)["subtitle"]);

            Component on = Tile("s/setting.layer.captiontile", "On");
            on.OnSelected(on.CurrentElement);

            Vconf.GetInt("db/menu/caption/caption", out int value);
            Assert.Equal(1, value);
            Assert.Equal("On", (string)Shown(caption)["subtitle"]);
        }

        [Fact]
        public void PictureModeTileSetsTheChosenModeAndShowsIt()
        {
            Host.OnLoop();
            Avocd.AvocSetPictureMode(LibavocEnum.AvocPictureModee.AVOC_PICTURE_MODEE_STANDARD, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPEE_SAVE);
            Component tile = Tile("s/setting.layer.picturemode");
            Assert.Equal("Standard", (string)Shown(tile)["subtitle"]);

            tile.OnSelected(tile.Elements.Single(e => e.ElementID.EndsWith("@Entertain")));

            Avocd.AvocGetPictureMode(out LibavocEnum.AvocPictureModee mode, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPEE_SAVE);
            Assert.Equal(65541, (int)mode);
            Assert.Equal("Entertain", (string)Shown(tile)["subtitle"]);
        }

        [Fact]
        public void PictureModeTileLaunchedFromTheMenuWithDataOtherThanStringsDoesNotKeepTheLastFocus()
        {
            Host.OnLoop();
            Component tile = Tile("s/setting.layer.picturemode");
            Vdb vdb = Singleton<Vdb>.GetInstance();
            vdb.Set(Vdb.StringKey.SETTING_LAUNCH_CALLER_APPID, "org.tizen.menu");
            try
            {
                vdb.Set(Vdb.StringKey.SETTING_LAUNCH_APPCONTROL_DATA, "{\"type\":\"eden-picture-setup\",\"index\":2}");
                Assert.False(tile.WantToMaintainLastFocus());

                vdb.Set(Vdb.StringKey.SETTING_LAUNCH_APPCONTROL_DATA, "{\"type\":\"eden-picture-setup\"}");
                Assert.True(tile.WantToMaintainLastFocus());
            }
            finally
            {
                vdb.Set(Vdb.StringKey.SETTING_LAUNCH_CALLER_APPID, "");
                vdb.Set(Vdb.StringKey.SETTING_LAUNCH_APPCONTROL_DATA, "");
            }
        }

        [Fact]
        public void SoundModeTileSetsTheChosenModeAndShowsIt()
        {
            Host.OnLoop();
            Audio.SoundManagerSetSpeakerSelection(SoundTvOutputRoute.InternalSpeaker);
            Avocd.AvocSetSoundMode(LibavocEnum.AvocAudioSoundModee.AVOC_SOUNDMODE_STANDARD, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_DB_VALUE);
            Component tile = Tile("s/setting.layer.soundmode");
            ((CompSettingAcceleratorBase)tile).UpdateByOnShow();
            Assert.Equal("Standard", (string)Shown(tile)["subtitle"]);

            tile.OnSelected(tile.Elements.Single(e => e.ElementID.EndsWith("@AMPLIFY")));

            Avocd.AvocGetSoundMode(out LibavocEnum.AvocAudioSoundModee mode, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_DB_VALUE);
            Assert.Equal(5, (int)mode);
            Assert.Equal("Amplify", (string)Shown(tile)["subtitle"]);
        }

        [Fact]
        public void HiddenAudioLanguageTileTakesTheVisibilityTheSettingsServiceGives()
        {
            Host.OnLoop();
            var tile = (CompSettingAcceleratorBase)Tile("s/setting.layer.audiolang");
            tile.Visible = false;

            Assert.True(tile.DefaultVisible());
        }

        [Fact]
        public void TwoSubtitleTracksOfOneLanguageAndModeAreBothListed()
        {
            SubtitleUpdater.ClearData();
            SubtitleUpdater.AddData(new SubtitleData { index = 0, subtitleName = "English", subtitleMode = 1 });
            SubtitleUpdater.AddData(new SubtitleData { index = 1, subtitleName = "English", subtitleMode = 1 });

            var tracks = SubtitleUpdater.GetSubtitleDataList();
            Assert.Equal(new[] { 0, 1 }, tracks.Select(t => t.index).OrderBy(i => i));
            Assert.Equal(2, tracks.Select(t => t.instanceId).Distinct().Count());
            SubtitleUpdater.ClearData();
        }

        [Fact]
        public void SoundOutputTileRoutesTheSoundToTheChosenSpeakerAndShowsIt()
        {
            Host.OnLoop();
            Audio.SoundManagerSetSpeakerSelection(SoundTvOutputRoute.InternalSpeaker);
            Component output = Tile("s/setting.layer.soundoutput");
            ((CompSettingAcceleratorBase)output).UpdateByOnShow();
            Assert.Equal("TV Speaker", (string)Shown(output)["subtitle"]);

            new CompSettingSoundOutputLayerCache().GetItems(out string[] items);
            Component external = items.Select(id => Tile(id.Split('@')[0], id.Split('@')[1]))
                .Single(tile => (string)Shown(tile)["title"] == "Soundbar (HDMI)");
            external.OnSelected(external.CurrentElement);

            SoundTvOutputRoute route = SoundTvOutputRoute.None;
            Audio.SoundManagerGetSpeakerSelection(ref route);
            Assert.Equal(SoundTvOutputRoute.SoundTvOutputRouteExternal, route);
            Assert.Equal("Soundbar (HDMI)", (string)Shown(output)["subtitle"]);
        }
    }
}
