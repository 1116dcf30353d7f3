/*
 * Defines the file names of TV system shared libraries, each built from a base library name plus
 * the ".so" suffix.
 */
namespace Tizen.TV.App.ChannelList.Common
{
    class Library
    {
        private const string prefix = "/usr/lib/";
        private const string postfix = ".so";

        /* TV system libraries */
        public const string TVSlibChannelProvider = "libchannel-provider" + postfix;
        public const string TVSlibChannelProviderCore = "libchannel-provider-core" + postfix;
    }
}
