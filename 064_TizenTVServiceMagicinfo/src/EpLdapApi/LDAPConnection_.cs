using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    [StructLayout(LayoutKind.Sequential)]
    public struct LDAPConnection_
    {
        public ConnType_ type_;                               /**< Communication type. */
        /// <summary>
        /// Embedded by value, so the three Kerberos string pointers sit inline in this struct's
        /// native layout.
        /// </summary>
        public KerberosConnection_ krbConn_;               /**< Information for Kerberos. */

        /// <summary>
        /// Each LPStr string gets a native copy that lives only for the call it is passed in, so
        /// native code must copy anything it keeps.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string serverName_;                         /**< Server address. */
        /// <summary>
        /// The port travels as text, for example "389" or "636" as the ConnType_ notes give.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string port_;                               /**< Port number. */
        [MarshalAs(UnmanagedType.LPStr)]
        public string userId_;                             /**< User ID used in Simple Bind. */
        [MarshalAs(UnmanagedType.LPStr)]
        public string password_;                           /**< Password used in Simple Bind. */
        public BindType_ authType_;                           /**< Sets authentication type. */
        [MarshalAs(UnmanagedType.LPStr)]
        public string url_;                                /**< A URI including service type, hostname and port number. */
        [MarshalAs(UnmanagedType.LPStr)]
        public string base_dn_;                            /**< The string used as the Base DN when searching. */
        /// <summary>
        /// A bool field marshals by default as a 4-byte integer, so the native field must be
        /// int-sized.
        /// </summary>
        public bool untrust_cert_;                              /**< Whether to apply trusted authentication certificate */
        public int NetworkTimeout_;                                 /**< Time to wait for connection(Unit: second) */
    }
}
