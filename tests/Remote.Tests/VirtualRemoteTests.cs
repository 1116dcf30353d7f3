using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.NUI;
using Tizen.TV.System;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.TizenTV.ContentPages;
using VirtualRemoteControl.TizenTV.Infrastructures;
using VirtualRemoteControl.TizenTV.Utils;
using VirtualRemoteControl.TizenTV.Views;
using LayoutKind = VirtualRemoteControl.Core.Shared.LayoutKind;
using Xunit;

namespace Remote.Tests
{
    // The remote's TV front end (079) over the real TV services and stand-ins, wired as its Program
    // wires them: a launch request is parsed and processed, the window's show/hide reach the page.
    public class RemoteFrontEnd
    {
        public readonly TizenTVServiceManager Services = new TizenTVServiceManager(new TizenTVLogger("VIRTUALREMOTE"));
        public ReceivedAppControlParser Parser { get; private set; }
        public ContentPageManager Pages { get; private set; }

        public RemoteFrontEnd() => OnLoop(Start);

        // Runs UI work as the program's main loop does: with the loop's context current (so the number list's
        // EventManager posts to the loop, not to the test runner's threads), then runs what it posted.
        public static void OnLoop(Action work)
        {
            var runner = SynchronizationContext.Current;
            TizenSynchronizationContext.Initialize();
            try
            {
                work();
                HostLoop.RunPending();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(runner);
            }
        }

        private void Start()
        {
            // The app's folders (res/images) come from the current application.
            if (Application.Current == null)
            {
                new CoreApplication();
            }
            // This build's device is an interactive whiteboard (LFD): the pads show only with touch control on.
            Vconf.SetBool("db/menu/system/touch_control/touch_enable", true);
            Services.Create();
            Parser = new ReceivedAppControlParser(Services);
            Pages = new ContentPageManager(Services);
            Pages.Create();
            Window.Instance.VisibilityChanged += (s, e) =>
            {
                if (e.Visibility) Pages.OnWindowShow(); else Pages.OnWindowHide();
            };
        }
    }

    [Collection("Window")]
    public class VirtualRemoteTests : IClassFixture<RemoteFrontEnd>
    {
        private readonly RemoteFrontEnd _app;

        public VirtualRemoteTests(RemoteFrontEnd app) => _app = app;

        private static ReceivedAppControl Launch(params string[] extras)
        {
            var a = new ReceivedAppControl();
            foreach (var kv in extras)
            {
                var p = kv.Split('=');
                a.ExtraData.Add(p[0], p[1]);
            }
            return a;
        }

        private void Process(params string[] extras) => RemoteFrontEnd.OnLoop(() => _app.Pages.ProcessCommand(_app.Parser.Parse(Launch(extras))));

        // Presses the keys (down, then up) and returns what was printed meanwhile (injected keys).
        private static string Press(params string[] keys)
        {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                foreach (var k in keys)
                {
                    RemoteFrontEnd.OnLoop(() =>
                    {
                        Window.Instance.FeedKey(new Key(k, "", 0, 0, 0, Key.StateType.Down));
                        Window.Instance.FeedKey(new Key(k, "", 0, 0, 0, Key.StateType.Up));
                    });
                }
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        [Fact]
        public void LaunchRequestSelectsPadAndLayout()
        {
            var cmd = _app.Parser.Parse(Launch("type=NUM_PIN", "launch_mode=more_key"));
            Assert.Equal((CommandKind.Show, CategoryKind.kNumericPadSolo, LayoutKind.NumPadSolo_PIN, ShowReason.kRemoconKey),
                (cmd.kind, cmd.category, cmd.layout, cmd.showReason));
            Assert.Equal(CommandKind.Hide, _app.Parser.Parse(Launch("type=unknown_pad")).kind);
        }

        [Fact]
        public void ShowRequestShowsWindowWithPageAndHideRequestHidesIt()
        {
            Process("type=color");
            Assert.True(Window.Instance.IsVisible());
            Assert.Contains("_1L_FlexV", Tree());
            Process("cmd=hide");
            Assert.False(Window.Instance.IsVisible());
        }

        [Fact]
        public void BackKeyHidesTheRemote()
        {
            Process("type=playback_data_service");
            Assert.True(Window.Instance.IsVisible());
            Press("XF86Back");
            Assert.False(Window.Instance.IsVisible());
        }

        [Fact]
        public void PageFactoryKeepsOnePagePerKindAndFallsBackToNumberPad()
        {
            RemoteFrontEnd.OnLoop(() =>
            {
                var factory = new ContentPageFactory(_app.Services);
                var color = factory.GetContentPage(CategoryKind.ColorPad, LayoutKind.kColorPadSolo);
                Assert.Same(color, factory.GetContentPage(CategoryKind.kColorPadSolo, LayoutKind.kNone));
                Assert.IsType<NumericPadSoloContentPage>(factory.GetContentPage(CategoryKind.TTX, LayoutKind.kNone));
            });
        }

        [Fact]
        public void NumberPadComposesChannelNumberFromFocusedDigits()
        {
            Process("type=NUM_IP");
            string sent = Press("Return", "Right", "Return");
            Assert.Contains("key: 6", sent);
            Assert.Contains("key: 7", sent);
            Process("cmd=hide");
        }

        [Fact]
        public void NumberPadArrowKeyGoesToTheAppUnderTheRemoteNotToThePad()
        {
            Process("type=NUM_IP");
            Press("Right", "Right", "Right", "Right", "Right", "Right");
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Press("Return", "Return"), "key: Left").Count);
            Process("cmd=hide");
        }

