using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    /*!
    * @brief The structure to access data involved in LDAP attributes.
    * @since_tizen 3.0
    */
    public struct LDAP_Attribute
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string AttributeName; /**< Attribute name. */
        public List<string> AttributeValues; /**< Value(s) of the attribute */
        /// <summary>
        /// Nothing links AttValLen to AttributeValues.Count; set both together when building an
        /// attribute.
        /// </summary>
        public int AttValLen; /**< Count of Values */
    }
}
