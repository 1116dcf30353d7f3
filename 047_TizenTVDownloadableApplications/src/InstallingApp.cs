namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// An app being downloaded or installed (AppManager.GetInstallingApps).
    /// </summary>
    public class InstallingApp
    {
        public string Id { get; internal set; }
        public string Title { get; internal set; }
        public bool IsHiddenInstall { get; internal set; }
    }
}
