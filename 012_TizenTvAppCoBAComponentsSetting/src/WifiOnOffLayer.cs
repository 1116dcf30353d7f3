/*
 * Builds the Wi-Fi layer component, which holds a single CommonLayerElement and a
 * ComponentControl. The control is backed by a cache that lists CompSettingWifi's class identifier
 * as its only item. Alloc is the factory that creates it from a parent and instance id.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using System.Text.Json;
using System.Text.Json.Nodes;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingWifiLayer : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.wifilayer";

        public CompSettingWifiLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.InfoC("[CobaNS] .ctor");

            this.Elements = new Element[]
            {
                new CommonLayerElement(this),
            };
            CurrentElement = this.Elements[0];
            // The control is attached after Elements and CurrentElement are set, and it gets a new
            // cache instance per layer.
            this.m_control = new ComponentControl(this, new CompSettingWifiLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingWifiLayer(parent, instanceId);
        }
    }

    public class CompSettingWifiLayerCache : Tizen.TV.Service.CoBA.Core.ComponentCache
    {
        /// <summary>
        /// Always succeeds, with a one-entry array holding CompSettingWifi.CLASS_ID.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = new string[] {
                CompSettingWifi.CLASS_ID,
            };
            return true;
        }
    }
}
