using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Com.Quavilor.TV.NotificationApp;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.UI;
using Mono.Data.Sqlite;
using Tizen.Applications.NotificationEventListener;
using Tizen.Applications.Notifications;
using Tizen.TV.System.Information;
using Xunit;

namespace NotificationApp.Tests
{
    /// <summary>031: the notification app run as the program runs: its Main with app-control arguments, then
    /// key names and "appcontrol ..." lines on standard input; what it printed (screens, events, log) is
    /// checked. The app is built to run once per process, so each run is a process of its own, except the one
    /// run in this process that reads the platform settings it was given.</summary>
    public class NotificationAppTests
    {
        private static readonly string Share = Path.Combine(Path.GetTempPath(), "notiapp-tests-" + Environment.ProcessId);

        private static Process Start(string program, params string[] args)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program));
            args.ToList().ForEach(start.ArgumentList.Add);
            start.Environment["TZ_USER_SHARE"] = Share;
            return Process.Start(start);
        }

        /// <summary>The programs of one share folder share its notification store: each test starts it empty.</summary>
        private static void EmptyStore()
        {
            Directory.CreateDirectory(Share);
            File.Delete(Path.Combine(Share, ".notifications.json"));
        }

        private static string Run(string input, params string[] args)
        {
            EmptyStore();
            using Process app = Start("Com.Quavilor.TV.NotificationApp.dll", args);
            Task<string> log = app.StandardError.ReadToEndAsync();
            Task<string> output = app.StandardOutput.ReadToEndAsync();
            app.StandardInput.Write(input);
            app.StandardInput.Close();
            app.WaitForExit();
            return log.Result + output.Result;
        }

        /// <summary>The last screen the program printed (its log comes first).</summary>
        private static string LastScreen(string output) => output.Substring(output.LastIndexOf("Window \"\""));

        [Fact]
        public void CentreListsThePostedNotificationAndOpensSettingsFromItsHeader()
        {
            string output = Run("appcontrol testtest=send\nwait 1000\nUp\nReturn\n", "view=center");
            Assert.Contains("TextLabel \"Text\" text=\"Notification (1)\"", output);
            Assert.Contains("TextLabel \"Text\" text=\"Test notification 1\"", output);
            Assert.Contains("Layout \"NotificationSettingPopup\"", LastScreen(output));
        }

        [Fact]
        public void BannerButtonGoesBackToTheSenderAndDeletesTheNotification()
        {
            string output = Run("appcontrol testtest=send\nwait 300\nReturn\nReturn\n");
            Assert.Contains("NotificationBannerView", output);
            Assert.Contains("event=BTN_SEL", output);
            Assert.Contains("launch:", output);
            Assert.Contains("OnNotificationDeleted(510) > 1 deleted", output);
            // The second press finds the notification already deleted: the app goes on.
            Assert.Contains("Failed to Delete a notification (1", output);
        }

        [Fact]
        public void DownAndBackOnABannerMoveAndHideWithoutPressingItsButton()
        {
            string output = Run("appcontrol testtest=send\nwait 300\nDown\nBack\n");
            Assert.DoesNotContain("event=BTN_SEL", output);
            Assert.Contains("closetype Return", output);
            Assert.Contains("OnNotificationDeleted(510) > 1 deleted", output);
        }

        [Fact]
        public void NotificationPostedByTheServiceShowsInTheOpenCentre()
        {
            File.WriteAllText("/tmp/smack_early_ready", "");
            EmptyStore();
            using Process centre = Start("Com.Quavilor.TV.NotificationApp.dll", "view=center");
            _ = centre.StandardError.ReadToEndAsync();
            while (!centre.StandardOutput.ReadLine().StartsWith("Window")) { }
            using (Process service = Start("Com.Quavilor.TV.NotificationServiceApp.dll", "firstboot=true", "test=post"))
            {
                service.StandardInput.Close();
                Task.WaitAll(service.StandardOutput.ReadToEndAsync(), service.StandardError.ReadToEndAsync());
                service.WaitForExit();
            }
            centre.StandardInput.Write("wait 2000\n");
            centre.StandardInput.Close();

            string screen = LastScreen(centre.StandardOutput.ReadToEnd());
            Assert.Contains("text=\"Match starts\"", screen);
            Assert.Contains("text=\"Notification (1)\"", screen);
        }

        [Fact]
        public void UnansweredBannerHidesAfterItsTimeAndTheAppExits()
        {
            string output = Run("appcontrol testtest=send\nwait 16000\n");
            Assert.Contains("Play Sound", output);
            Assert.Contains("Hide timer Invoke!", output);
            Assert.Contains("TryExit(185) > Exit", output);
            Assert.Contains("Window \"\" 1920x1080 hidden", LastScreen(output));
        }

        [Fact]
        public void PairBannerStacksOverTheMainBanner()
        {
            string output = Run("appcontrol testtest=send\nwait 300\nappcontrol view=banner banner_type=pair title=Pair text=Second\n");
            string screen = LastScreen(output);
            Assert.Equal(2, screen.Split("NotificationBannerView").Length - 1);
            Assert.Contains("text=\"Pair\"", screen);
            Assert.Contains("text=\"Test notification 1\"", screen);
        }

        [Fact]
        public void PairBannerStartsAlone()
        {
            string screen = LastScreen(Run("wait 300\n", "view=banner", "banner_type=pair", "title=Pair", "text=Second"));
            Assert.Contains("text=\"Pair\"", screen);
        }

        [Fact]
        public void VideoBannerShowsAndStartsItsVideo()
        {
            string output = Run("appcontrol testtest=send2\nwait 1000\n");
            Assert.Contains("ImageBox \"Video test/video.mp4\"", output);
            Assert.Contains("Start Prepare", output);
        }

        [Fact]
        public void ExpiryAlarmDeletesThatNotification()
        {
            string output = Run("appcontrol testtest=send\nwait 300\nappcontrol expired_notification=1,Com.Quavilor.TV.NotificationApp\n");
            Assert.Contains("OnNotificationDeleted(510) > 1 deleted", output);
        }

        [Fact]
        public void SettingsPopupListsRegisteredServicesAndSwitchesTheFocusedOneOff()
        {
            Directory.CreateDirectory(Path.Combine(Share, ".notification"));
            ServiceManager.DBPath = Path.Combine(Share, ".notification", ".notification-serviceapp.db");
            ServiceManager.GetServices();
            using (var db = new SqliteConnection("Data Source=" + ServiceManager.DBPath))
            {
                db.Open();
                foreach (string id in new[] { "com.example.news", "com.example.game" })
                {
                    using var insert = new SqliteCommand("insert or replace into service_info (service_id, service_name, service_onoff_option) values (@id, @id, 'True')", db);
                    insert.Parameters.AddWithValue("@id", id);
                    insert.ExecuteNonQuery();
                }
            }

            string output = Run("appcontrol service_unregister=com.example.game\nappcontrol view=setting focus_to=com.example.news\nReturn\n");

            string screen = LastScreen(output);
            Assert.Contains("TextTileSingleLine \"com.example.news\" [focused]", screen);
            Assert.DoesNotContain("com.example.game", screen);
            Assert.False(ServiceManager.GetService("com.example.news").service_onoff_option);
        }

        /// <summary>A banner's buttons updated to a notification with as many buttons but other labels show the new labels.</summary>
        [Fact]
        public void ButtonsOfAnUpdatedNotificationTakeItsNewLabels()
        {
            Tizen.TV.FLUX.Component.ComponentEntry.Initialize();
            var infos = new System.Collections.Generic.Dictionary<string, NotificationInfo>();
            foreach (string label in new[] { "Cancel", "Open" })
            {
                var notification = new Notification { Title = "Download", Tag = "button-update-" + label };
                var style = new Notification.ActiveStyle();
                style.AddButtonAction(new Notification.ButtonAction { Index = Tizen.Applications.ButtonIndex.First, Text = label, Action = new Tizen.Applications.AppControl() });
                notification.AddStyle(style);
                NotificationManager.Post(notification);
                infos[label] = new NotificationInfo(NotificationListenerManager.GetList().Last());
                NotificationManager.Delete(notification);
            }

            var buttons = new ButtonContent(new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.FlexV));
            buttons.Create(infos["Cancel"]);
            buttons.Update(infos["Open"], out bool rebuilt);

            Assert.True(rebuilt);
            Assert.Equal("Open", buttons.Buttons[0].Text);
        }

        /// <summary>The one run in this process: first boot resets the notifications once (the device starts
        /// with the reset not yet done), and the count setting follows the list.</summary>
        [Fact]
        public void FirstBootResetDeletesEveryNotificationAndTheCountFollows()
        {
            var counts = new System.Collections.Generic.List<int>();
            SystemSettings.SetChangedCb(SystemSettingsKey.NotificationCount, (key, data) =>
            {
                SystemSettings.GetValueInt(key, out int value);
                counts.Add(value);
            }, IntPtr.Zero);

            var output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetIn(new StringReader("appcontrol testtest=send\nwait 300\nappcontrol testtest=send\nwait 300\nappcontrol firstboot=true\n"));
            Console.SetOut(output);
            try
            {
                typeof(AppMain).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(old);
                SystemSettings.UnsetChangedCb(SystemSettingsKey.NotificationCount);
            }

            Assert.Empty(NotificationListenerManager.GetList());
            SystemSettings.GetValueInt(SystemSettingsKey.TIZENIDMANAGER_INITIALIZED, out int initialized);
            Assert.Equal((int)BooleanState.True, initialized);
            Assert.Contains(2, counts);
            Assert.Equal(0, counts.Last());
        }
    }
}
