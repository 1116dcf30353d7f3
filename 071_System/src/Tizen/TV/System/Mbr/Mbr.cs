using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Mbr
{
    /// <summary>The activity slots of the multi-brand remote; the current one or none/invalid.</summary>
    public enum MbrActivityIndex
    {
        InvalidActivityIndex = -2,
        NONE_ACTIVITY_INDEX = -1,
    }

    /// <summary>How an activity plays: the device kinds and the picture modes (PIP, multi-view...).</summary>
    public enum MbrActivityMode
    {
        Single = 0,
        activityMode, newActivityMode, reducedActivityMode, sizeChangedActivityMode, distanceChangedActivityMode,
        halfActivityMode, fullActivityMode,
        STB, STBHTS, BD, BDHTS, GAME, GAMEHTS, OTT, OTTHTS, HTSIn, HTSOut,
        InternalforTV, InternalforTVThumbnail,
        PlayInPip, PlayInMultiViewPip, PlayInMultiViewPop, PlayInMultiViewFullScreen, PlayInMultiViewPopAsPrimeSource,
        URI, URI_SCHEMA, BROWSER, WEB_APP, LINUX_DLNA_APP, LINUX_DLNA_LAUNCH, ANDROID_APP,
    }

    /// <summary>The kind of device an activity controls.</summary>
    public enum MbrDeviceType
    {
        NONE = 0,
        STB = 1,
        SOURCE = 2,
    }

    /// <summary>A function key sent to a controlled device (the key's number in the device's key map).</summary>
    public enum MbrKeyIndex { }

    /// <summary>What changed in the activities.</summary>
    public enum ActivityModifyType
    {
        ADD = 0,
        DELETE = 1,
        MODIFY = 2,
        OPTICAL_ADD = 3,
        OPTICAL_DELETE = 4,
        UPDATED_CODESET = 5,
    }

    /// <summary>Which key paths an event registration listens to.</summary>
    public enum ReceiveType
    {
        ReceiveFromCECandIR = 0,
    }

    /// <summary>
    /// Called when the activities change, with the change and the new and old source (decimal
    /// strings; null where the change has none).
    /// </summary>
    public delegate void MBREventCallBack(ActivityModifyType modifyType, string source, string oldSource, IntPtr userData);

    /// <summary>One activity: which device(s) of which brand play on which source, and how.</summary>
    public class ActivityInfoUnit
    {
        public int videoSource;
        public MbrActivityIndex activityIndex;
        public MbrActivityMode activityMode;
        public string activityName;
        public MbrDeviceType firstDeviceType;
        public MbrDeviceType secondDeviceType;
        public string firstBrand;
        public string secondBrand;
        public bool[] supportedKeyMapForFirst;
        public bool[] supportedKeyMapForSecond;
    }

    /// <summary>All activities set up.</summary>
    public class ActivityInfo
    {
        public int activityNumber;
        public ActivityInfoUnit[] activityInfoUnit;
    }

    /// <summary>
    /// The multi-brand remote: the activities set up on the inputs, the current activity, and the
    /// keys and channel numbers sent to the controlled devices. A lookup that finds nothing gives null.
    /// </summary>
    public static partial class Mbr
    {
        private const int KeyMapSize = 64;
        private static readonly Dictionary<(MBREventCallBack, IntPtr), Interop.Mbr.EventCallback> registrations = new Dictionary<(MBREventCallBack, IntPtr), Interop.Mbr.EventCallback>();

        public static bool IsSupported() => Interop.Mbr.IsSupported() != 0;

        public static MbrActivityIndex GetActivityIndex() => (MbrActivityIndex)Interop.Mbr.GetActivityIndex();

        public static int SetActivityIndex(MbrActivityIndex index) => Interop.Mbr.SetActivityIndex((int)index);

        // The activity index as the source list keeps it (CoBA Core's SourceMbrActivityIndex), which numbers the
        // remote's activity slots the same way.
        public static int SetActivityIndex(global::System.Enum index) => SetActivityIndex((MbrActivityIndex)global::System.Convert.ToInt32(index));

        /// <summary>Turns on the devices of the source's activity together with the TV.</summary>
        public static int Powersync(int sourceType) => Interop.Mbr.Powersync(sourceType);

        public static int SendKeyIndex(MbrKeyIndex keyIndex, MbrDeviceType deviceType, bool longPress)
        {
            return Interop.Mbr.SendKeyIndex((int)keyIndex, (int)deviceType, longPress);
        }

        public static int SendChannelNumberWithSourceType(int major, int minor, int sourceType)
        {
            return Interop.Mbr.SendChannelNumber(major, minor, sourceType);
        }

        public static void GetActivityInfo(out ActivityInfo info)
        {
            List<ActivityInfoUnit> units = ReadUnits();
            info = new ActivityInfo { activityNumber = units.Count, activityInfoUnit = units.ToArray() };
        }

        /// <summary>The first activity playing on that source.</summary>
        public static void GetActivityInfoBySource(int sourceType, out ActivityInfoUnit unit)
        {
            unit = ReadUnits().Find(u => u.videoSource == sourceType);
        }

        /// <summary>The first activity on that source that controls a set-top box.</summary>
        public static void GetActivityInfoBySourceForStb(int sourceType, out ActivityInfoUnit unit)
        {
            unit = ReadUnits().Find(u => u.videoSource == sourceType && IsStb(u));
        }

        /// <summary>The last activity set up that controls a set-top box.</summary>
        public static void GetActivityInfoForLastStb(out ActivityInfoUnit unit)
        {
            unit = ReadUnits().FindLast(IsStb);
        }

        /// <summary>The activity of the current activity index.</summary>
        public static void GetCurrentActivityInfo(out ActivityInfoUnit unit)
        {
            MbrActivityIndex current = GetActivityIndex();
            unit = ReadUnits().Find(u => u.activityIndex == current);
        }

        public static int RegisterEventCallback(MBREventCallBack callback, IntPtr userData, ReceiveType receiveType)
        {
            Interop.Mbr.EventCallback native = (type, source, oldSource, data) =>
                callback((ActivityModifyType)type, Marshal.PtrToStringAnsi(source), Marshal.PtrToStringAnsi(oldSource), data);
            lock (registrations)
            {
                int ret = Interop.Mbr.RegisterEventCallback(native, userData, (int)receiveType);
                if (ret == 0)
                    registrations[(callback, userData)] = native;
                return ret;
            }
        }

        public static int UnregisterEventCallback(MBREventCallBack callback, IntPtr userData)
        {
            lock (registrations)
            {
                if (!registrations.Remove((callback, userData), out Interop.Mbr.EventCallback native))
                    return -1;
                return Interop.Mbr.UnregisterEventCallback(native, userData);
            }
        }

        private static bool IsStb(ActivityInfoUnit u) => u.firstDeviceType == MbrDeviceType.STB || u.secondDeviceType == MbrDeviceType.STB;

        private static List<ActivityInfoUnit> ReadUnits()
        {
            var units = new List<ActivityInfoUnit>();
            int count = Interop.Mbr.GetActivityCount();
            for (int i = 0; i < count; i++)
            {
                if (Interop.Mbr.GetActivityUnit(i, out Interop.Mbr.ActivityUnit u) != 0)
                    continue;
                units.Add(new ActivityInfoUnit
                {
                    videoSource = u.videoSource,
                    activityIndex = (MbrActivityIndex)u.activityIndex,
                    activityMode = (MbrActivityMode)u.activityMode,
                    activityName = u.activityName,
                    firstDeviceType = (MbrDeviceType)u.firstDeviceType,
                    secondDeviceType = (MbrDeviceType)u.secondDeviceType,
                    firstBrand = u.firstBrand,
                    secondBrand = u.secondBrand,
                    supportedKeyMapForFirst = KeyMap(u.keyMapFirst),
                    supportedKeyMapForSecond = KeyMap(u.keyMapSecond),
                });
            }
            return units;
        }

        private static bool[] KeyMap(ulong bits)
        {
            var map = new bool[KeyMapSize];
            for (int i = 0; i < KeyMapSize; i++)
                map[i] = (bits & (1UL << i)) != 0;
            return map;
        }
    }
}
