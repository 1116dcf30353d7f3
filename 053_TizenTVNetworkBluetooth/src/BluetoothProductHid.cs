using System;
using Tizen.Network.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// BT HID Event for Product
    /// </summary>
    public class BtHidSetMobileRcDataReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// Holds a copy of the struct taken when the event is raised, so later native updates do
        /// not change it.
        /// </summary>
        private BtHidMobileRcDataStruct _mobile_rc_data;
        internal BtHidSetMobileRcDataReceiveEventArgs(BtHidMobileRcDataStruct mobile_rc_data)
        {
            _mobile_rc_data = mobile_rc_data;
        }

        /// <summary>
        /// The mobile RC data received with the HID SetMobileRcData indication
        /// </summary> 
        public BtHidMobileRcDataStruct mobile_rc_data
        {
            get { return _mobile_rc_data; }
        }
    }

    /// <summary>
    /// A BtHidProduct class that provides low level access to Bluetooth HID Service.
    /// </summary>
    public class BluetoothProductHid
    {
        /// <summary>
        /// A BtHidSetMobileRcDataReceiveEventHandler Event Handler to receive SetMobileRcData indication.
        /// </summary>
        public static event EventHandler <BtHidSetMobileRcDataReceiveEventArgs> _BtHidSetMobileRcDataReceiveRequest
        {
            add
            {
                // Every public event forwards to the singleton implementation, so all handlers
                // share one underlying subscription list.
                BluetoothProductHidImpl.Instance.BtHidSetMobileRcDataReceiveEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSetMobileRcDataReceiveEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidNotifyBatteryStatusReceivedEventHandler Event Handler to receive Notify Battery Status Received.
        /// </summary>
        public static event EventHandler <BtHidNotifyBatteryStatusReceivedEventArgs> _BtHidNotifyBatteryStatusReceivedRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidNotifyBatteryStatusReceivedEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidNotifyBatteryStatusReceivedEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidSmartRcFwUpdateStatusEvent Event Handler to receive smart Rc Fw Update Status.
        /// </summary>
        public static event EventHandler <BtHidSmartRcFwUpdateStatusEventArgs> _BtHidSmartRcFwUpdateStatusRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcFwUpdateStatusEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcFwUpdateStatusEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidMbrReturnReceiveEvent Event Handler to receive MbrReturnReceive.
        /// </summary>
        public static event EventHandler <BtHidMbrReturnReceiveEventArgs> _BtHidMbrReturnReceiveRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidMbrReturnReceiveEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidMbrReturnReceiveEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidSensorDataReceiveEvent Event Handler to receive Sensor data.
        /// </summary>
        public static event EventHandler <BtHidSensorDataReceiveEventArgs> _BtHidSensorDataReceiveRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSensorDataReceiveEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSensorDataReceiveEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidNotifySmartRcSendCmdStatus Event Handler to receive smart Rc send command status.
        /// </summary>
        public static event EventHandler <BtHidNotifySmartRcSendCmdStatusEventArgs> _BtHidNotifySmartRcSendCmdStatusRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidNotifySmartRcSendCmdStatusEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidNotifySmartRcSendCmdStatusEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidSmartRcTputModeEvent Event Handler to receive smart Rc TPut mode.
        /// </summary>
        public static event EventHandler <BtHidSmartRcTputModeEventArgs> _BtHidSmartRcTputModeRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcTputModeEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcTputModeEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidFarFieldVoiceDataReceiveCbEvent Event Handler to receive far field voice data.
        /// </summary>
        public static event EventHandler <BtHidFarFieldVoiceDataReceiveCbEventArgs> _BtHidFarFieldVoiceDataReceiveCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidFarFieldVoiceDataReceiveCbEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidFarFieldVoiceDataReceiveCbEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidBleVoiceInfoReceiveCbEvent Event Handler to receive BLE Voice information.
        /// </summary>
        public static event EventHandler <BtHidBleVoiceInfoReceiveCbEventArgs> _BtHidBleVoiceInfoReceiveCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidBleVoiceInfoReceiveCbEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidBleVoiceInfoReceiveCbEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidAudioDataReceiveCbEvent Event Handler to receive Audio Data.
        /// </summary>
        public static event EventHandler <BtHidAudioDataReceiveCbEventArgs> _BtHidAudioDataReceiveCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidAudioDataReceiveCbEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidAudioDataReceiveCbEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidSmartRcConnectionCbEvent Event Handler to receive Connection details.
        /// </summary>
        public static event EventHandler <BtHidSmartRcConnectionCbEventArgs> _BtHidSmartRcConnectionCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcConnectionCbEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcConnectionCbEvent -= value;
            }
        }

        /// <summary>
        /// A BtHidDeviceSpecificBondedDevInfoCbEvent Event Handler to receive Device Specific Bonded Device Info.
        /// </summary>
        public static event EventHandler <BtHidDeviceSpecificBondedDevInfoEventArgs> _BtHidDeviceSpecificBondedDevInfoCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidDeviceSpecificBondedDevInfoCbEvent += value;
            }

            remove
            {
                BluetoothProductHidImpl.Instance.BtHidDeviceSpecificBondedDevInfoCbEvent -= value;
            }
        }

        public static event EventHandler<BtHidSmartRcGripSensorStateChangedCbEventArgs> BtHidSmartRcGripSensorStateChanged
        {
            add
            {
                // Touching Instance can run its type initializer. A failure there is unwrapped so
                // callers see the original exception rather than TypeInitializationException.
                try
                {
                    BluetoothProductHidImpl.Instance.BtHidSmartRcGripSensorStateChangedCbEvent += value;
                }
                catch (System.TypeInitializationException te)
                {
                    // Rethrowing InnerException in this way resets its stack trace to this point.
                    throw te.InnerException;
                }
            }
            remove
            {
                try
                {
                    // Remove is unwrapped the same way as add, so both report the same exception
                    // type when initialization fails.
                    BluetoothProductHidImpl.Instance.BtHidSmartRcGripSensorStateChangedCbEvent -= value;
                }
                catch (System.TypeInitializationException te)
                {
                    throw te.InnerException;
                }
            }
        }

        /// <summary>
        /// send Rc command
        /// </summary>
        /// <param name="">Remote Address</param> 
        /// <param name="">data containing key code from mobile RC</param>
        /// <param name="">length of the received data</param>
        public static void BtHidSendRcCommand(string remote_address, byte[] data, short length)
        {
           if (BluetoothProductAdapter.IsBluetoothEnabled)
           {
              // The length is passed separately from the array and is not checked against
              // data.Length here. Callers must keep it within the array.
              int ret = Interop.Bluetooth.BtHidSendRcCommand(remote_address, data, length);
              if (ret != (int)BluetoothError.None)
              {
                  Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSendRcCommand, Error - " + (BluetoothError)ret);
                  BluetoothErrorFactory.ThrowBluetoothException(ret);
              }
           }
           else
           {
              BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
           }
        }

        /// <summary>
        /// send device command
        /// </summary>
        /// <param name="">BD address of headless device</param> 
        /// <param name="">Device type(TV:01, Fridge:02, AC:03, Exit:04)</param>
        /// <param name="">Device cmd from mobile RC(POWER_ON:00, POWER_OFF:01)</param>
        public static void BtHidSendDeviceCommand(string remote_address, char device_type, char device_cmd)
        {
           if (BluetoothProductAdapter.IsBluetoothEnabled)
           {
              // The chars are passed as single codes, for example '1' for a device type or
              // command, exactly as the caller supplies them.
              int ret = Interop.Bluetooth.BtHidSendDeviceCommand(remote_address, device_type, device_cmd);
              if (ret != (int)BluetoothError.None)
              {
                  Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSendDeviceCommand, Error - " + (BluetoothError)ret);
                  BluetoothErrorFactory.ThrowBluetoothException(ret);
              }
           }
           else
           {
              BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
           }
        }

        /// <summary>
        /// Get Hid smart remote connection status
        /// </summary>
        /// <param name="">bool variable to check whether it connected or not</param>
        public static void BtHidGetSmartRemoteConnStatus(ref bool is_connected) 
        { 
           if (BluetoothProductAdapter.IsBluetoothEnabled)
           {
                  // is_connected is written only by native code. On any failure it keeps the
                  // caller's prior value before the exception is thrown.
                  int ret = Interop.Bluetooth.BtHidGetSmartRemoteConnStatus(ref is_connected);
                  if (ret != (int)BluetoothError.None)
                  {
                      Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidGetSmartRemoteConnStatus, Error - " + (BluetoothError)ret);
                      BluetoothErrorFactory.ThrowBluetoothException(ret);
                  }
              }
              else
              {
                  BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
              }
        }

        /// <summary>
        /// Get Hid smart RC battery status
        /// </summary>
        /// <param name="">Battery status of the smart RC</param>
        public static void BtHidGetSmartRcBatteryStatus(ref int status) 
        { 
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The raw status integer from native code is returned unchanged, with no range
                // mapping in this method.
                int ret = Interop.Bluetooth.BtHidGetSmartRcBatteryStatus(ref status);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidGetSmartRcBatteryStatus, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Set the Hid connection link mode - low latency / low power
        /// </summary>
        /// <param name="">Remote Address</param> 
        /// <param name="">True : no latency or False : low power</param> 
        public static void BtHidSetConnNoLatency(string remote_address, bool no_latency) 
        { 
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // True asks for the low-latency link mode and false for the low-power mode.
                int ret = Interop.Bluetooth.BtHidSetConnNoLatency(remote_address, no_latency);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSetConnNoLatency, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Update the smart Remote Control firmware
        /// </summary>
        /// <param name="">Remote Address</param> 
        /// <param name="">Path where binary available</param> 
        public static void BtHidUpdateSmartRcFw(string remote_address, string path) 
        {  
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Success here means only that the native call accepted the request. Progress
                // arrives later through _BtHidSmartRcFwUpdateStatusRequest.
                int ret = Interop.Bluetooth.BtHidUpdateSmartRcFw(remote_address, path);              
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidUpdateSmartRcFw, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get the smart Remote Control firmware version
        /// </summary>
        /// <param name="">Remote Address</param>
        /// <param name="">Version of the Firmware</param>
        public static void BtHidGetSmartRcFwVersion(string remote_address, ref int version) 
        {  
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // On failure, version holds whatever value it had before the call.
                int ret = Interop.Bluetooth.BtHidGetSmartRcFwVersion(remote_address, ref version);              
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidGetSmartRcFwVersion, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get the device type of the remote Control
        /// </summary>        
        public static void BtHidGetSmartRcDeviceType(out HidDeviceTypeEnum device_type)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {                
                // The native call assigns device_type through out, which satisfies the out
                // requirement on the enabled path.
                int ret = Interop.Bluetooth.BtHidGetSmartRcDeviceType(out device_type);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidGetSmartRcDeviceType, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // ThrowBluetoothException is followed by an assignment that the compiler requires
                // for the out parameter. The assignment is reached only if that call returns
                // without throwing.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
                device_type = HidDeviceTypeEnum.BT_HID_INVALID_DEVICE_TYPE;
            }
        }

        /// <summary>
        /// Called when we no longer wish to receive voice commands
        /// </summary>
        public static void BtHidRcStopSendingVoice(string remote_address)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This stop call goes straight to native code, while the start and extend calls go
                // through the implementation singleton.
                int ret = Interop.Bluetooth.BtHidRcStopSendingVoice(remote_address);               
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidRcStopSendingVoice, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Send haptic effect to the remote control
        /// </summary>
        /// <param name="">8-bit device status of haptic source</param> 
        /// <param name="">If true, remote control device always activates haptic</param>
        /// <param name="">Voltage level</param> 
        public static void BtHidSendHapticCommand(byte data, bool force, int voltages)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The haptic command names no address, so it targets whichever remote the native
                // layer selects. voltages is not range-checked here.
                int ret = Interop.Bluetooth.BtHidSendHapticCommand(data, force, voltages);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSendHapticCommand, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Send haptic data containing code for the the remote control
        /// </summary>
        /// <param name="">Remote address of device</param>
        /// <param name="">Data containing haptic code</param> 
        /// <param name="">length of the data</param> 
        public static void BtHidSendHapticData(string remote_address, byte[] data, ushort length)
         {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The ushort length is not checked against data here. Callers must ensure length
                // does not exceed data.Length.
                int ret = Interop.Bluetooth.BtHidSendHapticData(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSendHapticData, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Send measurement by range command to the remote control
        /// </summary>
        /// <param name="">Remote address of device</param>
        /// <param name="">Data containing device command</param> 
        /// <param name="">Length of the data</param> 
        public static void BtHidSendMbrCommand(string remote_address, byte[] data, ushort length)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Replies from the remote arrive asynchronously through
                // _BtHidMbrReturnReceiveRequest, not as a return value.
                int ret = Interop.Bluetooth.BtHidSendMbrCommand(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSendMbrCommand, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Send measurement by range data to the remote control
        /// </summary>
        /// <param name="">Remote address of device</param>
        /// <param name="">Data containing device command</param> 
        /// <param name="">Length of the data</param> 
        public static void BtHidSendMbrData(string remote_address, byte[] data, ushort length)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret = Interop.Bluetooth.BtHidSendMbrData(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSendMbrData, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Enable or Disable the GSR calibration
        /// </summary>
        /// <param name="">True or False</param>
        /// <param name="">Mode</param> 
        public static void BtHidSetCalibrationMode(bool enable, int mode)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The mode value is forwarded without validation, and its meaning is defined on
                // the native side.
                int ret = Interop.Bluetooth.BtHidSetCalibrationMode(enable, mode);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSetCalibrationMode, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Send Data such as IP address of MBP to the smart Remote Control
        /// </summary>
        /// <param name="">Remote address of device</param>
        /// <param name="">Data containing Remote Control Command</param> 
        /// <param name="">Length of the data</param> 
        public static void BtHidSendMobileRcStringData(string remote_address, byte[] data, ushort length)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The payload is raw bytes, so callers encode any string, such as an IP address,
                // before calling.
                int ret = Interop.Bluetooth.BtHidSendMobileRcStringData(remote_address, data, length);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidSendMobileRcStringData, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }    
        }

        /// <summary>
        /// Called when the system would like to start streaming audio packets
        /// </summary>  
        public static void BtHidRcStartSendingVoice(string remote_address)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Start goes through the singleton rather than plain interop, so the
                // implementation can do setup there before native code is called. Audio then
                // arrives via the audio and voice events.
                int ret = BluetoothProductHidImpl.Instance.BtHidRcStartSendingVoice(remote_address);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidRcStartSendingVoice, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Called when the system would like to start streaming audio packets.
        /// Data extend will be send if command not received inside timeout.
        /// </summary>
        public static void BtHidRcExtendSendingVoice(string remote_address)    
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Per the summary, this extend call asks for data to keep flowing if no command
                // arrives inside the timeout. It routes through the same singleton as start.
                int ret = BluetoothProductHidImpl.Instance.BtHidRcExtendSendingVoice(remote_address);              
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidRcExtendSendingVoice, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Called to get headless andriod paired or Smart remote bonded device address 
        /// </summary>
        /// <param name="">Output - Remote address string of the paired headless andriod or Smart remote control device</param>
        public static void BtHidRcGetSmartRcAddress(out string remote_address)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The implementation fills remote_address. On failure the out value it assigned is
                // left in place when the exception is thrown.
                int ret = BluetoothProductHidImpl.Instance.BtHidRcGetSmartRcAddress(out remote_address);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtHidRcGetSmartRcAddress, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
                // "0" only satisfies the out requirement and is reached only if the throw above
                // does not happen. Callers should not treat it as an address.
                remote_address = "0";
            }
        }
    }
}
