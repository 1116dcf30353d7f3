using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Tizen.TV.App.Menu;
using Tizen.TV.Service.CoBA.Common;
using Xunit;

namespace Menu.Tests
{
    /// <summary>033: the settings menu. Values are set the way its tiles set them (data events to DataEventControl)
    /// and read back from the native settings engine stand-in; the program's start runs as a process.</summary>
    public class MenuTests
    {
        private static readonly string RepoRoot = typeof(MenuTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

        [Fact]
        public void SubMenuPageListsItsItemsAndNamesTheParentBackGoesTo()
        {
            PageData page = Singleton<DataList>.GetInstance().GetPageData("picture");

            Assert.Equal("mainmenu", page.strParentMenuID);
            Assert.Equal(2, page.depth);
            Assert.Equal(new[] { "picturemode", "backlight" }, page.SectionDataList.SelectMany(s => s.MenuItemDataList).Select(i => i.strMenuID));
        }

        [Fact]
        public void PageOfAnItemWithoutParentListsItsItemsAtDepthOne()
        {
            // The tools menu has no parent in the engine's tree: its path is the one entry "toolsmenu".
            PageData page = Singleton<DataList>.GetInstance().GetPageData("toolsmenu");

            Assert.Null(page.strParentMenuID);
            Assert.Equal(1, page.depth);
            Assert.Equal(new[] { "tools-usemode", "tools-e-pop" }, page.SectionDataList.SelectMany(s => s.MenuItemDataList).Select(i => i.strMenuID));
        }

        [Fact]
        public void SliderValueIsSpokenAfterItsDelayOnTheLoop()
        {
            // With the voice guide on, a slider value set by its tile is spoken 400 ms later, on the loop (the menu's
            // data store set up as the program's OnCreate does).
            global::Tizen.TV.System.Vconf.SetBool("db/setting/accessibility/tts", true);
            DB.Initialize(CommonData.PackageName);
            Tizen.TV.App.Menu.Singleton.Register(new DataDBCache());
            Tizen.TV.App.Menu.Singleton.Resolve<DataDBCache>().Init();
            TextWriter stdout = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                Singleton<DataEventControl>.GetInstance().OnDataEvent(DataEvent.SetSliderValue, new object[] { "backlight", "0.3", false });
                bool atOnce = printed.ToString().Contains("tts: ");
                for (var deadline = DateTime.UtcNow.AddSeconds(30); !printed.ToString().Contains("tts: ") && DateTime.UtcNow < deadline;) Tizen.Applications.HostLoop.RunFor(100);

                Assert.False(atOnce);
                Assert.Contains("tts: ", printed.ToString());
            }
            finally
            {
                Console.SetOut(stdout);
            }
        }

        private static (string output, string log) RunMenu(params string[] lines) => RunMenu(new string[0], lines);

        private static (string output, string log) RunMenu(string[] args, params string[] lines) => RunMenu(args, null, lines);

