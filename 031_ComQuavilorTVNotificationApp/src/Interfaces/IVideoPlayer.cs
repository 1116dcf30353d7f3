using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.FLUX;
using Tizen.TV.NUI.VideoWindowControl;

namespace Com.Quavilor.TV.NotificationApp.Interfaces
{
    /// <summary>
    /// A player of a notification's video inside a banner (MMVideoPlayer): start and stop, its state
    /// events, the place of its window and the control of that window.
    /// </summary>
    public interface IVideoPlayer : IDisposable
    {
        event Action Started;
        event Action Stopped;
        event Action<string> ErrorOccured;
        event Action Prepared;
        event Action Playing;

        IntPtr Handle { get; }
        Type Type { get; }

        Task Start(CancellationToken ct);
        void Stop();
        void UpdatePosition(RotationType rotationType, UnitPosition unitPosition, UnitSize unitSize);
        IVideoWindowControl GetVideoWindowControl();
    }
}
