/*
 * Defines a home-screen component identified by the class id "s/live.layer". The component holds a
 * single element whose UI JSON carries an empty title, and a cache that lists one child id for the
 * EPG genre launcher. The constructor fills the element array and picks its current element before
 * it creates the control with a new cache. Alloc is the factory that returns a fresh instance.
 */
using CoreUtil = Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLiveLayer : Component
    {
        public CompLiveLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The array holds exactly one element, so the index 0 read below always exists.
            Elements = new Element[1]
            {
                 new CompLiveLayerElement(this)
            };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompLiveLayerCache());

        }

        public static readonly string CLASS_ID = "s/live.layer";

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLiveLayer(parent, instanceId);
        }
    }

    public class CompLiveLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // Always reports success with a one-item list, so callers get the EPG launcher id and
            // nothing else.
            items = new string[] {
                EPG_LAUNCHER_ID};
            return true;
        }

        const string EPG_LAUNCHER_ID = "s/epg.genre@epg_launcher";

    }

    public class CompLiveLayerElement : Element
    {
        public CompLiveLayerElement(Entity parent, string? json = null)
            : base(parent, json)
        { }

        public override void Update()
        {
            JsonMapPair jsonTextValue = new JsonMapPair();
            jsonTextValue.Add("title", "");
            base.UIJson = jsonTextValue.ToJsonString();
            // The pair is disposed only after its JSON text has been stored in UIJson.
            jsonTextValue.Dispose();
        }
    }
}//namespace Tizen.Tv.App.CoBA.Components.Home
