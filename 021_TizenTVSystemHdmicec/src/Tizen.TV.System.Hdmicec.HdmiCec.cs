/*
 * Exposes native HDMI-CEC operations from Interop.Hdmicec as static methods, plus a constructor
 * that only runs the privilege check. Each static method follows the same path: it writes an info
 * log under the "cs_cec" tag, calls HdmicecPrivilegeCheckUtil.IsAllowedStatic(), and throws
 * UnauthorizedAccessException when that returns false. Otherwise it forwards its arguments
 * unchanged and returns the native int status, or nothing for the void proxy calls. CecSetEnable
 * is the only method that validates an argument, and the no-argument
 * CecCheckReceiverAvailabilityInMultiView never reaches the native layer. The only shared state is
 * the static callback field.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Hdmicec
{
    using Tizen.TV.Security;

    /// <summary>
    /// Holds no instance state. Every operation is static, so callers never need an instance to
    /// reach the native layer; constructing one only exercises the privilege check.
    /// </summary>
    public class HdmiCec
    {
        /// <summary>
        /// Read only by the single-argument CecSubscribeSignal, which passes it to the native
        /// subscribe call with IntPtr.Zero as user data. Nothing in this class assigns it. The
        /// overloads that take a callback parameter shadow this field and use their own argument
        /// instead.
        /// </summary>
        private static Interop.Hdmicec.cec_signal_handler_cb callback;

        /// <summary>
        /// Throws UnauthorizedAccessException when the privilege check fails, so a successful
        /// construction shows the check passed at that moment. The static methods repeat the check
        /// on every call regardless, so holding an instance grants nothing extra.
        /// </summary>
        public HdmiCec()
        {
            // The check is evaluated fresh here and in every method, so a change in the permission
            // result takes effect on the next call rather than being cached.
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }
        }

        public static int CecCheckIsSecondDepthAvailable()
        {
            // Logging comes before the privilege check in this and every static method below, so
            // refused calls still leave a "Called" line in the log.
            Log.Info("cs_cec", "cec_is_second_depth_available Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // The native int is returned as is; this layer gives no meaning to its values and
            // raises no exception on a failure code.
            return Interop.Hdmicec.cec_is_second_depth_available();
        }
        /// <summary>
        /// cec_subscribe_signal is deprecated, Please use other function instead
        /// cec_subscribe_signal cannot error control
        /// </summary>
        /// <param name="signal_id">The id of the signal</param>
        [Obsolete("CecSubscribeSignal(int) is deprecated, please use other function instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static int CecSubscribeSignal(int signal_id)
        {
            // Marked Obsolete, so callers get a compiler warning. EditorBrowsableState.Never hides
            // it from completion lists, but it stays callable and behaves like the other wrappers.
            Log.Info("cs_cec", "CecSubscribeSignal Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // Uses the static callback field and a zero user-data pointer, so the caller has no
            // way to supply its own handler or context through this overload.
            return Interop.Hdmicec.cec_subscribe_signal(signal_id, callback, IntPtr.Zero);
        }

        public static int CecSubscribeSignal(int signal_id, Interop.Hdmicec.cec_signal_handler_cb callback, IntPtr userData)
        {
            // The callback parameter shadows the static field of the same name; this overload
            // neither reads nor updates that field.
            Log.Info("cs_cec", "CecSubscribeSignal Called!! ");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // Keeps no reference to the delegate it receives. The caller owns its lifetime and
            // must keep it reachable for as long as the native side may invoke it.
            return Interop.Hdmicec.cec_subscribe_signal(signal_id, callback, userData);
        }

        /// <summary>
        /// The same subscription for a handler of the namespace's cec_signal_handler_cb type.
        /// </summary>
        public static int CecSubscribeSignal(int signal_id, cec_signal_handler_cb callback, IntPtr userData)
        {
            // Same logging, check and forwarding as the Interop-typed overload above. Only the
            // declared delegate type differs, so the compiler chooses between the two by the type
            // of the handler passed in.
            Log.Info("cs_cec", "CecSubscribeSignal Called!! ");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // userData is handed through untouched. This method neither reads nor frees the memory
            // it points to.
            return Interop.Hdmicec.cec_subscribe_signal(signal_id, callback, userData);
        }

        /// <summary>
        /// Takes only the signal id, with no callback, so a subscription is released by id alone,
        /// whichever overload created it.
        /// </summary>
        public static int CecUnsubscribeSignal(int signal_id)
        {
            Log.Info("cs_cec", "CecUnsubscribeSignal Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // Returns the native status unchanged; the code here does not track which ids are
            // subscribed, so an unknown id is left to the native layer.
            return Interop.Hdmicec.cec_unsubscribe_signal(signal_id);
        }

        /// <summary>
        /// Returns void, so a native failure to set up the proxy produces no status here. Callers
        /// learn of problems only through later calls.
        /// </summary>
        public static void CecInitProxy()
        {
            Log.Info("cs_cec", "CecInitProxy Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // The code here does not guard against repeated calls; each call reaches the native
            // function again.
            Interop.Hdmicec.cec_init_proxy();
        }

        /// <summary>
        /// Like CecInitProxy, it returns no status. This class keeps no flag saying whether the
        /// proxy is open, so calls made after closing are still forwarded.
        /// </summary>
        public static void CecCloseProxy()
        {
            Log.Info("cs_cec", "CecCloseProxy Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            Interop.Hdmicec.cec_close_proxy();
        }

        public static int CecCheckStatus(int status)
        {
            // The status argument is written into the log before the privilege check, so its value
            // appears even when the call is refused.
            Log.Info("cs_cec", "CecCheckStatus Called!!!, status:" + status);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_check_status(status);
        }

        /// <summary>
        /// Forwards the key code unchanged; the value is not checked against any range here.
        /// </summary>
        public static int CecSendKeyToHDMICEC(int key)
        {
            Log.Info("cs_cec", "CecSendKeyToHDMICEC Called!!!, key: " + key);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_send_key_to_hdmicec(key);
        }

        /// <summary>
        /// Forwards to the native release call. This class does not track keys sent through
        /// CecSendKeyToHDMICEC, so it never pairs the two calls itself.
        /// </summary>
        public static int CecReleaseKeyToHDMICEC(int key)
        {
            Log.Info("cs_cec", "CecReleaseKeyToHDMICEC Called!!!, key : " + key);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_release_key_to_hdmicec(key);
        }

        /// <summary>
        /// key_name must point to a null-terminated ANSI string or be IntPtr.Zero. It is read for
        /// logging before the privilege check, so the memory is dereferenced even when the call is
        /// then refused.
        /// </summary>
        public static int CecCheckRemoconKey(IntPtr key_name)
        {
            // Marshal.PtrToStringAnsi returns null for IntPtr.Zero, and concatenating null adds
            // nothing, so a zero pointer logs an empty name after the colon.
            Log.Info("cs_cec", "CecCheckRemoconKey Called!!!, key_name:" + Marshal.PtrToStringAnsi(key_name));
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // The raw pointer, not the string copied for the log, goes to the native call, so
            // ownership of that memory stays with the caller.
            return Interop.Hdmicec.cec_check_remocon_key(key_name);
        }

        /// <summary>
        /// is_receiver_included is an int flag forwarded as is; no 0/1 check is made, unlike in
        /// CecSetEnable.
        /// </summary>
        public static int CecGetDeviceCount(int is_receiver_included, out int device_count)
        {
            Log.Info("cs_cec", "CecGetDeviceCount Called!!!, is_receiver_included" + is_receiver_included);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // C# requires device_count to be assigned, so the interop method sets it even when the
            // native status reports a failure. Callers should test the return value before
            // trusting the count.
            return Interop.Hdmicec.cec_get_device_count(is_receiver_included, out device_count);
        }

        /// <summary>
        /// device_name is an out string filled by the interop layer. Whether it is null or empty on
        /// failure depends on that layer, so check the returned status first.
        /// </summary>
        public static int CecGetDeviceName(int device_index, out string device_name)
        {
            Log.Info("cs_cec", "CecGetDeviceCount Called!!!, device_index:" + device_index);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_device_name(device_index, out device_name);
        }

        /// <summary>
        /// device_index is forwarded without bounds checking against any count obtained from
        /// CecGetDeviceCount.
        /// </summary>
        public static int CecGetDevicePortNum(int device_index, out int device_port_num)
        {
            Log.Info("cs_cec", "CecGetDevicePortNum Called!!!, device_index:" + device_index);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_device_port_num(device_index, out device_port_num);
        }

        /// <summary>
        /// Takes no selector and returns the name through the out parameter, alongside the native
        /// status.
        /// </summary>
        public static int CecGetActiveDeviceName(out string active_device_name)
        {
            Log.Info("cs_cec", "CecGetActiveDeviceName Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_active_device_name(out active_device_name);
        }

        /// <summary>
        /// Looks up a name by logical address rather than by device_index. The two numbering
        /// schemes are not converted into each other here.
        /// </summary>
        public static int CecGetDeviceNameByLogicalAddress(int logical_address, out string device_name)
        {
            Log.Info("cs_cec", "CecGetDeviceNameByLogicalAddress Called!!!, logical_address:" + logical_address);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_device_name_by_logical_address(logical_address, out device_name);
        }

        /// <summary>
        /// The device type comes back as a string, not an int code, so comparisons on it are
        /// textual.
        /// </summary>
        public static int CecGetDeviceType(int device_index, out string device_type)
        {
            Log.Info("cs_cec", "CecGetDeviceType Called!!!, device_index:" + device_index);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_device_type(device_index, out device_type);
        }

        public static int CecIsTunerDevice()
        {
            Log.Info("cs_cec", "CecIsTunerDevice Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_is_tuner_device();
        }

        /// <summary>
        /// Only the call itself is logged, not device_index, so the index passed does not appear in
        /// the log line.
        /// </summary>
        public static int CecIsActiveSource(int device_index)
        {
            Log.Info("cs_cec", "CecIsActiveSource Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_is_active_source(device_index);
        }

        public static int CecHasActiveSource()
        {
            Log.Info("cs_cec", "CecHasActiveSource Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_has_active_source();
        }

        /// <summary>
        /// Takes no port or index; which source becomes active is decided entirely by the native
        /// side.
        /// </summary>
        public static int CecSetActiveSource()
        {
            Log.Info("cs_cec", "CecSetActiveSource Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_active_source();
        }

        /// <summary>
        /// hdmi_port is logged and forwarded without range checking.
        /// </summary>
        public static int CecIsOnlyReceiverConnected(int hdmi_port)
        {
            Log.Info("cs_cec", "CecIsOnlyReceiverConnected Called!!!, hdmi_port:" + hdmi_port);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_is_only_receiver_connected(hdmi_port);
        }

        public static int CecIsReceiverAvailable()
        {
            Log.Info("cs_cec", "CecIsReceiverAvailable Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_is_receiver_available();
        }

        /// <summary>
        /// No local state records the receiver's power; each toggle is a separate native request,
        /// and two quick calls are sent as two toggles.
        /// </summary>
        public static int CecToggleReceiver()
        {
            Log.Info("cs_cec", "CecToggleReceiver Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_toggle_receiver();
        }

        public static int CecSetReceiverOn()
        {
            Log.Info("cs_cec", "CecSetReceiverOn Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_receiver_on();
        }

        public static int CecSetReceiverOff()
        {
            Log.Info("cs_cec", "CecSetReceiverOff Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_receiver_off();
        }

        public static int CecStartDeviceSearching()
        {
            Log.Info("cs_cec", "CecStartDeviceSearching Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_start_device_searching();
        }

        public static int CecStopDeviceSearching()
        {
            Log.Info("cs_cec", "CecStopDeviceSearching Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_stop_device_searching();
        }

        public static int CecIsVolumeControlEnable()
        {
            Log.Info("cs_cec", "CecIsVolumeControlEnable Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_is_volume_control_enable();
        }

        /// <summary>
        /// Both source values go into the log and then to the native call in the same order,
        /// from_source first.
        /// </summary>
        public static int CecSendRoutingChange(int from_source, int to_source)
        {
            Log.Info("cs_cec", "CecSendRoutingChange Called!!!, from_source:" + from_source + " to_source:" + to_source);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_send_routing_change(from_source, to_source);
        }

        public static int CecIsEnable()
        {
            Log.Info("cs_cec", "CecIsEnable Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_is_enable();
        }

        /// <summary>
        /// Validates its argument, but only after the privilege check, so an unauthorized caller
        /// passing 5 gets UnauthorizedAccessException rather than ArgumentException.
        /// </summary>
        public static int CecSetEnable(int is_enable)
        {
            Log.Info("cs_cec", "CecSetEnable Called with param is_enable: " + is_enable);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // Only 0 and 1 pass. For example, 2 or -1 makes the condition true, logs the bad value
            // and throws before the native setter runs, so invalid values never reach it.
            if (!(is_enable == 0 || is_enable == 1))
            {
                Log.Info("cs_cec", "wrong parameter!!! is_enable: " + is_enable);
                throw new ArgumentException("Wrong parameter passed");
            }

            return Interop.Hdmicec.cec_set_enable(is_enable);
        }

        public static int CecDetermine()
        {
            Log.Info("cs_cec", "CecDetermine Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_determine();
        }

        public static int CecGetReceiverPowerStatus()
        {
            Log.Info("cs_cec", "CecGetReceiverPowerStatus Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_receiver_power_status();
        }

        /// <summary>
        /// mode is forwarded unchecked; the valid values are defined by the native layer.
        /// </summary>
        public static int CecSetSoundMode(int mode)
        {
            Log.Info("cs_cec", "CecSetSoundMode Called!!!, mode:" + mode);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_sound_mode(mode);
        }

        public static int CecIsReceiverSameVender()
        {
            Log.Info("cs_cec", "CecIsReceiverSameVender Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_is_receiver_same_vender();
        }

        /// <summary>
        /// Unlike CecSetEnable, onoff is not limited to 0 or 1 here; any int is forwarded to the
        /// native call.
        /// </summary>
        public static int CecSetReceiverPowerOnoff(int onoff)
        {
            Log.Info("cs_cec", "CecSetReceiverPowerOnoff Called!!!, onoff:" + onoff);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_receiver_power_onoff(onoff);
        }

        public static int CecFactoryTestStart()
        {
            Log.Info("cs_cec", "CecFactoryTestStart Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_factory_test_start();
        }

        public static int CecHasTuner()
        {
            Log.Info("cs_cec", "CecHasTuner Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_has_tuner();
        }

        public static int CecGetTunerDevicePort()
        {
            Log.Info("cs_cec", "CecGetTunerDevicePort Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_tuner_device_port();
        }

        /// <summary>
        /// The five values and size are forwarded as separate ints. size is not checked against the
        /// five parameters, so its meaning to the native side goes unverified here.
        /// </summary>
        public static int CecSendReceiverOptionData(int param1, int param2, int param3, int param4, int param5, int size)
        {
            Log.Info("cs_cec", "CecSendReceiverOptionData Called!!!,  param1:" + param1 + " param2:" + param2 + " param3:" + param3 + " param4" + param4 + " param5" + param5 + " size:" + size);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_send_receiver_option_data(param1, param2, param3, param4, param5, size);
        }

        /// <summary>
        /// Returns three out values at once. All three are assigned whatever the native status is,
        /// so callers should check the returned int before using the name, logical address or
        /// vendor value.
        /// </summary>
        public static int CecGetDeviceInfoByHDMIPort(int hdmi_port, out string device_name, out int logical_address, out int vendor_para)
        {
            Log.Info("cs_cec", "CecGetDeviceInfoByHDMIPort Called!!!, hdmi_port:" + hdmi_port);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_device_info_by_hdmi_port(hdmi_port, out device_name, out logical_address, out vendor_para);
        }

        public static int CecGiveOsdName()
        {
            Log.Info("cs_cec", "CecGiveOsdName Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_give_osd_name();
        }

        /// <summary>
        /// The power status comes back as the return value itself, not as an out parameter, so a
        /// status value and an error code share one int.
        /// </summary>
        public static int CecGetDevicePowerStatusByHdmiPort(int hdmi_port)
        {
            Log.Info("cs_cec", "CecGetDevicePowerStatusByHdmiPort Called!!!, hdmi_port: " + hdmi_port);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_device_power_status_by_hdmi_port(hdmi_port);
        }

        public static int CecSetDeviceStreamPathByHdmiPort(int hdmi_port)
        {
            Log.Info("cs_cec", "CecSetDeviceStreamPathByHdmiPort Called!!!, hdmi_port:" + hdmi_port);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_device_stream_path_by_hdmi_port(hdmi_port);
        }

        /// <summary>
        /// Both strings are filled by the interop layer; icon_path is passed back as given and is
        /// not checked for existence here.
        /// </summary>
        public static int CecGetReceiverInfoData(out string model_name, out string icon_path)
        {
            Log.Info("cs_cec", "CecGetReceiverInfoData Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_get_receiver_info_data(out model_name, out icon_path);
        }

        /// <summary>
        /// vsId is passed straight through; a null or empty id is not rejected at this level.
        /// </summary>
        public static int CecSetReceiverOnInMultiView(string vsId)
        {
            Log.Info("cs_cec", "CecSetReceiverOnInMultiView Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_receiver_on_in_multi_view(vsId);
        }

        /// <summary>
        /// Mirrors CecSetReceiverOnInMultiView with the same unchecked vsId.
        /// </summary>
        public static int CecSetReceiverOffInMultiView(string vsId)
        {
            Log.Info("cs_cec", "CecSetReceiverOffInMultiView Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_receiver_off_in_multi_view(vsId);
        }

        /// <summary>
        /// This overload runs the log and privilege check but never calls the native layer, so
        /// every authorized call gets -1. The vsId overload below is the one that queries the
        /// native layer.
        /// </summary>
        public static int CecCheckReceiverAvailabilityInMultiView()
        {
            Log.Info("cs_cec", "CecCheckReceiverAvailabilityInMultiView Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            // The constant -1 is the result regardless of device state.
            return -1;
        }

        /// <summary>
        /// Overloads the parameterless version by signature; only this form forwards to the native
        /// multiview check.
        /// </summary>
        public static int CecCheckReceiverAvailabilityInMultiView(string vsId)
        {
            Log.Info("cs_cec", "CecCheckReceiverAvailabilityInMultiView Called!!!");
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_check_receiver_availability_in_multiview(vsId);
        }

        /// <summary>
        /// The two ports are forwarded in order, firstPort then secondPort, with no range checks
        /// and no check that they differ.
        /// </summary>
        public static int SetMBRSecondDepthDevicePortInfo(int firstPort, int secondPort)
        {
            Log.Info("cs_cec", "SetMBRSecondDepthDevicePortInfo Called!!!, firstPort: " + firstPort + "firstPort: " + secondPort);
            if (!HdmicecPrivilegeCheckUtil.IsAllowedStatic())
            {
                throw new UnauthorizedAccessException("Required permission was not declared");
            }

            return Interop.Hdmicec.cec_set_mbr_second_depth_device_port_info(firstPort, secondPort);
        }
    }
}
