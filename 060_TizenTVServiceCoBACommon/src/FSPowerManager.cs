using System;
using System.Collections.Generic;
using Tizen.TV.System.Manager;
using DevicePower = Tizen.TV.System.Manager.PowerState;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The TV's power state as the CoBA parts see it, one state for the process: a new
    /// FSPowerManager reads it, SetPowerState changes it and tells every listener set on any
    /// FSPowerManager (current, previous). It follows the device's power (Deviced): Normal is
    /// ACTIVE, Off POWER_OFF, the standby and suspend states SUSPENDED; a change to Normal from
    /// another state is told as POWER_ON (just powered on), then ACTIVE.
    /// </summary>
    public class FSPowerManager
    {
        public enum State
        {
            UNKNOWN = 0,
            ACTIVE,
            SUSPENDED,
            POWER_OFF,
            TERMINATE,
            // Just powered on: the state while a power-on is told, before ACTIVE; not ACTIVE.
            POWER_ON,
            // The names callers use.
            ON = ACTIVE, On = ACTIVE, Running = ACTIVE, Foreground = ACTIVE,
            SUSPEND = SUSPENDED, STANDBY = SUSPENDED, Standby = SUSPENDED, Background = SUSPENDED,
            Off = POWER_OFF, INSTANT_OFF = POWER_OFF,
        }

        public interface IListener
        {
            void OnPowerChange(State current, State previous);
        }

        private static readonly object stateLock = new object();
        private static State current = Of(Deviced.DevicePowerGetState());
        private static readonly List<IListener> listeners = new List<IListener>();

        static FSPowerManager()
        {
            Deviced.StateChanged += (s, e) =>
            {
                if (e.CurState == DevicePower.Normal && e.PrevState != DevicePower.Normal)
                {
                    new FSPowerManager().SetPowerState(State.POWER_ON);
                }
                new FSPowerManager().SetPowerState(Of(e.CurState));
            };
        }

        private static State Of(DevicePower state)
        {
            return state == DevicePower.Normal ? State.ACTIVE : state == DevicePower.Off ? State.POWER_OFF : State.SUSPENDED;
        }

        public State PowerState()
        {
            lock (stateLock)
            {
                return current;
            }
        }

        public void SetListener(IListener listener)
        {
            lock (stateLock)
            {
                if (listener != null && listeners.Contains(listener) == false)
                {
                    listeners.Add(listener);
                }
            }
        }

        public void RemoveListener(IListener listener)
        {
            lock (stateLock)
            {
                listeners.Remove(listener);
            }
        }

        public void SetPowerState(State state)
        {
            State previous;
            IListener[] notify;
            lock (stateLock)
            {
                previous = current;
                if (previous == state)
                {
                    return;
                }
                current = state;
                notify = listeners.ToArray();
            }
            FSLogger.InfoC("Power state %s1 -> %s2", s1: FSLogger.GetEnumName(previous), s2: FSLogger.GetEnumName(state));
            foreach (var l in notify)
            {
                l.OnPowerChange(state, previous);
            }
        }
    }
}
