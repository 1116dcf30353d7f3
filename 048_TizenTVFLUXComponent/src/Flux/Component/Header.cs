using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The header of a screen: its title text and an area for extra components.</summary>
    public partial class Header : Component
    {
        private readonly TextLabel title = new TextLabel { Name = "Title" };

        public Header(string presetName) : base(presetName, null)
        {
            Add(title);
            ComponentArea = new Layout(LayoutTypes.FlexH) { Name = "ComponentArea" };
            Add(ComponentArea);
        }

        public string Text
        {
            get => title.Text;
            set => title.Text = value;
        }

        public Component ComponentArea { get; }

        public Dictionary<string, object> MainTextPropertyMap { get; set; }
        public List<ComponentBase> AdditionalAreaContent { get; set; }
        public List<ComponentBase> FunctionAreaContent { get; set; }
    }
}
