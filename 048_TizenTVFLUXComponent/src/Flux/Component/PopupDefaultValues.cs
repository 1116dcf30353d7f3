namespace Tizen.TV.FLUX.Component
{
    /// <summary>The default values of the popups: the scale of a focused (enlarged) popup, portrait and landscape.</summary>
    public static class PopupDefaultValues
    {
        public static float EnlargePortraitScale { get; set; } = 1.08f;
        public static float EnlargeLandscapeScale { get; set; } = 1.2f;
    }
}
