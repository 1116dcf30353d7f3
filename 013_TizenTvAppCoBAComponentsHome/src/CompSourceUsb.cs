/*
 * Represents a USB storage device as a home source tile, and supplies the data its menus need.
 * This covers the device name with total and used size for the detail view, and the payload sent
 * to request a format. The component creates one element, which watches the current source and
 * lists the media apps that count as this source being in use.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceUsb : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.usb";

        public CompSourceUsb(Core.Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]{ new CompSourceUsbElement(this) };
            CurrentElement = Elements[0];
        }

        public static new Core.Component Alloc(Core.Component parent, string instanceId) {
            return CreateSourceInstance(typeof(CompSourceUsb), parent, instanceId);
        }

        public override bool IsUsb() {
            return true;
        }

        /// <summary>
        /// A copied (non-original) component is always treated as a duplicate. So is one whose
        /// instance id contains the device path followed by a dot; the base check decides the rest.
        /// </summary>
        public override bool IsDuplicated() {
            if (!IsOriginalComponent()) {
                return true;
            }

            string mountPath = this.SourceInfo.UsbDevicePath + ".";
            if (this.InstanceID.Contains(mountPath)) {
                FSLogger.ErrorC("InstaceID : %s1 is mount path", this.InstanceID);
                return true;
            }

            return base.IsDuplicated();
        }

        public override void DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo viewInfo) {
            FSLogger.InfoC("DelegateGetDetailInformation() called!!!");

            ResourceSource.UsbDetailInfo usbDetailInfo = new ResourceSource.UsbDetailInfo();

            // Both sizes stay 0 if reading the device info fails. The view then shows zero total
            // and zero used space instead of failing.
            long totalByte = 0;
            long freeByte = 0;
            try {
                USBInfo usbInfo = new USBInfo(this.SourceInfo.UsbDevicePath);
                totalByte = usbInfo.TotalSize;
                freeByte = usbInfo.TotalFreeSize;
            }
            catch (Exception e) {
                FSLogger.InfoC("Exception: %s1", e.Message);
            }

            usbDetailInfo.Name = this.SourceInfo.UsbDeviceName;
            usbDetailInfo.TotalSize = Globals.SizeToString(totalByte);
            // Used space is total minus free, so a device with 64 GB total and 40 GB free shows 24
            // GB used.
            usbDetailInfo.UsedSize = Globals.SizeToString(totalByte - freeByte);
            viewInfo = usbDetailInfo;
        }

        public override void DelegateGetPayloadForHddFormat(out Dictionary<string, string> payload) {
            // The payload is created before the try block, so the caller always gets a dictionary,
            // even if adding an entry fails partway.
            payload = new Dictionary<string, string>();

            try {
                payload.Add("cmd", "source_format");
                payload.Add("called_app", DB.PACKAGE_NAME);
                payload.Add("uri", this.SourceInfo.UsbDevicePath);

                foreach (var item in payload) {
                    FSLogger.Error(@"   " + item.Key + "/" + item.Value);
                }
            }
            catch (Exception e) {
                FSLogger.InfoC("Exception: %s1", e.Message);
            }
        }
    }

    class CompSourceUsbElement : CompSourceElementBase
    {
        public CompSourceUsbElement(Entity entity) : base(entity, true)
        {
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>(new string[] { "com.quavilor.tv.mycontents", // myContent
                                                    "org.tizen.mycontent-photo-player-tv", // myContent - photo
                                                    "org.tizen.mycontent-video-player-tv", // myContent - video, 
                                                    "org.tizen.pvrplayer" }); // myContent - none category app
        }

        public override void RegisterEvent() {
            base.RegisterEvent();
            CreateCurrentSourceMonitor(null);
        }
    }
}
