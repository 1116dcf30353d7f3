/*
 * Local-mode path choice, internal or USB; NO_LAST_PLAY is 0, the enum's default.
 */
namespace Tizen.TV.Service.Magicinfo.MiAgentInterface
{
    public enum eLocalModePath
    {
        NO_LAST_PLAY,
        ePathInternal,
        ePathUSB
    }
}
