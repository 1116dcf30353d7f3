using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Tizen.TV.Security.SDP
{
    /// <summary>
    /// SDP API
    /// </summary>
    public class API
    {
        private const string LogTag = "Tizen.TV.Security.SDP";
        /// <summary>
        /// These are values for the options argument of the native install calls: files use the
        /// predefined-key value and buffers use the disabled value.
        /// </summary>
        private static uint sdpEncDisabled = 0;
        private static uint sdpEncUsePredefinedKey = 2;

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sdp_install_from_file([In]string packagePath,
               [In]uint options, [In]IntPtr key);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int sdp_install_from_buffer([In]byte[] buffer,
               [In]uint bufferSize, [In]uint options, [In]IntPtr key);

        /// <summary>
        /// The privilege is checked once, here, not on each call. If Cynara fails to start or
        /// denies access, the type fails to initialize and every later use of API throws
        /// TypeInitializationException.
        /// </summary>
        static API()
        {
            // This is passed as the client session argument of CynaraCheck.
            string cacheDir = "";
            string privilegeName = "http://tizen.org/privilege/internal/default/platform";

            if (Privilege.Cynara.CynaraInitialize(false) != 0)
            {
                throw new System.Exception("Cynara Initialization Fail");
            }

            try
            {
                string nSmackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
                string nUid = Privilege.Cynara.GetUid();
                int nCynaraCheck = Privilege.Cynara.CynaraCheck(nSmackLabel, cacheDir, nUid, privilegeName);
                Log.Info(LogTag, "CynaraCheck return value:" + nCynaraCheck.ToString());
                if (nCynaraCheck != Privilege.Cynara.CynaraPredefinedResult.Allow)
                {
                    Log.Error(LogTag, "CynaraCheck denied (return value:" + nCynaraCheck.ToString() + " /smackLabel:" + nSmackLabel + " /privilege name:" + privilegeName + ")");
                    throw new System.MethodAccessException("Only allowed for platform level privileged app");
                }
            }
            finally
            {
                // This runs whether the check passes or throws; it is not reached when
                // initialization itself failed above.
                Privilege.Cynara.CynaraFinish();
            }
        }

        /// <summary>
        /// Install Package from file
        /// </summary>
        /// <param name="PackagePath">Location of the package file to be installed</param>
        /// <returns>0 for SUCCESS, -1 on failure.</returns>
        /// This function reads the encrypted package that are to be installed by SDP.
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <precondition>NA</precondition>
        /// <postcondition>NA</postcondition>
        /// <example>NA</example>
        public static int InstallFromFile(string PackagePath)
        {
            Log.Info(LogTag, "Entering InstallFromFile()");
            int ret = (int)1;
            try
            {
                ret = sdp_install_from_file(PackagePath, sdpEncUsePredefinedKey, IntPtr.Zero);;
            }
            finally
            {
            }

            Log.Info(LogTag, "Leaving InstallFromFile()");
            return ret;
        }

        /// <summary>
        /// To read the package from the Secure Storage
        /// </summary>
        /// <param name="DataBuffer">Encrypted package that are to be installed by SDP which has been stored in application side buffer and been read via SS_read()</param>
        /// <returns></returns>
        /// This api is to handle the situation where OMJ/Continous got web file loaded via HTTPS and sent it to the SDP app to have it encrypted by SDP.
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        /// <precondition>NA</precondition>
        /// <postcondition>NA</postcondition>
        /// <example>NA</example>
        public static int InstallFromBuffer(byte[] DataBuffer)
        {
            Log.Info(LogTag, "Entering InstallFromBuffer()");
            int ret = 1;
            // A null DataBuffer throws NullReferenceException here; the full array length is
            // passed as the size.
            uint bSize = (uint)DataBuffer.Length;
            try
            {
                // Buffer installs pass the disabled encryption option and no key, unlike
                // InstallFromFile.
                ret = sdp_install_from_buffer(DataBuffer, bSize, sdpEncDisabled, IntPtr.Zero);
            }
            finally
            {
            }

            Log.Info(LogTag, "Leaving InstallFromBuffer()");
            return ret;
        }
    }
}
