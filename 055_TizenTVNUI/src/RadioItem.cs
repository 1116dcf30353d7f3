namespace Tizen.TV.NUI
{
    /// <summary>A radio button made from attributes (usually those of RadioItemStyle).</summary>
    public class RadioItem : RadioButton
    {
        public RadioItem(RadioButton.Attributes attr) : base(attr)
        {
        }
    }

    /// <summary>The attributes of a radio item with text (the white radio button with text).</summary>
    public static class RadioItemStyle
    {
        public static RadioButton.Attributes GetAttributes()
        {
            return (RadioButton.Attributes)RadioButtonStyle.Instance.GetAttr("C_RadioButton_WhiteText", null, false, EnlargeType.None, false);
        }
    }
}
