/*
 * Builds the layer that holds the network status tile. The layer shows a single CommonLayerElement
 * as its current element and passes a ComponentControl a cache object. That cache's GetItems fills
 * its list with one class ID, CompSettingNetworkStatus.CLASS_ID, and returns true.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingNetworkStatusLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // Always exactly one entry, so the list does not depend on any runtime state.
            items = new string[]
            {
                CompSettingNetworkStatus.CLASS_ID
            };
            return true;
        }
    }
    public class CompSettingNetworkStatusLayer : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.networktatuslayer";
        public CompSettingNetworkStatusLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.InfoC("[CobaNS] .ctor");

            Elements = new Element[] {
                new CommonLayerElement(this)
            };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSettingNetworkStatusLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingNetworkStatusLayer(parent, instanceId);
        }
    }
}
