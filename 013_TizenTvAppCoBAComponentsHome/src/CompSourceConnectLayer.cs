/*
 * Defines the connect layer, an optional child of CompSource that is added only when neither AoT
 * nor Wi-Fi pairing is supported. Its cache always yields the single SmartThings connect layer ID.
 * Its element loads the source preview layer UI JSON and, when it has a parent, rewrites the title
 * to JSON null. A parse failure is logged and leaves the loaded JSON unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceConnectLayer : Component
    {
        public static readonly string CLASS_ID = "s/source.connectlayer";
        /// <summary>
        /// Kept alongside m_control, which receives the same cache instance.
        /// </summary>
        private CompSourceConnectLayerList layerList = null;

        public CompSourceConnectLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new CompSourceConnectLayerElement[]
            {
                new CompSourceConnectLayerElement(this)
            };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, layerList = new CompSourceConnectLayerList());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceConnectLayer(parent, instanceId);
        }
    }

    public class CompSourceConnectLayerElement : Element
    {
        public CompSourceConnectLayerElement(Entity parent) : base(parent)
        {

        }

        public override void Update()
        {
            UIJson = ResourceSource.SourcePreviewLayer();

            UpdateDefaultLayer();
        }

        private void UpdateDefaultLayer()
        {
            // Without a parent the preview JSON is kept with its title.
            if (Parent != null)
            {
                try
                {
                    var node = JsonNode.Parse(UIJson);
                    // Writes "title": null rather than removing the key; a non-object root or an
                    // unparsable string throws and is caught below.
                    node["title"] = null;
                    UIJson = node.ToJsonString();
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("parse error - %s1", e.Message);
                }
            }
        }
    }

    public class CompSourceConnectLayerList : ComponentCache
    {
        private Dictionary<string, string> itemList = new Dictionary<string, string>();
        public CompSourceConnectLayerList()
        {

        }

        /// <summary>
        /// Always succeeds with exactly one fixed child ID.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = new string[] { "s/connect.layer.smartthings" };
            return true;
        }
    }
}
