using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The row of source tiles under the source panel: its children are the connected sources in the order
    /// CompSourceLayerCache sorts them. It owns the source-key handling: the source key moves focus along
    /// this row, and a tile that keeps focus becomes the input.
    /// </summary>
    public class CompSourceLayer : Component
    {
        public static readonly string CLASS_ID = "s/source.layer";

        private SourceKeyEventHandler sourceKeyEventHandler = null;

        public CompSourceLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[]
            {
                new CompSourceLayerElement(this)
            };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompSourceLayerCache(this));
            sourceKeyEventHandler = new SourceKeyEventHandler(this, GetSortedVisibleChildList,
                CompSourceMultiviewCommon.HasSupportFeature(instanceId, Globals.SUPPORT_FEATURE_TVPLUS));
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceLayer(parent, instanceId);
        }

        /// <summary>The ids of the visible tiles, in row order.</summary>
        private void GetSortedVisibleChildList(ref List<string> sortedChildList)
        {
            sortedChildList = ChildAll().Where(child => child.Visible).Select(child => child.ID).ToList();
        }

        /// <summary>A tile that gains focus is the source key's place, and the input it may change to.</summary>
        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            switch (type)
            {
                case ChildEvent.FocusGained:
                    sourceKeyEventHandler?.SetFocusedChildID(comp?.ID);
                    sourceKeyEventHandler?.SetAutoSourceChange(comp?.ID);
                    break;
                case ChildEvent.FocusLost:
                    sourceKeyEventHandler?.ResetAutoSourceChange(comp?.ID);
                    sourceKeyEventHandler?.SetFocusedChildID(null);
                    break;
            }
        }
    }

    /// <summary>The row's look: the sources preview row (its title from the resources).</summary>
    public class CompSourceLayerElement : Element
    {
        public CompSourceLayerElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = ResourceSource.SourcePreviewLayer();
        }
    }
}
