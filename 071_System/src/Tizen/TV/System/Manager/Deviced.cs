using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// The device's power: its state, its ambient mode, the wake-up reason, and the events of
    /// power state changes and of entering standby, over the device daemon's library.
    /// </summary>
    public static class Deviced
    {
        /// <summary>The record the device daemon hands to a power state change.</summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PowerStateChangeInfo
        {
            public PowerState prev_state;
            public PowerState cur_state;
            public AmbientMode prev_mode;
            public AmbientMode cur_mode;
        }

        /// <summary>The record the device daemon hands to a power-off or standby.</summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PowerOffInfo
        {
            public PowerOffReason reason;
            public PowerOffType type;
            public int in_active_mode;
        }

        public static PowerState DevicePowerGetState()
        {
            return Interop.Deviced.device_power_get_state();
        }

        public static int DevicePowerSetState(PowerState state, int force)
        {
            return Interop.Deviced.device_power_set_state(state, force);
        }

        public static PowerWakeupReason DevicePowerGetWakeupReason()
        {
            return Interop.Deviced.device_power_get_wakeup_reason();
        }

        public static AmbientMode GetAmbientMode()
        {
            return Interop.Deviced.device_power_get_ambient_mode();
        }

        public static AmbientModeType GetAmbientModeType()
        {
            return Interop.Deviced.device_power_get_ambient_mode_type();
        }

        public static int GetAmbientType()
        {
            return Interop.Deviced.device_power_get_ambient_type();
        }

        private static readonly object eventLock = new object();
        private static EventHandler<PowerStateChangedEventArgs> stateChanged;
        private static Interop.Deviced.PowerStateChangedCb stateChangedCb;

        /// <summary>
        /// Raised after the power state changed; subscribes to the daemon with the first handler.
        /// </summary>
        public static event EventHandler<PowerStateChangedEventArgs> StateChanged
        {
            add
            {
                lock (eventLock)
                {
                    if (stateChanged == null)
                    {
                        stateChangedCb = (info, data) =>
                        {
                            PowerStateChangeInfo change = Marshal.PtrToStructure<PowerStateChangeInfo>(info);
                            stateChanged?.Invoke(null, new PowerStateChangedEventArgs
                            {
                                PrevState = change.prev_state,
                                CurState = change.cur_state,
                                PrevMode = change.prev_mode,
                                CurMode = change.cur_mode,
                            });
                            return 0;
                        };
                        Interop.Deviced.device_power_subscribe_state_changed_event(stateChangedCb, IntPtr.Zero);
                    }
                    stateChanged += value;
                }
            }
            remove
            {
                lock (eventLock)
                {
                    stateChanged -= value;
                    if (stateChanged == null && stateChangedCb != null)
                    {
                        Interop.Deviced.device_power_unsubscribe_state_changed_event(stateChangedCb);
                        stateChangedCb = null;
                    }
                }
            }
        }

        private static EventHandler<PowerOffEventArgs> enteredStandby;
        private static Interop.Deviced.PowerOffCb standbyCb;

        /// <summary>
        /// Raised when the set goes to standby in the background; subscribes with the first handler.
        /// </summary>
        public static event EventHandler<PowerOffEventArgs> EnteredBackGroundStandby
        {
            add
            {
                lock (eventLock)
                {
                    if (enteredStandby == null)
                    {
                        standbyCb = (info, data) =>
                        {
                            PowerOffInfo off = Marshal.PtrToStructure<PowerOffInfo>(info);
                            enteredStandby?.Invoke(null, new PowerOffEventArgs
                            {
                                Reason = off.reason,
                                OffType = off.type,
                                InActiveMode = off.in_active_mode != 0,
                            });
                            return 0;
                        };
                        Interop.Deviced.device_power_subscribe_standby_event(standbyCb, IntPtr.Zero);
                    }
                    enteredStandby += value;
                }
            }
            remove
            {
                lock (eventLock)
                {
                    enteredStandby -= value;
                    if (enteredStandby == null && standbyCb != null)
                    {
                        Interop.Deviced.device_power_unsubscribe_standby_event(standbyCb);
                        standbyCb = null;
                    }
                }
            }
        }
    }
}
