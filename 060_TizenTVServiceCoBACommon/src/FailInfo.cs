/*
 * Holds a URL with its FailCase and a maxSize, all set by the constructor and still settable
 * through the public properties.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    public class FailInfo
    {
        public string url { get; set; }

        public FailCase failcase { get; set; }

        public int maxSize { get; set; }

        public FailInfo(string url, FailCase failcase, int maxSize)
        {
            this.url = url;
            this.failcase = failcase;
            this.maxSize = maxSize;
        }
    }
}
