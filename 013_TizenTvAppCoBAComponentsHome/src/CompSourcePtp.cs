using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// A camera connected over USB (PTP): its photos open in the media apps, so selecting it takes the base
    /// source change, like the media-server tiles.
    /// </summary>
    public class CompSourcePtp : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.ptp";

        public CompSourcePtp(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]
            {
                new CompSourcePtpElement(this)
            };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourcePtp), parent, instanceId);
        }
    }

    class CompSourcePtpElement : CompSourceElementBase
    {
        public CompSourcePtpElement(Entity entity) : base(entity, true)
        {
        }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            return Update(currentSourceState, true, true, true);
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>() { "com.quavilor.tv.mycontents", "org.tizen.mycontent-photo-player-tv" };
        }

        public override void RegisterEvent()
        {
            base.RegisterEvent();
            CreateCurrentSourceMonitor();
        }
    }
}
