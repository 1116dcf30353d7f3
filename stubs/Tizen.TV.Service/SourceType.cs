// Stand-in for the source list service's source-type numbers (Tizen.TV.Service.SourceList.SourceType), with the
// numbers of the sources the SourceList stand-in holds; only the names callers use.
namespace Tizen.TV.Service.SourceList
{
    public enum SourceType
    {
        TV = SourceList.TV,
        HDMI1 = SourceList.HDMI1,
        HDMI2 = SourceList.HDMI2,
        USB = SourceList.USB,
        USBMediaStation = 4,
    }
}
