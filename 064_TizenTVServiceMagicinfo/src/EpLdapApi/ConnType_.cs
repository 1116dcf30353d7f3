namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    /// <summary>
    /// Goes to native code as an int by position, from SIMPLE at 0 to TLS_SSL at 3.
    /// </summary>
    public enum ConnType_
    {
        LDAP_SIMPLE_, /**< simple connection. [LDAP:389]*/
        LDAP_TLS_, /**< TTLS connection. [LDAP TLS:389]*/
        LDAP_SSL_, /**< SSL connection. [LDAP SSL:636]*/
        LDAP_TLS_SSL_ /**< TTLS + SSL connection. [LDAP TLS + SSL:636]*/
    }
}
