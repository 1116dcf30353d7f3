/*
 * Defines the nested structure of the native TV tab bar. CompNativeTabs is the outer MultiTabLayer
 * and lists one child, CompNativeTabLayer. That layer lists the home tab and also publishes a
 * class-ID-to-tab-ID map to TabListInfo. Each level pairs a cache, which returns child IDs, with a
 * single element that builds its UI JSON. The tab map is republished every time the layer's items
 * are requested.
 */
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompNativeTabLayerCache : ComponentCache
    {
        public CompNativeTabLayerCache()
        {
        }
        public override bool GetItems(out string[] items)
        {
            // Maps class ID to tab ID, here "d/home.tab" to "Discover". The keys become the child
            // items and the whole map goes to TabListInfo.
            var list = new Dictionary<string, string>();
            list.Add(CompHomeTab.CLASS_ID, CompHomeTab.TAB_ID);
            // With a single entry the key order does not matter. Adding tabs would make the child
            // order follow the dictionary's key enumeration order.
            items = list.Keys.ToArray();
            // A side effect of building the items: the tab list registry is overwritten on each
            // call.
            TabListInfo.SetTabList(list);
            return true;
        }
    };

    public class CompNativeTabLayerElement : Element
    {
        public CompNativeTabLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // The JSON string is taken before Dispose is called, and the map is not used after it
            // is disposed.
            JsonMapPair dictionary = new JsonMapPair();
            // Title and focused icon are set to empty strings. The outer tabs element uses nulls
            // for the same keys.
            dictionary.Add("title", "");
            dictionary.Add("focused_icon", "");
            dictionary.Add("type", "Layer");
            UIJson = dictionary.ToJsonString();
            dictionary.Dispose();
        }
    };

    public class CompNativeTabLayer : Component
    {
        public static readonly string CLASS_ID = "d/nativeTV.tab.layer";

        public CompNativeTabLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompNativeTabLayerCache());
            Elements = new BPI.Element[] { new CompNativeTabLayerElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompNativeTabLayer()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompNativeTabLayer(parent, instanceId);
        }
    };

    public class CompNativeTabsCache : ComponentCache
    {
        public CompNativeTabsCache()
        {
        }
        public override bool GetItems(out string[] items)
        {
            var list = new List<string>();
            list.Add(CompNativeTabLayer.CLASS_ID);

            foreach (var item in list)
            {
                FSLogger.DebugC(item);
            }
            items = list.ToArray();
            return true;
        }
    };

    public class CompNativeTabsElement : Element
    {
        public CompNativeTabsElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // "fixed_position" is true and "priority" is 15. Both are passed through as they are,
            // next to the MultiTabLayer type.
            var dictionary = new Dictionary<string, object>
            {
                { "title", null },
                { "focused_icon", null },
                { "type", "MultiTabLayer" },
                { "fixed_position", true },
                { "priority", 15 }
            };

            // Layer type, style and colorchip names are literal keys handed to the UI, and none is
            // checked here.
            var extension = new Dictionary<string, object>
            {
                { "layer_type", "tablist" },
                { "layer_style", "tablist01" },
                { "bg_colorchip", "CC_Home_BG_Main_Home" },
                { "bg_dim_colorchip", "CC_Home_BG_Dim_Home" }
            };

            dictionary.Add("extension", extension);

            UIJson = JsonMap.Serialize(dictionary);
        }
    };

    public class CompNativeTabs : Component
    {
        public static readonly string CLASS_ID = "d/tabs.nativeTV";

        public CompNativeTabs(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The outer cache always returns only the layer's class ID, so this component has one
            // child.
            m_control = new ComponentControl(this, new CompNativeTabsCache());
            Elements = new BPI.Element[] { new CompNativeTabsElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompNativeTabs()
        {
        }

        /// <summary>
        /// Factory the framework can call to create the outer tab bar component.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompNativeTabs(parent, instanceId);
        }
    }
}
