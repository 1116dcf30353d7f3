// Stand-in for the platform's system-info service definitions (Tizen.TV.Application.SystemInfo): the kind of device
// on the earjack.
namespace Tizen.TV.Application.SystemInfo
{
    public static class SystemInfoServiceDefine
    {
        public enum SystemInfoEarjackType
        {
            SYSTEM_INFOMATION_EARJACK_NONE = 0,
            SYSTEM_INFOMATION_EARJACK_HEADPHONE = 1,
            SYSTEM_INFOMATION_EARJACK_LINEOUT = 2,
        }
    }
}
