/*
 * Declares the public static log tag string for this namespace's messages.
 */
namespace Tizen.TV.Service.Magicinfo.EpSystemApi
{
    public class EPSystemAPIUtil
    {
        public static string LogTag = "ep-system-api-cs";
    }
}
