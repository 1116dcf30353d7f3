using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    internal partial class CompWebAppLayer
    {
        /// <summary>
        /// A row's tile layer: its children are the preview children of instanceId (the row's preview id) that
        /// are inside their display window (ComponentCacheWebAppLayer).
        /// </summary>
        public CompWebAppLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            pm = PreviewManager.GetInstance();
            layerList = new ComponentCacheWebAppLayer(this) { InstanceID = instanceId };
            m_control = new ComponentControl(this, layerList);
            Elements = new Element[] { new WebAppLayerElement(this) };
            CurrentElement = Elements[0];
        }
    }
}
