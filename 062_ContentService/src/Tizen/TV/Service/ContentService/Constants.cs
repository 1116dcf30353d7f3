/*
 * Holds the log tag used by the content service's log calls.
 */
namespace Tizen.TV.Service.ContentService
{
    public class Constants
    {
        public static readonly string LOGTAG = "csapi-contentservice";
    }
}
