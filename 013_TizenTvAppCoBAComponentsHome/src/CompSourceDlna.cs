/*
 * Represents a DLNA source as a home tile. It relies on the base class for switching. Its element
 * routes Update to the base overload with all three flags set, lists the media-player apps it
 * watches, and adds a current-source monitor on registration.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using apps = Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    // **************************************************************
    // DLNA
    // **************************************************************
    public class CompSourceDlna : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.dlna";

        public CompSourceDlna(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]
            {
                new CompSourceDlnaElement(this)
            };

            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            // The instance is built through CreateSourceInstance keyed by this type.
            return CreateSourceInstance(typeof(CompSourceDlna), parent, instanceId);
        }
    }
    class CompSourceDlnaElement : CompSourceElementBase
    {
        public CompSourceDlnaElement(Entity entity) : base(entity, true)
        {
        }
        public override bool Update(CurrentSourceState currentSourceState)
        {
            // All three flags are passed as true, unlike the DVI and DisplayPort elements, which
            // use the single-argument base Update.
            return Update(currentSourceState, true, true, true);
        }

        public override List<string> GetInterestAPPIDs()
        {
            // These three app ids are the ones this element reports interest in.
            return new List<string>() { "com.quavilor.tv.mycontents", "org.tizen.mycontent-photo-player-tv", "org.tizen.mycontent-video-player-tv" };
        }
        public override void RegisterEvent()
        {
            base.RegisterEvent();
            CreateCurrentSourceMonitor();
        }
    }
    // **************************************************************
}
