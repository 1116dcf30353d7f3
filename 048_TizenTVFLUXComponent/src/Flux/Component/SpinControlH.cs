using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A horizontal spinner of texts: Left/Right step through TextStringList.</summary>
    public class SpinControlH : SpinControlBase
    {
        private readonly TextBox text;
        private List<string> textStringList = new List<string>();

        public SpinControlH(string presetName) : base(presetName)
        {
            Focusable = true;
            AddElement("IndicatorL", new FrameImageBox());
            text = AddElement("Text", new TextBox("C_TextBoxSingleLine_01"));
            AddElement("IndicatorR", new FrameImageBox());
        }

        public List<string> TextStringList
        {
            get => textStringList;
            set
            {
                textStringList = value ?? new List<string>();
                text.Text = textStringList.Count > 0 ? textStringList[0] : string.Empty;
            }
        }
    }
}
