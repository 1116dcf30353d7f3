using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.SecureStorage
{
    /// <summary>
    /// option enum.
    /// </summary>
    public enum SS_OPTION : UInt32
    {
        /// <summary>
        /// default option.
        /// </summary>
        SS_OPT_DEFAULT = 0x00000000,

        /// <summary>
        /// permanent option.
        /// </summary>
        SS_OPT_PERMANENT = 0x00000020,

        /// <summary>
        /// encrypted option.
        /// </summary>
        SS_OPT_ENCRYPTED = 0x00000080
    }

    /// <summary>
    /// Used to set a credential for the specified UUID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [System.ComponentModel.Description("@So : libsecurestorage-client.so" +
                                        "@Function : get_size_of_ss_credential_s")]
    public struct Credentials
    {
        /// <summary>
        /// structure to represent version.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        [System.ComponentModel.Description("@So : libsecurestorage-client.so" +
                                           "@Function : get_size_of_version_info")]
        public struct ver_info
        {
            /// <summary>
            /// major version.
            /// </summary>
            public UInt32 ver_major;

            /// <summary>
            /// minor version.
            /// </summary>
            public UInt32 ver_minor;
        }

        /// <summary>
        /// Version of this structure.
        /// </summary>
        public ver_info version;

        /// <summary>
        /// Module credential client ID.
        /// </summary>
        public UInt32 module_id;

        /// <summary>
        /// Module credential UUID.
        /// </summary>
        public UInt64 UUID1;

        /// <summary>
        /// Module credential UUID.
        /// </summary>
        public UInt64 UUID2;
    }
}
