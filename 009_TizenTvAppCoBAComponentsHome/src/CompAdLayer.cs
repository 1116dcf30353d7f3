/*
 * Defines the home screen's ad layer component, registered under class ID "d/launcher.ad.layer".
 * Its cache names one child, "s/ads", and its single element supplies the UI JSON. At construction
 * it subscribes to the Disclaimer singleton, and every disclaimer change reloads its children so
 * their visibility is checked again. Child events go straight to the parent.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	internal class CompAdLayer : Component, IDisclaimerChangedListener
	{
		public static readonly string CLASS_ID = "d/launcher.ad.layer";
		private static readonly uint TIMER_DELAY = 20000;

		private CSTimer timer = null;

        public CompAdLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompAdLayerCache());
            Elements = new Element[1] { new CompAdLayerElement(this) };
            CurrentElement = Elements[0];

            // Registers this instance so that OnDisclaimerChanged runs whenever the disclaimer
            // state changes.
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAdLayer(parent, instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            // Forwards the event unchanged and skips the base handler. If there is no parent, the
            // event is dropped.
            Parent?.OnChildEvent(type, comp);
        }

        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.DebugC("");

            // just trigger to check child visible or not
            ReloadChild();
        }
    }
}
