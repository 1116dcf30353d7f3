/*
 * Three time layouts, HM, HMAP and APHM, valued 0 to 2 in order.
 */
namespace Tizen.TV.App.Menu
{
    public enum SpinTimeType
    {
        HM,
        HMAP,
        APHM
    }
}
