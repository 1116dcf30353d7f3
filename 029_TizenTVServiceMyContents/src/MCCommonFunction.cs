using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Small helpers the screens share: the kind of the browsed device, layout refresh, the
    /// high-contrast setting, locale names and unit conversion.
    /// </summary>
    public static class MCCommonFunction
    {
        public static bool IsUSBDevice(MCCommonDefine.DeviceType deviceType)
        {
            return deviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_USB || deviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR;
        }

        public static bool IsSmartViewDevice(MCCommonDefine.DeviceType deviceType)
        {
            return deviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW || deviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
        }

        public static bool IsPTPDevice(MCCommonDefine.DeviceType deviceType)
        {
            return deviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_PTP;
        }

        public static bool IsDLNADevice(MCCommonDefine.DeviceType deviceType)
        {
            return deviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA;
        }

        /// <summary>A music player of this app (content, music app or search launch) is running.</summary>
        public static bool IsMusicExist()
        {
            MCAppStatus status = MCAppStatus.GetInstance();
            return status.IsContentMusicPlayerExist || status.IsMusicPlayerAppExist || status.IsSearchMusicPlayerExist;
        }

        public static bool IsHighContrast()
        {
            SystemSettings.GetValueBool(MCCommonDefine.SYSTEM_HIGHCONTRAST, out bool value);
            return value;
        }

        /// <summary>Platform locale ("en_US.UTF-8") to a culture name ("en-US").</summary>
        public static string ToLocalLang(string locale)
        {
            if (string.IsNullOrEmpty(locale))
            {
                return "en-US";
            }
            int dot = locale.IndexOf('.');
            if (dot >= 0)
            {
                locale = locale.Substring(0, dot);
            }
            return locale.Replace('_', '-');
        }

        /// <summary>Re-lays out a view after its children or sizes changed.</summary>
        public static void UpdateLayout(View view)
        {
            (view as ComponentBase)?.UpdateLayout();
        }

        /// <summary>Pixels to whole layout units.</summary>
        public static int GetUnitValue(float pixel)
        {
            return Tizen.TV.FLUX.DisplayMetrics.Instance.PixelToUnit(pixel);
        }
    }
}
