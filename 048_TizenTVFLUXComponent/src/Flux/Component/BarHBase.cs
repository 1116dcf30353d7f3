using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A horizontal bar (track) whose body is a view of the given type.</summary>
    public class BarHBase : Component
    {
        public BarHBase() : base() { }

        public View Body { get; private set; }

        /// <summary>The colour preset of the bar body.</summary>
        public string ThemeColorPreset { get; set; }

        public void CreateBarH(Type bodyType)
        {
            Body = (View)Activator.CreateInstance(bodyType);
            Body.Name = "BarBody";
            Add(Body);
        }
    }
}