        [Fact]
        public void ColorPadSendsColourKeyOfDirection()
        {
            Process("type=color");
            Assert.Contains("key: XF86Red", Press("Up"));
            Process("cmd=hide");
        }

        [Fact]
        public void PlaybackPadSendsPlaybackKeys()
        {
            Process("type=playback_data_service");
            string sent = Press("Up", "Left");
            Assert.Contains("key: XF86AudioNext", sent);
            Assert.Contains("key: XF86PreviousChapter", sent);
            Process("cmd=hide");
        }

        [Fact]
        public void VirtualKeyManagerInjectsKeyCodes()
        {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                _app.Services.VirtualKeyManager.SendVKForControlUIKey(ControlUIKeyId.Play);
                _app.Services.VirtualKeyManager.SendVKForLFDScreenLock();
            }
            finally
            {
                Console.SetOut(previous);
            }
            Assert.Contains("key: XF86AudioPlay", output.ToString());
            Assert.Contains("key: XF86LFDScreenLock", output.ToString());
        }

        [Fact]
        public void SoftKeySafetyLockFollowsSetting()
        {
            Vconf.SetInt("db/menu/system/security/soft_key_safety_lock", 1);
            Assert.True(_app.Services.SystemInfoManager.IsSoftKeySafetyLock());
            Vconf.SetInt("db/menu/system/security/soft_key_safety_lock", 0);
            Assert.False(_app.Services.SystemInfoManager.IsSoftKeySafetyLock());
        }

        [Fact]
        public void RemoteStateIsSavedAsJson()
        {
            new TizenTVVConfSaver(new TizenTVLogger("T")).SetVirtualRemoteState(CategoryKind.NUMBER, LayoutKind.PIN, true);
            string saved = null;
            for (int i = 0; i < 100 && (saved == null || !saved.Contains("NUM_PIN")); i++)
            {
                System.Threading.Thread.Sleep(20);
                saved = Vconf.GetString("db/function-osd/virtualremote_states");
            }
            Assert.Equal("{\"name\":\"NUM_PIN\",\"state\":\"show\",\"type\":\"number\"}", saved);
        }

        [DllImport("/usr/lib/libcapi-system-system-settings.so.0")]
        private static extern int system_settings_set_value_bool(int key, int value);

        [Fact]
        public void SpeechReadsOnlyWhenReaderIsOn()
        {
            var tts = new TizenTVTtsService(new TizenTVLogger("T"), _app.Services.SystemInfoManager);
            system_settings_set_value_bool(5, 1);
            tts.Create();
            Assert.True(tts.IsTtsOn());
            system_settings_set_value_bool(5, 0);
            Assert.False(new TizenTVTtsService(new TizenTVLogger("T"), _app.Services.SystemInfoManager).IsTtsOn());
        }

        [Fact]
        public void SelectPlaysSelectFeedback()
        {
            _app.Services.AudioFeedbackManager.PlaySoundForSelect();
            Assert.Equal(AudioFeedback.Pattern.Select, AudioFeedback.Instance.LastPlayed);
        }

        [Fact]
        public void KeyCodesMapToControlKeys()
        {
            Assert.True(ControlUIKeyIdConverter.TryConvert(KeyCode.KeyOK, out var id));
            Assert.Equal(ControlUIKeyId.OkKey, id);
            Assert.False(ControlUIKeyIdConverter.TryConvert(KeyCode.KeyRed, out _));
        }

        private static string Tree()
        {
            var w = new StringWriter();
            Window.Instance.PrintTree(w);
            return w.ToString();
        }
    }
}
