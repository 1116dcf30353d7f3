/*
 * Holds the absolute path of the Cynara client library for native bindings.
 */
namespace Tizen.TV.Security.Interop
{
    internal static class Library
    {
        internal const string CynaraClient = "/usr/lib/libcynara-client.so.0";
    }
}
