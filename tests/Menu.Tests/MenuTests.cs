using System;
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

        /// <summary>Runs the menu program as `dotnet run` does, feeds it the key lines, returns what it printed and logged.</summary>
        private static (string output, string log) RunMenu(params string[] lines)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = RepoRoot,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Tizen.TV.App.Menu.dll"));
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
            // The root list's rows: the first-depth menu items.
            Assert.Contains("TextLabel \"MainText\" text=\"COM_IDS_TXT_PICTURE\"", output);
            Assert.Contains("TextLabel \"MainText\" text=\"SID_SOUND_KR_SUB\"", output);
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
            // The tile's value is read back from the settings engine stand-in.
            string lastTree = output.Substring(output.LastIndexOf("Window \"", StringComparison.Ordinal));
            Assert.Contains("text=\"Picture Mode\"", lastTree);
            Assert.Contains("text=\"Dynamic\"", lastTree);
        }

        [Fact]
        public void BalanceMovedByKeysIsKeptAndReadBackWhenThePageOpensAgain()
        {
            // Sound (Down x4, Return), Balance (Return); Right twice from the centre (10), Back, open Balance again.
            var (_, log) = RunMenu("wait 2500", "wait 2500", "Down", "Down", "Down", "Down", "wait 500", "Return", "wait 2500",
                "Return", "wait 2500", "Right", "wait 500", "Right", "wait 500", "Back", "wait 2500", "Return", "wait 2500");

            Assert.Contains("SwitchPage from [sound] to [balance]", log);
            Assert.Matches(@"SetSoundBalance\(\d+\) > nValue: 12", log);
            string reopened = log.Substring(log.LastIndexOf("SwitchPage from [sound] to [balance]", StringComparison.Ordinal));
            Assert.Matches(@"GetSoundBalance\(\d+\) > nData: 12", reopened);
        }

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
            Assert.Contains("text=\"TV_SID_NAGSAM_PIN_ENTERED_INCORRECT_TRY_AGAIN_KR_PRINCIPLE\"", lastTree);
            Assert.DoesNotContain("text=\"SID_RESET\"", output);
            Assert.DoesNotContain("factory reset", log);
        }

        [Fact]
        public void RightPinOpensTheResetConfirmationAndConfirmingResets()
        {
            // The stored PIN is the one seeded in stubs/native/vconf.ini (0000); Return confirms on the Reset button.
            var (output, log) = RunMenu(ToResetPin.Concat(new[] { "0", "0", "0", "0", "wait 1500", "Return", "wait 1500" }).ToArray());

            Assert.Contains("text=\"SID_RESET\"", output);
            Assert.Contains("SetResetItemValue result: true", log);
            Assert.Contains("settings-datafw: factory reset (reset)", log);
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
    }
}
