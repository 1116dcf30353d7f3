using Tizen.TV.Broadcast.TVService.Types;
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Class ChannelInfoFactoryBase
    /// </summary>
    internal class ChannelInfoFactoryBase
    {
        /// <summary>
        /// Holds the channel type from the last Reset call, and stays UNDEFINE until the first
        /// call.
        /// </summary>
        protected ChannelType currentChannelType = ChannelType.UNDEFINE;
        protected int currentMajor = -1;
        protected int currentMinor = -1;
        virtual public string Separator()
        {
            return "-";
        }
        virtual public bool CheckValidMinor(int minor)
        {
            FSLogger.DebugC("minor: %d1", minor);
            // Both 0 and 1000 are rejected, so 999 is the largest minor that gets shown.
            if (minor > 0 && minor < 1000)
            {
                return true;
            }
            return false;
        }
        virtual public void Reset(ChannelType channelType, int major, int minor)
        {
            FSLogger.DebugC("channelType: %s1, major: %d1, minor: %d2", major, minor, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(channelType));
            currentChannelType = channelType;
            currentMajor = major;
            currentMinor = minor;
        }

        virtual public int MajorDigit()
        {
            return 1;
        }
    }
}
