namespace Tizen.TV.System
{
    /// <summary>The display rotator's status and orientation, as its interop reads them.</summary>
    public class DisplayRotator
    {
        public enum DisplayRotatorStatus { }

        public enum DisplayRotatorOrientation { }
    }
}
