using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The HDMI tile's element: it refreshes the icon (the connected device's own, or the port's) before the
    /// base update, and watches the TV viewer for the current source.
    /// </summary>
    class CompSourceHdmiElement : CompSourceElementBase
    {
        public CompSourceHdmiElement(Entity entity) : base(entity, true)
        {
        }

        public override bool Update(CurrentSourceState currentSourceState)
        {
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
            CreateCurrentSourceMonitor();
        }
    }
}
