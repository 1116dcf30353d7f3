namespace Tizen.TV.FLUX.Component
{
    public static class TextBoxData
    {
        public static class OverflowOptions
        {
            public const int TextEllipsizeAtEnd = Constant.TextOverflowType.Ellipsis;
        }
    }
}
