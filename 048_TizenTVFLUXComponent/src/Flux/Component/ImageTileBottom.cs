using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>An image tile with its main text below the picture; focusable.</summary>
    public partial class ImageTileBottom : Component
    {
        private readonly Tizen.NUI.BaseComponents.TextLabel mainText = new Tizen.NUI.BaseComponents.TextLabel { Name = "MainText" };

        public ImageTileBottom(string presetName) : base(presetName, "ImageTileBottom")
        {
            Focusable = true;
            Add(mainText);
        }

        public string MainText
        {
            get => mainText.Text;
            set => mainText.Text = value;
        }

        public string SubText1 { get; set; }
        public UnitSize ImageTileBasicUnitSize { get; set; }
        public string AdditionalInfo2MainImageResourceURL { get; set; }
        public string AdditionalInfo2MainImageThemeOverlayColorPreset { get; set; }
        public float TextTileUnitSizeHeight { get; set; }
        public string TextTileInfoAreaAlignment { get; set; }
        public int TextTileInfoAreaItemGap { get; set; }
        public Padding TextTileInfoAreaPadding { get; set; }
        public List<StatePropertyDefinition> StatePropertyDefinitions { get; } = new List<StatePropertyDefinition>();
        public Dictionary<string, object> TextTileMainTextPropertyMap { get; set; }
        public Dictionary<string, object> TextTileSubText1PropertyMap { get; set; }

        /// <summary>The picture of the preset's MainImage.</summary>
        public string MainImageResourceURL
        {
            get => (GetElement("MainImage") as ImageBox)?.ResourceUrl;
            set { if (GetElement("MainImage") is ImageBox image) image.ResourceUrl = value; }
        }
        /// <summary>The icons of the info tray over the picture.</summary>
        public List<string> InfoTrayResourceURLList { get; set; }
        public bool CheckBoxVisibility { get; set; }

        /// <summary>The check box state (shown as the Selected state).</summary>
        public bool Checked
        {
            get => Selected;
            set => Selected = value;
        }

        /// <summary>The element registered under the name; a slot the preset only reserved (e.g.
        /// "AdditionalInfo2") is built by the preset on first request.</summary>
        public new ComponentBase GetElement(string name)
        {
            return base.GetElement(name) ?? (preset as ImageTilePreset)?.CreateAdditionalInfoElement(name);
        }
    }
}
