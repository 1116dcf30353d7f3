/*
 * Channel-number formatter for ATSC regions that keeps the base hyphen and width but relaxes the
 * minor check by channel type.
 */
using Tizen.TV.Broadcast.TVService.Types;
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Class ChannelInfoFactoryATSC
    /// </summary>
    internal class ChannelInfoFactoryATSC : ChannelInfoFactoryBase
    {
        public override bool CheckValidMinor(int minor)
        {
            FSLogger.DebugC("currentChannelType: %s1, minor: %d1", minor, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(currentChannelType));
            // The two cable types accept any minor below 1000, including 0 and negatives. Every
            // other type needs a minor from 1 to 999.
            if (currentChannelType == ChannelType.CATV || currentChannelType == ChannelType.CADTV)
            {
                if (minor < 1000)
                {
                    return true;
                }
            }
            else if (minor > 0 && minor < 1000)
            {
                return true;
            }
            return false;
        }
    }
}
