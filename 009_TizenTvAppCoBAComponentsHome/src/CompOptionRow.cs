/*
 * Defines the options row, the outer container that holds the option layer. Its cache returns that
 * layer's class ID as the only child. Its element writes UI JSON with the localized OPTION title
 * and an extension marking the layer as a list in the optionlist01 style.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompOptionRow : Component
    {
        public static readonly string CLASS_ID = "s/option.row";

        public CompOptionRow(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[]
            {
                new CompOptionRowElement(this)
            };

            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompOptionRowCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompOptionRow(parent, instanceId);
        }
    }

    public class CompOptionRowCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // There is a single entry, so the row always has exactly one child layer, which in
            // turn lists the three option components.
            items = new string[]
            {
                CompOptionLayer.CLASS_ID
            };

            return true;
        }
    }

    public class CompOptionRowElement : Element
    {
        public CompOptionRowElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            Dictionary<string, object> root = new Dictionary<string, object>
            {
                { "title", ResourceOption.Text(ResourceOption.TextType.OPTION) }
            };

            Dictionary<string, object> extension = new Dictionary<string, object>()
            {
                { "layer_type", "list" },
                { "layer_style", "optionlist01" }
            };

            // The extension is nested under its own key rather than merged into the top-level map.
            root.Add("extension", extension);

            UIJson = JsonMap.Serialize(root);
        }
    }
}
