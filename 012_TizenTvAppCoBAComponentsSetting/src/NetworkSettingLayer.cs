/*
 * Builds the layer that holds the network settings tile. The layer shows a single
 * CommonLayerElement as its current element and gives a ComponentControl a cache object. That
 * cache's GetItems fills its list with one class ID, CompSettingNetworkSettings.CLASS_ID, and
 * returns true.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingNetworkSettingLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // A plain class ID with no instance part, unlike the saved AP layer, which builds one
            // ID per profile.
            items = new string[]
            {
                CompSettingNetworkSettings.CLASS_ID
            };
            return true;
        }
    }
    public class CompSettingNetworkSettingLayer : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.networksettinglayer";
        public CompSettingNetworkSettingLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.InfoC("[CobaNS] .ctor");

            Elements = new Element[] {
                new CommonLayerElement(this)
             };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompSettingNetworkSettingLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingNetworkSettingLayer(parent, instanceId);
        }
    }
}
