/*
 * Plain managed holder for a USB id, mount path, display name and partition index.
 */
namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    public struct UsbInfo
    {
        public string usbId;
        public string mountPath;
        public string displayName;
        public int partitionIndex;
    }
}
