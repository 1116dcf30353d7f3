/*
 * Native-layout form of Query: filter marshals as a C string, and the attribute list becomes a raw
 * pointer with an attLen count.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Query_
    {
        public ScopeType scope;
        [MarshalAs(UnmanagedType.LPStr)]
        public string filter;
        public IntPtr attributes;
        public int attLen;
        public PageInfo page;
        public int iTimeout;
    }
}
