/*
 * Wraps a native library's input-source and orientation functions as static C# methods, and
 * declares the source numbering they use. Before any wrapper can run, the static constructor asks
 * Cynara whether the calling process holds the platform privilege, and throws if it does not. Each
 * wrapper forwards its arguments through P/Invoke, logs the outcome under a shared tag and returns
 * the native code unchanged, with 0 meaning success. Values read back from the native side come
 * through ref parameters.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Tizen.TV.Security.Privilege;
using Tizen.TV.System.Source.EPSystemAPIEnum;

namespace Tizen.TV.System.Source
{
    #region SourceAPI
    public class SourceAPI
    {
        /// <summary>
        /// Runs once, before the first use of any SourceAPI member. An exception here surfaces as a
        /// TypeInitializationException and leaves the class unusable for the rest of the process,
        /// so a caller without the privilege cannot reach the native calls.
        /// </summary>
        static SourceAPI()
        {
            string strUid;
            string strCur;
            string strApp =  "";
            string strPriv = "http://tizen.org/privilege/internal/default/platform";

            // Cynara must be initialised before the check. The throw sits outside the try, so
            // CynaraFinish is not called when initialisation fails.
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            try
            {
                // Reads the calling process's security label from procfs. Cynara checks this label
                // together with the user id against the privilege.
                strCur = File.ReadAllText("/proc/self/attr/current");
                strUid = Cynara.GetUid();

                // Any result other than access allowed, including an error code, is treated as a
                // denial.
                if (Cynara.CynaraCheck(strCur, strApp, strUid, strPriv) != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                {
                    throw new MethodAccessException(strPriv);
                }
            }
            finally
            {
                // Runs whether the check passes, is denied or the file read throws, so the Cynara
                // session is closed on every path after a successful initialise.
                Cynara.CynaraFinish();
            }
        }

        ~SourceAPI()
        {
        }

        /// <summary>
        /// Reads the current source into nSource for the given profile, with the native caller type
        /// fixed at 0. The value is logged only on success, and the native code is returned either
        /// way.
        /// </summary>
        public static int GetSource(ref int nSource, int nProfileType)
        {
            int nRet = Interop.SourceAPIs.ep_source_get_source(ref nSource, nProfileType, 0);
            if (nRet != 0)
            {
                Log.Info(SourceAPIUtil.LogTag, "ep_source_get_source Failed : " + nRet.ToString());
                return nRet;
            }
            else
            {
                Log.Info(SourceAPIUtil.LogTag, "Get Source returns source as  : " + nSource.ToString());
                return nRet;
            }
        }

        /// <summary>
        /// Switches to nSource, passing 0 for banner type and caller type and a fixed placeholder
        /// service id. Returns the native code, which is 0 on success.
        /// </summary>
        public static int SetSource(int nSource, int nProfileType)
        {
            string strApp = "NoAppId";
            int nRet = Interop.SourceAPIs.ep_source_set_source(nSource, nProfileType, 0, 0, strApp);
            if (nRet != 0)
            {
                Log.Info(SourceAPIUtil.LogTag, "ep_source_set_source Failed : " + nRet.ToString());
                return nRet;
            }
            else
            {
                Log.Info(SourceAPIUtil.LogTag, "Set Source as  : " + nSource.ToString());
                return nRet;
            }
        }

        /// <summary>
        /// Returns 0 when the native side reports that the source is present. Any other value is
        /// the native error code, returned as is.
        /// </summary>
        public static int CheckSourceExisted(int nSource)
        {
            int nRet = Interop.SourceAPIs.ep_source_check_source_existed(nSource);
            if (nRet != 0)
            {
                Log.Info(SourceAPIUtil.LogTag, "ep_source_check_source_existed Failed : " + nRet.ToString());
                return nRet;
            }
            else
            {
                Log.Info(SourceAPIUtil.LogTag, "Input Source exists : " + nSource.ToString());
                return nRet;
            }
        }

        /// <summary>
        /// Writes the orientation of nSource into nOrientation. Neither value is range-checked
        /// here.
        /// </summary>
        public static int GetSourceOrientation(int nSource, ref int nOrientation)
        {
            int nRet = Interop.SourceAPIs.ep_system_get_source_orientation(nSource, ref nOrientation);
            if (nRet != 0)
            {
                Log.Info(SourceAPIUtil.LogTag, "ep_system_get_source_orientation Failed : " + nRet.ToString());
                return nRet;
            }
            else
            {
                Log.Info(SourceAPIUtil.LogTag, "Get Source Orientation returns orientation as : " + nOrientation.ToString());
                return nRet;
            }
        }

        /// <summary>
        /// Unlike SetSource, the banner type and caller come from the caller here instead of being
        /// fixed at 0.
        /// </summary>
        public static int SetSourceOrientation(int nSource, int nOrientation, int nBannerType, int nCaller)
        {
            int nRet = Interop.SourceAPIs.ep_system_set_source_orientation(nSource, nOrientation, nBannerType, nCaller);
            if (nRet != 0)
            {
                Log.Info(SourceAPIUtil.LogTag, "ep_system_set_source_orientation Failed : " + nRet.ToString());
                return nRet;
            }
            else
            {
                Log.Info(SourceAPIUtil.LogTag, "Set Source Orientation as  : " + nOrientation.ToString());
                return nRet;
            }
        }

        /// <summary>
        /// Takes no caller-type argument, unlike GetSource.
        /// </summary>
        public static int GetSignalStatus(ref int nSignalStatus, int nProfileType)
        {
            int nRet = Interop.SourceAPIs.ep_source_get_signal_status(ref nSignalStatus, nProfileType);
            if (nRet != 0)
            {
                Log.Info(SourceAPIUtil.LogTag, "ep_source_get_signal_status Failed : " + nRet.ToString());
                return nRet;
            }
            else
            {
                Log.Info(SourceAPIUtil.LogTag, "Get Signal Status as  : " + nSignalStatus.ToString());
                return nRet;
            }
        }
    }
    #endregion
    #region SourceAPIUtil
    public class SourceAPIUtil
    {
        /// <summary>
        /// Shared tag under which every SourceAPI wrapper logs.
        /// </summary>
        public static string LogTag = "ep-system-api-cs";
    }
    #endregion
}

#region Interop

/// <summary>
/// Each signature must match its native export in argument order and types, because a mismatch is
/// not caught at compile time.
/// </summary>
internal static class Interop
{
	internal static class Libraries
	{
		/// <summary>
		/// The library is loaded by this absolute path.
		/// </summary>
		public const string EPSYSTEMAPI_SO = "/usr/lib/libep-system-api.so";
	}

	/* Source API Definition*/

	internal static class SourceAPIs
	{
		/// <summary>
		/// ref int is marshalled as a pointer that the native function writes the result into.
		/// </summary>
		[DllImport(Interop.Libraries.EPSYSTEMAPI_SO, EntryPoint = "ep_source_get_source")]
		internal static extern int ep_source_get_source(ref int nSource, int nProfileType, int nCallerType);

		[DllImport(Interop.Libraries.EPSYSTEMAPI_SO, EntryPoint = "ep_source_set_source")]
		internal static extern int ep_source_set_source(int nSource, int nProfileType, int nBannerType, int nCallerType, string strServiceId);

		[DllImport(Interop.Libraries.EPSYSTEMAPI_SO, EntryPoint = "ep_source_check_source_existed")]
		internal static extern int ep_source_check_source_existed(int nSource);

		[DllImport(Interop.Libraries.EPSYSTEMAPI_SO, EntryPoint = "ep_system_get_source_orientation")]
		internal static extern int ep_system_get_source_orientation(int nSource, ref int nOrientation);

		[DllImport(Interop.Libraries.EPSYSTEMAPI_SO, EntryPoint = "ep_system_set_source_orientation")]
		internal static extern int ep_system_set_source_orientation(int nSource, int nOrientation, int nBannerType, int nCaller);

		[DllImport(Interop.Libraries.EPSYSTEMAPI_SO, EntryPoint = "ep_source_get_signal_status")]
		internal static extern int ep_source_get_signal_status(ref int nSignalStatus, int nProfileType);
	}

}
#endregion

