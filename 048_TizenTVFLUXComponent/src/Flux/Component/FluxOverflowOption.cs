namespace Tizen.TV.FLUX.Component
{
    public static class FluxOverflowOption
    {
        public const int OverflowIndicator = Constant.TextOverflowType.Ellipsis;
    }
}
