/*
 * Schedule path checks that log an informational message and return true whatever the input.
 */
using System.Text;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIUtil
    {
        public MIUtil()
        {
        }

        public static bool CheckLocalSchedule(ref string localSchedulePath)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");

            return true;
        }

        /// <summary>
        /// output is always overwritten with "Not Available" while true is returned, so true
        /// doesn't mean output holds a usable path.
        /// </summary>
        public static bool CheckDeployedSchFilePath(ref string output, string usbpath = "")
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");

            StringBuilder strFilePath = new System.Text.StringBuilder("Not Available", 256);

            output = strFilePath.ToString();

            return true;
        }
    }
}
