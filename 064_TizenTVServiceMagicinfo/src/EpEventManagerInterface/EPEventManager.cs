/*
 * Wraps the native storage library so the service can query USB drives, translate between mount
 * paths and USB identifiers, and subscribe to storage events. Constructing EPStorageAPI first runs
 * a Cynara privilege check and throws if it fails, so instance methods are reachable only after
 * that check passed. Native entries and strings are copied into managed UsbInfo values through
 * GetUSBInfo and a private UTF-8 reader, and callers release lists, single entries and returned
 * strings with the matching native destroy call or libc free. CallBackEventData does the same
 * conversion for the event pointer a subscribed callback receives.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.Security.Privilege;
using System.IO;
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    public class EPEventManagerDef
    {
        public static string LogTag = "ep-event-manager-cs";
    }

    public class EPStorageAPI
    {
        /// <summary>
        /// Both failure paths throw, so no instance exists unless the calling process holds the
        /// privilege.
        /// </summary>
        public EPStorageAPI()
        {
            string smackLabel;
            string clientSession = "";
            string privilege = "http://tizen.org/privilege/internal/default/platform";
            string uid;
            // If initialisation fails the exception leaves before the try block, so CynaraFinish
            // runs only after a successful initialise.
            if (0 != Cynara.CynaraInitialize(false))
            {
                Log.Info(EPEventManagerDef.LogTag, "Cynara Initialization Fail");
                throw new Exception("Cynara Initialization Fail");
            }

            try
            {
                // The process's own security label and the current user id form the subject
                // checked against the privilege; a denial throws MethodAccessException carrying
                // the privilege string, and the finally block still ends the Cynara session.
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) != Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
                {
                    Log.Info(EPEventManagerDef.LogTag, "Privilege error");
                    throw new MethodAccessException(privilege);
                }
            }
            finally
            {
                Cynara.CynaraFinish();
            }
        }

        ~EPStorageAPI()
        {
        }

        public int IsSupport()
        {
            int iRet = 0;
            iRet = Interop.EPStorageAPI.ep_storage_api_support();
            Log.Info(EPEventManagerDef.LogTag, "ep_storage_api_support returned" + iRet);
            return iRet;
        }

        /// <summary>
        /// No reference to the delegate is kept here, so the caller must hold it for as long as
        /// events may arrive; a delegate reclaimed by the garbage collector cannot be invoked from
        /// native code. The returned handle is what UnsubscribeEvent expects.
        /// </summary>
        public IntPtr SubscribeEvent(StorageCallBackDelegate callbackfunc, IntPtr userdata)
        {
            return Interop.EPStorageAPI.ep_storage_subscribe_event(callbackfunc, userdata);
        }

        /// <summary>
        /// The handle is passed by reference so the native call can write back to the caller's
        /// variable.
        /// </summary>
        public void UnsubscribeEvent(ref IntPtr handle)
        {
            Interop.EPStorageAPI.ep_storage_unsubscribe_event(ref handle);
        }

        public int IsUSBReady()
        {
            int iRet = 0;
            iRet = Interop.EPStorageAPI.ep_storage_is_usb_ready();
            Log.Info(EPEventManagerDef.LogTag, "ep_storage_is_usb_ready returned" + iRet);
            return iRet;
        }

        public uint GetUSBCount()
        {
            uint iRet = 0;
            iRet = Interop.EPStorageAPI.ep_storage_get_usb_count();
            Log.Info(EPEventManagerDef.LogTag, "ep_storage_get_usb_count returned" + iRet);
            return iRet;
        }

        /// <summary>
        /// Entries are appended without clearing USBList, so a reused list keeps its old entries
        /// too. The next call takes the list handle, not the current entry, so the native list
        /// tracks the position; every entry is copied before the list is destroyed. A zero list
        /// handle returns false and leaves USBList untouched.
        /// </summary>
        public bool GetUSBList(ref List<UsbInfo> USBList)
        {
            IntPtr ptrEPUSBList = Interop.EPStorageAPI.ep_storage_get_usb_list();
            if (ptrEPUSBList == IntPtr.Zero)
            {
                Log.Error(EPEventManagerDef.LogTag, "ep_storage_get_usb_list Failed");
                return false;
            }
            IntPtr ptrEPUSBInfo = Interop.EPStorageAPI.ep_storage_get_usb_info_first(ptrEPUSBList);
            while (ptrEPUSBInfo != IntPtr.Zero)
            {
                UsbInfo strUSBInfo = new UsbInfo();
                GetUSBInfo(ref ptrEPUSBInfo, ref strUSBInfo);
                USBList.Add(strUSBInfo);
                ptrEPUSBInfo = Interop.EPStorageAPI.ep_storage_get_usb_info_next(ptrEPUSBList);
            }
            Log.Info(EPEventManagerDef.LogTag, "Successfully created USB list of size " + USBList.Count);
            Interop.EPStorageAPI.ep_storage_destroy_usb_list(ref ptrEPUSBList);
            return true;
        }

        /// <summary>
        /// On success the native entry is copied into pathUSBInfo and then destroyed; on a zero
        /// result pathUSBInfo is left as passed and false is returned.
        /// </summary>
        public bool GetUSBInfoByPath(string path, ref UsbInfo pathUSBInfo)
        {
            IntPtr ptrEPUSBInfo = Interop.EPStorageAPI.ep_storage_get_usb_by_path(path);
            if (ptrEPUSBInfo == IntPtr.Zero)
            {
                Log.Error(EPEventManagerDef.LogTag, "Failed to Get USB Info using ep_storage_get_usb_by_path");
                return false;
            }
            GetUSBInfo(ref ptrEPUSBInfo, ref pathUSBInfo);
            Log.Info(EPEventManagerDef.LogTag, "Successfully retrieved USBInfo using ep_storage_get_usb_by_path");
            Interop.EPStorageAPI.ep_storage_destroy_usb(ref ptrEPUSBInfo);
            return true;
        }

        /// <summary>
        /// The native string is copied and then freed through libc. A zero pointer or empty string
        /// yields an empty path while the method still returns true, so callers have to test path
        /// itself.
        /// </summary>
        public bool GetUSBPathByID(string id, ref string path)
        {
            IntPtr ptrReceievedPath = Interop.EPStorageAPI.ep_storage_get_path_by_usb_id(id);
            path = PtrToStringUtf8(ptrReceievedPath, true);
            Log.Info(EPEventManagerDef.LogTag, path);
            Log.Info(EPEventManagerDef.LogTag, "Successfully got ep_storage_get_path_by_usb_id");
            return true;
        }

        // given a path, this function returns the ID of the USB
        public bool GetUSBIDByPath(string path, ref string id)
        {
            IntPtr ptrReceivedID = Interop.EPStorageAPI.ep_storage_get_usb_id_by_path(path);
            id = PtrToStringUtf8(ptrReceivedID, true);
            Log.Info(EPEventManagerDef.LogTag, id);
            Log.Info(EPEventManagerDef.LogTag, "Successfully got ep_storage_get_usb_id_by_path");
            return true;
        }

        // This function takes input the USB ID path to unmount the usb.
        public void UnmountUSBByID(string id)
        {
            Interop.EPStorageAPI.ep_storage_umount_by_usb_id(id);
            Log.Info(EPEventManagerDef.LogTag, "Succesfully unmounted USB [" + id + "]");
        }

        //This API is used to get last selected USB Information.
        public bool GetSelectedUSB(ref UsbInfo stUSBInfo)
        {
            IntPtr ptrEPUSBInfo = Interop.EPStorageAPI.ep_storage_get_selected_usb();
            if (ptrEPUSBInfo == IntPtr.Zero)
            {
                Log.Error(EPEventManagerDef.LogTag, "Failed using ep_storage_get_selected_usb");
                return false;
            }
            GetUSBInfo(ref ptrEPUSBInfo, ref stUSBInfo);
            Log.Info(EPEventManagerDef.LogTag, "Successfully shared selected USB Info");
            return true;
        }

        /// <summary>
        /// The returned string is freed after copying; an empty result still reports true.
        /// </summary>
        public bool ReplacePathToUSBId(string sUSBMountPath, ref string sUSBIDPath)
        {
            IntPtr ptrIdPath = Interop.EPStorageAPI.ep_storage_replace_path_to_usb_id(sUSBMountPath);
            sUSBIDPath = PtrToStringUtf8(ptrIdPath, true);
            Log.Info(EPEventManagerDef.LogTag, sUSBIDPath);
            Log.Info(EPEventManagerDef.LogTag, "Successfully shared USB Path for given Mounted Path");
            return true;
        }

        /// <summary>
        /// Inverse of ReplacePathToUSBId with the same freeing and return rules.
        /// </summary>
        public bool ReplaceUSBIdToPath(string sUSBIDPath, ref string sUSBMountPath)
        {
            IntPtr ptrMountPath = Interop.EPStorageAPI.ep_storage_replace_usb_id_to_path(sUSBIDPath);
            sUSBMountPath = PtrToStringUtf8(ptrMountPath, true);
            Log.Info(EPEventManagerDef.LogTag, sUSBMountPath);
            Log.Info(EPEventManagerDef.LogTag, "Successfully shared Mount Path for given ID Path");
            return true;
        }

        /// <summary>
        /// Any nonzero native result counts as true and only 0 gives false; IsUSBDevicePath uses
        /// the same rule.
        /// </summary>
        public bool IsUSBIdPath(string path)
        {
            int retVal = Interop.EPStorageAPI.ep_storage_is_usb_id_path(path);
            Log.Info(EPEventManagerDef.LogTag, "ep_storage_is_usb_id_path = " + retVal);
            return (retVal != 0) ? true : false;
        }

        public bool IsUSBDevicePath(string path)
        {
            int retVal = Interop.EPStorageAPI.ep_storage_is_usb_device_path(path);
            Log.Info(EPEventManagerDef.LogTag, "ep_storage_is_usb_device_path = " + retVal);
            return (retVal != 0) ? true : false;
        }

        /// <summary>
        /// Returns true for any pair; neither argument is read.
        /// </summary>
        public bool CompareUSBInfo(ref UsbInfo left, ref UsbInfo right)
        {
            return true;
        }

        /// <summary>
        /// Fills the four UsbInfo fields from one native entry. Strings are copied with bFlag
        /// false, so they are not freed here and stay part of the native entry.
        /// </summary>
        private void GetUSBInfo(ref IntPtr ptrUSBInfo, ref UsbInfo strUSBInfo)
        {
            IntPtr ptrUSBName = Interop.EPStorageAPI.ep_storage_get_usb_name(ptrUSBInfo);
            strUSBInfo.displayName = PtrToStringUtf8(ptrUSBName, false);
            IntPtr ptrUSBId = Interop.EPStorageAPI.ep_storage_get_usb_id(ptrUSBInfo);
            strUSBInfo.usbId = PtrToStringUtf8(ptrUSBId, false);
            IntPtr ptrUSBPath = Interop.EPStorageAPI.ep_storage_get_usb_path(ptrUSBInfo);
            strUSBInfo.mountPath = PtrToStringUtf8(ptrUSBPath, false);
            Log.Info(EPEventManagerDef.LogTag, strUSBInfo.displayName);
            Log.Info(EPEventManagerDef.LogTag, strUSBInfo.usbId);
            Log.Info(EPEventManagerDef.LogTag, strUSBInfo.mountPath);
            strUSBInfo.partitionIndex = Interop.EPStorageAPI.ep_storage_get_usb_partition_id(ptrUSBInfo);
        }

        /// <summary>
        /// Counts bytes up to the first zero byte, copies that many into a managed array and
        /// decodes them as UTF-8; for bytes 0x61 0x62 0x00 the count stops at 2 and the result is
        /// "ab". A zero pointer or zero length returns "" at once. With bFlag true the pointer is
        /// freed only after the copy, because the memory is invalid afterwards.
        /// </summary>
        private string PtrToStringUtf8(IntPtr ptr, bool bFlag)
        {
            if (ptr == IntPtr.Zero)
            {
                return "";
            }
            int length = 0;
            while (Marshal.ReadByte(ptr, length) != 0)
            {
                length++;
            }
            if (length == 0)
            {
                return "";
            }
            byte[] buffer = new byte[length];
            Marshal.Copy(ptr, buffer, 0, length);
            if (bFlag)
            {
                Log.Info(EPEventManagerDef.LogTag, "Free Native memory pointer");
                Interop.Libc.Free(ptr);
            }
            return Encoding.UTF8.GetString(buffer);
        }
    };

    /// <summary>
    /// The struct has no instance fields; its members are static helpers that read the event
    /// pointer passed to a storage callback.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CallBackEventData
    {
        public static man_ep_storage_event_e GetEventType(IntPtr event_data)
        {
            return Interop.EPStorageAPI.ep_storage_get_event_type(event_data);
        }
        /// <summary>
        /// Returns false when the event carries no USB entry, leaving usbInfoData as passed;
        /// otherwise it copies the same four fields as GetUSBInfo, and neither the strings nor the
        /// entry are freed here.
        /// </summary>
        public static bool GetEventUSB(IntPtr event_data, ref UsbInfo usbInfoData)
        {
            IntPtr eventUsb = Interop.EPStorageAPI.ep_storage_get_event_usb(event_data);
            if (eventUsb == IntPtr.Zero)
            {
                return false;
            }

            // get info about the usb event
            IntPtr ptrUSBName = Interop.EPStorageAPI.ep_storage_get_usb_name(eventUsb);
            usbInfoData.displayName = PtrToStringUtf8(ptrUSBName);
            IntPtr ptrUSBId = Interop.EPStorageAPI.ep_storage_get_usb_id(eventUsb);
            usbInfoData.usbId = PtrToStringUtf8(ptrUSBId);
            IntPtr ptrUSBPath = Interop.EPStorageAPI.ep_storage_get_usb_path(eventUsb);
            usbInfoData.mountPath = PtrToStringUtf8(ptrUSBPath);

            Log.Info(EPEventManagerDef.LogTag, usbInfoData.displayName);
            Log.Info(EPEventManagerDef.LogTag, usbInfoData.usbId);
            Log.Info(EPEventManagerDef.LogTag, usbInfoData.mountPath);
            usbInfoData.partitionIndex = Interop.EPStorageAPI.ep_storage_get_usb_partition_id(eventUsb);
            return true;
        }
        /// <summary>
        /// Same byte scan and UTF-8 decode as EPStorageAPI.PtrToStringUtf8 with bFlag false; it
        /// never frees the pointer.
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return "";
            }
            int length = 0;
            while (Marshal.ReadByte(ptr, length) != 0)
            {
                length++;
            }
            if (length == 0)
            {
                return "";
            }
            byte[] buffer = new byte[length];
            Marshal.Copy(ptr, buffer, 0, length);
            return Encoding.UTF8.GetString(buffer);
        }
    }
}
