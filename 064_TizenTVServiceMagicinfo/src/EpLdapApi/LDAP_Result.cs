using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    /*!
    * @brief The structure to access data involved in LDAP attributes.
    * @since_tizen 3.0
    */
    public struct LDAP_Result
    {
        public List<LDAP_Attribute> Attributes;
        /// <summary>
        /// AttLen is separate from Attributes.Count; set both when building a result.
        /// </summary>
        public int AttLen;                    /**< Length of iAttribute */
        [MarshalAs(UnmanagedType.LPStr)]
        public string Dn;
    }
}
