using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.Ambient;
using Xunit;

namespace Ambient.Tests
{
    // 057's content-app helper: launch extras, background music, the message channel to the ambient
    // browser (messages to it are printed by the message-port stand-in), launch watch, font colour.
    public class ContentAppBaseControlTests : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;
        private readonly EventHandler<MessageReceivedEventArgs> onMessage = (s, e) => { };

        public ContentAppBaseControlTests() => Console.SetOut(output);

        public void Dispose() => Console.SetOut(console);

        private string[] Sent() => output.ToString().Split('\n').Where(l => l.StartsWith("message: ")).Select(l => l.Trim()).ToArray();

        private static ContentAppBaseControl NewControl()
        {
            var control = new ContentAppBaseControl();
            control.InitBackgroundMusic(() => { });
            return control;
        }

        private static AppControlReceivedEventArgs Launch(params (string key, string value)[] extras)
        {
            var appControl = new ReceivedAppControl();
            foreach (var e in extras) appControl.ExtraData.Add(e.key, e.value);
            return new AppControlReceivedEventArgs(appControl);
        }

        [Fact]
        public void LaunchExtrasSetFontPauseMusicAndVersionAndResetOnTheNextLaunch()
        {
            var control = NewControl();
            control.HandleAppControlReceivedEventArgs(Launch(("FontColor", "white"), ("LaunchStyle", "FirstRenderPause"),
                ("MusicFeasibility", "true"), ("isColdboot", "true"), ("AmbientVersion", "2.0"), ("userData", "u1")));

            Assert.Equal(EFontStyle.E_WHITE_FONT, control.FontColor);
            Assert.Equal(ELaunchStyle.E_LAUNCH_FIRST_RENDER_PAUSE, control.FirstRender);
            Assert.True(control.IsPaused && control.MusicFeasibility && control.IsColdboot);
            Assert.Equal("2.0 u1", control.AmbientVersion + " " + control.UserData);

            control.HandleAppControlReceivedEventArgs(Launch(("BackgroundImage", "#102030")));
            Assert.Equal(EFontStyle.E_WHITE_FONT, control.FontColor); // dark background
            Assert.Equal(ELaunchStyle.E_LAUNCH_NORMAL, control.FirstRender);
            Assert.False(control.MusicFeasibility);
        }

        [Fact]
        public void BackgroundMusicPlaysOnlyWhenFeasibleAndTellsTheBrowser()
        {
            string song = Path.GetTempFileName();
            var control = NewControl();
            control.InitMessageHandling(onMessage);
            control.PlayMusic(song, true);
            Assert.Empty(Sent());

            control.MusicFeasibility = true;
            control.PlayMusic(song, true);
            control.StopMusicWithVolumeDecrease();
            control.PlayMusicWithVolumeIncrease();
            control.StopMusic();
            control.FinishMessageHandling(onMessage);
            File.Delete(song);

            string play = "message: org.tizen.art-app AmbientMessage Message=MUSIC_STATUS_PLAY";
            string stop = "message: org.tizen.art-app AmbientMessage Message=MUSIC_STATUS_STOP";
            Assert.Equal(new[] { play, stop, play, stop }, Sent());
        }

        [Fact]
        public void ConfigChangeIsSentWithItsJsonButEmptyIsNot()
        {
            var control = NewControl();
            control.InitMessageHandling(onMessage);

            Assert.False(control.NotiConfigChanged(""));
            Assert.True(control.NotiConfigChanged("{\"clock\":1}"));
            control.FinishMessageHandling(onMessage);

            Assert.Equal(new[] { "message: org.tizen.art-app AmbientMessage Message=CONFIG_CHANGED Value={\"clock\":1}" }, Sent());
        }

        [Fact]
        public void LaunchWatchSendsPreparedLaunchOnceTheAppIsInFront()
        {
            AppControl.SendLaunchRequest(new AppControl { ApplicationId = "org.tv.artwork" });
            var control = NewControl();
            control.InitMessageHandling(onMessage);

            control.StartLaunchTimer("org.tv.artwork");
            for (int i = 0; i < 50 && Sent().Length == 0; i++) Thread.Sleep(20);
            control.FinishMessageHandling(onMessage);

            Assert.Equal(new[] { "message: org.tizen.art-app AmbientMessage Message=PREPARED_LAUNCH" }, Sent());
        }

        [Fact]
        public void BrowserCheckRunsTheHandlerOnlyWhileTheBrowserIsNotRunning()
        {
            var control = NewControl();
            control.UIContext = new SynchronizationContext();
            var ran = new SemaphoreSlim(0);

            control.CheckAmbientAppRunning(() => ran.Release());
            Assert.True(ran.Wait(2000));

            AppControl.SendLaunchRequest(new AppControl { ApplicationId = "org.tizen.art-app" });
            control.CheckAmbientAppRunning(() => ran.Release());
            Assert.False(ran.Wait(300));
        }

        [Fact]
        public void FontColorUpdateIsToldToAppHandlers()
        {
            var control = NewControl();
            var told = new List<EContentAppEvent>();
            control.RegisterAppEventHandler((s, e) => told.Add(e.eventType));

            control.UpdateFontColor("black");

            Assert.Equal(EFontStyle.E_BLACK_FONT, control.FontColor);
            Assert.Equal(new[] { EContentAppEvent.E_EVENT_FONT_COLOR_CHANGED }, told);
        }

        [Fact]
        public void RotationReportsTheNewOrientationOnceAndForcesRenderingWhilePausedContentTurns()
        {
            var control = NewControl();
            control.IsPaused = true;
            var told = new List<string>();
            control.OrientationChanged += o => told.Add(o);
            control.ForcedRendering += r => told.Add("render " + r);
            control.CreateDisplayRotateManager();

            DisplayRotateManager.RotateScreen(RotationDirectionTypes.Counterclockwise);
            string turned = control.GetCurrentOrientationByAngle();
            DisplayRotateManager.RotateScreen(RotationDirectionTypes.Clockwise);
            control.DestroyDisplayRotateManager();

            Assert.Equal("Portrait", turned);
            Assert.Equal(new[] { "Portrait", "render True", "render False", "Landscape", "render True", "render False" }, told);
            Assert.Equal("Landscape", control.GetCurrentOrientationByAngle());
        }
    }
}
