using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Static layer with one common element. Its cache supplies the Off and On caption tiles.
    /// </summary>
    public class CompSettingCaptionLayer : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.captionlayer";

        public CompSettingCaptionLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("Constructor");
            Elements = new Element[] { new CommonLayerElement(this, true) };
            CurrentElement = Elements[0];

            // The control's cache lists the two tile IDs this layer creates.
            m_control = new ComponentControl(this, new CompSettingCaptionLayerCache());
        }

        // public class function (Child creation, Component class function)
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingCaptionLayer(parent, instanceId);
        }

        // override class function (Component function)
        public override void Run(int syncCount = 0)
        {
            // Nothing runs here because the layer's content never changes.
            base.Run(syncCount);
            // For only static menu, there is no behavior.
        }
    }
}
