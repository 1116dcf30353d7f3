namespace Tizen.TV.FLUX
{
    /// <summary>The named motion curves of the FLUX design.</summary>
    public enum AnimationStyle
    {
        Basic,
        In,
        Out,
        Elastic,
    }
}
