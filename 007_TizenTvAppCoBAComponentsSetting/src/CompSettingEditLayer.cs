/*
 * Defines the edit-layer component. It takes its child list from CompSettingEditLayerCache, which
 * yields only CompSettingEdit, and draws itself through a single CompSettingEditLayerElement.
 * OnShow and OnPrepare only log before deferring to the base class.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingEditLayer : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.editlayer";

        public CompSettingEditLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompSettingEditLayerCache());
            Elements = new Element[] { new CompSettingEditLayerElement(this) };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Factory with the same parameters as the constructor, returning the new instance typed as
        /// Component.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingEditLayer(parent, instanceId);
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
