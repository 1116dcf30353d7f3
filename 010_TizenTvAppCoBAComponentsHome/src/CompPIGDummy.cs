/*
 * Builds a hidden placeholder component with a single element. The element's UI JSON carries only
 * the type Dummy, and each Update forces the parent invisible again before rebuilding that JSON.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    internal class CompPIGDummy : Component
    {
        public const string CLASS_ID = "s/livetv.dummy_pig";
        public CompPIGDummy(Component parent, string instanceID) : base(parent, CLASS_ID, instanceID)
        {
            FSLogger.DebugC("CompPIGDummy");
            this.Visible = false;
            this.Elements = new Element[] { new CompPIGDummyElement(this) };
            // The only element becomes the current one, so the component never has an empty
            // selection.
            this.CurrentElement = Elements[0];
        }

        //For factory
        public static Component Alloc(Component? parent, string? instanceId)
        {
            // Factory entry point that passes parent and instance ID straight to the constructor.
            return new CompPIGDummy(parent, instanceId);
        }
    }

    internal class CompPIGDummyElement : Element
    {
        public CompPIGDummyElement(Entity parent, string? json = null) : base(parent, json) { }

        public override void Update()
        {
            Parent.Visible = false;
            JsonMapPair json = new JsonMapPair();
            json.Add("type", "Dummy");
            UIJson = json.ToJsonString();
            // The JSON string is already produced, so the map can be disposed right after.
            json.Dispose();
        }
    }
}
