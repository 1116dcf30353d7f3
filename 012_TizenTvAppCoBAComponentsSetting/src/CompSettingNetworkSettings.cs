/*
 * A settings tile component whose only element is a NetworkSettingsElement, made current in the
 * constructor, and whose selection opens the network settings screen. Alloc is its factory.
 * OnSelected runs the base handling first and then calls NetworkCommon.LaunchNetworkSetting.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Thread = System.Threading.Thread;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingNetworkSettings : Component
    {
        /// <summary>
        /// The network settings layer's cache returns this ID as its one item.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.networksettings";
        public CompSettingNetworkSettings(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.InfoC("[CobaNS] .ctor");

            Elements = new Element[] {
                new NetworkSettingsElement(this, null)
             };
            CurrentElement = Elements[0];

        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingNetworkSettings(parent, instanceId);
        }
        public override void OnSelected(Element element)
        {
            FSLogger.Info("[CobaNS] OnSelected" + element.ToString());
            base.OnSelected(element);

            NetworkCommon.LaunchNetworkSetting();
        }
    }

}
