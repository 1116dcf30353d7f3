using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Hdmicec
{
    /// <summary>
    /// The signal handler as callers outside this part name it (unqualified, through this namespace).
    /// </summary>
    public delegate void cec_signal_handler_cb(IntPtr signal_message, IntPtr user_data);

    /// <summary>
    /// Calls into the HDMI-CEC service library, one per HdmiCec method. Public because HdmiCec's public
    /// CecSubscribeSignal takes Interop.Hdmicec.cec_signal_handler_cb.
    /// </summary>
    public static partial class Interop
    {
        public static partial class Hdmicec
        {
            internal const string Library = "/usr/lib/libhdmi-cec-api.so";

            /// <summary>
            /// Called for a subscribed signal; signal_message is valid only during the call.
            /// </summary>
            public delegate void cec_signal_handler_cb(IntPtr signal_message, IntPtr user_data);

            [DllImport(Library)] internal static extern void cec_init_proxy();
            [DllImport(Library)] internal static extern void cec_close_proxy();
            [DllImport(Library)] internal static extern int cec_subscribe_signal(int signal_id, cec_signal_handler_cb callback, IntPtr user_data);
            [DllImport(Library)] internal static extern int cec_subscribe_signal(int signal_id, global::Tizen.TV.System.Hdmicec.cec_signal_handler_cb callback, IntPtr user_data);
            [DllImport(Library)] internal static extern int cec_unsubscribe_signal(int signal_id);
            [DllImport(Library)] internal static extern int cec_check_status(int status);
            [DllImport(Library)] internal static extern int cec_send_key_to_hdmicec(int key);
            [DllImport(Library)] internal static extern int cec_release_key_to_hdmicec(int key);
            [DllImport(Library)] internal static extern int cec_check_remocon_key(IntPtr key_name);
            [DllImport(Library)] internal static extern int cec_get_device_count(int is_receiver_included, out int device_count);
            [DllImport(Library)] internal static extern int cec_get_device_name(int device_index, out string device_name);
            [DllImport(Library)] internal static extern int cec_get_device_port_num(int device_index, out int device_port_num);
            [DllImport(Library)] internal static extern int cec_get_active_device_name(out string active_device_name);
            [DllImport(Library)] internal static extern int cec_get_device_name_by_logical_address(int logical_address, out string device_name);
            [DllImport(Library)] internal static extern int cec_get_device_type(int device_index, out string device_type);
            [DllImport(Library)] internal static extern int cec_is_tuner_device();
            [DllImport(Library)] internal static extern int cec_is_active_source(int device_index);
            [DllImport(Library)] internal static extern int cec_has_active_source();
            [DllImport(Library)] internal static extern int cec_set_active_source();
            [DllImport(Library)] internal static extern int cec_is_only_receiver_connected(int hdmi_port);
            [DllImport(Library)] internal static extern int cec_is_receiver_available();
            [DllImport(Library)] internal static extern int cec_toggle_receiver();
            [DllImport(Library)] internal static extern int cec_set_receiver_on();
            [DllImport(Library)] internal static extern int cec_set_receiver_off();
            [DllImport(Library)] internal static extern int cec_start_device_searching();
            [DllImport(Library)] internal static extern int cec_stop_device_searching();
            [DllImport(Library)] internal static extern int cec_is_volume_control_enable();
            [DllImport(Library)] internal static extern int cec_send_routing_change(int from_source, int to_source);
            [DllImport(Library)] internal static extern int cec_is_enable();
            [DllImport(Library)] internal static extern int cec_set_enable(int is_enable);
            [DllImport(Library)] internal static extern int cec_determine();
            [DllImport(Library)] internal static extern int cec_get_receiver_power_status();
            [DllImport(Library)] internal static extern int cec_set_sound_mode(int mode);
            [DllImport(Library)] internal static extern int cec_is_receiver_same_vender();
            [DllImport(Library)] internal static extern int cec_set_receiver_power_onoff(int onoff);
            [DllImport(Library)] internal static extern int cec_factory_test_start();
            [DllImport(Library)] internal static extern int cec_has_tuner();
            [DllImport(Library)] internal static extern int cec_get_tuner_device_port();
            [DllImport(Library)] internal static extern int cec_send_receiver_option_data(int param1, int param2, int param3, int param4, int param5, int size);
            [DllImport(Library)] internal static extern int cec_get_device_info_by_hdmi_port(int hdmi_port, out string device_name, out int logical_address, out int vendor_para);
            [DllImport(Library)] internal static extern int cec_give_osd_name();
            [DllImport(Library)] internal static extern int cec_get_device_power_status_by_hdmi_port(int hdmi_port);
            [DllImport(Library)] internal static extern int cec_set_device_stream_path_by_hdmi_port(int hdmi_port);
            [DllImport(Library)] internal static extern int cec_get_receiver_info_data(out string model_name, out string icon_path);
            [DllImport(Library)] internal static extern int cec_set_receiver_on_in_multi_view(string vsId);
            [DllImport(Library)] internal static extern int cec_set_receiver_off_in_multi_view(string vsId);
            [DllImport(Library)] internal static extern int cec_check_receiver_availability_in_multiview(string vsId);
            [DllImport(Library)] internal static extern int cec_set_mbr_second_depth_device_port_info(int firstPort, int secondPort);
            [DllImport(Library)] internal static extern int cec_is_second_depth_available();
        }
    }
}
