namespace Tizen.TV.FLUX.Component
{
    /// <summary>OverflowOption values of a text box: the three of Constant.TextOverflowType, multi-line wrap and shrink.</summary>
    public static class TextBoxOverflowOption
    {
        public const int MultiLine = 3;
        public const int ShrinkToFit = 4;
    }
}
