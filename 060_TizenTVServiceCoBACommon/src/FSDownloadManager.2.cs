using System.Net.NetworkInformation;
using System.Collections.Concurrent;

using Tizen.Network.Connection;
using Tizen.Network.WiFi;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Unknown is 0, so a result that was never set reads as Unknown, not Fail.
    /// </summary>
    public enum FSDLResult
    {
        Unknown = 0,
        Success,
        SUCCESS = Success,
        Complete = Success,
        Fail,
        Equal,
        Cancel
    }

    public enum FailCase
    {
        ServerError = 0,
        OverSize
    }

    public interface IFSDownloadManagerListener
    {
        void OnDownloadComplete(bool success, FSDownloadManager.FSUrl url);
    }
}
