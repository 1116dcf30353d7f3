namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    /*!
    * @brief    The enum type representing the set of values defining general LDAP session binding status.
    * @since_tizen 3.0
    */

    public enum BindType_
    {
        /// <summary>
        /// Position gives the marshalled value, 0 to 2; LDAPConnection_ carries the fields each
        /// bind kind needs.
        /// </summary>
        LDAP_BIND_SIMPLE_,                    /**< bind using User ID and password. */
        LDAP_BIND_ANONYMOUS_,            /**< anonymous bind. */
        LDAP_BIND_KERBEROS_                     /**< bind using Kerberos security protocol. */
    }
}
