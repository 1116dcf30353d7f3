// Example: a caller of the library parts that no program of the repo calls. Each block makes one short call of
// a part's main job, as a caller on the device would, and prints what came back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Interop_LIB;
using Network.Settings.CSApi;
using StandardSealServer;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.AIInterpreter;
using Tizen.TV.Android.Utils;
using Tizen.TV.Application.Android;
using Tizen.TV.Connectivity.WocConManager;
using Tizen.TV.FLUX.Extension;
using Tizen.TV.Graphics.Avatar;
using Tizen.TV.Graphics.Lipsync;
using Tizen.TV.Graphics.SGL;
using Tizen.TV.Security.SecureStorage;
using Tizen.TV.Security.VDKeyManager;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.TV.Service.ContentService;
using Tizen.TV.Service.IoT.Sensor;
using Tizen.TV.Service.Magicinfo.EpCommonApi;
using Tizen.TV.Service.Magicinfo.EpEventManagerInterface;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SignLanguage;
using Tizen.TV.Service.StandardSeal;
using Tizen.TV.System.PAM;
using Tizen.TV.System.Source;
using Tizen.TV.System.Source.EPSystemAPIEnum;
using Tizen.TV.System.UsbSwitch;
using Tizen.TV.TouchDetection;
using Path = System.IO.Path;
using SdpApi = Tizen.TV.Security.SDP.API;
using SimeApi = Tizen.TV.Security.SecureIME.API;
using StorageApi = Tizen.TV.Security.SecureStorage.API;

namespace Libraries
{
    /// <summary>A utility plug-in: 065's SAFSdk loads it from the sample package and calls it by name.</summary>
    public class Adder
    {
        public int Add(int a, int b) => a + b;
    }

    public static class Program
    {
        private static void Print(string part, object result) => Console.WriteLine(part + ": " + result);

        /// <summary>Runs the host loop's posted work and timers until the condition holds (at most about three seconds).</summary>
        private static void Until(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                HostLoop.RunPending();
                Thread.Sleep(10);
            }
        }

