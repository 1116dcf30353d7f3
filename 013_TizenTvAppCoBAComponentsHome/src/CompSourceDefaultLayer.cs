/*
 * Defines the default layer, always CompSource's last child: one element, plus a cache that lists
 * the connection guide and universal remote when supported.
 */
using Tizen.TV.Service.CoBA.Core;
 
namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceDefaultLayer : Component
    {
        public static readonly string CLASS_ID = "s/source.defaultlayer";
 
        private CompSourceDefaultLayerList layerList = null;
 
        public CompSourceDefaultLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new CompSourceDefaultLayerElement[]
            {
                new CompSourceDefaultLayerElement(this)
            };
            CurrentElement = Elements[0];
 
            // The same cache instance is kept in layerList and driven by ComponentControl.
            m_control = new ComponentControl(this, layerList = new CompSourceDefaultLayerList());
        }
 
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceDefaultLayer(parent, instanceId);
        }
    }
}
