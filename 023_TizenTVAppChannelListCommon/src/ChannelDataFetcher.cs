using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Fetches a channel's programme data, title and logo off the UI thread, one request after the other. A request
    /// not forced is sent once per item (FetchRequestSent); a forced one always runs and refreshes the programme info.
    /// </summary>
    public static class ChannelDataFetcher
    {
        private static readonly object queueLock = new object();
        private static Task queue = Task.CompletedTask;

        public static void FetchData(ChannelItemData item, bool force)
        {
            if (item == null)
            {
                return;
            }
            lock (queueLock)
            {
                if (!force && item.FetchRequestSent)
                {
                    return;
                }
                item.FetchRequestSent = true;
                queue = queue.ContinueWith(_ =>
                {
                    try
                    {
                        if (force)
                        {
                            item.FetchProgramInfo();
                        }
                        else
                        {
                            item.FetchUIRelatedData(false);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error($"fetch of {item} failed: {e.Message}");
                    }
                }, TaskScheduler.Default);
            }
        }
    }

    /// <summary>
    /// Which services the recorder is recording: kept from the recorder's events (a successful recording command
    /// starts one, a failed one ends it).
    /// </summary>
    public class PVRState
    {
        private static readonly Lazy<PVRState> lazy = new Lazy<PVRState>(() => new PVRState());
        public static PVRState Instance => lazy.Value;

        private readonly HashSet<ulong> recording = new HashSet<ulong>();
        private readonly PvrResultThirdPartCb callback;

        private PVRState()
        {
            callback = OnRecorderEvent;
            RegisterAPI.RegisterToOtherAppCb(callback, IntPtr.Zero);
        }

        private void OnRecorderEvent(PvrResultThirdPart result, IntPtr userData)
        {
            if (result.cmd != PsCMD.recording)
            {
                return;
            }
            lock (recording)
            {
                if (result.result == PsResult.success)
                {
                    recording.Add(result.serviceId);
                }
                else
                {
                    recording.Remove(result.serviceId);
                }
            }
            EventManager.Instance.SendEvent(Event.PVRStateChanged, result.serviceId);
        }

        public RecordingMode IsRecordingOrTimeShift(ulong serviceId)
        {
            lock (recording)
            {
                return recording.Contains(serviceId) ? RecordingMode.Recording : RecordingMode.NotRecording;
            }
        }
    }

    /// <summary>Predicate holder for List&lt;ChannelItemData&gt;.Find: the item of a service id.</summary>
    public class ChannelItemDataSearch
    {
        private readonly ulong serviceId;

        public ChannelItemDataSearch(ulong serviceId)
        {
            this.serviceId = serviceId;
        }

        public bool ByServiceId(ChannelItemData item) => item != null && item.ServiceId == serviceId;
    }
}
