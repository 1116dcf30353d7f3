/*
 * Builds descriptions of connected USB storage from the source-list service. GetUSBs first waits
 * on a one-time readiness check. It then fetches the source list, keeps USB media-station entries,
 * asks for each entry's device path and reads disk sizes through DriveInfo. The public constructor
 * reuses GetUSBs and copies the entry whose mount path matches. IsValidMountPath instead queries
 * the mass-storage device list directly. Every public entry first calls
 * FSPrivilegeUtil.PrivilegeChecker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Information;
using UsbDevice = Tizen.TV.System.Manager.UsbDevice;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Provides USB device info.
    /// </summary>
    public sealed class USBInfo
    {
        /// <summary>
        /// USB name represented by Source List.
        /// </summary>
        public string Name { get; private set; } = null;

        /// <summary>
        /// USB mount point.
        /// </summary>
        public string MountPath { get; private set; } = null;

        /// <summary>
        /// Total disk space.
        /// </summary>
        public long TotalSize { get; private set; } = 0L;

        /// <summary>
        /// Free disk space.
        /// </summary>
        public long TotalFreeSize { get; private set; } = 0L;

        /// <summary>
        /// Static cache shared by all callers; once a readiness check succeeds it stays true for
        /// the process and is never checked again.
        /// </summary>
        private static bool sourceServiceReady = false;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mountPath">USB mount point.</param>
        /// <exception cref="System.Security.SecurityException"> Missing privilege : "<a href="@ref Privilege.TvSystemInfo">http://tizen.org/privilege/tv.systeminfo</a>". </exception>
        /// <exception cref="System.ArgumentException">Can not find USB from <b>mountPath</b> </exception>
        public USBInfo(string mountPath)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // The first entry with an exactly matching mount path wins; later duplicates are
            // ignored.
            foreach (USBInfo usb in GetUSBs())
            {
                if (usb.MountPath == mountPath)
                {
                    Name = usb.Name;
                    MountPath = usb.MountPath;
                    TotalSize = usb.TotalSize;
                    TotalFreeSize = usb.TotalFreeSize;
                    break;
                }
            }

            // GetUSBs logs its own failures and returns an empty list, so an unready source
            // service also ends here as an ArgumentException.
            if (Name == null || MountPath == null)
            {
                throw new ArgumentException("cannot find " + mountPath);
            }
        }
        /// <summary>
        /// Private constructor
        /// </summary>
        private USBInfo()
        {
        }

        /// <summary>
        /// Returns connected USB device info.
        /// </summary>
        /// <returns>List of connected USB.</returns>
        /// <exception cref="System.Security.SecurityException"> Missing privilege : "<a href="@ref Privilege.TvSystemInfo">http://tizen.org/privilege/tv.systeminfo</a>". </exception>
        /// <exception cref="System.Exception">Source list is not ready</exception>
        public static List<USBInfo> GetUSBs()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            using (new CheckTime("USBInfo.GetUSBs"))
            {
                List<USBInfo> usbInfos = new List<USBInfo>();
                // The single catch wraps the whole loop, so an error on one device stops the scan
                // and returns only the devices added before it.
                try
                {
                    if (!IsSourceServiceReady())
                    {
                        throw new Exception("Source Serivce is not ready yet!!!");
                    }

                    List<SourceItem> sourceList = null;
                    // sourceList is assigned only inside the callback; if that assignment never
                    // happens it stays null and the check below turns that into an error.
                    _ = FSTimeoutCall.Run<object>(o =>
                    {
                        SourceList.SourceList.GetSourceList(out sourceList);
                    }, null, 5000);

                    if (sourceList == null)
                    {
                        throw new InvalidOperationException("GetSourceList returns NULL");
                    }

                    foreach (SourceItem source in sourceList)
                    {
                        // Entries of any other source type are skipped before any per-device call
                        // is made.
                        if (source.sourceType != Convert.ToInt32(SourceType.USBMediaStation))
                            continue;
                        SourceList.USBData usbData = null;
                        _ = FSTimeoutCall.Run<object>(o =>
                        {
                            SourceList.SourceList.GetUsbData(source.uniqueKey, out usbData);
                        }, null, 5000);

                        // Entries without USB data are skipped silently rather than reported.
                        if (usbData == null)
                            continue;

                        long totalSize = 0L;
                        long freeSize = 0L;
                        // DriveInfo sizes are read at call time, so TotalFreeSize is a snapshot
                        // and does not update.
                        DriveInfo info = new DriveInfo(usbData.devicePath);
                        totalSize = info.TotalSize;
                        freeSize = info.TotalFreeSpace;
                        usbInfos.Add(new USBInfo { Name = source.detectedName, MountPath = usbData.devicePath, TotalSize = totalSize, TotalFreeSize = freeSize });
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                return usbInfos;
            }
        }

        /// <summary>
        /// Return True if mounth is valid
        /// </summary>
        /// <param name="mountPath">USB mount point.</param>
        /// <returns>True if mounth is valid</returns>
        /// <exception cref="System.Security.SecurityException"> Missing privilege : "<a href="@ref Privilege.TvSystemInfo">http://tizen.org/privilege/tv.systeminfo</a>". </exception>
        public static bool IsValidMountPath(string mountPath)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            List<UsbDeviceData> usbDeviceDataList = null;
            bool valid = false;
            try
            {
                _ = FSTimeoutCall.Run<object>(o =>
                {
                    usbDeviceDataList = UsbDevice.GetDeviceList(UsbClassE.MassStorage);
                    // The match is exact string equality with the device's mount path; a null
                    // device list gives false.
                    valid = usbDeviceDataList?.Any(usb => usb.GetMountPath() == mountPath) ?? false;
                }, null, 5000);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            // valid stays false if the query throws or its callback never assigns it.
            FSLogger.InfoC("MountPath: [%s1|%s2]", mountPath, valid ? "T" : "F");
            return valid;
        }

        /// <summary>
        /// A positive answer is cached; a negative one is not, so each later call checks the marker
        /// again.
        /// </summary>
        private static bool IsSourceServiceReady()
        {
            const string sourceserviceReady = "/run/user/5001/source_service_ready";
            if (sourceServiceReady)
            {
                return true;
            }
            else if (ServiceReadyChecker.WaitServiceReady(sourceserviceReady, 0L))
            {
                FSLogger.InfoC("Ready to use SourceList");
                sourceServiceReady = true;
                return true;
            }
            else
            {
                FSLogger.InfoC("SourceList is not ready yet!!!");
                return false;
            }
        }
    }
}
