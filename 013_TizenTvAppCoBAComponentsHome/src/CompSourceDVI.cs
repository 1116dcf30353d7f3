/*
 * Represents a DVI input as a home source tile. DoSourceChange looks up the resource name and icon
 * for the source type, builds a display name with an instance suffix, and asks CompSourceCommon to
 * switch to this input. The element refreshes its icon path before the base update, lists the TV
 * viewer as the app it cares about, and adds a current-source monitor after base event
 * registration.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    // **************************************************************
    // CompSourceDVI
    // **************************************************************
    public class CompSourceDVI : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.dvi";

        public CompSourceDVI(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]
            {
                new CompSourceDVIElement(this)
            };

            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            // Construction goes through CreateSourceInstance with this type rather than calling
            // the constructor directly.
            return CreateSourceInstance(typeof(CompSourceDVI), parent, instanceId);
        }
        public override void DoSourceChange()
        {
            // Switching without SourceInfo is treated as a hard error rather than a silent no-op.
            if (SourceInfo == null)
                throw new Exception("Invalid Source Info : [" + ID + "]");

            CompSourceDVIElement element = CurrentElement as CompSourceDVIElement;
            Tuple<string /* name */, string/* icon */, string/* info */, string, string /* app id */> resourceInfo;  // Item5(app id) is not used
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, SourceInfo.SourceType.ToString(), out resourceInfo);
            if (resourceInfo == null)
            {
                // If no resource entry exists for the source type, the change is logged and
                // abandoned.
                FSLogger.ErrorC("[%s1] resourceInfo is null", ID);
                return;
            }

            string instanceId = InstanceID;
            // The first three characters of InstanceID are dropped and the rest is appended to the
            // resource name. For example, InstanceID "DVI_2" gives suffix "_2".
            string sourceName = SourceInfo.DetectedName == null ? resourceInfo.Item1 + InstanceID.Substring(3) /* DVI-D_2 */ : SourceInfo.SourceType.ToString();   // DetectedName 이 있으면 SourceType 이름을 우선

            string sourceIconPath = element?.sourceIconPath;
            // A per-element icon wins, and the resource icon is used only when the element has
            // none.
            if (sourceIconPath == null) sourceIconPath = resourceInfo.Item2;
            // If CurrentElement is not a CompSourceDVIElement, element is null and a null prefix
            // title is passed.
            CompSourceCommon.ChangeSource(instanceId, new Tuple<string, string>(sourceName, sourceIconPath), element?.prefixTitle, IsSupportMSLayer);
        }
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override bool IsEditable()
        {
            return true;
        }
    }
    class CompSourceDVIElement : CompSourceElementBase
    {
        public CompSourceDVIElement(Entity entity) : base(entity, true)
        {
        }
        public override bool Update(CurrentSourceState currentSourceState)
        {
            // The icon path is refreshed first so that base.Update works with the current icon.
            UpdateIconPath();
            return base.Update(currentSourceState);
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>() { "org.tizen.tv-viewer" };
        }
        public override void RegisterEvent()
        {
            base.RegisterEvent();
            // The monitor is added after the base registration has completed.
            CreateCurrentSourceMonitor();
        }
    }
    // **************************************************************
}
