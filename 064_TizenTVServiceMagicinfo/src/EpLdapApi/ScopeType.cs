/*
 * Search scope for LDAP queries; subtree search is the only declared value, so it is 0.
 */
namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    public enum ScopeType
    {
        SCOPE_SUBTREE_TYPE, /**< search subtree. */
    }
}
