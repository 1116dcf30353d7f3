/*
 * Runs a launcher layer built like the main launcher layer, sharing its control and element types,
 * but whose children come from the zero-layer cache of downloadable component apps. Unlike the
 * main layer it registers with no manager on Run or OnExit. Run always passes 1 to the base
 * regardless of syncCount.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    class CompLauncherZeroLayer : ComponentAppLayerBase
    {
        public static readonly string CLASS_ID = "d/launcher.zero.layer";

        public CompLauncherZeroLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new CompLauncherLayerControl(this, new CompLauncherZeroLayerCache());

            Elements = new CompLauncherLayerElement[]
            {
                new CompLauncherLayerElement(this)
            };

            CurrentElement = Elements[0];
        }

        ~CompLauncherZeroLayer()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLauncherZeroLayer(parent, instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(1);
        }

        public override bool WantToFocus(ref int priority)
        {
            priority = 5;
            return true;
        }
    }
}
