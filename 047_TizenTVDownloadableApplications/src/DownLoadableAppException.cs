using System;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// A request to the web-app service was refused or failed.
    /// </summary>
    public class DownLoadableAppException : Exception
    {
        public DownLoadableAppException(string message) : base(message)
        {
        }

        public DownLoadableAppException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public string ErrorMessage => Message;
    }
}
