/*
 * Declares the public static log tag string for this namespace's messages.
 */
namespace Tizen.TV.Service.Magicinfo.EpKerberosApi
{
    public class EPKerberosUtil
    {
        public static string LogTag = "ep-kerberos-api-cs";
    }
}
