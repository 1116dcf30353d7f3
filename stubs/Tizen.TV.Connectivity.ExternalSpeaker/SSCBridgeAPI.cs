// Stand-in for the TV platform's soundbar bridge (Tizen.TV.Connectivity.ExternalSpeaker.SSCBridgeAPI): the sound
// modes of a connected soundbar and its speaker list, over the bridge's bus connection. No soundbar is connected
// here: the mode list and speaker list are empty and Q-Symphony is unavailable (0). A mode set is the mode later
// read, and setting it raises SoundmodeChanged; the bus connection must be open for calls that need it.
using System;

namespace Tizen.TV.Connectivity.ExternalSpeaker
{
    /// <summary>A soundbar's sound mode, numbered as the soundbar reports it.</summary>
    public enum SoundmodeType
    {
    }

    public class SoundmodeEventArgs : EventArgs
    {
    }

    public class SSCServiceEvent : EventArgs
    {
        public int DataLen { get; set; }

        public int EventType { get; set; }
    }

    public static class SSCBridgeAPI
    {
        private static readonly object gate = new object();
        private static bool connected;
        private static SoundmodeType mode;

        public static event EventHandler<SoundmodeEventArgs> SoundmodeChanged;

        public static event EventHandler<SSCServiceEvent> SSCServiceNotify;

        /// <summary>Opens the bus connection; 0 on success.</summary>
        public static int InitDbusConnection()
        {
            lock (gate)
            {
                connected = true;
            }
            return 0;
        }

        public static int FiniDbusConnection()
        {
            lock (gate)
            {
                connected = false;
            }
            return 0;
        }

        /// <summary>1 when Q-Symphony can be used (a soundbar supporting it is connected), else 0; -1 without a bus connection.</summary>
        public static int getQSymphonyAvailable()
        {
            lock (gate)
            {
                return connected ? 0 : -1;
            }
        }

        /// <summary>The modes the connected soundbar offers.</summary>
        public static int[] GetModeList() => new int[0];

        public static SoundmodeType GetMode()
        {
            lock (gate)
            {
                return mode;
            }
        }

        /// <summary>Sets the soundbar's mode; 0 on success.</summary>
        public static int SetMode(SoundmodeType value)
        {
            lock (gate)
            {
                mode = value;
            }
            SoundmodeChanged?.Invoke(null, new SoundmodeEventArgs());
            return 0;
        }

        /// <summary>The soundbar's speaker list (none here); 0 on success.</summary>
        public static int GetSCL(out int count)
        {
            count = 0;
            return 0;
        }
    }
}
