namespace Tizen.TV.FLUX
{
    /// <summary>How far the screen is turned; the orientation names are the same turns.</summary>
    public enum RotationType
    {
        None = 0,
        Clockwise90 = 1,
        Clockwise180 = 2,
        Clockwise270 = 3,
        Vertical = None,
        Horizontal = Clockwise90,
        HorizontalReversed = Clockwise180,
        VerticalReversed = Clockwise270,
    }
}
