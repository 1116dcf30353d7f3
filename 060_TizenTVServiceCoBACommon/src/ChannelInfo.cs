/*
 * Formats a channel number for display. It hands the separator, the major width and the minor
 * check to the formatter chosen by region and held in the shared field.
 */
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The Class ChannelInfo
    /// </summary>

    public sealed partial class ChannelInfo : Singleton<ChannelInfo>
    {
        private ChannelInfoFactoryBase channelInfoFactory;

        public string ChannelNumberString(ServiceMode serviceMode, ChannelType channelType, int major, int minor)
        {
            FSLogger.DebugC("serviceMode: %s1, channelType: %s2, major: %d1, minor: %d2", major, minor, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(serviceMode), FSLogger.GetEnumName(channelType));
            // Reset has to come before CheckValidMinor, because the ATSC formatter decides
            // validity from the channel type stored here.
            channelInfoFactory.Reset(channelType, major, minor);
            int channelStringLength = channelInfoFactory.MajorDigit();
            bool isValidMinor = true;
            if (channelInfoFactory.CheckValidMinor(minor) == false)
            {
                isValidMinor = false;
                // Analog majors from 1100 to 1999 have 1000 taken off and are zero-padded to four
                // digits, so 1105 becomes "0105". Any other case with an invalid minor sets the
                // length to 0, which prints the major unpadded.
                if (serviceMode == ServiceMode.ANALOG && major >= 1100 && major <= 1999)
                {
                    channelStringLength = 4;
                    major = major - 1000;
                }
                else
                {
                    channelStringLength = 0;
                }
            }
            string channelString = "";
            // Widths 2 and 4 zero-pad the major, while the base width of 1 and the 0 set above
            // both take the default branch. With the BR formatter, major 5 and minor 1 give
            // "05.1". With the base formatter, 7 and 2 give "7-2".
            switch (channelStringLength)
            {
                case 2:
                    channelString = major.ToString("D2");
                    break;
                case 4:
                    channelString = major.ToString("D4");
                    break;
                default:
                    channelString = major.ToString();
                    break;
            }
            if (isValidMinor)
            {
                channelString += channelInfoFactory.Separator() + minor.ToString();
            }
            FSLogger.DebugC("channelString: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, channelString);
            return channelString;
        }
    }
}
