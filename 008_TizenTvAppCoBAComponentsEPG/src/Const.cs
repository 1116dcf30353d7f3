/*
 * Shared string constants: the log prefix, the launcher tile's genre key and the KPI service name.
 */
using System.Text.Json.Nodes;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    public static class Const
    {
        public static readonly string LOG_TAG = "[coba-epg-plugin] ";
        public static readonly string EPG_LAUNCHER = "epg_launcher";
        public static readonly string KPI_SERVICE_NAME = "24_smarthub";
    }
}
