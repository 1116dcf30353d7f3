/*
 * Converts between HDMI source types and their 1-based port numbers, and reports which ports are
 * configured as micro HDMI. Two system-info custom keys are read lazily and cached in nullable
 * fields. The per-port key is a bit mask in which port n is bit n-1. CheckReplacedWithMicroHdmi
 * gets a port's bit from GetHdmiBitValue, which uses GetHdmiPortIndex and stores results in
 * mapHdmiBit.
 */
using System.Collections.Generic;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static class SourceTypeConverter
    {
        public static int GetHdmiPortIndex(SourceType sourceType)
        {
            // The privilege check runs before any mapping. HDMI1 through HDMI8 map to 1 through 8,
            // and every other type returns 0 after a debug log.
            FSPrivilegeUtil.PrivilegeChecker();
            int index = 0;

            switch (sourceType)
            {
                case SourceType.HDMI1:
                    index = 1;
                    break;
                case SourceType.HDMI2:
                    index = 2;
                    break;
                case SourceType.HDMI3:
                    index = 3;
                    break;
                case SourceType.HDMI4:
                    index = 4;
                    break;
                case SourceType.HDMI5:
                    index = 5;
                    break;
                case SourceType.HDMI6:
                    index = 6;
                    break;
                case SourceType.HDMI7:
                    index = 7;
                    break;
                case SourceType.HDMI8:
                    index = 8;
                    break;
                default:
                    FSLogger.DebugC("Invalid HDMI Source Type %s1", (FSLogger.GetEnumName(sourceType)));
                    break;
            }

            return index;
        }

        /**
	     * The HDMI port uses a @a 1-based index
	     */
        public static SourceType GetHdmiSourceType(int portIndex)
        {
            // Inverse of GetHdmiPortIndex: 1 to 8 give HDMI1 to HDMI8, and anything else,
            // including 0 and negatives, gives Undefined.
            FSPrivilegeUtil.PrivilegeChecker();
            SourceType sourceType = SourceType.Undefined;

            switch (portIndex)
            {
                case 1:
                    sourceType = SourceType.HDMI1;
                    break;
                case 2:
                    sourceType = SourceType.HDMI2;
                    break;
                case 3:
                    sourceType = SourceType.HDMI3;
                    break;
                case 4:
                    sourceType = SourceType.HDMI4;
                    break;
                case 5:
                    sourceType = SourceType.HDMI5;
                    break;
                case 6:
                    sourceType = SourceType.HDMI6;
                    break;
                case 7:
                    sourceType = SourceType.HDMI7;
                    break;
                case 8:
                    sourceType = SourceType.HDMI8;
                    break;
                default:
                    FSLogger.DebugC("Invalid HDMI Port Index %d1", portIndex);
                    break;
            }

            return sourceType;
        }

        private static bool? isReplacedWithMicroHdmi = null;
        public static bool IsReplacedWithMicroHdmi
        {
            get
            {
                // The key is read once and cached. On an exception false is returned without
                // caching, so the next access reads the key again.
                if (isReplacedWithMicroHdmi == null)
                {
                    try
                    {
                        isReplacedWithMicroHdmi = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/hdmi.replace_with_mirco_hdmi");
                        FSLogger.DebugC("[hdmi.replace_with_mirco_hdmi => %s1]", (((bool)isReplacedWithMicroHdmi) ? "T" : "F"));
                    }
                    catch (global::System.Exception excp)
                    {
                        FSLogger.ErrorC("Exception:[IsReplaedWithMicroHdmi] - %s1", excp.Message);
                        return false;
                    }
                }

                return (bool)isReplacedWithMicroHdmi;
            }
        }

        private static int? bitSumOfReplacedWithMicroHdmi = null;
        public static int GetBitSumOfReplacedWithMicroHdmi
        {
            get
            {
                if (bitSumOfReplacedWithMicroHdmi == null)
                {
                    try
                    {
                        // A bit mask of micro HDMI ports with bit 0 for HDMI1. When the read
                        // throws, 0 is returned without caching, so later calls retry.
                        bitSumOfReplacedWithMicroHdmi = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/hdmi.replace_with_micro_hdmi_by_port");
                        FSLogger.DebugC("[hdmi.replace_with_micro_hdmi_by_port => %d1]", (int)bitSumOfReplacedWithMicroHdmi);
                    }
                    catch (global::System.Exception excp)
                    {
                        FSLogger.ErrorC("Exception:[GetBitSumOfReplacedWithMicroHdmi] - %s1", excp.Message);
                        return 0;
                    }
                }

                return (int)bitSumOfReplacedWithMicroHdmi;
            }
        }

        public static bool CheckReplacedWithMicroHdmi(SourceType sourceType)
        {
            int hdmiBitValue = GetHdmiBitValue(sourceType);
            // True only if the port's bit is set in the mask. For example, mask 5 (binary 101)
            // with HDMI3 gives bit 4 and 5 & 4 = 4, so true; HDMI2 gives bit 2 and 5 & 2 = 0, so
            // false.
            return (GetBitSumOfReplacedWithMicroHdmi & hdmiBitValue) == hdmiBitValue;
        }

        private static int GetHdmiBitValue(SourceType sourceType)
        {
            if (!mapHdmiBit.ContainsKey(sourceType))
            {
                // Only types with a nonzero port index are cached, so non-HDMI types repeat the
                // lookup and its log on every call and end with 0.
                int hdmiPortIndex = GetHdmiPortIndex(sourceType);
                // Math.Pow yields a double that is cast back to int: HDMI1 gives 2^0 = 1, and
                // HDMI8 gives 2^7 = 128.
                if (hdmiPortIndex > 0)
                {
                    //Bit value is worthy in 0-based index. So its value maps to (1-based portIndex - 1)
                    mapHdmiBit.Add(sourceType, (int)global::System.Math.Pow(2, hdmiPortIndex - 1));
                }
            }

            return mapHdmiBit.ContainsKey(sourceType) ? mapHdmiBit[sourceType] : 0;
        }

        /// <summary>
        /// Maps a source type to its bit value and is filled only by GetHdmiBitValue.
        /// </summary>
        static Dictionary<SourceType, int> mapHdmiBit = new Dictionary<SourceType, int>();
    }
}
