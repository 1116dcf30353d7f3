using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Xunit;

namespace WebApps.Tests
{
    public class AppLaunchAndDBTests
    {
        private const string NewsReader = "3201000000001";
        private const string VideoHub = "3201000000002";
        private const string Weather = "3201000000003";

        [Fact]
        public void LaunchShowsTheAppUntilItIsTerminated()
        {
            var states = new List<(string, AppLaunch.LanchedState)>();
            AppLaunch.LaunchStatusChangedEventHandler handler = e => states.Add((e.StoreId, e.State));
            var launch = new AppLaunch();
            AppLaunch.LaunchStatusChanged += handler;
            try
            {
                launch.SendLaunchRequest(new AppControl { ApplicationId = NewsReader });
                Assert.Contains((NewsReader, AppLaunch.LanchedState.Showed), states);
                launch.GetCurrentShowingApp(out string showing);
                Assert.Equal(NewsReader, showing);
                launch.GetAppStatus(NewsReader, out AppLaunch.AppRunningStatus status);
                Assert.Equal(AppLaunch.AppRunningStatus.RUNNING, status);

                launch.TerminateApp(NewsReader);
                launch.GetAppStatus(NewsReader, out status);
                Assert.Equal(AppLaunch.AppRunningStatus.STOPPED, status);
                // Terminating an app that is not running is refused.
                Assert.Throws<DownLoadableAppException>(() => launch.TerminateApp(NewsReader));

                launch.SendLaunchRequest(new AppControl { ApplicationId = Weather });
                Assert.Contains((Weather, AppLaunch.LanchedState.Fail), states);
            }
            finally
            {
                AppLaunch.LaunchStatusChanged -= handler;
            }
        }

        [Fact]
        public void EachStatusChangeIsRaisedOnceHoweverManyInstancesExist()
        {
            var states = new List<(string, AppLaunch.LanchedState)>();
            AppLaunch.LaunchStatusChangedEventHandler handler = e => states.Add((e.StoreId, e.State));
            var launch = new AppLaunch();
            new AppLaunch();
            AppLaunch.LaunchStatusChanged += handler;
            try
            {
                launch.SendLaunchRequest(new AppControl { ApplicationId = VideoHub });
                Assert.Single(states, (VideoHub, AppLaunch.LanchedState.Showed));
                launch.TerminateApp(VideoHub);
            }
            finally
            {
                AppLaunch.LaunchStatusChanged -= handler;
            }
        }

        [Fact]
        public void AnInstalledAppIsFoundByStoreIdAppIdOrPackage()
        {
            var db = new AppDB();
            DownloadableApp app = db.GetDownloadableApp("videohub");
            Assert.Equal((VideoHub, "videohub.web", DownloadableApp.AppsType.TizenWebApp, "videohub.native"),
                (app.StoreId, app.AppId, app.AppType, app.NativeID));
            Assert.Equal("videohub.web", db.GetAppId(VideoHub));
            Assert.Equal(VideoHub, db.GetDownloadableApp("videohub.web").StoreId);
        }

        [Fact]
        public void AppListJsonKeepsTheFeaturedAppsOfTheMask()
        {
            var request = new AppControl();
            request.ExtraData.Add("app_featured", "2");
            string json = new AppDB().GetAppListJson(request);
            Assert.Contains("\"StoreId\":\"" + VideoHub + "\"", json);
            Assert.DoesNotContain(NewsReader, json);
        }
    }
}
