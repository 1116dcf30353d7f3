/*
 * A settings tile component with a single NetworkStatusElement, made current in the constructor,
 * and Alloc as its factory. Selecting it runs the base OnSelected first and then calls
 * NetworkCommon.LaunchNetworkStatus to open the network status view.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Thread = System.Threading.Thread;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingNetworkStatus : Component
    {
        /// <summary>
        /// The network status layer's cache lists this ID as its only item.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.networktatus";
        public CompSettingNetworkStatus(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.InfoC("[CobaNS] .ctor");

            Elements = new Element[] {
                new NetworkStatusElement(this, null)
            };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingNetworkStatus(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Info("[CobaNS] OnSelected" + element.ToString());
            base.OnSelected(element);

            NetworkCommon.LaunchNetworkStatus();
        }
    }
}
