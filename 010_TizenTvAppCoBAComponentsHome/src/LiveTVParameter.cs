/*
 * Turns a source string into a LiveTVParameter and maps parameter sources onto the core manager's
 * SourceType and the TV service's Source enum. ResolveSourceValue sets Source first, then cuts the
 * HDMI port, MBR index and TVKey id from the same string according to that source. For example,
 * "HDMI3/2" gives Source HDMI, HdmiPort 3, MbrIndex 2 and a null TVKeyID.
 */
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class LiveTVParameter
    {
        public ParamSource Source = ParamSource.Unknown;
        public int HdmiPort = 0;
        /// <summary>
        /// -1 means no MBR index; it stays -1 unless the source is HDMI, COMP or AV and the string
        /// contains a slash.
        /// </summary>
        public int MbrIndex = -1;
        public string MVPDName = null;
        public string TVKeyID = null;
        /// <summary>
        /// Unlike GetSourceType, this maps RVU to RVU and leaves TVPlus and TVKey at MAX, the
        /// result for any source with no mapping.
        /// </summary>
        public SourceType SourceType
        {
            get
            {
                switch (Source)
                {
                    case ParamSource.RF: return Tizen.TV.Service.CoBA.Core.Manager.SourceType.DTV;
                    case ParamSource.AV: return Tizen.TV.Service.CoBA.Core.Manager.SourceType.AV1;
                    case ParamSource.COMP: return Tizen.TV.Service.CoBA.Core.Manager.SourceType.COMPONENT_YPBPR1;
                    case ParamSource.HDMI: return Tizen.TV.Service.CoBA.Core.Manager.SourceTypeConverter.GetHdmiSourceType(HdmiPort);
                    case ParamSource.RVU: return Tizen.TV.Service.CoBA.Core.Manager.SourceType.RVU;
                    default: return Tizen.TV.Service.CoBA.Core.Manager.SourceType.MAX;
                }
            }
        }

        /// <summary>
        /// Expects a non-null value and param; malformed numeric parts make int.Parse throw
        /// FormatException rather than fall back to defaults.
        /// </summary>
        public static void ResolveSourceValue(string value, ref LiveTVParameter param)
        {
            FSLogger.InfoC("value : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, value);

            param.Source = ParseSource(value);
            // Only the single character after "HDMI" is read, so ports above 9 cannot be expressed
            // and "HDMIx" throws; ParseSource's minimum length of 5 keeps Substring(4, 1) in
            // range.
            param.HdmiPort = param.Source == ParamSource.HDMI ? int.Parse(value.Substring(4, 1), global::System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture) : 0;
            // Must run after Source is assigned, because the index is parsed only for sources that
            // CanHaveMbrActivityIndex accepts.
            param.MbrIndex = ParseMbrActivityIndex(value, param);
            // Skips the five letters of "TVKEY" plus the character after them, so "TVKEY_abc"
            // gives "abc"; a bare "TVKEY" gives null and a six-character value gives an empty
            // string.
            param.TVKeyID = param.Source == ParamSource.TVKey && value.Length >= 6 ? value.Substring(6) : null;
        }
        /// <summary>
        /// Prefix checks come first and ignore case; AV, COMP and HDMI each need at least one
        /// character after the prefix, so a bare "AV", "COMP" or "HDMI" reaches the exact-match
        /// switch and returns Unknown.
        /// </summary>
        public static ParamSource ParseSource(string value)
        {
            if (value.Length >= 3 && value.Substring(0, 2).ToUpperInvariant() == "AV")
            {
                return ParamSource.AV;
            }
            else if (value.Length >= 5 && value.Substring(0, 4).ToUpperInvariant() == "COMP")
            {
                return ParamSource.COMP;
            }
            else if (value.Length >= 5 && value.Substring(0, 4).ToUpperInvariant() == "HDMI")
            {
                return ParamSource.HDMI;
            }
            else if (value.Length >= 5 && value.Substring(0, 5).ToUpperInvariant() == "TVKEY")
            {
                return ParamSource.TVKey;
            }
            else
            {
                // Only the whole strings RF, TVPLUS and RVU are recognized here, in any letter
                // case.
                switch (value.ToUpperInvariant())
                {
                    case "RF": return ParamSource.RF;
                    case "TVPLUS": return ParamSource.TVPlus;
                    case "RVU": return ParamSource.RVU;
                    default: return ParamSource.Unknown;
                }
            }
        }

        private static int ParseMbrActivityIndex(string value, LiveTVParameter param)
        {
            if (CanHaveMbrActivityIndex(param) && value.Contains("/"))
            {
                // Reads everything after the last slash, so "AV1/12" gives 12; an empty or
                // non-numeric tail, as in "HDMI1/", throws FormatException.
                return int.Parse(value.Substring(value.LastIndexOf("/", global::System.StringComparison.InvariantCulture) + 1), NumberStyles.Number, CultureInfo.InvariantCulture);
            }

            return -1;
        }

        private static bool CanHaveMbrActivityIndex(LiveTVParameter param)
        {
            switch (param.Source)
            {
                case ParamSource.HDMI:
                case ParamSource.COMP:
                case ParamSource.AV:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The TV service's number of the source (SetSource): TVPlus and TVKey are the TV like RF; HDMI by port
        /// (1-8); unsupported sources give Undefined.
        /// </summary>
        public static Tizen.TV.Broadcast.TVService.Types.Source GetTVServiceSourceType(ParamSource paramSource, int hdmiPort)
        {
            switch (paramSource)
            {
                case ParamSource.RF:
                case ParamSource.TVPlus:
                case ParamSource.TVKey:
                    return Tizen.TV.Broadcast.TVService.Types.Source.Tv;
                case ParamSource.AV:
                    return Tizen.TV.Broadcast.TVService.Types.Source.AV1;
                case ParamSource.COMP:
                    return Tizen.TV.Broadcast.TVService.Types.Source.COMP1;
                case ParamSource.HDMI:
                    Tizen.TV.Broadcast.TVService.Types.Source[] hdmi = {
                        Tizen.TV.Broadcast.TVService.Types.Source.HDMI1, Tizen.TV.Broadcast.TVService.Types.Source.HDMI2,
                        Tizen.TV.Broadcast.TVService.Types.Source.HDMI3, Tizen.TV.Broadcast.TVService.Types.Source.HDMI4,
                        Tizen.TV.Broadcast.TVService.Types.Source.HDMI5, Tizen.TV.Broadcast.TVService.Types.Source.HDMI6,
                        Tizen.TV.Broadcast.TVService.Types.Source.HDMI7, Tizen.TV.Broadcast.TVService.Types.Source.HDMI8 };
                    // Port 3 gives HDMI3 through hdmi[2]; port 0, a negative port or one above 8
                    // gives Undefined instead of indexing out of range.
                    return hdmiPort >= 1 && hdmiPort <= hdmi.Length ? hdmi[hdmiPort - 1] : Tizen.TV.Broadcast.TVService.Types.Source.Undefined;
                default:
                    return Tizen.TV.Broadcast.TVService.Types.Source.Undefined;
            }
        }

        /// <summary>
        /// Same grouping as GetTVServiceSourceType, but onto the core manager's SourceType: TVPlus
        /// and TVKey count as DTV, HDMI goes through SourceTypeConverter, and RVU or any other
        /// source logs an error and returns MAX.
        /// </summary>
        public static SourceType GetSourceType(ParamSource paramSource, int hdmiPort)
        {
            switch (paramSource)
            {
                case ParamSource.RF:
                case ParamSource.TVPlus:
                case ParamSource.TVKey:
                    return Tizen.TV.Service.CoBA.Core.Manager.SourceType.DTV;
                case ParamSource.AV:
                    return Tizen.TV.Service.CoBA.Core.Manager.SourceType.AV1;
                case ParamSource.COMP:
                    return Tizen.TV.Service.CoBA.Core.Manager.SourceType.COMPONENT_YPBPR1;
                case ParamSource.HDMI:
                    return Tizen.TV.Service.CoBA.Core.Manager.SourceTypeConverter.GetHdmiSourceType(hdmiPort);
                default:
                    FSLogger.ErrorC("Not supported source %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(paramSource));
                    return Tizen.TV.Service.CoBA.Core.Manager.SourceType.MAX;
            }
        }
    }
}
