using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A button that opens a drop-down option list under it.</summary>
    public partial class ButtonDropDown : ButtonBase
    {
        private readonly TextLabel label = new TextLabel { Name = "Text" };
        private readonly ListOption listOption = new ListOption { Name = "ListOption" };

        /// <summary>The drop-down's label and its indicator icon (element "Icon", which callers may hide).</summary>
        public ButtonDropDown(string presetName, string componentType) : base(presetName, componentType)
        {
            Focusable = true;
            Add(label);
            var icon = new ImageBox { Name = "Icon" };
            elements["Icon"] = icon;
            Add(icon);
        }

        public enum ListOptionTypes
        {
            NONE,
            ADD_SCROLL_BUTTON,
            ADD_CLIP_SCROLL_BUTTON,
        }

        public enum IndicatorDirectionType
        {
            ABOVE,
            BELOW,
        }

        public string Text
        {
            get => label.Text;
            set => label.Text = value;
        }

        public ListOptionTypes ListOptionType { get; set; }
        public IndicatorDirectionType IndicatorDirection { get; set; }
        public int ListOptionMaxWrapItemNum { get => listOption.MaxWrapItemNum; set => listOption.MaxWrapItemNum = value; }
        public int ListOptionItemHeight { get => listOption.ItemHeight; set => listOption.ItemHeight = value; }
        public int ListOptionFocusedItemIndex { get => listOption.SelectItemIndex; set => listOption.SelectItemIndex = value; }

        public ListOption GetListOption() => listOption;

        /// <summary>Opens the option list under the button; the focused item takes focus.</summary>
        public void ShowListOption()
        {
            if (listOption.GetParent() == null)
            {
                Add(listOption);
            }
            listOption.Show();
            listOption.SetFocusTo(listOption.SelectItemIndex);
        }

        public void HideListOption()
        {
            listOption.Hide();
            if (listOption.GetParent() != null)
            {
                Remove(listOption);
            }
        }

        public ButtonDropDown(string presetName = "C_ButtonDropDown_01") : this(presetName, "ButtonDropDown") { }
    }
}
