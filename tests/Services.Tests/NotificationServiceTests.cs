using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Com.Quavilor.TV.NotificationServiceApp;
using Tizen.Applications;
using Tizen.Applications.DataControl;
using Tizen.Applications.Notifications;
using Tizen.TV.System.Information;
using Xunit;

namespace Services.Tests
{
    /// <summary>032: the notification service, run as the program runs (Run with app-control arguments) or
    /// through the classes its app controls and data-control requests reach.</summary>
    [Collection("services")]
    public class NotificationServiceTests
    {
        private const string SampleApp = "com.quavilor.tv.noti-sample";

        static NotificationServiceTests()
        {
            File.WriteAllText("/tmp/smack_early_ready", "");
            Resource.Path.SharedRes = Tizen.System.PlatformConfig.GetEnv("TZ_USER_SHARE");
            Directory.CreateDirectory(Resource.Path.SharedRes);
        }

        private static void RunService(params string[] args)
        {
            Console.SetIn(new StringReader(""));
            new NotificationServiceApp().Run(args);
        }

        /// <summary>A data-control request as the platform hands it to a provider.</summary>
        private static T Request<T>(Provider provider, string handler, params object[] args)
        {
            return (T)provider.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(provider, args);
        }

        private static string ConsoleOf(Action action)
        {
            var output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(output);
            try { action(); } finally { Console.SetOut(old); }
            return output.ToString();
        }

        [Fact]
        public void FirstBootRegistersInstalledAppsServicesAndDropsUninstalledOnes()
        {
            ServiceController.AddServiceToDB(new ServiceInfo { service_id = "com.example.uninstalled", service_name = "Gone" });

            RunService("firstboot=true");

            Assert.Equal("Sample News", ServiceManager.GetService(SampleApp).service_name);
            Assert.False(ServiceDB.Instance.IsExistServiceId("com.example.uninstalled"));
        }

        [Fact]
        public void NoRegistrationWhenTheDisclaimerIsNotAgreed()
        {
            ServiceController.DeleteServiceFromDB(SampleApp);
            SystemSettings.SetValueInt(SystemSettingsKey.DefaultDisclaimerAgree, 0);
            try
            {
                ServiceController.RegisterServiceByDisclaimerAgree();
            }
            finally
            {
                SystemSettings.SetValueInt(SystemSettingsKey.DefaultDisclaimerAgree, 1);
            }
            Assert.False(ServiceDB.Instance.IsExistServiceId(SampleApp));
        }

        [Fact]
        public void AppIdAppControlRegistersThatAppsService()
        {
            ServiceController.DeleteServiceFromDB(SampleApp);
            RunService("appid=" + SampleApp);
            Assert.True(ServiceManager.IsExistService(SampleApp));
        }

        [Fact]
        public void ServiceIdProviderAddsAnIdAndAnnouncesIt()
        {
            string printed = ConsoleOf(() => Assert.True(Request<MapAddResult>(ServiceIdProvider.Instance, "OnMapAdd", "service_id", "com.example.added") != null));

            Assert.True(ServiceDB.Instance.IsExistServiceId("com.example.added"));
            Assert.Contains("data-change: _SERVICE_ID_ MapAdd service_id=com.example.added", printed);
            Assert.Null(Request<SelectResult>(ServiceIdProvider.Instance, "OnSelect", "q", "", new string[0], 0, "", 0, 0));
        }

        [Fact]
        public void ServiceInfoProviderSetsTheOnOffOption()
        {
            var provider = new ServiceInfoProvider(SampleApp + ".set");
            ServiceController.AddServiceToDB(new ServiceInfo { service_id = SampleApp + ".set", service_onoff_option = true });

            Request<MapSetResult>(provider, "OnMapSet", "service_onoff_option", "true", "false");

            Assert.False(ServiceManager.GetOnOffOption(SampleApp + ".set"));
            provider.StopProvider();
        }

        [Fact]
        public void OnOffUpdateIsBroadcastToListeners()
        {
            ServiceController.RegisterServiceByWas(SampleApp);

            string printed = ConsoleOf(() => RunService("update_onoff_option=1", "changed_service0=" + SampleApp));

            Assert.Contains("data-change: " + SampleApp + " MapSet service_onoff_option=true", printed);
        }

        [Fact]
        public void PayloadPostsThenDeletesTheNotification()
        {
            RunService("test=post");
            Notification posted = NotificationManager.Load(SampleApp + "1001");
            Assert.Equal("Match starts", posted.Title);
            Assert.Equal("The final starts in 10 minutes", posted.Content);

            RunService("test=delete");
            Assert.Throws<ArgumentException>(() => NotificationManager.Load(SampleApp + "1001"));
        }

        [Fact]
        public void IotPayloadIsPostedOnlyForWhitelistedCodes()
        {
            RunService("test=iot");
            Assert.Equal("Washer", NotificationManager.Load("com.quavilor.notification.iotST-WASHER-DONE").Title);

            RunService("test={\"x.com.quavilor.code\":\"ST-UNKNOWN\",\"x.org.iotivity.ns.contenttext\":\"x\"}");
            Assert.Throws<ArgumentException>(() => NotificationManager.Load("com.quavilor.notification.iotST-UNKNOWN"));
        }

        [Fact]
        public void ADownloadCutOffMidwayLeavesNoImage()
        {
            // The server promises 100000 bytes, sends 10 and closes: the read fails with an I/O error.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task serve = Task.Run(() =>
            {
                using TcpClient client = listener.AcceptTcpClient();
                NetworkStream stream = client.GetStream();
                var request = new StreamReader(stream, Encoding.ASCII);
                while (!string.IsNullOrEmpty(request.ReadLine())) { }
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: image/png\r\nContent-Length: 100000\r\n\r\n0123456789");
                stream.Write(reply, 0, reply.Length);
            });
            try
            {
                string saved = DataRequester.DownloadImage($"http://127.0.0.1:{port}/cut.png", "cut-" + Guid.NewGuid().ToString("N") + ".png");
                Assert.Equal("", saved);
            }
            finally
            {
                listener.Stop();
                serve.Wait(10000);
            }
        }

        [Fact]
        public void TerminateDeletesResourcesOfNotificationsThatAreGone()
        {
            string icon = Path.Combine(Resource.Path.SharedRes, "gone-icon.png");
            File.WriteAllText(icon, "png");
            ResourceDB.Instance.InsertResource("gone-tag", icon, "");

            NotificationController.CheckExpiredResource();

            Assert.False(File.Exists(icon));
            Assert.False(ResourceDB.Instance.IsExistResource("gone-tag"));
        }

        [Fact]
        public void ResetKeyDeletesAllNotificationsAndSharedFilesAtStart()
        {
            RunService("test=post");
            // The reset empties the shared folder: here one of its own, so that the other tests' databases stay.
            string share = Tizen.System.PlatformConfig.GetEnv("TZ_USER_SHARE");
            string resetShare = share + "-reset";
            string file = Path.Combine(resetShare, ".notification", "old-thumbnail.png");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "png");
            SystemSettings.SetValueInt(Define.System.SettingKey.NotiResetKey, 0);

            Environment.SetEnvironmentVariable("TZ_USER_SHARE", resetShare);
            try
            {
                RunService();
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ_USER_SHARE", null);
                Resource.Path.SharedRes = share;
            }

            Assert.Throws<ArgumentException>(() => NotificationManager.Load(SampleApp + "1001"));
            Assert.False(File.Exists(file));
            SystemSettings.GetValueInt(Define.System.SettingKey.NotiResetKey, out int reset);
            Assert.Equal(1, reset);
        }
    }
}
