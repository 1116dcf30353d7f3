/*
 * Builds the Live tab. The cache lists the live TV row, adds an EPG row only when the EPG genre
 * feature is supported, and ends with a bottom item tagged with this tab's class ID. The element
 * produces a MultiTab header whose title and icon come from ResourceTab. The component wires the
 * cache and that single element into the framework.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Service.CoBA.Core.Util;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLiveTabCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            var list = new List<string>();

            // Show other components
            list.Add("s/livetv.row@OnNow");
            // Whether the EPG row appears depends only on this HomeCommon flag, which is read each
            // time the items are built.
            if (HomeCommon.IsEPGTVPlusGenreSupport)
            {
                list.Add("s/epg.row");
            }
            // The bottom item is parameterized with this tab's class ID, giving
            // "s/terra.bottom@d/live.tab".
            list.Add("s/terra.bottom@" + CompLiveTab.CLASS_ID);

            foreach (var item in list)
            {
                FSLogger.DebugC(item);
            }
            items = list.ToArray();
            return true;
        }
    };

    public class CompLiveTabElement : Element
    {
        public CompLiveTabElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            var dictionary = new Dictionary<string, object>
            {
                { "title", ResourceTab.Text(ResourceTab.TextType.Live) },
                { "type", "MultiTab" }
            };

            // Unlike the Discover header, the icon goes into the extension as "tab_icon", and
            // there is no auto_play_tab flag.
            var extension = new Dictionary<string, object>
            {
                { "tab_icon", ResourceTab.Image(ResourceTab.ImageType.Live)}
            };
            dictionary.Add("extension", extension);

            UIJson = JsonMap.Serialize(dictionary);
        }
    };

    public class CompLiveTab : Component
    {
        public static readonly string CLASS_ID = "d/live.tab";
        /// <summary>
        /// Tab identifier, separate from CLASS_ID.
        /// </summary>
        public static readonly string TAB_ID = "Live";

        public CompLiveTab(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompLiveTabCache());
            Elements = new BPI.Element[] { new CompLiveTabElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLiveTab(parent, instanceId);
        }
        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);
        }
    };
}
