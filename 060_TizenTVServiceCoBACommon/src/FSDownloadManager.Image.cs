namespace Tizen.TV.Service.CoBA.Common
{
    public sealed partial class FSDownloadManager
    {
        /// <summary>Requests the image with no completion listener.</summary>
        public bool RequestDownloadImage(FSUrl url)
        {
            return RequestDownloadImage(url, (FSListener)null);
        }
    }
}
