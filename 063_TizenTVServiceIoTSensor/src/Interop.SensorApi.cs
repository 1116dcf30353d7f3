using System;
using System.Runtime.InteropServices;
using Tizen.TV.Service.IoT.Sensor;

namespace Tizen.TV.Service.IoT.Sensor
{
    /// <summary>
    /// Called when a sensor is switched on or off.
    /// </summary>
    public delegate void Callback(IoTSensor.SensorType sensorType, bool isActive, IntPtr userData);

    /// <summary>
    /// Called with all ambient-info settings (the JSON object kept in vconf db/ambient_info/setting)
    /// after one of them changes.
    /// </summary>
    public delegate void AmbientInfoCallback(string settings, IntPtr userData);
}

/// <summary>
/// Calls into the IoT sensor service library, as IoTSensor makes them. The callbacks are passed as
/// function pointers of Callback / AmbientInfoCallback delegates.
/// </summary>
internal static partial class Interop
{
    internal static class SensorApi
    {
        private const string Library = "/usr/lib/libiot-sensor-api.so";

        [DllImport(Library, EntryPoint = "iot_sensor_get_active_value")]
        internal static extern bool GetActiveValue(IoTSensor.SensorType sensorType);
        [DllImport(Library, EntryPoint = "iot_sensor_set_active_value")]
        internal static extern bool SetActiveValue(IoTSensor.SensorType sensorType, bool on);
        [DllImport(Library, EntryPoint = "iot_sensor_register_activation_cb")]
        internal static extern bool RegisterActivationCallback(IntPtr callback, IntPtr userData);
        [DllImport(Library, EntryPoint = "iot_sensor_unregister_activation_cb")]
        internal static extern bool UnregisterActivationCallback(IntPtr callback);
        [DllImport(Library, EntryPoint = "iot_sensor_register_ambient_info_cb")]
        internal static extern bool RegisterAmbientInfoCallback(IntPtr callback, IntPtr userData);
        [DllImport(Library, EntryPoint = "iot_sensor_unregister_ambient_info_cb")]
        internal static extern bool UnregisterAmbientInfoCallback(IntPtr callback);
        [DllImport(Library, EntryPoint = "iot_sensor_set_ambient_info_setting_value")]
        internal static extern bool SetAmbientInfoSettingValue(string settingType, bool on);
        [DllImport(Library, EntryPoint = "iot_sensor_set_ambient_info_sensitivity_level")]
        internal static extern bool SetAmbientInfoSensitivityLevel(int level);
        [DllImport(Library, EntryPoint = "iot_sensor_set_ambient_info_display_time")]
        internal static extern bool SetAmbientInfoDisplayTime(int sec);
        [DllImport(Library, EntryPoint = "iot_sensor_set_ambient_info_message")]
        internal static extern bool SetAmbientInfoMessage(string message);
        [DllImport(Library, EntryPoint = "iot_sensor_set_ambient_info_background_content")]
        internal static extern bool SetAmbientInfoBackgroundContent(string name);
        [DllImport(Library, EntryPoint = "iot_sensor_set_ambient_info_slide_time")]
        internal static extern bool SetAmbientInfoSlideTime(int sec);
        [DllImport(Library, EntryPoint = "iot_sensor_set_ambient_info_widget_order")]
        internal static extern bool SetAmbientInfoWidgetOrder(string order);
    }
}
