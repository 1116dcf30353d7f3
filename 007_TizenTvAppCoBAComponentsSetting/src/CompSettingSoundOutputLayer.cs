/*
 * Defines a settings layer component that holds a single CommonLayerElement built with true and
 * pairs a ComponentControl with a CompSettingSoundOutputLayerCache. Alloc is a static factory
 * returning a new instance, and Run only defers to the base component.
 */
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingSoundOutputLayer : Tizen.TV.Service.CoBA.Core.Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.soundoutputlayer";

        public CompSettingSoundOutputLayer(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("Constructor");
            Elements = new Element[]
            {
                new CommonLayerElement(this,true)
            };

            // CurrentElement must point at an entry of Elements, and with one element that is
            // index 0.
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSettingSoundOutputLayerCache());

        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId)
        {
            return new CompSettingSoundOutputLayer(parent, instanceId);
        }

    }
}
