/*
 * Represents a USB-C video input as a home source tile that switches the TV to that input when
 * selected. DoSourceChange combines resource defaults for the USB_C type with the element's icon
 * path and prefix title. The element refreshes its icon path on every Update, so a later source
 * change uses the current icon. Its menu enables the edit option, and enables input-port setup
 * only under the conditions in IsUsbInputPortSetUp.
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
    public class CompSourceUsbC : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.usb_c";

        public CompSourceUsbC(Core.Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]{ new CompSourceUsbCElement(this) };
            CurrentElement = Elements[0];
        }

        public static new Core.Component Alloc(Core.Component parent, string instanceId) {
            return CreateSourceInstance(typeof(CompSourceUsbC), parent, instanceId);
        }

        public override void DoSourceChange() {
            if (this.SourceInfo == null) {
                // A source change cannot proceed without source info; the exception carries the
                // component id.
                throw new Exception("Invalid Source Info : [" + this.ID + "]");
            }

            CompSourceUsbCElement currentElement = this.CurrentElement as CompSourceUsbCElement;

            Tuple<string, string, string, string, string> sourceResourceInfo;
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.USB_C, this.SourceInfo.SourceType.ToString(), out sourceResourceInfo);

            string cobaId = this.InstanceID;
            // With no detected name the resource title is used. Otherwise the source type's name
            // is used. The icon prefers the element's path and falls back to the resource icon,
            // which also covers a CurrentElement of another type.
            string titleToBeChanged = (this.SourceInfo.DetectedName == null) ? sourceResourceInfo.Item1 : this.SourceInfo.SourceType.ToString();
            string iconPathToBeChanged = currentElement?.sourceIconPath ?? sourceResourceInfo.Item2;

            CompSourceCommon.ChangeSource(cobaId, new Tuple<string, string>(titleToBeChanged, iconPathToBeChanged), currentElement?.prefixTitle, this.IsSupportMSLayer);
        }

        public override bool IsEditable() {
            return true;
        }

        public override bool IsUsbInputPortSetUp() {
            // Requires all three: not a signage device, port setup support on this platform, and a
            // source category of Usb. A null SourceInfo makes the category check false.
            if (!FSSystemProperty.IsSignage && CompSourceCommon.IsUsbInputPortSetUpSupport 
                        && SourceInfo?.SourceCategory == SourceCategory.Usb) {
                return true;
            }

            return false;
        }
    }

    class CompSourceUsbCElement : CompSourceElementBase
    {
        public CompSourceUsbCElement(Entity entity) : base(entity, true)
        {
        }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            // The icon path is refreshed before the base update renders the tile, so the new
            // layout uses it.
            UpdateIconPath();
            return base.Update(currentSourceState);
        }
        
        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>(new string[] { "org.tizen.tv-viewer" });
        }

        public override void RegisterEvent() {
            base.RegisterEvent();
            CreateCurrentSourceMonitor(null);
        }
    }
}
