namespace Tizen.TV.FLUX.Component
{
    /// <summary>The capsule shapes of a button (which ends are rounded).</summary>
    public class ButtonBase : Component
    {
        public ButtonBase(string presetName, string componentType) : base(presetName, componentType) { }

        public enum CapsuleTypes
        {
            None,
            RoundedCapsule,
            Left,
            Right,
            // Name the settings menu (033) uses.
            Somewhat = RoundedCapsule,
        }
    }
}
