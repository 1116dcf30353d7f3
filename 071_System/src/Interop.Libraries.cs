internal partial class Interop
{
    /// <summary>
    /// Holds the native library paths used by every DllImport in Interop; they are constants
    /// because attribute arguments must be compile-time constants.
    /// </summary>
    internal static class Libraries
    {
        /// <summary>
        /// A bare soname resolved through the loader's search path, while the other entries are
        /// absolute paths.
        /// </summary>
        public const string Dlog = "libdlog.so.0";
        public const string libavoc = "/usr/lib/libavoc.so";
        public const string libavoc_ubd = "/usr/lib/libavoc-ubd.so";
        public const string Capture = "/usr/lib/libdisplay-capture-api.so.0.0";
        public const string SystemInfo = "/usr/lib/libcapi-system-info.so.0";
        public const string Feedback = "/usr/lib/libfeedback.so.0";
        public const string RuntimeInfo = "/usr/lib/libcapi-system-runtime-info.so.0";
        public const string SystemSettings = "/usr/lib/libcapi-system-system-settings.so.0";
        /// <summary>
        /// Also used by the InternalStorage binding, so both load the same library.
        /// </summary>
        public const string UsbDevice = "/usr/lib/libcapi-system-usbdevice.so";
        public const string Vconf = "/usr/lib/libvconf.so.0";
        public const string Deviced = "/usr/lib/libdeviced.so.1";
        public const string CommonBridge = "/usr/lib/libdotnet-native-bridge.so";
        public const string SysEvent = "/usr/lib/libcapi-sys-event.so";
        public const string DisplayRotator = "/usr/lib/libcapi-system-display-rotator.so.0";
        /// <summary>
        /// Shared by the Sensor, SensorListener and SensorManager bindings.
        /// </summary>
        public const string Sensor = "/usr/lib/libcapi-system-sensor.so.0";
        public const string Libc = "/usr/lib/libc.so.6";
        public const string RscManager = "/usr/lib/libtv-resource-manager.so.1";
        public const string KeyLockControl = "/usr/lib/libkey-lock-control.so";
        public const string RscCenter = "/usr/lib/libresource-center-api.so.0";
    }
}
