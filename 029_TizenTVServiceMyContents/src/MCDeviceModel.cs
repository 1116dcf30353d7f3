/*
 * Describes one storage or network device: its mount path, sizes, identifiers, type and bus
 * address. Callers read it through public properties after the constructor fills them. The vendor
 * name, IP and a device flag are stored only in private fields, and no member of this class
 * exposes them.
 */
using Tizen.TV.Service.MyContents;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace Tizen.TV.Service.MyContents
{
    public class MCDeviceModel
    {
        private string venderName;
        private string ip;
        private bool bQuavilorDevice;

        public string MountPath {get; set;}
        public string SerialNumber {get; set;}
        public DeviceType Type {get; set;}
        public string StorageId {get; set;}
        public string Id {get; set;}
        public string DisplayName {get; set;}
        public int Index {get; set;}
        public long AvailableSize {get; set;} = 0;
        public long TotalSize { get; set; } = 0;
        public bool Uhd {get; set;}
        public string Name {get; set;}
        public int Address {get; set;}
        public int Bus {get; set;}
        public bool IsGear360 {get; set;}

        /// <summary>
        /// The sizes arrive as ulong and are stored as long. In C#'s default unchecked context, a
        /// value above long.MaxValue would turn negative. Id, Name, Uhd and IsGear360 are not
        /// parameters, so they keep their defaults until they are set.
        /// </summary>
        public MCDeviceModel(int index, string displayName, string mountPath, ulong availableSize,
            ulong totalSize, string serialNumber, string storageId, string venderName,
            DeviceType type, int address, int bus, string ip = "", bool bQuavilorDevice = false)
        {
            Index = index;
            DisplayName = displayName;
            MountPath = mountPath;
            AvailableSize = (long)availableSize;
            TotalSize = (long)totalSize;
            SerialNumber = serialNumber;
            StorageId = storageId;
            this.venderName = venderName;
            Type = type;
            Address = address;
            Bus = bus;
            this.ip = ip;
            this.bQuavilorDevice = bQuavilorDevice;
        }
    }

}
