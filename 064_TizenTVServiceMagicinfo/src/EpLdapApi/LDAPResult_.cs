/*
 * Sequential native layout of one LDAP entry: attributes and dn stay raw pointers, and attLen
 * gives the attribute count.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    [StructLayout(LayoutKind.Sequential)]
    public struct LDAPResult_
    {
        public IntPtr attributes;
        public int attLen;                                              /**< Length of iAttribute */
        public IntPtr dn;
    }
}
