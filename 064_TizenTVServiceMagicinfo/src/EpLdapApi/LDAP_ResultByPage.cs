/*
 * Managed counterpart of LDAPResultByPage_, holding results as a List<LDAP_Result> instead of a
 * raw pointer, with 1-based pages.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    public struct LDAP_ResultByPage
    {
        public List<LDAP_Result> result_;
        public int resLen_;                      /**< Number of resultPtr */
        public int IPageno;                     /**< Page Number. 1~ */
        public bool BMorePage;
    }
}
