using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using AppStoreServer;
using Xunit;

namespace AppInfo.Tests
{
    /// <summary>
    /// The viewer (001) started as its program with keys on standard input, asking the stand-in store
    /// server on 127.0.0.1:18790 (vconf rtc/db/comss/gpmurl/store, seeded in stubs/native/vconf.ini).
    /// </summary>
    public class AppInfoViewerTests
    {
        private const int Port = 18790;

        private static string AppsFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "appinfo-store-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, "[{\"id\":\"11\",\"packageId\":\"com.quavilor.tv.csfs\",\"version\":\"1.2.0\"}," +
                                    "{\"id\":\"12\",\"packageId\":\"com.quavilor.tv.zeta\",\"version\":\"0.5.0\"}," +
                                    "{\"id\":\"13\",\"packageId\":\"com.quavilor.tv.alpha\",\"version\":\"3.0.0\"}]");
            return file;
        }

        /// <summary>Runs the viewer with the input lines; the screens it printed (its log lines into log).</summary>
        private static string RunViewer(string input, StringBuilder log = null)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "AppInfoViewer.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            using Process process = Process.Start(start);
            process.ErrorDataReceived += (s, e) => log?.AppendLine(e.Data);
            process.BeginErrorReadLine();
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            process.WaitForExit();
            return output;
        }

        private static string LastScreen(string output) => output.Substring(output.LastIndexOf("Window ", StringComparison.Ordinal));

        [Fact]
        public void ListsTheServersAppsAndSortsThemByTheFocusedColumn()
        {
            using var server = new StoreServer(Port, AppsFile());
            // Green: the built-in downloadable list; Up to the headers, Return sorts by Package ID
            // ascending, Return again descending.
            string output = RunViewer("wait 3000\nGreen\nUp\nReturn\nReturn\n");

            string[] screens = output.Split("Window ");
            string ascending = screens[screens.Length - 2], descending = screens[screens.Length - 1];
            Assert.Contains("Package ID ↑", ascending);
            Assert.True(ascending.IndexOf("com.quavilor.tv.alpha |") < ascending.IndexOf("com.quavilor.tv.csfs |"));
            Assert.True(ascending.IndexOf("com.quavilor.tv.csfs |") < ascending.IndexOf("com.quavilor.tv.zeta |"));
            Assert.Contains("Package ID ↓", descending);
            Assert.True(descending.IndexOf("com.quavilor.tv.zeta |") < descending.IndexOf("com.quavilor.tv.alpha |"));
            Assert.Contains("1.0.0 (server 1.2.0)", descending);
            Assert.Contains("[ total: 3 Packages", descending);
        }

        [Fact]
        public void AServerVersionOfOneNumberIsListedAsAnUpdate()
        {
            // "2" passes the version pattern but is no Version to parse; the installed csfs is 1.0.0.
            string file = Path.Combine(Path.GetTempPath(), "appinfo-store-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, "[{\"id\":\"11\",\"packageId\":\"com.quavilor.tv.csfs\",\"version\":\"2\"}]");
            using var server = new StoreServer(Port, file);
            string screen = LastScreen(RunViewer("wait 3000\nGreen\n"));

            Assert.Contains("1.0.0 (server 2)", screen);
            Assert.Contains("[ total: 1 Packages", screen);
        }

        [Fact]
        public void ShowsTheErrorWhenTheServerRefuses()
        {
            using var server = new StoreServer(Port, AppsFile()) { Refuse = true };
            var log = new StringBuilder();
            string screen = LastScreen(RunViewer("wait 3000\nGreen\n", log));

            Assert.Contains("text=\"Network is not connected\"", screen);
            Assert.Contains("[ total: 0 Packages", screen);
            Assert.NotEmpty(server.Requests);
            // The code reads the refusal's body: the store's "fail" with its code and message.
            Assert.Contains("Response status is 'fail'. code: 403, message: request refused by the store", log.ToString());
        }

        [Fact]
        public void BlueListsTheInstalledWebAppWithTheWebAppServicesData()
        {
            // Package newsreader (stubs/Tizen.Applications/packages.txt) is web app 3201000000001 (stubs/native/was-apps.ini).
            string screen = LastScreen(RunViewer("wait 3000\nBlue\n"));

            Assert.Contains("text=\"newsreader | News Reader | NewsReader | 1.2.0 |", screen);
            Assert.Contains("[ total: 1 Packages ( dotnet: 1 / capp: 0 ) ] - WAS list", screen);
        }
    }
}
