/*
 * Defines the option list layer and its fixed children. The layer's cache always returns three
 * class IDs, in order continue watch, parental lock and autoplay sound. Its element writes UI JSON
 * with an empty title.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompOptionLayer : Component
    {
        public static readonly string CLASS_ID = "s/option.layer";

        public CompOptionLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[]
            {
                new CompOptionLayerElement(this)
            };

            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompOptionLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompOptionLayer(parent, instanceId);
        }
    }

    public class CompOptionLayerCache : ComponentCache
    {
        /// <summary>
        /// Continue watch is named here by a literal class ID, while the other two children take
        /// theirs from their component classes.
        /// </summary>
        private const string OPTION_CW = "d/options.continuewatch";

        public override bool GetItems(out string[] items)
        {
            items = new string[]
            {
                OPTION_CW,
                CompParentalLock.CLASS_ID,
                CompAutoplaySound.CLASS_ID
            };

            return true;
        }
    }

    public class CompOptionLayerElement : Element
    {
        public CompOptionLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            JsonMapPair root = new JsonMapPair();
            root.Add("title", "");
            UIJson = root.ToJsonString();
            // The JSON map is disposed once its string is taken.
            root.Dispose();
        }
    }
}
