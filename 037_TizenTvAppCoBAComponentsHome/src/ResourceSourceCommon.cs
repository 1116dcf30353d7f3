/*
 * Resolves resource names to file paths, decides whether the device counts as having one HDMI
 * port, and builds the USB detail JSON for the ResourceSource tables. ResourcePath is the path
 * resolver the builders call: it sends PRINCIPLE_PATH names to the common resource lookup and all
 * other names to this package, and returns an empty string when resolution fails. IsOneHdmiPort is
 * read while resourceTable is built, so its answer shapes every HDMI title and icon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class ResourceSource
    {
        /// <summary>
        /// Null or empty names return null, which the builders rely on for their ?? fallbacks. For
        /// a common resource, the ".svg" extension and the prefix are removed first:
        /// "PRINCIPLE/FLUX/i_icon_device_m_tv.svg" becomes "i_icon_device_m_tv". Any exception
        /// yields an empty string, which is not null and so stops a ?? fallback.
        /// </summary>
        private static string ResourcePath(string resourceName)
        {
            if( string.IsNullOrEmpty(resourceName))
            {
                FSLogger.DebugC("resourceName is NULL");
                return null;
            }

            string path = "";
            string removePath = "";

            try
            {
                if (resourceName.StartsWith(PRINCIPLE_PATH))
                {
                    removePath = resourceName.Replace(".svg", "").Substring(PRINCIPLE_PATH.Length);
                    path = ResourceUtility.GetCommonResourcePath(removePath);
                }
                else
                {
                    path = ResourceUtility.GetResourcePath(ResourceHelper.PACKAGE_ID, resourceName);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
                path = "";
            }

            FSLogger.DebugC("IN:[%s1|%s2] OUT:[%s3]", resourceName, removePath, path);
            return path;
        }

        /// <summary>
        /// Returns null when either argument is empty, and an empty string when the lookup throws;
        /// CheckServiceCommonResourcePath turns both results into null.
        /// </summary>
        private static string CommonServiceResourcePath(string serviceTag, string iconName)
        {
            if( string.IsNullOrEmpty(serviceTag) || string.IsNullOrEmpty(iconName))
            {
                FSLogger.DebugC("[ERROR] serviceTag %s1, iconName %s2", serviceTag, iconName);
                return null;
            }

            string path = "";
            try
            {
                path = ResourceUtility.GetCommonServiceResourcePath( serviceTag, iconName);
                FSLogger.DebugC("[%s1, %s2] -> [%s3]", serviceTag, iconName, path);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
                path = "";
            }

            return path;
        }

        private static bool? isOneHdmiPort = null;
        /// <summary>
        /// Counts HDMI ports once and caches the answer. A positive USB-C feature value removes one
        /// port before the comparison with 1: two configured ports with that feature give 1, so the
        /// property is true. On an exception it returns false for that call without caching.
        /// </summary>
        public static bool IsOneHdmiPort
        {
            get
            {
                if(isOneHdmiPort == null)
                {
                    try
                    {
                        int hdmiNum;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NumberOfHdmi, out hdmiNum);
                        FSLogger.DebugC("[NumberOfHdmi|%d1]", hdmiNum);

                        // Smartmonitor usbc port uses HDMI port resource of Feature name [smart_monitor_hdmi_port_for_usb_type_c]
                        int hdmiPortForUSBC = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.smart_monitor_hdmi_port_for_usb_type_c");
                        FSLogger.DebugC("[hdmiPortForUSBC|%d1]", hdmiPortForUSBC);
                        if (hdmiPortForUSBC > 0)
                        {
                            hdmiNum--;
                        }

                        isOneHdmiPort = (hdmiNum == 1) ? true : false;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[NumberOfHdmi] - %s1", e.Message);
                        //default oneHdmiPort value if (ret(CustomGetInt) != INT_ERROR_NONE), we don't know the info
                        return false;
                    }
                }
                return (bool)isOneHdmiPort;
            }
        }

        /// <summary>
        /// Values for the USB detail JSON; DeviceType defaults to "USB", and the sizes are passed
        /// through as the given strings.
        /// </summary>
        public class UsbDetailInfo
        {
            public string DeviceType { get; set; } = "USB";
            public string Name { get; set; }
            public string TotalSize { get; set; }
            public string UsedSize { get; set; }
        }

        /// <summary>
        /// Builds nested label and value objects, with labels translated from
        /// usbDetailInfoResourceTable and values copied from detailInfo, plus the icon of the
        /// (SourcePreview, "USB") entry. Lookup failures are not caught here.
        /// </summary>
        public static string UsbDetailInfoResource(UsbDetailInfo detailInfo)
        {
            var key = new Tuple<ComponentType, string>(ComponentType.SourcePreview, "USB");
            var detail = new Dictionary<string, object>()
            {
                {"usb_icon", ResourcePath(resourceTable[key].Item2)},
                {"ok", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.OK])}
            };

            var deviceType = new Dictionary<string, object>()
            {
                {"label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.DeviceType])},
                {"value", detailInfo.DeviceType}
            };
            detail.Add("device_type", deviceType);

            var name = new Dictionary<string, object>()
            {
                {"label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.Name])},
                {"value", detailInfo.Name}
            };
            detail.Add("name", name);

            var space = new Dictionary<string, object>()
            {
                {"label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.Space])},
                {"total_size", detailInfo.TotalSize},
                {"used_size", detailInfo.UsedSize}
            };
            detail.Add("space", space);

            return JsonMap.Serialize(detail);
        }

        /// <summary>
        /// Tag and icon used by CheckServiceCommonResourcePath; the tag is also the substring
        /// matched against the source name.
        /// </summary>
        public static class CommonResourceService
        {
            public const string SERVICETAG_TVPLUS = "TVPlus";
            public const string TVPLUS_SOURCE_ICON = "/icons/Source/source_icon_device_quavilortvplus.png";
        }
    }
}
