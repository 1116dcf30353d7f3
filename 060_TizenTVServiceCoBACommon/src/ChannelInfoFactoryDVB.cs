/*
 * Formatter that treats every minor as invalid, so only the major is ever shown.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Class ChannelInfoFactoryDVB
    /// </summary>
    internal class ChannelInfoFactoryDVB : ChannelInfoFactoryBase
    {
        override public bool CheckValidMinor(int minor)
        {
            return false;
        }
    }
}
