/*
 * Declares the public static log tag string for this namespace's messages.
 */
namespace Tizen.TV.Service.Magicinfo.EpLdapApi
{
    public class EPLdapUtil
    {
        public static string LogTag = "ep-ldap-api-cs";
    }
}
