using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.TV.App.DemoPlayer;
using Tizen.TV.System;
using Xunit;

namespace SAF.Tests
{
    class TestDemoPlayer : DemoPlayer
    {
        public void Create() => OnCreate();
        public void Resume() => OnResume();

        public void Launch(params string[] extras)
        {
            var control = new ReceivedAppControl();
            for (int i = 0; i < extras.Length; i += 2)
            {
                control.ExtraData.Add(extras[i], extras[i + 1]);
            }
            OnAppControlReceived(new AppControlReceivedEventArgs(control));
        }
    }

    public class DemoPlayerTests
    {
        /// <summary>Test media: two landscape videos with subtitles, a photo, a portrait video.</summary>
        private static string MakeMedia()
        {
            string dir = Path.Combine(Path.GetTempPath(), "demo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var name in new[] { "a.mp4", "a.srt", "b.mkv", "b.smi", "c.jpg", "portrait_p.mp4", "notes.txt" })
            {
                File.WriteAllText(Path.Combine(dir, name), "x");
            }
            Environment.SetEnvironmentVariable("DEMO_CONTENT_INTERNAL", dir);
            Environment.SetEnvironmentVariable("DEMO_CONTENT_USB", dir);
            return dir;
        }

        private static int Status()
        {
            Vconf.GetInt(DemoCommon.DEMO_PLAYBACK_STATUS, out int status);
            return status;
        }

        [Fact]
        public void PlaylistHasLandscapeVideosWithSubtitleThenPhotosAndUsbKeepsVideosOnly()
        {
            MakeMedia();
            var list = new DemoContentList();
            DemoDeviceManager.GetInstance().SetFolderType(DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_INTERNAL);
            Assert.True(list.GetContentList());
            Assert.True(list.InitPlayList());
            list.GetCurFileList(out List<string> files);
            Assert.Equal("c.jpg", files[2]);
            var info = list.GetCurContentInfo();
            Assert.Equal(Path.GetFileNameWithoutExtension(info.ContentName), Path.GetFileNameWithoutExtension(info.SubtitlePath));
            Assert.Equal(1, list.GetPortraitContentCount());

            DemoDeviceManager.GetInstance().SetFolderType(DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_USB);
            list.GetContentList();
            Assert.True(list.InitPlayList());
            Assert.Equal(2, list.GetCurrentContentCount());
        }

        [Fact]
        public void PlayerLoopsPlaylist()
        {
            MakeMedia();
            DemoEventManager.Initialize();
            var manager = new DemoAppManager();
            manager.Initialize();
            Assert.True(manager.PrepareDemoContent(DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_INTERNAL));
            manager.PlayDemoContent();
            var seen = new List<string> { manager.CurrentContentName };
            for (int i = 0; i < 3; i++)
            {
                manager.PlayNextContent();
                seen.Add(manager.CurrentContentName);
            }
            manager.Destroy();

            Assert.Equal(seen[0], seen[3]);
            Assert.Equal(3, new HashSet<string>(seen).Count);
        }

        [Fact]
        public void VideoEndsAfterItsLengthAndTheNextItemPlays()
        {
            // Both videos (the playlist's first items) get an MP4 header (moov/mvhd) of 0.2 s: time scale 1000, duration 200.
            string dir = MakeMedia();
            foreach (var name in new[] { "a.mp4", "b.mkv" })
            {
                File.WriteAllBytes(Path.Combine(dir, name), new byte[] { 0, 0, 0, 36, 109, 111, 111, 118, 0, 0, 0, 28, 109, 118, 104, 100,
                    0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 3, 232, 0, 0, 0, 200 });
            }
            DemoEventManager.Initialize();
            var manager = new DemoAppManager();
            manager.Initialize();
            manager.PrepareDemoContent(DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_INTERNAL);
            manager.PlayDemoContent();
            string first = manager.CurrentContentName;
            for (DateTime deadline = DateTime.UtcNow.AddSeconds(30); manager.CurrentContentName == first && DateTime.UtcNow < deadline;)
            {
                HostLoop.RunFor(100);
            }
            manager.Destroy();
            Assert.NotEqual(first, manager.CurrentContentName);
        }

        [Fact]
        public void EmptyFolderEndsWithNoFilesStatus()
        {
            Environment.SetEnvironmentVariable("DEMO_CONTENT_USB", Directory.CreateTempSubdirectory().FullName);
            DemoEventManager.Initialize();
            bool exitSent = false;
            DemoEventManager.AddEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, (id, data) => exitSent = true);
            var manager = new DemoAppManager();
            manager.Initialize();

            Assert.False(manager.PrepareDemoContent(DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_USB));
            Assert.True(exitSent);
            Assert.Equal((int)DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_NO_FILES, Status());
        }

        [Fact]
        public void AppPlaysOnLaunchAndStopsOnFactoryStop()
        {
            MakeMedia();
            var app = new TestDemoPlayer();
            app.Create();
            app.Launch("demo_content_folder", "demo_content_in_usb");
            app.Resume();
            Assert.Equal((int)DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_PLAYING, Status());

            app.Launch("mode", "factory_stop");

            Assert.Equal((int)DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_STOPPED, Status());
        }

        [Fact]
        public void PortraitContentTurnsThePanelAndPlaysOnceItHasTurned()
        {
            // Only portrait content on the landscape panel (a rotator): the resume sends the rotation key and waits;
            // the window's new size ends the turn and the next resume plays.
            string dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "portrait_p.mp4"), "x");
            Environment.SetEnvironmentVariable("DEMO_CONTENT_INTERNAL", dir);
            var app = new TestDemoPlayer();
            app.Create();
            app.Launch("demo_content_folder", "demo_content_in_internal");
            app.Resume();
            bool rotating = DemoAutoRotation.GetInstance().PanelRotating;
            int before = Status();
            Tizen.NUI.Window.Instance.WindowSize = new Tizen.NUI.Size2D(1080, 1920);
            app.Resume();
            int after = Status();
            app.Launch("mode", "factory_stop");
            Tizen.NUI.Window.Instance.WindowSize = new Tizen.NUI.Size2D(1920, 1080);

            Assert.True(rotating);
            Assert.NotEqual((int)DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_PLAYING, before);
            Assert.Equal((int)DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_PLAYING, after);
        }
    }
}
