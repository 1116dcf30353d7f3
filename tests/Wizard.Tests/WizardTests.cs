using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Wizard.Tests
{
    /// <summary>026/070: the setup wizard run as the program runs (Main with type=..., key lines on standard
    /// input), with the native wizard app (org.tizen.wizard) answering on the message port. Each run is a
    /// process of its own (the wizard is built to run once per process); what it printed is checked.</summary>
    public class WizardTests
    {
        private static readonly string RepoRoot = typeof(WizardTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

        /// <summary>What the program printed (the stand-ins' lines, the screens) and its log, apart: the two
        /// arrive on two pipes, so only the order within each is known.</summary>
        private static (string Output, string Log) Run(string type, string input)
        {
            // The boot flags the wizard waits for before it shows.
            foreach (string flag in new[] { "/run/.wm_ready", "/tmp/fastlogo_done", "/tmp/vconf_ready", "/tmp/avoc_logo_hide_complete" })
            {
                try { if (!File.Exists(flag)) File.WriteAllText(flag, ""); } catch (Exception) { }
            }
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = RepoRoot,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Tizen.TV.App.Wizard.dll"));
            start.ArgumentList.Add("type=" + type);
            using Process app = Process.Start(start);
            var output = new global::System.Text.StringBuilder();
            var log = new global::System.Text.StringBuilder();
            app.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            app.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            app.BeginOutputReadLine();
            app.BeginErrorReadLine();
            app.StandardInput.Write(input);
            app.StandardInput.Close();
            // Main returns at the end ("Bye"), but the CoBA worker threads the wizard starts keep the process.
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < deadline && !app.HasExited && !Text(log).Contains("Bye, Wizard"))
            {
                Thread.Sleep(50);
            }
            if (!app.HasExited)
            {
                app.Kill();
            }
            app.WaitForExit();
            return (Text(output), Text(log));
        }

        private static string Text(global::System.Text.StringBuilder output) { lock (output) return output.ToString(); }

        private static void InOrder(string output, params string[] parts)
        {
            int at = 0;
            foreach (string part in parts)
            {
                int found = output.IndexOf(part, at, StringComparison.Ordinal);
                Assert.True(found >= 0, $"'{part}' not found after position {at}");
                at = found + part.Length;
            }
        }

        [Fact]
        public void OobeFlowFollowsTheNativePagesAndEndsWithTerminateWizard()
        {
            var (output, log) = Run("PNP_SETUP", "wait 1500\nRight\nwait 1200\nLeft\nwait 1200\n3\nwait 1200\nRight\nwait 300\n");

            InOrder(output,
                "org.tizen.wizard: received finishLoading data=[\"language\",\"network\",\"terms\"]",
                "org.tizen.wizard: received notifyNextPage cur=language prev=language",
                "org.tizen.wizard: sends exitApp",
                "org.tizen.wizard: received exitApp");
            InOrder(log,
                "ProcessPage CurrentPageName: network",
                "ProcessPage CurrentPageName: language",
                "ProcessPage CurrentPageName: terms",
                "Command : terminate_wizard",
                "Exit App");
        }

        [Fact]
        public void ExitKeyEndsTheWizardAndClosesTheNativeApp()
        {
            var (output, log) = Run("PNP_SETUP", "wait 1500\nXF86Exit\n");

            InOrder(log, "OnKey : XF86Exit", "ExitApp", "Command : terminate_wizard");
            Assert.Contains("org.tizen.wizard: received exitApp", output);
        }

        [Fact]
        public void TypeWithoutPageListIsRefused()
        {
            var (output, log) = Run("TERMS_SETUP", "wait 300\n");

            InOrder(log, "wizard-terms-setting.json", "all pages are skipped.", "Command : terminate_wizard");
            Assert.DoesNotContain("org.tizen.wizard: received", output);
        }

        [Fact]
        public void UnknownTypeEndsTheWizardWithoutPages()
        {
            var (_, log) = Run("UNKNOWN_SETUP", "wait 300\n");

            InOrder(log, "all pages are skipped.", "Command : terminate_wizard", "Bye, Wizard");
            Assert.DoesNotContain("Unhandled exception", log);
        }
    }
}
