/*
 * Lists the animation curve kinds available inside this assembly.
 */
namespace Tizen.TV.FLUX.Component.Extension
{
    internal enum CurveType
    {
        Normal,
        UXScroll,
        FocusIn,
        FocusOut,
        ShortPress,
        LongPress,
        Sin2,
        Sin,
        SinSin,
        Jump,
        Line,
        Basic,
        FadeIn,
        FadeOut,
        Appear,
        Disappear,
        Slide
    }
}
