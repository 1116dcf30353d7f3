using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A button with an icon: Return executes it; a tooltip can be attached beside it.</summary>
    public partial class ButtonBasicIcon : Component
    {
        private readonly ImageView icon = new ImageView { Name = "Icon" };

        public ButtonBasicIcon(string presetName, string componentType) : base(presetName, componentType ?? "ButtonBasicIcon")
        {
            Focusable = true;
            Add(icon);
        }

        public string IconResourceURL
        {
            get => icon.ResourceUrl;
            set => icon.ResourceUrl = value;
        }

        public UnitSize IconSize { get; set; }

        /// <summary>The icon takes the theme's overlay colour instead of its own.</summary>
        public bool UseOverlayColor { get; set; }

        /// <summary>Whether the button plays the default select motion when executed.</summary>
        public bool DefaultSelectMotionEnabled { get; set; } = true;

        public Tooltip AttachedTooltip { get; private set; }

        public void AttachTooltip(Tooltip tooltip, Tooltip.ArrowImagePosition position)
        {
            if (tooltip == null)
            {
                return;
            }
            tooltip.ArrowPosition = position;
            if (tooltip.GetParent() != this)
            {
                Add(tooltip);
            }
            AttachedTooltip = tooltip;
        }

        public void DettachTooltip(Tooltip tooltip)
        {
            if (tooltip != null && tooltip.GetParent() == this)
            {
                Remove(tooltip);
            }
            if (AttachedTooltip == tooltip)
            {
                AttachedTooltip = null;
            }
        }

        /// <summary>Milliseconds the button's tooltip stays shown.</summary>
        public int TimerTime { get; set; }

        public ButtonBasicIcon(string presetName) : this(presetName, null) { }
    }
}
