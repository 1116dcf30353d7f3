using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Xunit;

// The stand-in web-app service is one store shared by every test of this process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebApps.Tests
{
    public class AppManagerTests
    {
        private const string NewsReader = "3201000000001";  // installed, update available
        private const string VideoHub = "3201000000002";    // installed, not removable
        private const string Weather = "3201000000003";     // in the store only
        private const string GamePack = "3201000000004";    // being downloaded

        private readonly AppManager manager = new AppManager();
        private readonly AppDB db = new AppDB();
        private readonly List<(string Id, AppManager.CallBackEventType Type, AppManager.ErrorCodeEnum Error)> events =
            new List<(string, AppManager.CallBackEventType, AppManager.ErrorCodeEnum)>();

        private void Notify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            events.Add((storeId, type, errorcode));
        }

        [Fact]
        public void InstallAddsTheAppAndUninstallAppRemovesIt()
        {
            manager.Install(new InstallControl(Weather), Notify);
            Assert.Equal(AppManager.CallBackEventType.WAS_EVENT_INSTALL_START, events.First().Type);
            Assert.Equal(AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS, events.Last().Type);
            Assert.Equal("Weather", db.GetDownloadableApp(Weather).Title);

            manager.UninstallApp(new AppControl { ApplicationId = Weather }, Notify, IntPtr.Zero);
            Assert.Equal(AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS, events.Last().Type);
            Assert.Throws<DownLoadableAppException>(() => db.GetDownloadableApp(Weather));
        }

        [Fact]
        public void InstallOfAnIdTheStoreLacksFailsToDownload()
        {
            manager.InstallApp(new AppControl { ApplicationId = "9999999999999" }, Notify, IntPtr.Zero);
            Assert.Equal((AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_FAILED, AppManager.ErrorCodeEnum.ErrOpenAPIRequestAppDLDInfo),
                (events.Single().Type, events.Single().Error));
        }

        [Fact]
        public void UpdateInstallsTheServerVersionOnce()
        {
            manager.Update(new InstallControl(NewsReader), Notify);
            Assert.Equal("1.3.0", db.GetDownloadableApp(NewsReader).Version);
            Assert.False(db.GetDownloadableApp(NewsReader).IsNeedUpdate);

            manager.Update(new InstallControl(NewsReader), Notify);
            Assert.Equal(AppManager.ErrorCodeEnum.ErrAppVersionNotChanged, events.Last().Error);
        }

        [Fact]
        public void UninstallOfABuiltInAppIsRefused()
        {
            manager.Uninstall(new InstallControl(VideoHub), Notify);
            Assert.Equal((AppManager.CallBackEventType.WAS_EVENT_UNINSTALL_FAILED, AppManager.ErrorCodeEnum.ErrAppNotRemovable),
                (events.Last().Type, events.Last().Error));
            Assert.Equal(VideoHub, db.GetDownloadableApp(VideoHub).StoreId);
        }

        [Fact]
        public void MultiUninstallReportsEachAppThenCompletes()
        {
            manager.MultiUninstall(new[] { VideoHub, "9999999999999" }, 2, Notify, IntPtr.Zero);
            Assert.Equal(new[]
            {
                (VideoHub, AppManager.CallBackEventType.WAS_EVENT_MULTI_UNINSTALL_PROGRESS, AppManager.ErrorCodeEnum.ErrAppNotRemovable),
                ("9999999999999", AppManager.CallBackEventType.WAS_EVENT_MULTI_UNINSTALL_PROGRESS, AppManager.ErrorCodeEnum.ErrAppIsNotInstalled),
            }, events.Where(e => e.Type == AppManager.CallBackEventType.WAS_EVENT_MULTI_UNINSTALL_PROGRESS));
            Assert.Equal(AppManager.CallBackEventType.WAS_EVENT_MULTI_UNINSTALL_COMPLETE, events.Last().Type);

            manager.CancelMultiUninstall(Notify, IntPtr.Zero);
            Assert.Equal(AppManager.CallBackEventType.WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE, events.Last().Type);
        }

        [Fact]
        public void AMonitoredDownloadIsListedUntilCancelled()
        {
            var monitored = new List<AppManager.CallBackEventType>();
            var control = new InstallControl(GamePack);
            manager.MonitorInstall(control, (id, type, p, e, u) => monitored.Add(type));
            InstallingApp installing = manager.GetInstallingApps().Single(a => a.Id == GamePack);
            Assert.True(installing.IsHiddenInstall);
            manager.CheckAppInstallStatus(GamePack, out AppManager.AppInstallStatusEnum status);
            Assert.Equal(AppManager.AppInstallStatusEnum.AppStatusWillBeInstalled, status);

            manager.CancelDownload(control, Notify);
            Assert.Equal(AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS, events.Single().Type);
            Assert.Equal(new[] { AppManager.CallBackEventType.WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS }, monitored);
            Assert.DoesNotContain(manager.GetInstallingApps(), a => a.Id == GamePack);
            Assert.False(db.CheckAppIsInstalling(GamePack));

            manager.CancelMonitorInstall(control);
            // Stopping a monitor that is not running is a native failure, which the API throws.
            Assert.Throws<DownLoadableAppException>(() => manager.CancelMonitorInstall(control));
        }

        [Fact]
        public void AppSyncListsTheInstalledAppsThenSucceeds()
        {
            List<MgrAppInfo> list = null;
            var results = new List<AppManager.SyncResult>();
            manager.SyncListNotify += (s, e) => list = e.AppsList;
            manager.SyncResultNotify += (s, e) => results.Add(e.Result);
            manager.AppSync(IntPtr.Zero);

            Assert.Contains(list, a => a.StoreId == VideoHub && a.Title == "Video Hub");
            Assert.Equal(new[] { AppManager.SyncResult.SyncSuccess }, results);
            manager.GetAppSyncStatus(out AppManager.AppSyncStatus status);
            Assert.Equal(AppManager.AppSyncStatus.Complete, status);
        }

        [Fact]
        public void AutoUpdateLeavesNoAppNeedingAnUpdate()
        {
            var results = new List<AppManager.AutoUpdateResult>();
            manager.AutoUpdateResultNotify += (s, e) => results.Add(e.Result);
            manager.MonitorAppAutoUpdate(IntPtr.Zero);
            manager.AppAutoUpdate();

            Assert.Equal(AppManager.AutoUpdateResult.Success, results.Last());
            Assert.DoesNotContain(db.GetAppList(APPFeature.ALL, APPViewMode.CONTENT), a => a.IsNeedUpdate);
            manager.GetAppAutoUpdateStatus(out AppManager.AutoUpdateStatus status);
            Assert.Equal(AppManager.AutoUpdateStatus.Complete, status);
        }

        [Fact]
        public void NeededMemoryAndPackageSizeComeFromTheService()
        {
            manager.GetDeviceNeedMemoryForOperation(AppManager.NeedMemoryType.AppSync, out List<AppManager.DeviceNeedMemory> memory, out int count);
            Assert.Equal(1, count);
            Assert.Equal("/opt/usr/apps", memory.Single().DevicePath);

            Assert.Equal(51200, manager.GetAppPackageSizeInfo(VideoHub).AppSize);
        }

        [Fact]
        public void QueriesAnswerRunTitlesAndSupport()
        {
            string storeId = null;
            AppManager.AppStatus appStatus = AppManager.AppStatus.AppNotConfimred;
            Assert.True(manager.RequestStoreidByRuntitle("VideoHub", "etag", (id, st, tag, u) => { storeId = id; appStatus = st; }, IntPtr.Zero));
            Assert.Equal((VideoHub, AppManager.AppStatus.AppInstalled), (storeId, appStatus));

            AppManager.AppSupport support = AppManager.AppSupport.AppSupported;
            AppManager.ErrorCodeEnum error = AppManager.ErrorCodeEnum.ErrNone;
            manager.CheckAppSupport("9999999999999", (id, st, version, e, u) => { support = st; error = e; }, IntPtr.Zero);
            Assert.Equal((AppManager.AppSupport.AppNotSupported, AppManager.ErrorCodeEnum.ErrNotSupport), (support, error));

            Assert.Equal("ready", manager.GetDebugInfo().AppsDBStatus);
        }

        [Fact]
        public void ResetLeavesTheDatabaseNotReadyUntilTheNextSync()
        {
            var resets = new List<AppManager.CallBackEventType>();
            manager.BuiltinAppServiceReset((type, p, u) => resets.Add(type), IntPtr.Zero);
            Assert.Equal(AppManager.CallBackEventType.WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END, resets.Last());

            var e = Assert.Throws<DownLoadableAppException>(() => db.GetDownloadableApp(VideoHub));
            Assert.Equal("-2", e.InnerException.Message);
            db.GetDBSyncStatus(out WASDBSyncState state);
            Assert.NotEqual(WASDBSyncState.Done, state);

            manager.AppSync(IntPtr.Zero);
            db.GetDBSyncStatus(out state);
            Assert.Equal(WASDBSyncState.Done, state);
        }
    }
}
