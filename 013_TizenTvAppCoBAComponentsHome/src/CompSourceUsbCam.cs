/*
 * Represents a USB camera as a home source tile that refreshes itself when the platform reports
 * that this camera's source entry has changed. The element tracks the current source and links the
 * tile to the USB camera app.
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
    public class CompSourceUsbCam : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.usbcam";

        public CompSourceUsbCam(Core.Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]{ new CompSourceUsbCamElement(this) };
            CurrentElement = Elements[0];
        }

        public static new Core.Component Alloc(Core.Component parent, string instanceId) {
            return CreateSourceInstance(typeof(CompSourceUsbCam), parent, instanceId);
        }

        public override void HandleSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            // Events that do not list this instance id are ignored. When it is listed, the new
            // info must be present in sourceInfoList under the same id. The stored info is
            // replaced before UpdateItem redraws the tile.
            if (e.modifiedList.Contains(this.InstanceID))
            {
                FSLogger.InfoC("Modified Source : %s1", this.InstanceID);
                UpdateSourceInfo(e.sourceInfoList[this.InstanceID], true);
                UpdateItem();
            }
        }
    }

    class CompSourceUsbCamElement : CompSourceElementBase
    {
        public CompSourceUsbCamElement(Entity entity) : base(entity, true)
        {
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>(new string[] { "com.quavilor.tv.UsbCameraApp" }); 
        }

        public override void RegisterEvent() {
            base.RegisterEvent();
            CreateCurrentSourceMonitor(null);
        }
    }
}
