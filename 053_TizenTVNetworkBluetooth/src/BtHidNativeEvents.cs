/*
 * Wraps values reported by Bluetooth HID remote-control events into EventArgs objects for event
 * handlers. Each class takes its payload through an internal constructor, so only code in this
 * assembly can create one. The payload is kept in a private field and exposed through a get-only
 * property. No class offers a setter, so a handler can read what was reported but cannot replace
 * it for other handlers of the same event. No class checks or converts its input, except that the
 * firmware update progress byte is widened to int on read.
 */
using System;

namespace Tizen.TV.Network.Bluetooth
{
    public class BtHidNotifyBatteryStatusReceivedEventArgs : EventArgs
    {
        private BtHidBatteryStatusInfoStruct _battery_status;
        /// <summary>
        /// Stores the battery payload as given, and the property below returns this same field.
        /// </summary>
        internal BtHidNotifyBatteryStatusReceivedEventArgs(BtHidBatteryStatusInfoStruct battery_status)
        {
            _battery_status = battery_status;
        }

        /// <summary>
        /// The battery status info.
        /// </summary>
        public BtHidBatteryStatusInfoStruct battery_status
        {
            get
            {
                return _battery_status;
            }
        }
    }

    public class BtHidSmartRcFwUpdateStatusEventArgs : EventArgs
    {
        private int _result;
        private byte _progress;
        /// <summary>
        /// result is kept as the raw int reported with the update, while progress arrives as a
        /// byte, which limits it to 0 through 255.
        /// </summary>
        internal BtHidSmartRcFwUpdateStatusEventArgs(int result, byte progress)
        {
            _result = result;
            _progress = progress;
        }
        public int result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Widens the stored byte to int, so values stay in 0 to 255 and never turn negative; for
        /// example, a stored 200 reads back as 200.
        /// </summary>
        public int progress
        {
            get
            {
                return _progress;
            }
        }
    }

    public class BtHidMbrReturnReceiveEventArgs : EventArgs
    {
        private BtHidMbrReturnStruct _mbr_return;
        internal BtHidMbrReturnReceiveEventArgs(BtHidMbrReturnStruct mbr_return)
        {
            _mbr_return = mbr_return;
        }

        public BtHidMbrReturnStruct mbr_return
        {
            get
            {
                return _mbr_return;
            }
        }
    }

    public class BtHidSensorDataReceiveEventArgs : EventArgs
    {
        private SmartRcSensorDataStruct _sensor_data;
        /// <summary>
        /// Sensor data is stored without any validation or transformation.
        /// </summary>
        internal BtHidSensorDataReceiveEventArgs(SmartRcSensorDataStruct sensor_data)
        {
            _sensor_data = sensor_data;
        }

        public SmartRcSensorDataStruct sensor_data
        {
            get
            {
                return _sensor_data;
            }
        }
    }

    public class BtHidNotifySmartRcSendCmdStatusEventArgs : EventArgs
    {
        private int _result;
        /// <summary>
        /// Carries only the int result of a send-command notification, with no progress value,
        /// unlike the firmware update args.
        /// </summary>
        internal BtHidNotifySmartRcSendCmdStatusEventArgs(int result)
        {
            _result = result;
        }

        public int result
        {
            get
            {
                return _result;
            }
        }
    }

    public class BtHidSmartRcTputModeEventArgs : EventArgs
    {
        private SmartRcThroughputDataStruct _tput_data;
        /// <summary>
        /// Throughput data is stored as passed, with no range or content checks.
        /// </summary>
        internal BtHidSmartRcTputModeEventArgs(SmartRcThroughputDataStruct tput_data)
        {
            _tput_data = tput_data;
        }

        public SmartRcThroughputDataStruct tput_data
        {
            get
            {
                return _tput_data;
            }
        }
    }

    public class BtHidFarFieldVoiceDataReceiveCbEventArgs : EventArgs
    {
        private BTHidFarFieldVoiceDataStruct _rc_voice_data;
        /// <summary>
        /// Far-field voice data is kept as given and returned unchanged by rc_voice_data.
        /// </summary>
        internal BtHidFarFieldVoiceDataReceiveCbEventArgs(BTHidFarFieldVoiceDataStruct rc_voice_data)
        {
            _rc_voice_data = rc_voice_data;
        }

        public BTHidFarFieldVoiceDataStruct rc_voice_data
        {
            get
            {
                return _rc_voice_data;
            }
        }
    }

    public class BtHidBleVoiceInfoReceiveCbEventArgs : EventArgs
    {
        private BTHidBleVoiceInfoStruct _ble_voice_info;
        internal BtHidBleVoiceInfoReceiveCbEventArgs(BTHidBleVoiceInfoStruct ble_voice_info)
        {
            _ble_voice_info = ble_voice_info;
        }

        public BTHidBleVoiceInfoStruct ble_voice_info
        {
            get
            {
                return _ble_voice_info;
            }
        }
    }

    public class BtHidSmartRcGripSensorStateChangedCbEventArgs : EventArgs
    {
        private bt_hid_sc_grip_sensor_state_e _grip_sensor_state;
        /// <summary>
        /// The grip state is stored without checking that it is a defined enum member, so any
        /// underlying value cast to the enum passes through unchanged.
        /// </summary>
        internal BtHidSmartRcGripSensorStateChangedCbEventArgs(bt_hid_sc_grip_sensor_state_e grip_sensor_state)
        {
            _grip_sensor_state = grip_sensor_state;
        }

        public bt_hid_sc_grip_sensor_state_e grip_sensor_state
        {
            get
            {
                return _grip_sensor_state;
            }
        }
    }
}
