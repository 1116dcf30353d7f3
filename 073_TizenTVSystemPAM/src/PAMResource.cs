/*
 * Enumerates scaler and graphics resources with explicit integer values; None is zero.
 */
namespace Tizen.TV.System.PAM
{
    public enum PAMResource
    {
        MainScaler = 11,

        SubScaler1 = 18,

        SubScaler2 = 74,

        SubScaler3 = 75,

        Graphics = 65,

        None = 0
    }
}