        /// <summary>Runs the menu program as `dotnet run -- args` does (vconf: the TV_VCONF seeds), feeds it the key lines,
        /// returns what it printed and logged.</summary>
        private static (string output, string log) RunMenu(string[] args, string vconf, params string[] lines)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = RepoRoot,
            };
            if (vconf != null)
            {
                start.Environment["TV_VCONF"] = vconf;
            }
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Tizen.TV.App.Menu.dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            using Process app = Process.Start(start);
            var log = new global::System.Text.StringBuilder();
            app.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            app.BeginErrorReadLine();
            foreach (string line in lines)
            {
                app.StandardInput.WriteLine(line);
            }
            app.StandardInput.Close();
            string output = app.StandardOutput.ReadToEnd();
            if (!app.WaitForExit(60000))
            {
                app.Kill();
            }
            lock (log)
            {
                return (output, log.ToString());
            }
        }

        [Fact]
        public void ProgramShowsTheRootListRowsAndReturnOpensPicture()
        {
            // The list binds its rows on the loop's later turns; Down moves focus row by row (account, search,
            // suggestions, menu items); Return opens Picture.
            var (output, log) = RunMenu("wait 2500", "wait 2500", "Down", "Down", "Down", "wait 500", "Return", "wait 1500");

            Assert.Contains("RootLayout \"SettingRootView\"", output);
            Assert.Contains("Layout \"PageRootView\"", output);
            // The root list's rows: the first-depth menu items, their string ids shown in English.
            Assert.Contains("TextLabel \"MainText\" text=\"Picture\"", output);
            Assert.Contains("TextLabel \"MainText\" text=\"Sound\"", output);
            Assert.Contains("ViewPluginPage Show [mainmenu]", log);
            Assert.Contains("SwitchPage from [mainmenu] to [picture]", log);
            // After the first render the deferred start-up step (data load, SSO, callbacks, suggestions) ran.
            Assert.Contains("[MENU PERF] CompleteMenuInitTask END", log);
        }

        [Fact]
        public void PictureModeChosenByKeysIsSetInTheEngineAndShownBack()
        {
            // Picture page; Return on Picture Mode opens its option list, Down + Return picks the second (Dynamic).
            var (output, log) = RunMenu("wait 2500", "wait 2500", "Down", "Down", "Down", "wait 500", "Return", "wait 2500",
                "Return", "wait 1500", "Down", "Return", "wait 1500");

            Assert.Contains("SetSubListValue menuID: picturemode, value: 1", log);
            // The option list showed the option names.
            Assert.Contains("TextLabel \"Text\" text=\"Natural\"", output);
            // The tile's value is read back from the settings engine stand-in.
            string lastTree = output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal));
            Assert.Contains("text=\"Picture Mode\"", lastTree);
            Assert.Contains("text=\"Dynamic\"", lastTree);
        }

        [Fact]
        public void BalanceMovedByKeysIsKeptAndReadBackWhenThePageOpensAgain()
        {
            // Sound (Down x4, Return), Balance (Return); Right twice from the centre (10), Back, open Balance again.
            var (output, log) = RunMenu("wait 2500", "wait 2500", "Down", "Down", "Down", "Down", "wait 500", "Return", "wait 2500",
                "Return", "wait 2500", "Right", "wait 500", "Right", "wait 500", "Back", "wait 2500", "Return", "wait 2500");

            Assert.Contains("SwitchPage from [sound] to [balance]", log);
            // Back on the Sound page, the Balance row shows the balance.
            Assert.Matches("text=\"Balance\"\n.*\n.*\n.*text=\"2\"", output);
            Assert.Matches(@"SetSoundBalance\(\d+\) > nValue: 12", log);
            string reopened = log.Substring(log.LastIndexOf("SwitchPage from [sound] to [balance]", StringComparison.Ordinal));
            Assert.Matches(@"GetSoundBalance\(\d+\) > nData: 12", reopened);
        }

        /// <summary>The reset confirmation's first button, Reset.</summary>
        private const string ResetButton = "\"PopupButton0\".*\n.*\n.*text=\"Reset\"";

        [Fact]
        public void BacklightMovedByKeysStopsAtTheTopOfItsRangeInTheEngine()
        {
            // Picture page, Down to Backlight (25); its range in the engine stand-in's tree is 0..50: 30 Rights stop at 50.
            var (_, log) = RunMenu(new[] { "wait 2500", "wait 2500", "Down", "Down", "Down", "wait 500", "Return", "wait 2500", "Down" }
                .Concat(Enumerable.Repeat("Right", 30)).Append("wait 500").ToArray());

            Assert.Contains("SetSliderValue menuID: backlight, value: 50,", log);
            Assert.DoesNotContain("SetSliderValue menuID: backlight, value: 51,", log);
        }

        /// <summary>General (Down x7, Return), Reset (Down, Return): the Enter PIN screen; the digits go to its PIN line.</summary>
        private static readonly string[] ToResetPin = { "wait 2500", "wait 2500", "wait 2500", "Down", "Down", "Down", "Down", "Down", "Down", "Down",
            "wait 500", "Return", "wait 2500", "Down", "Return", "wait 2500" };

        [Fact]
        public void WrongPinOnTheResetPinScreenIsRefused()
        {
            var (output, log) = RunMenu(ToResetPin.Concat(new[] { "1", "2", "3", "4", "wait 1500" }).ToArray());

            Assert.Contains("launch: org.tizen.function-osd  type=NUM_PIN", output);
            string lastTree = output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal));
            Assert.Contains("text=\"The PIN is incorrect. Try again.\"", lastTree);
            Assert.DoesNotMatch(ResetButton, output);
            Assert.DoesNotContain("factory reset", log);
        }

        [Fact]
        public void RightPinOpensTheResetConfirmationAndConfirmingResets()
        {
            // The stored PIN is the one seeded in stubs/native/vconf.ini (0000); Return confirms on the Reset button.
            var (output, log) = RunMenu(ToResetPin.Concat(new[] { "0", "0", "0", "0", "wait 1500", "Return", "wait 1500" }).ToArray());

            Assert.Matches(ResetButton, output);
            Assert.Contains("TextLabel \"Text\" text=\"Reset all settings to their defaults?\"", output);
            Assert.Contains("SetResetItemValue result: true", log);
            Assert.Contains("settings-datafw: factory reset (reset)", log);
            string lastTree = output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal));
            Assert.Contains("TextLabel \"MessageText\" text=\"All settings have been reset.\"", lastTree);
        }

        [Fact]
        public void SearchTypedByKeysFindsAnItem()
        {
            // Return on the focused search row opens the search page with its input panel; typed letters search the menu.
            var (output, _) = RunMenu("wait 2500", "wait 2500", "wait 2500", "Return", "wait 2500", "b", "wait 300", "a", "wait 300", "c",
                "wait 300", "k", "wait 2500", "wait 1000");

            string lastTree = output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal));
            Assert.Contains("TextLabel \"Text\" text=\"back\"", lastTree);
            Assert.Contains("ComponentWrapper \"CW_backlight\"", lastTree);
            Assert.Contains("</color>light\"", lastTree);
        }

        [Fact]
        public void SearchWithNoMatchShowsItsNoResultTextAndBackLeavesSearch()
        {
            // Back (input panel), Back (the page): the search result is cleared and the root comes back.
            var (output, log) = RunMenu("wait 2500", "wait 2500", "wait 2500", "Return", "wait 2500", "x", "wait 2500", "Back", "wait 1000",
                "Back", "wait 1500");

            Assert.Contains("text=\"No search results for \"x\".\"", output);
            Assert.Contains("SwitchPage from [searchpage] to [mainmenu]", log);
            Assert.Contains("TextLabel \"MainText\" text=\"Picture\"", output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal)));
        }

        [Fact]
        public void EqualizerUpChangesTheBandFocusedByRight()
        {
            // Sound (Down x4, Return), Equalizer (Down, Return); Right to the 200 Hz band, Up; Back, open it again.
            var (_, log) = RunMenu("wait 2500", "wait 2500", "Down", "Down", "Down", "Down", "wait 500", "Return", "wait 2500",
                "Down", "Return", "wait 2500", "Right", "wait 300", "Up", "wait 500", "Back", "wait 2500", "Return", "wait 2500");

            string reopened = log.Substring(log.LastIndexOf("GetSoundEqualizerValue +", StringComparison.Ordinal));
            Assert.Contains("Index 0, value 0", reopened);
            Assert.Contains("Index 1, value 1", reopened);
        }

        [Fact]
        public void SwitchPressSetsItsValueOnce()
        {
            var (_, log) = RunMenu("wait 2500", "wait 2500", "appcontrol menuitem=accessibility", "wait 2500", "Return", "wait 1500");

            Assert.Single(log.Split('\n').Where(l => l.Contains("SetSwitchValue menuID: high-contrast,")));
            Assert.Contains("SetSwitchValue menuID: high-contrast, value: 1", log);
        }

        [Fact]
        public void UnknownMenuItemOpensTheRootWhoseConnectionsRowOpensItsPage()
        {
            // The root list: search row, recent row, suggestion banner, then Picture, Sound, Connections.
            var (output, log) = RunMenu(new[] { "menuitem=nosuchpage" }, "wait 2500", "wait 2500", "Down", "Down", "Down", "Down", "Down",
                "wait 500", "Return", "wait 2500");

            Assert.Contains("SwitchPage from [mainmenu] to [connection]", log);
            string lastTree = output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal));
            Assert.Contains("text=\"Input Signal Plus\"", lastTree);
            Assert.Contains("text=\"Multi Control\"", lastTree);
        }

        [Fact]
        public void ToolsPanelListsTheToolsMenuItemsWithTheirOptions()
        {
            var items = ToolsItemDataManager.Instance.InitToolsItemList();

            Assert.Equal("Usage Mode", items[0].MainText);
            Assert.Equal(new[] { "Home Mode", "Retail Mode" }, items[0].Options.Select(o => o.OptionValueName));
        }

        [Fact]
        public void ToolsOptionListPicksRetailModeAndGivesTheFocusBack()
        {
            // The tools panel (shown in retail mode): Return on Usage Mode opens its options, Down + Return picks Retail Mode.
            var (output, log) = RunMenu(new[] { "type=tools" }, "db/menu/support/use_mode=int:1", "wait 2500", "wait 2500", "Return",
                "wait 500", "Down", "Return", "wait 500");

            Assert.Matches("ListOption \"SubMenu\"\n.*\n.*\\[focused]\n.*\n.*text=\"Home Mode\"\n.*\n.*\n.*text=\"Retail Mode\"", output);
            Assert.Matches("pSettingsId: tools-usemode\n.*value: 1\n", log);
            string lastTree = output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal));
            Assert.DoesNotContain("SubMenu", lastTree);
            Assert.Contains("TextTileSingleLine \"Item0-0\" [focused]", lastTree);
        }

        [Fact]
        public void CopiedCheckBoxTileKeepsItsItemsInAListOfItsOwn()
        {
            // The tile view model's copy (a search result or shortcut list entry) deep-copies its UI data.
            var items = new List<(string, string, string, bool, bool)> { ("mon", "Monday", "1", true, true), ("tue", "Tuesday", "0", true, true) };
            var model = new NSTileViewModel { MenuID = "offtimer-week", UIJson = new CheckBoxTileUIJson { Title = "Repeat", itemList = items } };

            var copy = new NSTileViewModel(model);

            var copied = Assert.IsType<CheckBoxTileUIJson>(copy.UIJson);
            Assert.Equal("Repeat", copied.Title);
            Assert.Equal(items, copied.itemList);
            Assert.NotSame(items, copied.itemList);
        }

        [Fact]
        public void FailedFileCopyLeavesTheExistingDestinationAsItWas()
        {
            string dir = Directory.CreateTempSubdirectory("menu-copy").FullName;
            string dest = Path.Combine(dir, "dest.json");
            File.WriteAllText(dest, "kept");

            Assert.False(FileUtil.CopyFile(Path.Combine(dir, "missing.json"), dest));
            Assert.Equal("kept", File.ReadAllText(dest));
        }

        [Fact]
        public void WrapperBoundToATileOfAnotherStyleHoldsTheNewTile()
        {
            var wrapper = new ComponentWrapper();
            wrapper.BindData(new NSTileViewModel { MenuID = "picture", UIJson = new TileUIJsonBase { Style = TileStyle.Title, Title = "Picture" } });
            var backlight = new NSTileViewModel { MenuID = "backlight", UIJson = new TileUIJsonBase { Style = TileStyle.TitleValue, Title = "Backlight", Value = "10" } };

            wrapper.BindData(backlight);

            Assert.Same(backlight, wrapper.viewPluginTile.TileViewModel);
        }

        [Fact]
        public void SecondQrCodeImageCarriesTheNewUrl()
        {
            // Each QR request makes a new PIN, so the image written on the second request must carry the second URL.
            string first = Guid.NewGuid().ToString("N"), second = Guid.NewGuid().ToString("N");
            QrcodeUtil.CreateQRCodeImage("https://qr.example/?pn=" + first);
            string path = QrcodeUtil.CreateQRCodeImage("https://qr.example/?pn=" + second);

            Assert.Contains("pn=" + second, File.ReadAllText(path));
        }

        private sealed class OneShotHandler : IMenuServiceHandler
        {
            public int Calls;

            public void OnCommand(MenuServiceCommand command, Dictionary<string, object> values)
            {
                Calls++;
                Singleton<MenuServiceUtil>.GetInstance().UnRegisterService(command, this);
            }
        }

        [Fact]
        public void HandlerLeavingDuringItsCommandDoesNotStopTheOthersBeingNotified()
        {
            var first = new OneShotHandler();
            var second = new OneShotHandler();
            Singleton<MenuServiceUtil>.GetInstance().RegisterService(MenuServiceCommand.MenuGuideOn, first);
            Singleton<MenuServiceUtil>.GetInstance().RegisterService(MenuServiceCommand.MenuGuideOn, second);

            Singleton<MenuServiceUtil>.GetInstance().InvokeService(MenuServiceCommand.MenuGuideOn);

            Assert.Equal(1, first.Calls);
            Assert.Equal(1, second.Calls);
        }

        private sealed class OneShotViewListener : IViewListener
        {
            public int Calls;

            public bool OnViewEvent(ViewEvent e, ViewEventArgs param)
            {
                Calls++;
                Singleton<ViewEventHandler>.GetInstance().UnregisterEvent(this);
                return false;
            }
        }

        [Fact]
        public void ViewListenerLeavingDuringItsEventDoesNotStopTheOthersBeingNotified()
        {
            var first = new OneShotViewListener();
            var second = new OneShotViewListener();
            Singleton<ViewEventHandler>.GetInstance().RegisterEvent(first);
            Singleton<ViewEventHandler>.GetInstance().RegisterEvent(second);

            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowDebugInfo);

            Assert.Equal(1, first.Calls);
            Assert.Equal(1, second.Calls);
        }

        [Fact]
        public void CalibrationAreasShareTheScreenHeightOneUnderAnother()
        {
            // The title, middle and bottom areas are added a second after the notice is built (timer, then the loop).
            Tizen.TV.Service.CoBA.Common.FSEventManager.Initialize();
            var screen = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.Frame) { UnitSize = new Tizen.TV.FLUX.UnitSize(640, 360) };
            var tile = new NSTile("calibration", "picture", "Calibration", 2, new MenuItemUIData { strSelectStyle = "window.calibration" });
            CalibrationView.Instance.CreateViews(screen, tile);
            Func<string, object> field = name => typeof(CalibrationView).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CalibrationView.Instance);
            // The timer is let go once the areas are built and laid out.
            for (var deadline = DateTime.UtcNow.AddSeconds(30); field("delayTimer") != null && DateTime.UtcNow < deadline;) Tizen.Applications.HostLoop.RunFor(100);
            try
            {
                var (title, middle, bottom) = ((Tizen.TV.FLUX.Component.Layout)field("TitleArea"), (Tizen.TV.FLUX.Component.Layout)field("MiddleArea"), (Tizen.TV.FLUX.Component.Layout)field("BottomArea"));

                Assert.Equal(0, title.UnitPositionY);
                Assert.Equal(title.UnitSizeHeight, middle.UnitPositionY);
                Assert.Equal(title.UnitSizeHeight + middle.UnitSizeHeight, bottom.UnitPositionY);
                Assert.Equal(360, bottom.UnitPositionY + bottom.UnitSizeHeight);
                Assert.Equal(360 * 21 / 100, title.UnitSizeHeight);
            }
            finally
            {
                CalibrationView.Instance.OnDestroy();
                // The areas' voice guide read (and cached) the voice guide setting; later tests set it themselves.
                typeof(CommonFlag).GetField("ttsOn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }

        [Fact]
        public void PanelSwitchBeforeAnyPanelIsBuiltIsSkipped()
        {
            // Focus can move in a list before its first info panel is bound; the switch then has nothing to do.
            new RISManager().SwitchRIS(RISAnimationDirection.UpToDown);
        }
    }
}
