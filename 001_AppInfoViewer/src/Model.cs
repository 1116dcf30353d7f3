/*
 * Plain data holders: ParseAppList fills one ServerData per app entry in the server reply, and
 * ParseBIUStatus copies a parsed install-status reply into a BIUInstallStatus.
 */
using System;
using Preference = Tizen.Applications.Preference;
using Vconf = Tizen.TV.System.Vconf;
using Tizen;
using Tizen.TV.DownloadableApplications;

namespace AppInfoViewer
{
    class ServerData
    {
        public string Id { get; set; }
        public string PackageId { get; set; }
        public string Version { get; set; }
        public string TargetGroupTag { get; set; }
        public string BgUpdateMode { get; set; }
    }

    class BIUInstallStatus
    {
        public string PackageName { get; set; }
        public string Status { get; set; }
        public string Progress { get; set; }
        public string ErrorCode { get; set; }
    }
}
