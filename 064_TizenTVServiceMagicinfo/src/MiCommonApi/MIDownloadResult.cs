/*
 * Download result codes, with zero for no error and 2000 to 2004 for kinds of failure. Because
 * they are static readonly rather than const, they can't be used as switch case labels, and the
 * private constructor blocks instances.
 */
using System.Xml.Serialization;


namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIDownloadResult
    {
        public static readonly int DOWN_ERROR_NONE = 0;
        public static readonly int DOWN_ERROR_NETWORK = 2000;
        public static readonly int DOWN_ERROR_FILESERVER = 2001;
        public static readonly int DOWN_ERROR_APPROVED = 2002;
        public static readonly int DOWN_ERROR_STORAGE = 2003;
        public static readonly int DOWN_ERROR_REJECTED = 2004;

        private MIDownloadResult() { }
    }
}
