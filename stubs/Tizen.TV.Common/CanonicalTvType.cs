// Stand-in for the TV platform's Tizen.TV.Common.CanonicalTvType: the kind of a broadcast service by delivery
// (terrestrial, cable, satellite) and medium (TV or radio), as the TV service's channel queries use it.
namespace Tizen.TV.Common
{
    public enum CanonicalTvType
    {
        TERRESTRIAL = 1,
        TERRESTRIAL_RADIO = 2,
        CABLE = 3,
        CABLE_RADIO = 4,
        SATELLITE = 5,
    }
}
