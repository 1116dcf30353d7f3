/*
 * Three date layouts, YMD, MDY and DMY, valued 0 to 2 in order.
 */
namespace Tizen.TV.App.Menu
{
    public enum SpinDateType
    {
        YMD,
        MDY,
        DMY
    }
}
