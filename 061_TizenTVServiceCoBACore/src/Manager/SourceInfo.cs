/*
 * Describes one input source: its type, names, icon paths, connection and power state, and USB and
 * MBR details, and defines value equality over most of these. Unset fields hold null strings,
 * Undefined, None, Invalid or Unknown enum values, or an empty icon dictionary. Equals skips
 * MbrActivityMode, EditIconPath, ExtraPreSourceID, DeviceTypeEditState and mounted, so two
 * instances that differ only in those compare equal.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed class SourceInfo : IEquatable<SourceInfo>
    {
        #region Public Class Fields
        public SourceType SourceType { get; set; } = SourceType.Undefined;
        public string EditName { get; set; } = null;
        public string DetectedName { get; set; } = null;

        public string IconPath { get; set; } = null;
        public string LauncherFocusedIconPath { get; set; } = null;
        public string LauncherUnfocusedIconPath { get; set; } = null;
        public string OrgIconPath { get; set; } = null;
        /// <summary>
        /// Starts as an empty dictionary rather than null, so a fresh instance can take entries
        /// without a null check.
        /// </summary>
        public Dictionary<string, string> EditIconPath { get; set; } = new Dictionary<string, string>();

        public string UniqueKey { get; set; } = null;
        public SourceMbrActivityMode MbrActivityMode { get; set; } = SourceMbrActivityMode.None;
        public bool ConnectionState { get; set; } = false;
        public SourcePowerState PowerState { get; set; } = SourcePowerState.Unknown;

        public SourceMbrActivityIndex MbrActivityIndex { get; set; } = SourceMbrActivityIndex.Invalid;

        /* usb specific field. start */
        public string UsbCalledApp { get; set; } = null;
        public string UsbDeviceType { get; set; } = null;
        public string UsbDeviceName { get; set; } = null;
        public string UsbVendorName { get; set; } = null;
        public string UsbVolumeName { get; set; } = null;
        public string UsbDevicePath { get; set; } = null;
        /* usb specific field. end */

        public SourceCategory SourceCategory { get; set; } = SourceCategory.None;

        // Please use this field only when the user modifies the deivce type in EditScreen.
        public string EditDeviceType { get; set; } = null; 

        public SourceSettingMethod SettingMethod { get; set; } = SourceSettingMethod.None;

        public SourceCondition Conditions { get; set; } = SourceCondition.None;

        /// <summary>
        /// A public field, unlike the properties around it.
        /// </summary>
        public string ExtraPreSourceID = null;

        public int DeviceTypeEditState { get; set; } = 0;
        #endregion Public Class Fields

        #region Private Class Fields
        /// <summary>
        /// Marked JsonIgnore, so System.Text.Json leaves it out of serialized output and a
        /// deserialized instance starts with false.
        /// </summary>
        [JsonIgnore]
        internal bool mounted = false;
        #endregion Private Class Fields

        #region EqualityComparer

        /// <returns>true if
        /// SourceType, EditName, DetectedName, IconPath, LauncherFocusedIconPath, LauncherUnfocusedIconPath, OrgIconPath,
        /// UniqueKey, ConnectionState, PowerState, MbrActivityIndex, the usb fields, SourceCategory, EditDeviceType,
        /// the SettingMethod of two PC sources and the Conditions apart from one flag
        /// are all equal.</returns>
        public bool Equals(SourceInfo other)
        {
            // Strings compare by value with ==, so two nulls match. SettingMethod counts only when
            // both DetectedName values are exactly "PC" and is skipped otherwise. The Conditions
            // mask clears the bit of value 16 before comparing: 17 and 1 both become 1 and match,
            // while 3 and 1 do not.
            if (   SourceType == other.SourceType
                && EditName 			== other.EditName
                && DetectedName 		== other.DetectedName
                && IconPath 			== other.IconPath
                && LauncherFocusedIconPath == other.LauncherFocusedIconPath
                && LauncherUnfocusedIconPath == other.LauncherUnfocusedIconPath
                && OrgIconPath 			== other.OrgIconPath
                && UniqueKey 			== other.UniqueKey
                && ConnectionState 		== other.ConnectionState
                && PowerState 			== other.PowerState
                && MbrActivityIndex 	== other.MbrActivityIndex
                && UsbCalledApp 		== other.UsbCalledApp
                && UsbDeviceType 		== other.UsbDeviceType
                && UsbDeviceName 		== other.UsbDeviceName
                && UsbVendorName 		== other.UsbVendorName
                && UsbVolumeName 		== other.UsbVolumeName
                && UsbDevicePath 		== other.UsbDevicePath
                && SourceCategory 		== other.SourceCategory
                && EditDeviceType 		== other.EditDeviceType
                && (! ((DetectedName == "PC") && (other.DetectedName == "PC")) || SettingMethod == other.SettingMethod)
                && ((int)Conditions & ~16) == ((int)other.Conditions & ~16))
            {
                return true;
            }

            return false;
        }
        #endregion EqualityComparer
    }
}
