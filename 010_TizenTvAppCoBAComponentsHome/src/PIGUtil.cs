/*
 * Static helpers that read device feature settings and hotel mode for home tiles. Most values come
 * from Config.system_info custom keys or a kernel debug file and are cached in nullable static
 * fields after the first successful read. A failed read logs the error and returns a fallback
 * (NoRecentApp, false or null) without caching it, so the next call tries the read again.
 * GetSelectLoadingTime combines two of these cached checks, and IsUSBApp looks app IDs up in a
 * fixed table.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static class PIGUtil
    {
        public enum RecentAppType
        {
            USB = 0,
            Multiview = 1,
        }

        /// <summary>
        /// Null until the feature key has been read successfully, which tells a cached value apart
        /// from one not yet read.
        /// </summary>
        static RecentAppPolicy? recentAppPolicy = null;
        public static RecentAppPolicy RecentAppPolicy
        {
            get
            {
                if(recentAppPolicy == null)
                {
                    try
                    {
                        int value = Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.recent_app_default_policy");
                        FSLogger.DebugC("[recent_app_default_policy|%d1]", value);
                        // The integer is cast straight to the enum with no range check, so an
                        // unlisted value is cached and returned as it is.
                        recentAppPolicy = (RecentAppPolicy)value;
                    }
                    catch(Exception ex)
                    {
                        FSLogger.ErrorC("Exception:[NumberOfHdmi] - %s1", ex.Message);
                        // Nothing is cached on this path, so each later call retries the lookup.
                        return RecentAppPolicy.NoRecentApp;
                    }
                }
                return (RecentAppPolicy)recentAppPolicy;
            }
        }

        /// <summary>
        /// The setting is read again on every call and is not cached.
        /// </summary>
        public static bool IsHotelMode()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PERSISTENT_HOTEL_MODE, out int v);
            HotelMode mode = (HotelMode)v;
            // Only HotelModeGenerlTV counts as not hotel mode; every other value returns true.
            if(mode == HotelMode.HotelModeGenerlTV)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps native app IDs that may appear as recent apps to their type. IsUSBApp returns false
        /// for any ID that is not in the map.
        /// </summary>
        public static Dictionary<string, RecentAppType> RecentSupportNativaApp = new Dictionary<string, RecentAppType>()
        {
            { "com.quavilor.tv.multiscreen", RecentAppType.Multiview },
            { "com.quavilor.tv.mycontents", RecentAppType.USB },
            { "org.tizen.mycontent-video-player-tv", RecentAppType.USB },
            { "org.tizen.mycontent-photo-player-tv", RecentAppType.USB }
        };
        public static bool IsUSBApp(string appID)
        {
            // ContainsKey is checked first so that the indexer cannot throw for an ID missing from
            // the map.
            return RecentSupportNativaApp.ContainsKey(appID) && RecentSupportNativaApp[appID] == RecentAppType.USB;
        }

        private static readonly string FMS_MULTIVIEW_SUPPORT_FOR_RECENT = "com.quavilor/featureconf/multiview.launch_through_home_recent_support";
        static bool? isMultiviewSupportedForRecent = null;
        public static bool IsMultiviewSupportedForRecent
        {
            get
            {
                if (isMultiviewSupportedForRecent == null)
                {
                    try
                    {
                        isMultiviewSupportedForRecent = Config.system_info.GetCustomBoolean(FMS_MULTIVIEW_SUPPORT_FOR_RECENT);
                        FSLogger.DebugC("[%s1|%s2]", FMS_MULTIVIEW_SUPPORT_FOR_RECENT, (isMultiviewSupportedForRecent ?? false) ? "T" : "F");
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("Exception:[%s1] - %s2", FMS_MULTIVIEW_SUPPORT_FOR_RECENT, ex.Message);
                        return false;
                    }
                }
                return (bool)isMultiviewSupportedForRecent;
            }
        }

        public static int GetSelectLoadingTime()
        {
            // Returns 20 only when the USB Ethernet feature is on and the revision file reads "0"
            // or "1"; otherwise it returns 0. The && short-circuits, so the kernel file is not
            // read when the feature is off.
            if(IsUsbEthernetSupport && IsSupportedRosePRevision())
            {
                return 20;
            }
            return 0; 
        }

        static bool? isUsbEthernetSupport = null;
        public static bool IsUsbEthernetSupport
        {
            get
            {
                if (isUsbEthernetSupport == null)
                {
                    try
                    {
                        bool value = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/soc.usb_ethernet_support");
                        FSLogger.DebugC("[soc.usb_ethernet_support|%s1]", value ? "T" : "F");
                        isUsbEthernetSupport = value;
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("Exception:[IsUsbEthernetSupport] - %s1", ex.Message);
                        return false;
                    }
                }
                return (bool)isUsbEthernetSupport;
            }
        }

        static string rosep_ocl_config = null;
        private static readonly string FILE_ROSEP_OCL_CONFIG = "/sys/kernel/debug/ndp_ocl/rosep_ocl_config";
        public static bool IsSupportedRosePRevision()
        {
            // A missing file caches "-1" and an exception leaves null, so both cases give false.
            return RosepOclConfig == "0" || RosepOclConfig == "1";
        }

        public static string RosepOclConfig
        {
            get
            {
                if (rosep_ocl_config == null)
                {
                    try
                    {
                        if (global::System.IO.File.Exists(FILE_ROSEP_OCL_CONFIG))
                        {
                            using (global::System.IO.Stream stream = global::System.IO.File.Open(FILE_ROSEP_OCL_CONFIG, global::System.IO.FileMode.Open, global::System.IO.FileAccess.Read))
                            {
                                using (global::System.IO.StreamReader sr = new global::System.IO.StreamReader(stream))
                                {
                                    // If the file is empty, ReadLine gives null, the field stays
                                    // unset, and the next access reads the file again.
                                    rosep_ocl_config = sr.ReadLine();
                                }
                            }
                        }
                        else
                        {
                            FSLogger.ErrorC("%s1 is not exist", FILE_ROSEP_OCL_CONFIG);
                            // "-1" marks a missing file and is cached, so the existence check is
                            // not repeated on later calls.
                            rosep_ocl_config = "-1";
                        }

                        FSLogger.ErrorC("[rosep_ocl_config|%s1] (-1: file not exist)", rosep_ocl_config);
                    }
                    catch (Exception ex)
                    {
                        // On an exception the field stays null. That null is returned, and the
                        // next access retries the read.
                        FSLogger.ErrorC("Exception:[%s1] - %s2", FILE_ROSEP_OCL_CONFIG, ex.Message);
                    }
                }
                return rosep_ocl_config;
            }
        }
    }
}