namespace Tizen.TV.System.Source.EPSystemAPIEnum
{
    #region EPSystemAPIEnum

    /// <summary>
    /// Numbers the sources passed as nSource. The wrappers take plain int, so cast a member:
    /// (int)EPSourceType.HDMI1 is 2. Two names are aliases: EP_LAST_EXTERNAL_SOURCE equals SDI4
    /// (0x29) and EP_LAST_APP equals SMARTVIEW_PLUS (0x6f), so ToString on either value may return
    /// either name.
    /// </summary>
    public enum EPSourceType {
        TV = 0x0,
        PC = 0x1,
        HDMI1 = 0x2,
        HDMI2 = 0x3,
        DP = 0x4,
        DVI = 0x5,
        MAGICINFO = 0x6,
        OPS = 0x7,
        HDBT = 0x8,
        AV = 0x9,
        COMP = 0xa,
        HDMI3 = 0xb,
        HDMI4 = 0xc,
        DVI2 = 0xd,
        AV2 = 0xe,
        AV3 = 0xf,
        COMP2 = 0x10,
        COMP3 = 0x11,
        S_VIDEO1 = 0x12,
        S_VIDEO2 = 0x13,
        S_VIDEO3 = 0x14,
        PC2 = 0x15,
        PC3 = 0x16,
        SCART1 = 0x17,
        SCART2 = 0x18,
        SCART3 = 0x19,
        DVI3 = 0x1a,
        DUAL_VIEW_DTV = 0x1b,
        DUAL_VIEW_HDMI = 0x1c,
        DUAL_VIEW_AV = 0x1d,
        DUAL_VIEW_SCART = 0x1e,
        DUAL_VIEW_COMP = 0x1f,
        DUAL_VIEW_PC = 0x20,
        PLAYBACK = 0x21,
        ANALYSIS = 0x22,
        HYBRID_TV = 0x23,
        PLAYBACK_AV = 0x24,
        MULTISCREEN = 0x25,
        SDI1 = 0x26,
        SDI2 = 0x27,
        SDI3 = 0x28,
        SDI4 = 0x29,
        /// <summary>
        /// Marks 0x29 as the end of the block that starts at 0x0. HDMI5 through USB_C continue
        /// above it, at 0x2a to 0x2e.
        /// </summary>
        EP_LAST_EXTERNAL_SOURCE = 0x29,
        HDMI5 = 0x2a,
        HDMI6 = 0x2b,
        HDMI7 = 0x2c,
        HDMI8 = 0x2d,
        USB_C = 0x2e,
        /// <summary>
        /// Numbering jumps from 0x2e to 0x64 here and starts the block that ends at EP_LAST_APP.
        /// </summary>
        MAGICINFOS = 0x64,
        INTERNAL_USB = 0x65,
        URL_LAUNCHER = 0x66,
        SCREEN_MIRRORING = 0x67,
        WEB_BROWSER = 0x68,
        IWB = 0x69,
        BT_MUSICPLAYER = 0x6a,
        PTP = 0x6b,
        URL_LAUNCHER_HTV = 0x6c,
        REMOTE_ACCESS = 0x6d,
        MULTIVIEW = 0x6e,
        SMARTVIEW_PLUS = 0x6f,
        EP_LAST_APP = 0x6f,
        /// <summary>
        /// ALL (200) and INVALID (201) lie outside both blocks.
        /// </summary>
        ALL = 0xc8,
        INVALID = 0xc9
    };

    #endregion
}
