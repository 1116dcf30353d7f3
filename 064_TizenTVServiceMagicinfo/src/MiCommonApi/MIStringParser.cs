/*
 * Static parser entry points that only log an informational message and return new, empty
 * containers or 0.
 */
using System.Xml.Serialization;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIStringParser
    {
        public MIStringParser()
        {
        }
        
        public static MIScheduleContainer LoadParser(string strXmlSrc)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");

            return new MIScheduleContainer();
        }

        /// <summary>
        /// XmlSrc is passed by ref but left as passed, and the return value is always 0.
        /// </summary>
        public static long ReadFile(string Filename, ref string XmlSrc)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");

            return 0;
        }

        public static MIFileContainer LoadExtentParser(string name)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");

            return new MIFileContainer();
        }
    }
}
