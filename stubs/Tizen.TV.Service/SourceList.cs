// Stand-in for the TV's source-list service (Tizen.TV.Service.SourceList): a few input sources (TV, two HDMI
// ports, a USB drive) with a current one. Names and device types set are the ones read back; changing the
// source makes it current and tells the listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.SourceList
{
    public enum SourceChangedEventType { Undefined = 0, SourceListChanged = 1, CurrentSourceChanged = 2 }

    public enum DataType { DATA_RUNTIME = 0, DATA_EDIT = 1 }

    public enum DeviceType { UNKNOWN = 0, CABLE_BOX = 1, GAME_CONSOLE = 2, PC = 3, HDBT = 4 }

    public delegate void SourceListChanged(SourceChangedEventType eventType, IntPtr userData);

    public class SourceItem
    {
        public int sourceType;
        public string uniqueKey;
        public string detectedName;
        public string editName;
        public string iconPath;
        public string launcherFocusedIconPath;
        public string launcherUnfocusedIconPath;
        public bool connectionState;
        public int editState;
        public int powerState;
        public int settingMethod;
        public int mbrActivityIndex;
        internal int deviceType;
        internal USBData usb;

        public SourceItem()
        {
        }

        public SourceItem(int sourceType, string detectedName, string editName, string iconPath, string uniqueKey, bool connectionState, int mbrActivityIndex, int editState)
        {
            this.sourceType = sourceType;
            this.detectedName = detectedName;
            this.editName = editName;
            this.iconPath = iconPath;
            this.uniqueKey = uniqueKey;
            this.connectionState = connectionState;
            this.mbrActivityIndex = mbrActivityIndex;
            this.editState = editState;
        }
    }

    public class USBData
    {
        public string calledApp;
        public string deviceName;
        public string devicePath;
        public string deviceType;
        public string vendorName;
        public string volumeName;
    }

    public static class SourceList
    {
        /// <summary>Source type numbers of the sources held here.</summary>
        public const int TV = 0, HDMI1 = 1, HDMI2 = 2, USB = 10;

        private static readonly List<SourceItem> sources = new List<SourceItem>
        {
            new SourceItem { sourceType = TV, uniqueKey = "TV", detectedName = "TV", connectionState = true },
            new SourceItem { sourceType = HDMI1, uniqueKey = "HDMI1", detectedName = "HDMI 1", connectionState = true },
            new SourceItem { sourceType = HDMI2, uniqueKey = "HDMI2", detectedName = "HDMI 2", connectionState = false },
            new SourceItem
            {
                sourceType = USB, uniqueKey = "USB1", detectedName = "USB", connectionState = true,
                usb = new USBData
                {
                    calledApp = "", deviceName = "USB Drive", devicePath = "/opt/media/USBDriveA1", deviceType = "mass-storage",
                    vendorName = "Generic", volumeName = "USBDriveA1",
                },
            },
        };
        private static readonly List<SourceListChanged> listeners = new List<SourceListChanged>();

        public static int CurrentSource { get; private set; } = TV;

        public static int GetSourceList(out List<SourceItem> list)
        {
            list = sources.ToList();
            return 0;
        }

        public static int GetSourceEditName(int sourceType, out string editName)
        {
            SourceItem item = Find(sourceType);
            editName = item?.editName ?? "";
            return item == null ? -1 : 0;
        }

        public static int SetSourceEditName(int sourceType, string editName, int mbrActivityIndex)
        {
            SourceItem item = Find(sourceType);
            if (item == null)
            {
                return -1;
            }
            item.editName = editName;
            Changed(SourceChangedEventType.SourceListChanged);
            return 0;
        }

        public static int GetSourceDeviceType(int sourceType, out int deviceType) =>
            GetSourceDeviceType(sourceType, out deviceType, (int)DataType.DATA_RUNTIME);

        public static int GetSourceDeviceType(int sourceType, out int deviceType, int dataType)
        {
            SourceItem item = Find(sourceType);
            deviceType = item?.deviceType ?? (int)DeviceType.UNKNOWN;
            return item == null ? -1 : 0;
        }

        public static int SetSourceDeviceType(int sourceType, int deviceType, int mbrActivityIndex)
        {
            SourceItem item = Find(sourceType);
            if (item == null)
            {
                return -1;
            }
            item.deviceType = deviceType;
            Changed(SourceChangedEventType.SourceListChanged);
            return 0;
        }

        public static int GetSourceOSDText(int sourceType, out string text)
        {
            SourceItem item = Find(sourceType);
            text = item == null ? "" : (string.IsNullOrEmpty(item.editName) ? item.detectedName : item.editName);
            return item == null ? -1 : 0;
        }

        public static int ChangeSource(int sourceType)
        {
            if (Find(sourceType) == null)
            {
                return -1;
            }
            CurrentSource = sourceType;
            Changed(SourceChangedEventType.CurrentSourceChanged);
            return 0;
        }

        public static int ChangeSourceWithUniqueKey(int sourceType, string uniqueKey)
        {
            SourceItem item = sources.FirstOrDefault(s => s.sourceType == sourceType && (uniqueKey == null || s.uniqueKey == uniqueKey));
            return item == null ? -1 : ChangeSource(sourceType);
        }

        public static int GetUsbData(string uniqueKey, out USBData data)
        {
            data = sources.FirstOrDefault(s => s.uniqueKey == uniqueKey)?.usb;
            return data == null ? -1 : 0;
        }

        public static int NotifySourceListChanged(SourceListChanged callback)
        {
            listeners.Add(callback);
            return 0;
        }

        public static int IgnoreSourceListChanged(SourceListChanged callback)
        {
            listeners.Remove(callback);
            return 0;
        }

        private static SourceItem Find(int sourceType) => sources.FirstOrDefault(s => s.sourceType == sourceType);

        private static void Changed(SourceChangedEventType type)
        {
            foreach (SourceListChanged listener in listeners.ToList())
            {
                listener(type, IntPtr.Zero);
            }
        }
    }
}
