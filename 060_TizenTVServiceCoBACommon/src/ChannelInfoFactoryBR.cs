/*
 * Formatter that joins major and minor with a dot and zero-pads the major to two digits.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Class ChannelInfoFactoryBR
    /// </summary>
    internal class ChannelInfoFactoryBR : ChannelInfoFactoryBase
    {
        override public string Separator()
        {
            return ".";
        }
        override public int MajorDigit()
        {
            return 2;
        }
    }
}
