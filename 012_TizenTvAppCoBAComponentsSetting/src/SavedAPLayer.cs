/*
 * Builds the layer that lists one tile per saved Wi-Fi profile. The layer shows a
 * CommonLayerElement and hands a ComponentControl its cache, whose GetItems reads the saved
 * profile names each time it runs and turns each name into a saved AP tile ID.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingSavedAPLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            FSLogger.Info("$[cobaNS] GetItems");
            List<string> Ret = new List<string>();
            List<string> SavedAPProfile;
            List<int> SavedAPFrequency;

            SavedAPProfile = NSNetworkUtil.GetSavedWifiProfileName();
            SavedAPFrequency = NSNetworkUtil.GetSavedWifiProfileFrequency();

            for (int index = 0; index < SavedAPProfile.Count; index++)
            {
                // ComponentID joins the tile class ID with the profile name; SavedAPElement later
                // splits its parent's ID back into type and name for its title.
                Ret.Add(Component.ComponentID(CompSettingSavedAP.CLASS_ID, SavedAPProfile[index]));
            }

            // With no saved profiles the array is empty and true is still returned.
            items = Ret.ToArray();
            return true;
        }
    }
    public class CompSettingSavedAPLayer : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.SavedAPLayer";
        public CompSettingSavedAPLayer(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.InfoC("[CobaNS] .ctor");

            Elements = new Element[] {
                new CommonLayerElement(this)
            };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSettingSavedAPLayerCache());

        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSavedAPLayer(parent, instanceId);
        }

    }
}
