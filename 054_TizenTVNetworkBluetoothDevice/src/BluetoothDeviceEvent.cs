using System;
using System.Collections.Generic;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// It provides BluetoothSpeaker changed event handler.
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class BtSpkInfoChangedEventArgs : EventArgs
    {

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="speaker">BluetoothSpaeker</param>
        internal BtSpkInfoChangedEventArgs(BluetoothSpeaker speaker)
        {
            Speaker = speaker;
        }

        /// <summary>
        /// BluetoothSpeaker speaker.
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public BluetoothSpeaker Speaker { get; }
    }

    /// <summary>
    /// It provides LastBluetoothSpeaker changed event handler.
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class LastBtSpkInfoChangedEventArgs : EventArgs
    {

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="list">list of LastBluetoothSpeaker</param>
        internal LastBtSpkInfoChangedEventArgs(List<LastBluetoothSpeaker> list)
        {
            List = list;
        }

        /// <summary>
        /// LastBluetoothSpeaker speaker.
        /// List of registered speaker
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public List<LastBluetoothSpeaker> List { get; }
    }

    /// <summary>
    /// It provides connecting status changed event handler.
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class LastBtSpkConnectingStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="status"> ConnectingStatus</param>
        internal LastBtSpkConnectingStatusChangedEventArgs(ConnectingStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// ConnectingStatus status.
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public ConnectingStatus Status { get; }
    }

    /// <summary>
    /// Defines a struct of VolumeChangedEvnetArgs
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class VolumeChangedEvnetArgs : EventArgs
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="address">bluetooth speaker address</param>
        /// <param name="volume">bluetooth speaker volume</param>
        internal VolumeChangedEvnetArgs(string address, int volume)
        {
            Address = address;
            Volume = volume;
        }

        /// <summary>
        /// bluetooth speaker address, 'XX:XX:XX:XX:XX:XX'
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string Address { get; }

        /// <summary>
        /// bluetooth speaker volume, 0~100
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public int Volume { get; }
    }

}
