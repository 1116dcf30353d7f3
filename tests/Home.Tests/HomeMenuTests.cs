using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.TV.Service.CoBA.Core.Manager;
using Xunit;

namespace Home.Tests
{
    /// <summary>
    /// The home app (005) as it is started: its first screen (side bar) and the Menu category's system page, with
    /// the source tiles of 013 and the settings tiles of 007 from the newhome and setting packages.
    /// </summary>
    public class HomeMenuTests
    {
        private static readonly string RepoRoot = typeof(HomeMenuTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

        /// <summary>Runs the program with the keys on its standard input; its printed windows.</summary>
        internal static string Run(params string[] keys)
        {
            // The device's flags: the window manager, the app manager and the source service are ready.
            File.WriteAllText("/run/.wm_ready", "");
            File.WriteAllText("/run/.amd_ready", "");
            Directory.CreateDirectory("/run/user/5001");
            File.WriteAllText("/run/user/5001/source_service_ready", "");
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = RepoRoot,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Com.Quavilor.TV.CSFS.dll"));
            using Process app = Process.Start(start);
            app.ErrorDataReceived += (s, e) => { };
            app.BeginErrorReadLine();
            foreach (string key in keys)
            {
                app.StandardInput.WriteLine(key);
            }
            app.StandardInput.Close();
            string output = app.StandardOutput.ReadToEnd();
            if (!app.WaitForExit(60000))
            {
                app.Kill();
            }
            return output;
        }

        [Fact]
        public void FirstScreenShowsTheSideBarAndTheHomePageWithTheFocusInThePage()
        {
            string output = Run("wait 3000");

            Assert.Contains("SideBarListV \"Category\"", output);
            Assert.Contains("TextLabel \"Text\" text=\"Home\"", output);
            Assert.Contains("TextLabel \"Text\" text=\"Menu\"", output);
            Assert.Contains("Layout \"Page d/media.zero.category\"", output);
            Assert.Matches("Tile d/topbanner.setup.tile\".*\\[focused\\]", output);
        }

        [Fact]
        public void HomeKeyOnTheSideBarSendsTheFocusBackToThePage()
        {
            // Left from the page's first tile hands the focus to the side bar; Home there goes to the page.
            string output = Run("wait 3000", "Left", "Home");
            string last = output.Substring(output.LastIndexOf("Window \""));

            Assert.Matches("SideBarItemTileView \\[focused\\]", output);
            Assert.Matches("Tile d/topbanner.setup.tile\".*\\[focused\\]", last);
        }

        [Fact]
        public void MenuCategorySourceTilesMoveAndReturnChangesTheSource()
        {
            // Left to the side bar, Down to Menu, Down to the source tile (its page shows the source list), Right into
            // it, Right to TV.
            string output = Run("wait 3000", "Left", "Down", "Down", "Right", "Right", "Return");

            Assert.Contains("Layout \"Row s/source.layer\"", output);
            Assert.DoesNotContain("Tile s/source.defaultlayer", output);
            Assert.Contains("TextLabel \"Tile s/source.layer.tv@TV\" text=\"Tv\" [focused]", output);
            Assert.Contains("launch: org.tizen.tv-viewer  change_source=0 sourceType=0 sourceName=TV", output);
            Assert.DoesNotContain("DOTNET_EXCEPTION", output);
        }
    }
}
