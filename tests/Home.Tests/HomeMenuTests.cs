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
        private static string Run(params string[] keys)
        {
            // The device's flags: the window manager and the source service are ready.
            File.WriteAllText("/run/.wm_ready", "");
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
        public void FirstScreenShowsTheSideBarWithHomeFocused()
        {
            string output = Run("wait 3000");

            Assert.Contains("SideBarListV \"Category\"", output);
            Assert.Contains("TextLabel \"Text\" text=\"Home\"", output);
            Assert.Contains("TextLabel \"Text\" text=\"Menu\"", output);
            Assert.Contains("SideBarItemTileView [focused]", output);
        }

        [Fact]
        public void MenuCategorySourceTilesMoveAndReturnChangesTheSource()
        {
            // Down to Menu, Down to the source tile (its page shows the source list), Right into it, Right to TV.
            string output = Run("wait 3000", "Down", "Down", "Right", "Right", "Return");

            Assert.Contains("Layout \"Row s/source.layer\"", output);
            Assert.Contains("TextLabel \"Tile s/source.layer.tv@TV\" text=\"Tv\" [focused]", output);
            Assert.Contains("launch: org.tizen.tv-viewer  change_source=0 sourceType=0 sourceName=TV", output);
            Assert.DoesNotContain("DOTNET_EXCEPTION", output);
        }

        [Fact]
        public void SourceNamesOfValuesWithAliasesAreTheMainNames()
        {
            // Source IDs and resource keys are the ToString of these values.
            Assert.Equal(new[] { "TV", "HDMI2", "HDMI3", "HDMI6", "USB", "SOURCE_TYPE_MAX" },
                new[] { SourceType.SOURCE_TV, SourceType.HDMI_2, SourceType.HdmiSource3, SourceType.SOURCE_HDMI_6, SourceType.Usb, SourceType.Max }.Select(t => t.ToString()));
            Assert.Equal(new[] { "TvSource", "HDMI" }, new[] { SourceCategory.TV, SourceCategory.SRCCAT_HDMI }.Select(c => c.ToString()));
        }
    }
}
