using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.Core.ViewModels;
using PanelKeyApp.TizenTV.ContentPages;
using PanelKeyApp.TizenTV.Infrastructures;
using PanelKeyApp.TizenTV.Utils;
using PanelKeyApp.TizenTV.Views;
using Tizen.Applications;
using Tizen.NUI;
using Xunit;

namespace PanelKey.Tests
{
    public class PanelKeyTests
    {
        public PanelKeyTests()
        {
            // As the navigation does before it makes pages.
            Tizen.TV.FLUX.Component.ComponentEntry.Initialize();
        }

        private static OneWayContentPage Page(string name, FakeSystem sys)
        {
            var page = (OneWayContentPage)new ContentPageFactory(sys, sys, sys, sys).CreateContentPage(name);
            page.Show();
            return page;
        }

        private static void Hold(OneWayContentPage page)
        {
            page.ProcessKeyPressed(PanelKeyId.KEY_VK_OK);
            typeof(OneWayContentPage).GetMethod("OnRepeatTimeOut", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);
            page.ProcessKeyReleased(PanelKeyId.KEY_VK_OK);
        }

        [Fact]
        public void LaunchRouting_StartShowsGuideAndUnknownCmdShowsNothing()
        {
            var program = typeof(TizenTVNavigation).Assembly.GetType("PanelKeyApp.TizenTV.Program");
            var oneWay = program.GetMethod("OneWayAppControlRequest", BindingFlags.Instance | BindingFlags.NonPublic);
            var app = Activator.CreateInstance(program, true);
            ReceivedAppControl Cmd(string cmd) { var a = new ReceivedAppControl(); a.ExtraData.Add("cmd", cmd); return a; }

            Assert.True((bool)oneWay.Invoke(app, new object[] { Cmd("start") }));
            Assert.Contains(Window.Instance.GetDefaultLayer().Children, v => v is GuidanceToControlMenuEx);
            Assert.False((bool)oneWay.Invoke(app, new object[] { Cmd("XF86PanelUnknown") }));
        }

        [Fact]
        public void OneWayGuide_OkOpensControlMenu()
        {
            var sys = new FakeSystem();
            var page = new ContentPageFactory(sys, sys, sys, sys).CreateContentPage("OneWayGuidanceContentPage");
            page.Show();
            page.ProcessKeyPressed(PanelKeyId.KEY_VK_OK);
            page.ProcessKeyReleased(PanelKeyId.KEY_VK_OK);
            Assert.Contains("page OneWayMenuContentPage", sys.Calls);
        }

        [Fact]
        public void QrGuide_OkQuits()
        {
            var sys = new FakeSystem { RemoteLess = true };
            var page = new ContentPageFactory(sys, sys, sys, sys).CreateContentPage("OneWayMobileRemoteGuidePage");
            page.Show();
            page.ProcessKeyPressed(PanelKeyId.KEY_VK_OK);
            page.ProcessKeyReleased(PanelKeyId.KEY_VK_OK);
            Assert.Contains("quit", sys.Calls);
        }

        [Fact]
        public void ControlMenu_RemoteLessComesBackFromDirectionPadOnItsTile()
        {
            var sys = new FakeSystem { RemoteLess = true };
            sys.SetGotoPrevMenu(true);
            var page = Page("OneWayMenuContentPage", sys);
            Assert.Equal(2, page.FocusedIndex);
            Hold(page);
            Assert.Equal("page OneWayDirectionPadContentPage", sys.Calls.Last());
        }

        [Fact]
        public void LockPage_ShowsLockNotice()
        {
            var sys = new FakeSystem();
            var page = new ContentPageFactory(sys, sys, sys, sys).CreateContentPage("OneWayLockContentPage");
            page.Show();
            Assert.Contains("tts " + PanelKeyAppTextResource.Resources.TV_SID_PANEL_KEY_LOCKED, sys.Calls);
        }

        [Fact]
        public void FiveWayInvisible_PanelKeysAreVolumeAndChannelWithoutOsdAndArrowsWithOsd()
        {
            var sys = new FakeSystem { FiveWay = true };
            var factory = new ContentPageFactory(sys, sys, sys, sys);
            var plain = factory.CreateContentPage("FiveWayGuidanceInvisibleContentPage");
            foreach (var key in new[] { PanelKeyId.Right, PanelKeyId.Down })
            {
                plain.ProcessKeyPressed(key);
                plain.ProcessKeyReleased(key);
            }
            var ui = factory.CreateContentPage("FiveWayUIGuidanceInvisibleContentPage");
            ui.ProcessKeyPressed(PanelKeyId.Up);
            Assert.Equal(new[] { "key VolumeUp", "key ChannelDown", "press Up" }, sys.Calls);
        }

        [Fact]
        public void FiveWayStart_ChannelGuideThenEnterOpensTheMenuWherePlusMovesAndEnterRunsTheItem()
        {
            // As the README's five-way start: the program in a process of its own, the panel keys on standard input.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = "/",
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PanelKeyApp.dll"));
            start.ArgumentList.Add("cmd=start");
            start.Environment["TV_SYSTEM_INFO"] = "com.quavilor/featureconf/iwb_support=false;com.quavilor/featureconf/panel_key_type=5";
            using Process app = Process.Start(start);
            app.ErrorDataReceived += (s, e) => { };
            app.BeginErrorReadLine();
            app.StandardInput.Write("XF86PanelEnter\nXF86PanelPlus\nXF86PanelEnter\n");
            app.StandardInput.Close();
            string output = app.StandardOutput.ReadToEnd();
            app.WaitForExit();
            Assert.Contains("GuidanceForPanelButtonsSourceEx \"GuidanceForPanelButtonsSource\"", output);
            Assert.Contains("TextLabel \"MainText\" text=\"Eye Saver\"", output);
            Assert.Contains("key: XF86Source", output);
        }

