/*
 * Native shared-library file names, each built from the ".so" postfix; Logger's DllImport uses
 * dloglib.
 */
namespace Tizen.TV.Broadcast.TVService.Library
{
    internal class Library
    {
        private const string postfix = ".so";
        public const string TVSlibTVSFile = "libtvs-api" + postfix;
        public const string TVSlibTVSLiteFile = "libtvs-api-lite" + postfix;
        public const string dloglib = "libdlog" + postfix + ".0.0.0";
    }
}
