using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    /*!
    * @brief The structure to access data involved in LDAP attributes.
    * @since_tizen 3.0
    */
    [StructLayout(LayoutKind.Sequential)]
    public struct LDAPAttribute_
    {
        public IntPtr attributeName;                 /**< Attribute name. */
        /// <summary>
        /// attributeValues points at attValLen entries; read no further than that count.
        /// </summary>
        public IntPtr attributeValues;               /**< Value(s) of the attribute */
        public int attValLen; /**< Count of Values */
    }
}
