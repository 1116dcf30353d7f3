using System;
using System.Collections.Generic;

namespace AppInfoViewer
{
    /// <summary>
    /// Orders apps by one column: texts without regard to case, sizes as numbers, states by their
    /// enum value; ties keep the app id order so that sorting is stable across columns.
    /// </summary>
    public abstract class AppComparer : IComparer<DotNetApp>
    {
        private readonly bool descending;

        protected AppComparer(bool descending)
        {
            this.descending = descending;
        }

        protected abstract int CompareColumn(DotNetApp x, DotNetApp y);

        public int Compare(DotNetApp x, DotNetApp y)
        {
            int result = CompareColumn(x, y);
            if (result == 0)
            {
                result = string.Compare(x.AppID, y.AppID, StringComparison.OrdinalIgnoreCase);
            }
            return descending ? -result : result;
        }

        protected static int Text(string a, string b) => string.Compare(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);

        /// <summary>A size column holds a byte count, or "" before the size is known (sorts first).</summary>
        protected static int Number(string a, string b)
        {
            long.TryParse(a, out long x);
            long.TryParse(b, out long y);
            return x.CompareTo(y);
        }
    }

    public class AppComparerAppIDAscending : AppComparer { public AppComparerAppIDAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.AppID, y.AppID); }
    public class AppComparerAppIDDescending : AppComparer { public AppComparerAppIDDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.AppID, y.AppID); }
    public class AppComparerTitleAscending : AppComparer { public AppComparerTitleAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.Title, y.Title); }
    public class AppComparerTitleDescending : AppComparer { public AppComparerTitleDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.Title, y.Title); }
    public class AppComparerRunTitleAscending : AppComparer { public AppComparerRunTitleAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.RunTitle, y.RunTitle); }
    public class AppComparerRunTitleDescending : AppComparer { public AppComparerRunTitleDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.RunTitle, y.RunTitle); }
    public class AppComparerAppVersionAscending : AppComparer { public AppComparerAppVersionAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.AppVersion, y.AppVersion); }
    public class AppComparerAppVersionDescending : AppComparer { public AppComparerAppVersionDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.AppVersion, y.AppVersion); }
    public class AppComparerInfoLinkVersionAscending : AppComparer { public AppComparerInfoLinkVersionAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.InfoLinkVersion, y.InfoLinkVersion); }
    public class AppComparerInfoLinkVersionDescending : AppComparer { public AppComparerInfoLinkVersionDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.InfoLinkVersion, y.InfoLinkVersion); }
    public class AppComparerApiVersionAscending : AppComparer { public AppComparerApiVersionAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.ApiVersion, y.ApiVersion); }
    public class AppComparerApiVersionDescending : AppComparer { public AppComparerApiVersionDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.ApiVersion, y.ApiVersion); }
    public class AppComparerInstallStateAscending : AppComparer { public AppComparerInstallStateAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => x.InstallState.CompareTo(y.InstallState); }
    public class AppComparerInstallStateDescending : AppComparer { public AppComparerInstallStateDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => x.InstallState.CompareTo(y.InstallState); }
    public class AppComparerInstallAreaAscending : AppComparer { public AppComparerInstallAreaAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.InstallArea, y.InstallArea); }
    public class AppComparerInstallAreaDescending : AppComparer { public AppComparerInstallAreaDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.InstallArea, y.InstallArea); }
    public class AppComparerAppTypeAscending : AppComparer { public AppComparerAppTypeAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.AppType, y.AppType); }
    public class AppComparerAppTypeDescending : AppComparer { public AppComparerAppTypeDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.AppType, y.AppType); }
    public class AppComparerAOTTypeAscending : AppComparer { public AppComparerAOTTypeAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => x.AOTType.CompareTo(y.AOTType); }
    public class AppComparerAOTTypeDescending : AppComparer { public AppComparerAOTTypeDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => x.AOTType.CompareTo(y.AOTType); }
    public class AppComparerAppDRMAscending : AppComparer { public AppComparerAppDRMAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.AppDRM, y.AppDRM); }
    public class AppComparerAppDRMDescending : AppComparer { public AppComparerAppDRMDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.AppDRM, y.AppDRM); }
    public class AppComparerAppSizeAscending : AppComparer { public AppComparerAppSizeAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Number(x.AppSize, y.AppSize); }
    public class AppComparerAppSizeDescending : AppComparer { public AppComparerAppSizeDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Number(x.AppSize, y.AppSize); }
    public class AppComparerDataSizeAscending : AppComparer { public AppComparerDataSizeAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Number(x.DataSize, y.DataSize); }
    public class AppComparerDataSizeDescending : AppComparer { public AppComparerDataSizeDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Number(x.DataSize, y.DataSize); }
    public class AppComparerInfoAscending : AppComparer { public AppComparerInfoAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.Description, y.Description); }
    public class AppComparerInfoDescending : AppComparer { public AppComparerInfoDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.Description, y.Description); }
    public class AppComparerApkVersionAscending : AppComparer { public AppComparerApkVersionAscending() : base(false) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.ApkVersion, y.ApkVersion); }
    public class AppComparerApkVersionDescending : AppComparer { public AppComparerApkVersionDescending() : base(true) { } protected override int CompareColumn(DotNetApp x, DotNetApp y) => Text(x.ApkVersion, y.ApkVersion); }
}
