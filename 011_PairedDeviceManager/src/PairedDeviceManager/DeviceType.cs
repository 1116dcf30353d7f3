/*
 * Holds a device's major and minor type; only this assembly sets them.
 */
namespace PairedDeviceManager
{
    public class DeviceType
    {
        public MajorType MajorType { get; internal set; }
        public MinorType MinorType { get; internal set; }
    }
}
