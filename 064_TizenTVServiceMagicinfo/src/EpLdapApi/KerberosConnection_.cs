using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    /// <summary>
    /// Embedded by value in LDAPConnection_, so changing these fields shifts that struct's native
    /// layout too.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KerberosConnection_
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string realm;                        /**< Realm domain string to be used with Kerberos */
        [MarshalAs(UnmanagedType.LPStr)]
        public string KDC_host;                     /**< The authentication server address */
        [MarshalAs(UnmanagedType.LPStr)]
        public string KDC_port;                     /**< The authentication server port */
    }
}
