using System;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Provides the information of PowerStateChanged event.
    /// <export_api><exclude/></export_api>
    /// </summary>
    public class PowerStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The previous power state.
        /// </summary>
        public PowerState PrevState { get; internal set; }
        /// <summary>
        /// The current power state.
        /// </summary>
        public PowerState CurState { get; internal set; }
        /// <summary>
        /// The previous ambient mode.
        /// </summary>
        public AmbientMode PrevMode { get; internal set; }
        /// <summary>
        /// The current ambient mode.
        /// </summary>
        public AmbientMode CurMode { get; internal set; }
    }

    /// <summary>
    /// Provides the information of PowerStateChanging event.
    /// <export_api><exclude/></export_api>
    /// </summary>
    public class PowerStateChangingEventArgs : EventArgs
    {
        /// <summary>
        /// The next power state to be changed.
        /// </summary>
        public PowerState NextState { get; internal set; }
        /// <summary>
        /// The power of extended mode.
        /// </summary>
        public PowerOffType OffType { get; internal set; }
    }

    /// <summary>
    /// Gets the wake up information.
    /// </summary>
    public class WakeUpEventArgs : EventArgs
    {
        /// <summary>
        /// The wake-up reason from off to on.
        /// </summary>
        public PowerWakeupReason Reason { get; internal set; }
        /// <summary>
        /// The Wake-Up info from off to on.
        /// </summary>
        public BootInfo Info;
    }

    /// <summary>
    /// Gets the off reason.
    /// </summary>
    public class PowerOffEventArgs : EventArgs
    {
        /// <summary>
        /// The power-off reason.
        /// </summary>
        public PowerOffReason Reason { get; internal set; }
        /// <summary>
        /// The type of power-off.
        /// </summary>
        public PowerOffType OffType { get; internal set; }
        /// <summary>
        /// To check power off in active mode.
        /// </summary>
        public bool InActiveMode { get; internal set; }
    }

    /// <summary>
    /// The wake-up information provider.
    /// </summary>
    /// <remarks>
    /// This BootInfo class represent the information on the source of the power-up event.
    /// </remarks>
    public class BootInfo
    {
        /// <param name="reason">Reason of wake-up behavior.</param>
        /// <param name="subreason">The sub-reason of wake-up behavior.</param>
        /// <param name="reasonid">Identifier for wake-up reason.</param>
        /// <param name="powerstate">Power state of model.</param>
        /// <param name="lowpower">Model specific power extended mode.</param>
        /// <param name="standby_reboot">Specific to st product</param>
        /// <param name="description">Detailed wake-Up source name.</param>
        public BootInfo (string reason, string subreason, int reasonid, int powerstate, bool lowpower, bool standby_reboot, string description)
        {
            // Stores the values as given, with no validation. Null strings stay null, and ReasonId
            // and PowerState keep whatever raw integers the source supplied.
            Reason = reason;
            SubReason = subreason;
            ReasonId = reasonid;
            PowerState = powerstate;
            LowPower = lowpower;
            StandbyReboot = standby_reboot;
            Description = description;
        }

        /// <summary>
        /// Gets the wakeup reason.
        /// </summary>
        public string Reason {get;}
        /// <summary>
        /// Gets the wake-up subreason.
        /// </summary>
        public string SubReason {get;}
        /// <summary>
        /// Gets the detailed description of wake-up info.
        /// </summary>
        public string Description {get;}
        /// <summary>
        /// Gets the wakeup reason id.
        /// </summary>
        public int ReasonId {get;}
        /// <summary>
        /// Gets the power state of the model.
        /// </summary>
        public int PowerState {get;}
        /// <summary>
        /// Gets the model specific power extended mode.
        /// </summary>
        public bool LowPower {get;}
        /// <summary>
        /// Gets the state of wake-up reboot behavior.
        /// </summary>
        public bool StandbyReboot {get;}
    }
}
