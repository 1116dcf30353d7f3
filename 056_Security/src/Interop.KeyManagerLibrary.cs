/// <summary>
/// Holds the native library name shared by the key manager bindings.
/// </summary>
internal static class Interop
{
    internal static class Libraries
    {
        public const string KeyManager = "libkey-manager-client.so.1";
    }
}
