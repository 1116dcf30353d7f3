using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Application.Android;
using Tizen.TV.System;
using Xunit;
using AppContext = Tizen.TV.Application.Android.AppContext;

namespace Apps.Tests
{
    public class AndroidTests
    {
        private static string Apk(string name, string text)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ApkMetadataIsReadFromTheFile()
        {
            string apk = Apk("player.apk", "package=com.example.player\nversionName=2.1\nversionCode=21\npermissions=android.permission.INTERNET,android.permission.INSTALL_PACKAGES\n");
            Assert.Equal("com.example.player", PackageService.GetApkPackageName(apk));
            Assert.Equal("2.1", PackageService.GetApkVersionName(apk));
            Assert.Equal(21, PackageService.GetApkVersionCode(apk));
            Assert.Equal(1, PackageService.CheckApkPermission(apk, PackagePermission.INSTALL_PACKAGES));
            Assert.Equal(0, PackageService.CheckApkPermission(apk, PackagePermission.CAMERA));
            Assert.Throws<InvalidOperationException>(() => PackageService.GetApkPackageName("/tmp/missing.apk"));
        }

        [Fact]
        public async System.Threading.Tasks.Task InstalledPackageIsQueriedThenUninstalled()
        {
            var events = new List<string>();
            PackageEventCallback cb = (pkg, type, status, error, message) => events.Add($"{type}/{status}");
            string apk = Apk("news.apk", "package=com.example.news\nversionName=1.0\nversionCode=3\nlabel=News\ncategories=android.intent.category.HOME\ndataSize=4096\n");
            Assert.Equal(0, await PackageService.InstallAsync(apk, cb));
            Assert.Equal("News", PackageService.GetAppLabel("com.example.news"));
            Assert.Equal(3, PackageService.GetPackageVersionCode("com.example.news"));
            Assert.Equal(1, PackageService.CheckHomePackage("com.example.news"));
            Assert.Equal(4096, PackageService.GetAppSize("com.example.news", PackageStorageType.Data));
            PackageService.ClearAppData("com.example.news", PackageStorageType.Data);
            Assert.Equal(0, PackageService.GetAppSize("com.example.news", PackageStorageType.Data));

            Assert.Equal(0, await PackageService.UninstallAsync("com.example.news", cb));
            Assert.NotEqual(0, await PackageService.UninstallAsync("com.example.news", cb));
            Assert.Equal(new[] { "INSTALL/START", "INSTALL/END", "UNINSTALL/START", "UNINSTALL/END", "UNINSTALL/START", "UNINSTALL/FAIL" }, events);
            Assert.Throws<InvalidOperationException>(() => PackageService.GetAppLabel("com.example.news"));
        }

        [Fact]
        public void CurrentAndroidAppFollowsTheLauncherAndTheLastAppKey()
        {
            const string launcher = "com.quavilor.tv.android-launcher";
            var changes = new List<string>();
            Vconf.SetString("db/appfw/last_android_appid", "com.example.video");
            Assert.Equal("", AppContext.GetCurrentAndroidApplicationId());

            RunningApplications.SetState(launcher, ApplicationRunningContext.AppState.Foreground);
            Assert.Equal("com.example.video", AppContext.GetCurrentAndroidApplicationId());
            AppContext.CurrentAndroidApplicationChanged += (s, e) => changes.Add(e.ApplicationId);
            Vconf.SetString("db/appfw/last_android_appid", "com.example.music");
            AppManagerExtension.PauseApp(launcher);
            Assert.Equal(new[] { "com.example.music", "" }, changes);
        }
    }
}
