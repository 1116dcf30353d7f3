/*
 * Builds the first-screen component. Its cache names three child classes: the system layer, the
 * app layer and "s/service". Its single element describes a Config entry titled Smart Hub, whose
 * mode text comes from a resource lookup. The component itself only adds logging to the base show
 * and prepare callbacks.
 */
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CompFirstScreenCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // These ids are returned as the component's child item list, and the cache reports
            // success unconditionally.
            items = new string[] {
                ComponentSystemLayerBase.CLASS_ID,
                ComponentAppLayerBase.CLASS_ID,
                "s/service"
            };
            return true;
        }
    }

    internal class CompFirstScreenElement : Element
    {
        public CompFirstScreenElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // The mode text is looked up again on every update, so a change in the resource text
            // appears the next time Update runs.
            Dictionary<string, object> dic = new Dictionary<string, object>
            {
                {"mode", ResourceHelper.Text("TV_SID_THEWALL_ENTERTAINMENT")},
                {"title", "Smart Hub"},
                {"type", "Config" },
                {"hide_priority", "window"}
            };
            UIJson = JsonMap.Serialize(dic);
        }
    }

    /// <summary>
    /// The component classified as "First Screen".
    /// </summary>
    internal class ComponentFirstScreen : Component
    {
        public static readonly string CLASS_ID = "s/firstscreen";

        public ComponentFirstScreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("Create ComponentFirstScreen");
            m_control = new ComponentControl(this, new CompFirstScreenCache());
            Elements = new Element[] { new CompFirstScreenElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new ComponentFirstScreen(parent, instanceId);
        }

        #region Callbacks
        public override void OnShow()
        {
            FSLogger.DebugC("FirstScreen OnShow");
            // Logging happens before delegating, so the base behaviour of OnShow and OnPrepare is
            // unchanged.
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.DebugC("FirstScreen OnPrepare");
            base.OnPrepare();
        }
        #endregion
    }
}
