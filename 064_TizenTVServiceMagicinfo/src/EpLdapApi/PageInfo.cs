namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    /*!
    * @brief The structure to access data involved in LDAP query.
    * @since_tizen 3.0
    */

    public struct PageInfo
    {
        /// <summary>
        /// Embedded by value in Query and Query_, so adding a field here changes Query_'s native
        /// layout.
        /// </summary>
        public int pageSize;              /**< Size of each page */
    }
}
