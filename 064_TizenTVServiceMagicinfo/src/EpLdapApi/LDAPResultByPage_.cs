/*
 * Raw page of search results: result_ is an unmanaged pointer covering resLen_ entries, with a
 * 1-based page number.
 */
using System;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    public struct LDAPResultByPage_
    {
        public IntPtr result_;
        public int resLen_;                      /**< Number of resultPtr */
        public int iPageno_;                     /**< Page Number. 1~ */
        public bool bMorePage_;
    }
}
