using System;
using System.Linq;
using Tizen.Applications;

namespace AppInfoViewer
{
    /// <summary>
    /// One row of the viewer: an installed package (or a server-only app) with what the columns
    /// show, its store data and its install state.
    /// </summary>
    public class DotNetApp
    {
        public string AppID { get; set; }
        public string StoreID { get; set; }
        public string Title { get; set; }
        public string RunTitle { get; set; }
        public string AppVersion { get; set; }
        public string ServerVersion { get; set; }
        public string InfoLinkVersion { get; set; }
        public string ApiVersion { get; set; }
        public InstallStates InstallState { get; set; }
        public string InstallProgress { get; set; } = "";
        public string InstallArea { get; set; }
        public string AppType { get; set; }
        public AOTTypes AOTType { get; set; }
        public string AppDRM { get; set; } = "";
        public string AppSize { get; set; } = "";
        public string DataSize { get; set; } = "";
        public string Description { get; set; }
        public string ApkVersion { get; set; } = "";
        public string BgUpdateMode { get; set; }
        public bool IsTPKApp { get; set; }
        public bool IsWASApp { get; set; }
        public bool IsNeedUpdate { get; set; }
        public bool IsUpdateCandidate { get; set; }

        public DotNetApp()
        {
        }

        public DotNetApp(Package pkg)
        {
            UpdateAppInfo(pkg, InstallStates.Installed);
        }

        /// <summary>Takes the columns from the installed package.</summary>
        public void UpdateAppInfo(Package pkg, InstallStates installState)
        {
            AppID = pkg.Id;
            StoreID = StoreID ?? "";
            Title = pkg.Id;
            RunTitle = pkg.GetApplications(ApplicationType.All).FirstOrDefault()?.ApplicationId ?? "";
            AppVersion = pkg.Version;
            InfoLinkVersion = "";
            ApiVersion = "";
            InstallState = installState;
            InstallArea = pkg.RootPath.StartsWith(ComDef.RW_APP_PATH, StringComparison.Ordinal) ? " RW" : " RO";
            AppType = pkg.PackageType == PackageType.Wgt ? "webapp" : (pkg.GetApplications(ApplicationType.All).Any(a => a.ApplicationType == "dotnet") ? "dotnet" : "capp");
            AOTType = AOTTypes.None;
            Description = "";
        }

        public void UpdateAppSize(string size) => AppSize = size;

        public void UpdateDataSize(string size) => DataSize = size;

        public void UpdateInstallState(InstallStates installState) => InstallState = installState;

        public void UpdateInstallProgress(string progress) => InstallProgress = progress;

        /// <summary>The version the store server offers for this app ("" when it offers none).</summary>
        public void UpdateServerVersion()
        {
            ServerVersion = FindServerData()?.Version ?? "";
        }

        public void UpdateBgUpdateMode()
        {
            BgUpdateMode = FindServerData()?.BgUpdateMode ?? "";
        }

        private ServerData FindServerData()
        {
            return ServerAdapter.Instance.AppInfoList.Find(x => x.PackageId == AppID || (!string.IsNullOrEmpty(StoreID) && x.Id == StoreID));
        }
    }
}
