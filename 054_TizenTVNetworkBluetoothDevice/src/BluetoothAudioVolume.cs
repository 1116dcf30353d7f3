/*
 * Controls the volume of one Bluetooth speaker, identified by the address taken from that speaker
 * when the object is constructed. Construction needs the platform privilege and a true custom
 * boolean from system info, and throws without either. Every member then passes the stored address
 * to static BluetoothAudioVolumeImpl calls, so an instance holds no other state.
 */
using System;
using Tizen.TV.System;

namespace Tizen.TV.Network.BluetoothDevice
{
    public class BluetoothAudioVolume
    {
        const string logTag = "Tizen.TV.Network.BluetoothDevice";

        private string Address
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor of BluetoothAudioVolume.
        /// </summary>
        /// <param name="speaker">Speaker object that it want to get/set volume</param>
        public BluetoothAudioVolume(BluetoothSpeaker speaker)
        {
            if (BluetoothDevicePrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform") != true)
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }

            // The support check runs after the privilege check, so a caller without the privilege
            // gets MethodAccessException even on a supported device.
            if (!IsSupport())
            {
                throw new NotSupportedException("Only FLIP product supported");
            }

            // Only the address string is kept, so later changes to the speaker object do not
            // affect this instance.
            Address = speaker.Info.Address;
        }

        public event EventHandler<VolumeChangedEvnetArgs> VolumeChangedEventHandler
        {
            add
            {
                BluetoothAudioVolumeImpl.RegisterVolumeChangedEvent(Address, value);
            }
            remove
            {
                BluetoothAudioVolumeImpl.UnregisterVolumeChangedEvent(Address, value);
            }
        }

        public int GetVolume()
        {
            return BluetoothAudioVolumeImpl.GetVolume(Address);
        }
        
        public void SetVolume(int volume)
        {
            BluetoothAudioVolumeImpl.SetVolume(Address, volume);
        }
        
        public bool IsVolumeControllable()
        {
            return BluetoothAudioVolumeImpl.IsVolumeControllable(Address);
        }

        bool IsSupport()
        {
            return IsFlip();
        }

        bool IsFlip()
        {
            // Any exception while reading the setting is logged, and the method returns false,
            // which makes the constructor throw NotSupportedException.
            try
            {

                bool IwbSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");
                Log.Info(logTag, "IwbSupport:" + IwbSupport.ToString());
                return IwbSupport;
                
            }
            catch (Exception e)
            {
                Log.Info(logTag, "error:" + e.Message);
            }
            return false;
        }
    }
}
