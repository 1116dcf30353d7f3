using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The home tab's recent (On Now) row, d/recent.row: its children are the sections CompCacheRecentRow keeps
    /// (the PIG layers, the setup layer or the TV Plus banner), reloaded when that cache calls back.
    /// </summary>
    public class CompRecentRow : Component
    {
        public const string CLASS_ID = "d/recent.row";
        private bool isValid = false;

        public CompRecentRow(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            this.m_control = new ComponentControl(this, new CompCacheRecentRow(OnCacheUpdated));
            this.Elements = new LiveTVRowElement[] { new LiveTVRowElement(this) };
            this.CurrentElement = this.Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompRecentRow(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            isValid = true;
            base.Run(1);
        }

        public override void OnExit()
        {
            base.OnExit();
            isValid = false;
        }

        public void OnCacheUpdated(object obj)
        {
            if (isValid)
            {
                this.ReloadChild();
            }
        }
    }

    /// <summary>
    /// The layer shown in the On Now row in place of the free-channel sections while TV Plus is turned off: one
    /// banner tile.
    /// </summary>
    public class CompTVPlusBannerLayer : Component
    {
        public const string CLASS_ID = "s/tvplus.banner.layer";

        public CompTVPlusBannerLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompLiveLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompTVPlusBannerLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTVPlusBannerLayer(parent, instanceId);
        }
    }

    public class CompTVPlusBannerLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { Component.ComponentID(CompTVPlusBanner.CLASS_ID, "0") };
            return true;
        }
    }

    /// <summary>
    /// The TV Plus banner tile: selecting it tunes the last free channel (or says TV Plus is not installed).
    /// </summary>
    public class CompTVPlusBanner : Component
    {
        public const string CLASS_ID = "s/tvplus.banner";

        public CompTVPlusBanner(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompTVPlusBannerElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTVPlusBanner(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            if (!SLiveUtil.TVPlusIsInstalled())
            {
                SLiveUtil.ShowTVPlusIsNotInstalledToast();
                return;
            }
            SLiveUtil.TuneToLastTVPlus();
        }
    }

    public class CompTVPlusBannerElement : Element
    {
        public CompTVPlusBannerElement(Entity parent)
            : base(parent, null)
        {
        }

        public override void Update()
        {
            Dictionary<string, object> info = new Dictionary<string, object>()
            {
                { "title", ResourceLiveTV.GetTVPlusSourceResource().Item1 },
                { "focused_icon", ResourceLiveTV.GetTVPlusSourceResource().Item2 },
            };
            UIJson = JsonMap.Serialize(info);
        }
    }
}
