/*
 * Exposes one internal read-only file path string for other code in this assembly; the class has
 * no logic of its own.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class HomeSidebarReady
    {
        internal static readonly string dbReady = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/trusted/db_ready";
    }
}
