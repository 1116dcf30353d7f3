/*
 * Provides placeholder versions of settings and XML parsing calls: each method only logs that the
 * API is not supported and returns fixed values. Bool methods return true, ref arguments other
 * than strPath are left as passed, text getters return fixed strings, and the XML methods hand out
 * new elements whose unmanaged pointer is zero.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.EpCommonApi
{
    public class EPCommonDef
    {
        public static string LogTag = "ep-common-api-cs";
    }

    public class ep_setting
    {
        public ep_setting()
        {
        }

        ~ep_setting()
        {
        }

        /// <summary>
        /// The builder starts as "Not Available" and Append joins the second text directly, so the
        /// result is "Not AvailableNot Supported"; the capacity of 256 does not affect the content.
        /// </summary>
        public static string GetRunningNetworkSchedule()
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            StringBuilder text = new StringBuilder("Not Available", 256);
            text.Append("Not Supported");
            return text.ToString();
        }

        /// <summary>
        /// Always overwrites strPath with "Not AvailableNot Supported" and returns true, so a true
        /// result does not mean a real path was found.
        /// </summary>
        public static bool GetDefaultContent(ref string strPath)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            StringBuilder textSB = new StringBuilder("Not Available", 256);
            textSB.Append("Not Supported");

            strPath = textSB.ToString();

            return true;
        }

        public static String GetDefaultStoragePath()
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            StringBuilder textSB = new StringBuilder("Not Available", 256);
            textSB.Append("Not Supported");
            return textSB.ToString();
        }

        public static void SetDefaultContent(string strPath)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
        }

        /// <summary>
        /// Returns true without touching channelMap, so the caller's dictionary keeps whatever
        /// entries it already had.
        /// </summary>
        public static bool GetLastLocalChannelNo(ref Dictionary<string, int> channelMap)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            return true;
        }

        /// <summary>
        /// Like the other getters, leaves the ref argument at the value the caller passed in and
        /// still reports success.
        /// </summary>
        public static bool GetChannelCount(ref int channelCount)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            return true;
        }

        public static bool GetLastNetworkChannelNo(ref int channelNo)
        {
            Log.Info(EPCommonDef.LogTag, "API Not Supported");
            return true;
        }
    };

    /// <summary>
    /// Elements handed out by EPDomParser are freshly constructed, so this pointer field is
    /// IntPtr.Zero in every one of them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class EPXmlElement
    {
        public IntPtr EPXmlElement_Unmanaged_Ptr;

        ~EPXmlElement()
        {
        }
    }

    public class EPDomParser
    {
        public IntPtr EPDomParser_Unmanaged_Ptr;

        public EPDomParser()
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
        }

        ~EPDomParser()
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");

        }

        /// <summary>
        /// Reports success for any path without opening the file.
        /// </summary>
        public bool ReadXmlFromFile(string path)
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");

            return true;
        }

        /// <summary>
        /// Returns a count of 0 and adds nothing to elementList.
        /// </summary>
        public int GetElementList(string strName, ref List<EPXmlElement> elementList)
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
            return 0;
        }

        public EPXmlElement GetElement(EPXmlElement element, string name)
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
            return new EPXmlElement();
        }

        /// <summary>
        /// No second text is appended here, so the value is just "Not Available".
        /// </summary>
        public string GetElementValue(EPXmlElement element)
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
            StringBuilder stringBuilder = new StringBuilder("Not Available", 256);
            return stringBuilder.ToString();
        }

        public EPXmlElement GetRootElement()
        {
            Log.Info(EPCommonDef.LogTag, "Not Supported API");
            return new EPXmlElement();
        }
    }
}