        public static async Task Main()
        {
            var ai = AIInterpreterAPI.GetInstance();
            ai.InitializeService();
            ai.Prepare(AIS_MODE_TYPE.AIS_MODE_INTERPRET, AIS_LANGUAGE_TYPE.AIS_LANGUAGE_ENGLISH, AIS_LANGUAGE_TYPE.AIS_LANGUAGE_KOREAN);
            Print("041 AIInterpreter", ai.Interpret("hello"));
            ai.FinalizeService();

            Print("017 UsbSwitch", $"switch to 1: {UsbSwitchAPI.SetUsbSwitch(1)}, to 7: {UsbSwitchAPI.SetUsbSwitch(7)}");

            Print("027 Utils", "multiview allow-list " + string.Join(", ", ConfigManager.GetAllowList(ConfigManager.AllowListType.MultiView)));

            CsWifiNetSettings.InitNetworkWifi();
            CsWifiNetSettings.ScanWifi();
            List<WIFIData> aps = CsWifiNetSettings.GetWifiList(true);
            CsWifiNetSettings.SetNetworkParametersWifi(aps.Find(a => a.m_APName == "HomeNet").m_BSSID, "homepass123");
            Print("030 NetworkSettingsCSApi", $"scan {string.Join(", ", aps.Select(a => a.m_APName))}; connect HomeNet: {CsWifiNetSettings.ConnectWireless() == Common.API_SUCCESS}");

            Print("066 SignLanguage", "models " + string.Join(", ", SignLanguage.Instance.Models.Select(m => m.Name)));

            IoTSensor.SetSensorActiveValue(IoTSensor.SensorType.CameraSensor, true);
            IoTSensor.SetAmbientInfoSensitivityLevel(4);
            Print("063 IoTSensor", $"camera on: {IoTSensor.GetSensorActiveValue(IoTSensor.SensorType.CameraSensor)}, ambient {IoTSensor.GetAmbientInfoAllSettingValues()}");

            string apk = Path.Combine(Path.GetTempPath(), "example-news.apk");
            File.WriteAllText(apk, "package=com.example.news\nversionName=1.0\nversionCode=3\nlabel=News\n");
            int installed = await PackageService.InstallAsync(apk);
            Print("042 Android", $"install {installed}, label {PackageService.GetAppLabel("com.example.news")}, version code {PackageService.GetPackageVersionCode("com.example.news")}");
            File.Delete(apk);

            WocConnMgr woc = WocConnMgr.GetInstance();
            woc.StartScan(10);
            woc.StopScan();
            Woc box = woc.DiscoveredWocs[0];
            woc.ConnectWoc(box);
            Print("045 WocConManager", $"{box.Id} {woc.WocConnectionState}");

            var usbs = new List<UsbInfo>();
            new EPStorageAPI().GetUSBList(ref usbs);
            Print("064 Magicinfo", $"USB {usbs[0].usbId} at {usbs[0].mountPath}");

            int source = -1;
            SourceAPI.SetSource((int)EPSourceType.DP, 1);
            SourceAPI.GetSource(ref source, 1);
            Print("074 Source", (EPSourceType)source);

            var creds = new Credentials();
            StorageApi.InitCredentials(ref creds, 7, 1, 2, 1, 0);
            StorageApi.Write(Encoding.UTF8.GetBytes("pin=4321"), "example.pin", creds);
            byte[] read = null;
            StorageApi.Read(ref read, "example.pin", creds);
            Print("056 secure storage", Encoding.UTF8.GetString(read));
            byte[] iv = new byte[16];
            KeyManager.KvsStoreDoubleEncryptedKey(3, 1, RandomNumberGenerator.GetBytes(16));
            byte[] cipher = KeyManager.KvsAesEncrypt(3, 128, 1, 1, Encoding.UTF8.GetBytes("a secret"), iv);
            Print("056 key manager", $"{Convert.ToHexString(cipher)} decrypts to {Encoding.UTF8.GetString(KeyManager.KvsAesDecrypt(3, 128, 1, 1, cipher, iv))}");
            Print("056 SDP", "install from buffer: " + SdpApi.InstallFromBuffer(new byte[] { 1, 2, 3 }));
            using (RSA rsa = RSA.Create(1024))
            {
                RSAParameters p = rsa.ExportParameters(true);
                byte[] n = p.Modulus, d = p.D;
                SimeApi.CreateSIME(0, 0, 4, 8, n, p.Exponent, d);
                foreach (string key in new[] { "1", "2", "3", "4", "Return" })
                {
                    SimeApi.ProcessKeyEvent(key, out _);
                }
                SimeApi.GetData(out byte[] encKey, out byte[] encData, out int len);
                SimeApi.DecryptWithRSAKeyPair(ref n, ref d, len, ref encKey, ref encData, out byte[] typed);
                Print("056 SecureIME", "typed " + Encoding.ASCII.GetString(typed));
                SimeApi.DeleteSIME();
            }

            TouchDetectionAPI.EnableAutoScale();
            bool running = TouchDetectionAPI.IsTouchInteractionRunning();
            TouchDetectionAPI.AcceptAutoScaleResult();
            Print("076 TouchDetection", $"auto-scale running: {running}, after accept: {TouchDetectionAPI.IsTouchInteractionRunning()}");

            string picture = Path.GetTempFileName();
            File.WriteAllBytes(picture, new byte[] { 0xFF, 0xD8, 0xFF });
            using (var pam = new PlaneAbstractionManager(Window.Instance))
            {
                pam.Show(picture);
                Until(() => pam.GetCurrentState() == DisplayState.DisplayVideo);
                Print("073 PAM", $"picture shown on {pam.GetCurrentState()}, scalers {string.Join(", ", PlaneAbstractionManager.GetPriorityList())}");
                pam.Hide();
            }
            File.Delete(picture);

            Console.Write("022 CoBA2 Core: ");
            CategoryManager.AddAppToMedia("3201505002");

            ContentDBAPI.SetPreviewMetadata("{\"sections\":[1]}", "com.example.tiles");
            Print("062 ContentService", ContentDBAPI.GetPreviewMetadata("com.example.tiles"));

            using (var server = new SealServer())
            {
                server.Handle("tv", "getModel", request => "TV-55");
                server.Start();
                Print("067 StandardSeal", StandardSealAPI.Instance().SendSyncRequest("{\"module\":\"tv\",\"func\":\"getModel\"}"));
                StandardSealAPI.Instance().Destroy();
            }

            var effect = new GLEffectView(new GLEffectView.Config { BGColor = Color.Blue });
            Window.Instance.Add(effect);
            var bg = new DynamicBG();
            effect.AddObj(bg);
            DynamicBG.AnimationEndType? ended = null;
            bg.AnimationEnd += (s, type) => ended = type;
            bg.StartRippleAnimation();
            Until(() => ended != null);
            Print("050 FLUX Extension", "animation ended: " + ended);
            effect.Dispose();

            var avatarView = new AvatarView();
            Window.Instance.Add(avatarView);
            var model = new AvatarModel(Path.Combine(System.AppContext.BaseDirectory, "avatar.gltf"));
            avatarView.SetAvatar(model);
            Until(() => model.IsModelLoaded);
            Print("051 Avatar", $"model loaded: {model.IsModelLoaded}, motions {model.GetMotionCount()}");
            avatarView.Dispose();

            string res = Path.Combine(PackageManager.GetPackage("com.quavilor.tv.saf-sample").RootPath, "shared", "res");
            Directory.CreateDirectory(res);
            File.Copy(typeof(Adder).Assembly.Location, Path.Combine(res, "Libraries.dll"), true);
            IUtilityPlugInBase plugIn = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("Adder",
                "{\"appID\":\"com.quavilor.tv.saf-sample\",\"libPath\":\"" + Path.Combine(res, "Libraries.dll") + "\",\"className\":\"Libraries.Adder\"}");
            Print("065 SAFSdk", "utility plug-in Add(2, 3) = " + plugIn.CallAPI("Add", new object[] { 2, 3 }));

            using (new Lipsync())
            {
                Print("020 Lipsync", "created: the platform privilege is granted");
            }
            using (new AIMask())
            {
                Print("052 SGL", "AIMask created: the platform privilege is granted");
            }
        }
    }
}
