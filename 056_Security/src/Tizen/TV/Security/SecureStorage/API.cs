using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Tizen.TV.Security.SecureStorage
{
    /// <summary>
    /// SecureStorage API
    /// </summary>
    public class API
    {
        private const string LogTag = "Tizen.TV.Security.SecureStorage";
        /// <summary>
        /// These fields are static and are set by each instance constructor, so every API instance
        /// shares the last values written.
        /// </summary>
        private static string privilegeName;
        private static string smackLabel;
        private static string uid;
        private static string clientSession;

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ss_init_credential([Out]IntPtr creds,
                [In]uint module_id, [In]ulong a, [In]ulong b, [In]uint major_ver,
                [In]uint minor_ver);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ss_write([In] byte[] data, [In] uint dataSize,
                [In] uint offset, [In]string basePath, [In]string dataName,
                [In]IntPtr creds, [In]uint options);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int ss_read([In][Out]byte** p_Result,
                [In][Out]uint* p_DataSize, [In] uint offset, [In]string basePath,
                [In]string dataName, [In]IntPtr creds, [In]uint options);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ss_delete([In]string basePath,
                [In]string dataName, [In]IntPtr creds, [In]uint options);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int ss_free_buffer([In][Out]byte* buffer);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ss_set_security_param([In]string certfile,
                [In]string signfile, [In][Out]IntPtr cred);

        [DllImport(Library.Name, CallingConvention = CallingConvention.Cdecl)]
        private static extern int ss_validate([In]string base_path,
                [In]string data_name, [In]IntPtr cred, [In]uint options);

        /// Cynara Initialization.
        public API()
        {
            // This is the single platform privilege that every public call here requires.
            privilegeName = "http://tizen.org/privilege/internal/default/platform";
            // The process's own Smack label, read from procfs, is the subject that Cynara checks.
            smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
            uid = Privilege.Cynara.GetUid();
            // An empty client session is used for every check.
            clientSession = "";
            // A nonzero result aborts construction, which also makes the static privChecker below
            // fail.
            if (Privilege.Cynara.CynaraInitialize(false) != 0)
            {
                throw new System.Exception("Cynara Initialization Fail");
            }

        }

        /// Cynara Finalization.
        ~API()
        {
            // This pairs with CynaraInitialize in the constructor.
            Privilege.Cynara.CynaraFinish();
        }

        /// CheckPrivilege API
        public void SecureStorageCheckPrivilege()
        {
            //Check Cynara permission.
            int nCynaraCheck = Privilege.Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
            Log.Info(LogTag, "CynaraCheck return value:" + nCynaraCheck.ToString());
            // Any result other than Allow, including an error code, is treated as a denial and
            // throws MethodAccessException.
            if (nCynaraCheck != Privilege.Cynara.CynaraPredefinedResult.Allow)
            {
                Log.Error(LogTag, "CynaraCheck denied (return value:" + nCynaraCheck.ToString() + " /smackLabel:" + smackLabel + " /privilege name:" + privilegeName + ")");
                throw new System.MethodAccessException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// This is built during type initialization; if its constructor throws, the first use of
        /// API raises TypeInitializationException instead.
        /// </summary>
        static private API privChecker = new API();
        /// <summary>
        /// Initialize the credentials
        /// </summary>
        /// <param name="cred">Credentials type structure</param>
        /// <param name="module_id">module id</param>
        /// <param name="a">A 64 bit field containing module specific information</param>
        /// <param name="b">A 64 bit field containing module specific information</param>
        /// <param name="major_ver">Version information of the version of lib being used</param>
        /// <param name="minor_ver">Version information of the version of lib being used</param>
        /// <returns> 0 for SUCCESS, -1 on failure.</returns>
        /// This takes in Credentials struct defined and filled up as per the specs.
        /// This function does not allocate any memory. Ensure that Credentials is declared and passed by caller.
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public static int InitCredentials(ref Credentials cred, uint module_id, ulong a, ulong b, uint major_ver, uint minor_ver)
        {
            // Every public entry point runs this check before touching native code, so a denied
            // caller never reaches the library.
            privChecker.SecureStorageCheckPrivilege();
            int ret = 1;
            Log.Info(LogTag, "Entering InitCredentials()");

            // The native code takes a pointer, so the struct is copied into unmanaged memory,
            // which the finally block frees even if the call throws.
            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf<Credentials>());
            try
            {
                // The flag is false because the block is freshly allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(cred, creds, false);
                ret = ss_init_credential(creds, module_id, a, b, major_ver, minor_ver);

                if (0 == ret)
                {
                    // cred is copied back only on success; on failure the caller's struct is left
                    // as passed.
                    cred = Marshal.PtrToStructure<Credentials>(creds);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            Log.Info(LogTag, "Leaving InitCredentials()");
            return ret;
        }

        /// <summary>
        /// Write Data to the non operator SE
        /// </summary>
        /// <param name="BytesToWrite">A write buffer contains the data to be written.</param>
        /// <param name="DataName">This indicates an existing Data name in the Secure Storage, whose content may or may not be overwritten,depending upon the specified write option.</param>
        /// <param name="Creds">Credentials type structure </param>
        /// <returns></returns>
        /// Supported write options are
        /// SS_WR_OVERWRITE = 1, Overwrite existing data.
        /// SS_WR_OVERWRITE_CLEAN = 2, Clean overwrite accessible area from the beginning.
        /// SS_WR_APPEND = 4, Appending mode. App can only append new content at the end.
        /// After the write call returns, caller can inspect Creds values which has to have been
        /// either same or updated by the client api implemntation.
        /// If SS_RV_ACCESS_ERROR(-255) or SS_RV_SIGNED_CERT_ERROR(-253) is returned, we must call SetSecurityParam
        /// to change credentials values. or May SetSecurityParam must be called in any case before write call.
        /// This shall be FFI version of SS_write
        /// <feature>http://tizen.org/feature/service.tv?fgr=Feature.IOTID</feature>
        /// <privilege>http://tizen.org/privilege/internal/default/platform</privilege>
        public static int Write(byte[] BytesToWrite, string DataName, Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "Entering Write()");
            int ret = 1;
            // A null BytesToWrite throws NullReferenceException here, before any native call.
            uint dataSize = (uint)BytesToWrite.Length;
            string basePath = "";
            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf<Credentials>());
            try
            {
                Marshal.StructureToPtr(Creds, creds, false);
                // With offset 0 and options 0, writing starts at the beginning and none of the
                // listed write option bits is set.
                ret = ss_write(BytesToWrite, dataSize, 0, basePath, DataName, creds, 0);
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            Log.Info(LogTag, "Leaving Write()");
            return ret;
        }

        /// <summary>
        /// To read Data from the Secure Storage
        /// </summary>
        /// <param name="BufferForRead">A read buffer for allocation and outputting data read.</param>
        /// <param name="DataName">This indicates an existing Data name in the Secure Storage, whose content may or may not be overwritten,depending upon the specified write option.</param>
        /// <param name="Creds">Credentials type structure </param>
        /// <returns></returns>
        /// This call returns error if the specified data does not exist.
        public static int Read(ref byte[] BufferForRead, string DataName, Credentials Creds)
        {
            // Reads with no options set.
            return Read(ref BufferForRead, DataName, Creds, 0);
        }

        /// <summary>
        /// To read Data from the Secure Storage
        /// </summary>
        /// <param name="BufferForRead">A read buffer for allocation and outputting data read.</param>
        /// <param name="DataName">This indicates an existing Data name in the Secure Storage, whose content may or may not be overwritten,depending upon the specified write option.</param>
        /// <param name="Creds">Credentials type structure </param>
        /// <param name="options">Read options </param>
        /// <returns></returns>
        public static unsafe int Read(ref byte[] BufferForRead, string DataName, Credentials Creds, uint options)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "Entering Read()");
            int ret = 1;
            uint dataSize = 0;
            string basePath = "";
            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf<Credentials>());
            // Only bits 0x20 and 0x80 reach the native call; all others are dropped. For example,
            // 0xFF becomes 0xA0 and 0x01 becomes 0.
            uint mOption = options & 0xA0;
            try
            {
                Marshal.StructureToPtr(Creds, creds, false);
                byte* p_MallocAreaPtr;
                // The native call allocates the result and writes its address and length back
                // through the two pointers.
                ret = ss_read(&p_MallocAreaPtr, &dataSize, 0, basePath, DataName, creds, mOption);
                if (ret == (int)0)
                {
                    // BufferForRead is replaced only on success; on failure the caller's array is
                    // left as it was.
                    BufferForRead = new byte[(int)dataSize];
                    IntPtr ptr = new IntPtr(p_MallocAreaPtr);
                    Marshal.Copy(ptr, BufferForRead, 0, (int)dataSize);
                    // The buffer came from the native library, so it is released with that
                    // library's free function after the copy.
                    ss_free_buffer(p_MallocAreaPtr);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            Log.Info(LogTag, "Leaving Read()");
            return ret;
        }

        /// <summary>
        /// To delete Data from the Secure Storage
        /// </summary>
        /// <param name="DataName">This indicates an existing Data name in the Secure Storage, whose content may or may not be overwritten,depending upon the specified write option.</param>
        /// <param name="Creds">Credentials type structure </param>
        /// <returns></returns>
        /// This call returns error if the specified data does not exist. after return  caller can inspect Creds values which has to have been either same or updated by the client api implemntation.
        public static int Delete(string DataName, Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "Entering Delete()");
            int ret = 1;
            string basePath = "";
            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf<Credentials>());
            try
            {
                Marshal.StructureToPtr(Creds, creds, false);
                ret = ss_delete(basePath, DataName, creds, 0);
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            Log.Info(LogTag, "Leaving Delete()");
            return ret;
        }

        /// <summary>
        /// This function should be invoked, with proper certificate and signature file, in case of SS_RV_SIGNED_CERT_ERROR(-253).
        /// </summary>
        /// <param name="CertPath">Filepath of certification.</param>
        /// <param name="SignPath">Filepath of signature.</param>
        /// <param name="Creds">Credentials type structure</param>
        /// <returns>Returns SS_OK in case of secure storage opening success ,SS_ERROR otherwise</returns>
        /// This function is to change the security parameter required to exercise SS_write / SS_read for non operator SE.
        public static int SetSecurityParam(string CertPath, string SignPath, ref Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "Entering SetSecurityParam()");
            int ret = 1;

            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf<Credentials>());
            try
            {
                Marshal.StructureToPtr(Creds, creds, false);
                // On success, Creds receives the values the native call wrote; on failure it stays
                // as passed and an error is logged.
                ret = ss_set_security_param(CertPath, SignPath, creds);

                if (0 == ret)
                {
                    Creds = Marshal.PtrToStructure<Credentials>(creds);
                }
                else
                {
                    Log.Error(LogTag, "Failed to check cert");
                }
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            Log.Info(LogTag, "Leaving SetSecurityParam()");
            return ret;
        }

        /// <summary>
        /// To Check if file is accessed within secure storage
        /// </summary>
        /// <param name="DataName">Name of the file.</param>
        /// <param name="Creds">Credentials type structure</param>
        /// <returns>Returns true if file is within secure storage or false otherwise.</returns>
        public static bool CheckSSValidate(string DataName, Credentials Creds)
        {
            privChecker.SecureStorageCheckPrivilege();
            Log.Info(LogTag, "DataName: " + DataName + " ");

            IntPtr creds = Marshal.AllocHGlobal(Marshal.SizeOf<Credentials>());
            int ret;
            try
            {
                Marshal.StructureToPtr(Creds, creds, false);

                // This uses an empty base path and options 0, as the other calls do.
                ret = ss_validate("", DataName, creds, 0);
            }
            finally
            {
                Marshal.FreeHGlobal(creds);
            }

            // Only 0 means valid; every other return, error codes included, maps to false and is
            // visible only in the log.
            if (ret == (int)0)
            {
                Log.Info(LogTag, "validate success.");
                return true;
            }
            else
            {
                Log.Info(LogTag, String.Format("validate failed, ret = {0}.", ret));

                return false;
            }
        }
    }
}
