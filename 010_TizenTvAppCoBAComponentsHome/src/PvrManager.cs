/*
 * Relays scheduled-recording start events from the PVR service to subscribers. On PVR-capable
 * devices the singleton's constructor registers OnPvrRecordingEvent with RegisterAPI, and the
 * finalizer removes it again. Subscribers are held through weak references, while callbackHolders
 * ties each delegate's lifetime to its target object, so a subscriber that is collected drops out
 * without unregistering. When a scheduled recording starts, the handler may show a recording
 * notice, and then Notify copies the live callbacks under the lock and posts each one through
 * FSEventManager.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class PvrManager : Singleton<PvrManager>
    {
        PvrManager()
        {
            // On devices without PVR nothing is registered and registered stays false, so the
            // finalizer skips unregistering.
            if (!LiveTVUtil.IsPVRSupported())
            {
                return;
            }
            PvrService.GetRegisterAPIInstance();
            RegisterAPI.RegisterToOtherAppCb(this.OnPvrRecordingEvent, IntPtr.Zero);
            registered = true;
        }

        ~PvrManager()
        {
            if (registered)
            {
                RegisterAPI.UnRegisterToOtherAppCb(this.OnPvrRecordingEvent);
            }
        }

        public delegate void PvrRecordingEvent(PvrResultThirdPart result);

        public void RegisterRecordingEvent(PvrRecordingEvent callback)
        {
            lock (registeredCallbacks)
            {
                foreach (var item in registeredCallbacks)
                {
                    // Delegates compare by target and method, so registering the same handler
                    // twice is ignored; entries whose delegate is gone never match.
                    if (item.TryGetTarget(out PvrRecordingEvent cb) && cb == callback)
                    {
                        FSLogger.DebugC("Already Added");
                        return;
                    }
                }
                registeredCallbacks.Add(new WeakReference<PvrRecordingEvent>(callback));
                if (callback != null)
                {
                    // A static handler has no Target, so it is pinned to the manager itself and
                    // lives as long as the manager does.
                    callbackHolders.GetOrCreateValue(callback.Target ?? this).Add(callback);
                }
                FSLogger.DebugC("registeredCallbacks %s1 Total : %d1", callback?.ToString(), registeredCallbacks.Count);
            }
        }

        public void UnregisterRecordingEvent(PvrRecordingEvent callback)
        {
            lock (registeredCallbacks)
            {
                // Also removes entries whose delegate has been collected, so each unregister call
                // clears out stale references.
                registeredCallbacks.RemoveAll((item) =>
                {
                    item.TryGetTarget(out PvrRecordingEvent cb);
                    return cb == null || cb == callback;
                });
                if (callback != null && callbackHolders.TryGetValue(callback.Target ?? this, out List<PvrRecordingEvent> held))
                {
                    // Removing the delegate from its holder list lets it be collected once nothing
                    // else refers to it.
                    held.RemoveAll((d) => d == callback);
                }
                FSLogger.DebugC("UnregisterEventHandler %s1 Total : %d1", callback?.ToString(), registeredCallbacks.Count);
            }
        }
        internal void SetRecordingExceptionCase()
        {
            // Counts open exception cases, and each Set call needs a matching Unset. While the
            // count is above zero, a scheduled recording start may show the recording notice.
            recordingExceptionCase++;
        }

        internal void UnsetRecordingExceptionCase()
        {
            recordingExceptionCase--;
        }

        private void OnPvrRecordingEvent(PvrResultThirdPart result, IntPtr userData)
        {
            FSLogger.DebugC("-----------------------------------------");
            FSLogger.DebugC(" - method:     %s1", FSLogger.GetEnumName(result.method));
            FSLogger.DebugC(" - cmd:        %s1", FSLogger.GetEnumName(result.cmd));
            FSLogger.DebugC(" - serviceId:  %d1", result.serviceId);
            FSLogger.DebugC(" - result:     %s1", FSLogger.GetEnumName(result.result));
            FSLogger.DebugC("-----------------------------------------");

            // Only the start of a scheduled recording is acted on; any other method or command is
            // just logged.
            if (result.method == PsMethodThird.scheduled && result.cmd == PsCMD.recording)
            {
                FSLogger.InfoC("Scheduled recording is started. recordingExceptionCase [%d1]", recordingExceptionCase);
                // The notice needs both an open exception case and PIG autoplay support, but
                // subscribers are notified either way.
                if (recordingExceptionCase > 0 && LiveTVUtil.IsPIGAutoPlaySupport)
                {
                    ExceptionCase.ShowRecordingStarted();
                }
                Notify(result);
            }
        }

        private void Notify(PvrResultThirdPart result)
        {
            List<PvrRecordingEvent> notifyList = new List<PvrRecordingEvent>();
            // Live callbacks are copied under the lock and dispatched after it is released, so the
            // lock is not held while callbacks are sent.
            lock (registeredCallbacks)
            {
                foreach (WeakReference<PvrRecordingEvent> item in registeredCallbacks)
                {
                    item.TryGetTarget(out PvrRecordingEvent cb);
                    if (cb != null)
                    {
                        notifyList.Add(cb);
                    }
                }
            }

            foreach (PvrRecordingEvent callback in notifyList)
            {
                // Each callback is sent as its own event through FSEventManager rather than called
                // directly from the PVR callback.
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    callback.Invoke(result);
                });
            }
        }

        bool registered = false;

        List<WeakReference<PvrRecordingEvent>> registeredCallbacks = new List<WeakReference<PvrRecordingEvent>>();
        // Keeps each registered delegate alive for as long as its target lives.
        ConditionalWeakTable<object, List<PvrRecordingEvent>> callbackHolders = new ConditionalWeakTable<object, List<PvrRecordingEvent>>();
        int recordingExceptionCase = 0;
    }
}
