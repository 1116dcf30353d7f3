using System;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// One install, update, uninstall or monitor request: the app and how to handle it.
    /// </summary>
    public class InstallControl
    {
        /// <summary>
        /// What Id names.
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>Id is a store id.</summary>
            TypeId = 0,
            /// <summary>Id is a run title.</summary>
            TypeRuntitle = 1
        }

        public InstallControl(string id)
        {
            Id = id;
        }

        /// <summary>Store id or run title (see type).</summary>
        public string Id { get; set; }
        public TypeEnum type = TypeEnum.TypeId;
        /// <summary>Package file to install from, or null to download it.</summary>
        public string PkgPath { get; set; }
        /// <summary>Where to install, or null for the default place.</summary>
        public string InstallPath { get; set; }
        /// <summary>Handed back unchanged in the request's events.</summary>
        public IntPtr UserData { get; set; } = IntPtr.Zero;
        /// <summary>Uninstall even an app that is not removable.</summary>
        public bool IsForced { get; set; }
    }
}
