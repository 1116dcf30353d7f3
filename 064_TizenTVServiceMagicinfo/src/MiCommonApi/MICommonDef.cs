/*
 * Log tag that the MiCommonApi classes pass to Log.Info.
 */
namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MICommonDef
    {
        public static string LogTag = "mi-common-api-cs";
    }
}
