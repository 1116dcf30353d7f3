namespace Tizen.TV.FLUX.Component
{
    /// <summary>A blurred, dimmed panel behind the menu.</summary>
    public partial class BlurView : Component
    {
        public enum BlurViewType { Low, Medium, High }

        public enum BlurViewStyle { BackgroundColor, BackgroundImage }

        public BlurView(BlurViewType type, BlurViewStyle style) : base()
        {
            Type = type;
            Style = style;
        }

        public BlurViewType Type { get; }

        public BlurViewStyle Style { get; }

        public float DimmingLevel { get; set; }

        /// <summary>Whether the blur is running.</summary>
        public bool Activated { get; private set; }

        /// <summary>Whether the blur keeps running while the view is hidden.</summary>
        public bool BlurAliveMode { get; private set; }

        public void Activate() => Activated = true;

        public void Deactivate() => Activated = false;

        public void EnableBlurAliveMode() => BlurAliveMode = true;
    }
}
