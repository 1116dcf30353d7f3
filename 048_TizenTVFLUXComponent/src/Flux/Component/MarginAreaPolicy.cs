namespace Tizen.TV.FLUX.Component
{
    /// <summary>Whether a layout's margin area counts in its size (the names generated layouts set).</summary>
    public static class MarginAreaPolicy
    {
        public const string NoMargin = "NoMargin";
        public const string Total = "Total";
        public const string NoLimited = "NoLimited";
        public const string Default = "Default";
        public const string Include = "Include";
    }
}
