/*
 * Represents a DisplayPort input as a home source tile. Its switching logic matches the other
 * wired inputs: it resolves resource info by source type, picks a name and icon, and calls
 * CompSourceCommon.ChangeSource. It also reports USB input-port setup availability. The element
 * refreshes its icon before updating, watches the TV viewer app and adds a current-source monitor.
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
    // CompSourceDisplayPort
    // **************************************************************
    public class CompSourceDisplayPort : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.displayport";

        public CompSourceDisplayPort(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]
            {
                new CompSourceDisplayPortElement(this)
            };

            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceDisplayPort), parent, instanceId);
        }
        public override void DoSourceChange()
        {
            // A missing SourceInfo throws instead of returning.
            if (SourceInfo == null)
                throw new Exception("Invalid Source Info : [" + ID + "]");

            CompSourceDisplayPortElement element = CurrentElement as CompSourceDisplayPortElement;
            Tuple<string /* name */, string/* icon */, string/* info */, string, string /* app id */> resourceInfo;
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, SourceInfo.SourceType.ToString(), out resourceInfo);
            // With no resource entry for the source type, the failure is logged and no switch
            // happens.
            if (resourceInfo == null)
            {
                FSLogger.ErrorC("[%s1] resourceInfo is null", ID);
                return;
            }

            string instanceId = InstanceID;
            // Unlike the DVI tile, no instance suffix is appended to the resource name.
            string sourceName = SourceInfo.DetectedName == null ? resourceInfo.Item1 : SourceInfo.SourceType.ToString();   // DetectedName 이 있으면 SourceType 이름을 우선
            string sourceIconPath = element?.sourceIconPath;
            // The element's own icon path is preferred, and the resource icon is only the
            // fallback.
            if (sourceIconPath == null) sourceIconPath = resourceInfo.Item2;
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
        public override bool IsUsbInputPortSetUp()
        {
            // All three conditions must hold: the device is not signage, the feature is supported,
            // and the category is DISPLAY_PORT. A null SourceInfo makes the comparison false.
            return FSSystemProperty.IsSignage == false && CompSourceCommon.IsUsbInputPortSetUpSupport && SourceInfo?.SourceCategory == SourceCategory.DISPLAY_PORT;
        }
    }
    class CompSourceDisplayPortElement : CompSourceElementBase
    {
        public CompSourceDisplayPortElement(Entity entity) : base(entity, true)
        {
        }
        public override bool Update(CurrentSourceState currentSourceState)
        {
            // The icon is refreshed before the base update so that the update uses it.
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
            // The current-source monitor is created only after the base registration.
            CreateCurrentSourceMonitor();
        }
    }
    // **************************************************************
}