        [Fact]
        public void FiveWayStartGuide_ShowsTheGuideOfWhatTheKeysDoNow()
        {
            object Guide(FakeSystem sys) => new ContentPageFactory(sys, sys, sys, sys).CreateContentPage("FiveWayGuidanceContentPage").GetLayout();
            Assert.IsType<GuidanceForPanelButtonsUIEx>(Guide(new FakeSystem { FiveWay = true, Osd = true }));
            Assert.IsType<GuidanceForPanelButtonsSourcePCEx>(Guide(new FakeSystem { FiveWay = true, Channel = false }));
        }

        [Fact]
        public void KeyConverter_PanelKeysByCodeFollowPanelType()
        {
            Assert.True(new PanelKeyIdConverter(new FakeSystem { FiveWay = true }).TryConvert(PanelKeyIdConverter.XF86PanelPlus, out var five));
            Assert.True(new PanelKeyIdConverter(new FakeSystem()).TryConvert("XF86PanelPlus", out var one));
            Assert.False(new PanelKeyIdConverter(new FakeSystem()).TryConvert(111u, out _));
            Assert.Equal((PanelKeyId.Right, PanelKeyId.KEY_VK_OK), (five, one));
        }

        [Fact]
        public void Navigation_PanelKeyFromWindowMovesFocus()
        {
            var sys = new FakeSystem();
            var navigation = new TizenTVNavigation(sys, sys);
            navigation.Create();
            navigation.SwitchTo("OneWayMenuContentPage");
            foreach (var state in new[] { Key.StateType.Down, Key.StateType.Up })
            {
                Window.Instance.FeedKey(new Key("XF86PanelEnter", "", (int)PanelKeyIdConverter.XF86PanelEnter, 0, 0, state) { DeviceName = "5-way function" });
            }
            var tiles = Window.Instance.GetDefaultLayer().Children.OfType<ControlMenuForScreenEx>().Last().ImageTiles;
            navigation.Destroy();
            Assert.True(tiles[1].HasFocus());
        }

        [Fact]
        public void Navigation_HoldOnMobileRemoteOpensTheQrPageWhichKeepsItsImageAndTheRelease()
        {
            var sys = new FakeSystem { RemoteLess = true };
            // The program, as its start creates it: the QR page writes under its application's folders.
            Activator.CreateInstance(typeof(TizenTVNavigation).Assembly.GetType("PanelKeyApp.TizenTV.Program"), true);
            var navigation = new TizenTVNavigation(sys, sys);
            string folder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = "/"; // the working folder the device gives the app
            try
            {
                navigation.Create();
                navigation.SwitchTo("OneWayMenuContentPage");
                void Feed(Key.StateType state) => Window.Instance.FeedKey(new Key("XF86PanelEnter", "", (int)PanelKeyIdConverter.XF86PanelEnter, 0, 0, state) { DeviceName = "5-way function" });
                Feed(Key.StateType.Down);
                Feed(Key.StateType.Up);
                Feed(Key.StateType.Down);
                for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && !Window.Instance.GetDefaultLayer().Children.OfType<MobileRemoteGuideEx>().Any();)
                {
                    HostLoop.RunPending();
                    System.Threading.Thread.Sleep(10);
                }
                Feed(Key.StateType.Up);
                Assert.DoesNotContain("quit", sys.Calls);
                Assert.Contains("remoteless://", File.ReadAllText("tmp/mr_qr.png"));
                navigation.Destroy();
            }
            finally
            {
                Environment.CurrentDirectory = folder;
            }
        }

        [Fact]
        public void KeyInjection_SendKeyPrintsTheVirtualKey()
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                new TizenTVSystemInfoManager(new FakeSystem()).SendKey(PanelKeyId.VolumeUp);
            }
            finally
            {
                Console.SetOut(previous);
            }
            Assert.Contains("key: XF86AudioRaiseVolume", output.ToString());
        }

        [Fact]
        public void SourceSwitching_NoSwitchWhileTheCurrentSourceIsOutsideTheCycle()
        {
            var sources = new TizenTVSourceManager(new FakeSystem());
            sources.PrepareSourceData();
            Assert.False(sources.CanSwitchToNextSource());
        }

        [Fact]
        public void SourceSwitching_SignageGoesToTheNextSignageInput()
        {
            // The signage inputs (HDMI1 current, HDMI2, DP, MagicInfo, URL launcher): the source key goes to HDMI2.
            var sources = new TizenEPSourceManager(new FakeSystem());
            sources.PrepareSourceData();
            sources.SwitchToNextSource();
            int current = 0;
            Tizen.TV.System.Source.SourceAPI.GetSource(ref current, 0);
            Tizen.TV.System.Source.SourceAPI.SetSource(2, 0);
            Assert.Equal(3, current);
        }
    }
}
