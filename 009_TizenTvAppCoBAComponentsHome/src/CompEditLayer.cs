/*
 * Defines the edit layer component, class ID "d/launcher.edit.layer", which CompLauncherCache
 * lists as a launcher child unless the device is Android TV. Its cache declares one child, the
 * CompEdit button, and its single element titles the layer "Edit". OnShow and OnPrepare only log
 * before deferring to the base class.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompEditLayer : Component
    {
		public static readonly string CLASS_ID = "d/launcher.edit.layer";

        public CompEditLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompEditLayerCache());
            Elements = new Element[1] { new CompEditLayerElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompEditLayer(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.DebugC("CompEditLayer OnShow");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.DebugC("CompEditLayer OnPrepare");
            base.OnPrepare();
        }
    }
}
