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
        Cancel,
        // The names the CoBA 2.0 core (022) uses: downloaded, or already there unchanged.
        FS_DOWNLOAD_OK = Success,
        FS_DOWNLOAD_EXISTS_OK = Equal,
        // 009: the file is already there unchanged.
        Duplicate = Equal,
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
