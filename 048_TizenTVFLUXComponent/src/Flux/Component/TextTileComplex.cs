using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A tile of a main/sub text, main image, check box, slider and a free component area.</summary>
    public partial class TextTileComplex : TextTileBase
    {
        private readonly TextBox mainText;
        private readonly TextBox subText;
        private readonly ImageBox mainImage;
        private readonly CheckBox selection;
        private readonly BasicSliderH slider;
        private readonly Component componentArea;
        private readonly Layout infoArea;
        private View componentAreaContent;

        public TextTileComplex(string presetName, bool focusable) : base(presetName, focusable)
        {
            infoArea = AddElement("InfoArea", new Layout(LayoutTypes.FlexV));
            mainImage = AddElement("MainImage", new ImageBox());
            mainText = AddElement("MainText", new TextBox("C_TextBoxSingleLine_01"), infoArea);
            subText = AddElement("SubText", new TextBox("C_TextBoxSingleLine_01"), infoArea);
            slider = AddElement("Slider", new BasicSliderH("C_BasicSliderH_01"), infoArea);
            selection = AddElement("Selection", new CheckBox("C_CheckBox_01", false));
            componentArea = AddElement("ComponentArea", new Component());
            mainImage.Hide();
            slider.Hide();
            selection.Hide();
        }

        public string MainText
        {
            get => mainText.Text;
            set => mainText.Text = value;
        }

        public string SubText
        {
            get => subText.Text;
            set => subText.Text = value;
        }

        public Dictionary<string, object> MainTextPropertyMap
        {
            set => mainText.SetProperty(value);
        }

        public int MainTextUnitSizeHeight
        {
            get => mainText.UnitSizeHeight;
            set => mainText.UnitSizeHeight = value;
        }

        public int SubTextUnitSizeHeight
        {
            get => subText.UnitSizeHeight;
            set => subText.UnitSizeHeight = value;
        }

        public string MainImageResourceURL
        {
            get => mainImage.ResourceUrl;
            set => mainImage.ResourceUrl = value;
        }

        public bool ImageBoxVisibility
        {
            get => mainImage.Visibility;
            set => SetShown(mainImage, value);
        }

        public new bool CheckBoxVisibility
        {
            get => selection.Visibility;
            set => SetShown(selection, value);
        }

        public bool Checked
        {
            get => selection.IsSelected;
            set => selection.IsSelected = value;
        }

        public bool SliderVisibility
        {
            get => slider.Visibility;
            set => SetShown(slider, value);
        }

        public int SliderMinValue
        {
            get => slider.MinValue;
            set => slider.MinValue = value;
        }

        public int SliderMaxValue
        {
            get => slider.MaxValue;
            set => slider.MaxValue = value;
        }

        public int SliderStep
        {
            get => slider.Step;
            set => slider.Step = value;
        }

        public int SliderCurrentValue
        {
            get => slider.CurrentValue;
            set => slider.CurrentValue = value;
        }

        public int InfoAreaItemGap
        {
            get => infoArea.LayoutParam.ItemGap;
            set => infoArea.LayoutParam.ItemGap = value;
        }

        public UnitSize ComponentAreaUnitSize
        {
            get => componentArea.UnitSize;
            set => componentArea.UnitSize = value;
        }

        /// <summary>The view shown in the component area (replacing the previous one).</summary>
        public View ComponentAreaContent
        {
            get => componentAreaContent;
            set
            {
                if (componentAreaContent != null && componentAreaContent.GetParent() == componentArea)
                {
                    componentArea.Remove(componentAreaContent);
                }
                componentAreaContent = value;
                if (value != null)
                {
                    componentArea.Add(value);
                }
            }
        }

        private static void SetShown(View view, bool shown)
        {
            if (shown)
            {
                view.Show();
            }
            else
            {
                view.Hide();
            }
        }

        public bool SubText1Visibility { get; set; }
    }
}
