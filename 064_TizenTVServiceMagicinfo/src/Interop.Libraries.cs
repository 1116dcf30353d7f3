internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// Absolute paths of native libraries, kept as compile-time constants so they can serve as
        /// DllImport names.
        /// </summary>
        public const string MICOMMONAPI_SO = "/usr/lib/libmi-common-managed-api.so";
        public const string MIAGENTINTERFACE_SO = "/usr/lib/libsignageplayer-service-api-dotnet-bridge.so";
        public const string EPCOMMONSETTING_SO = "/usr/lib/libep-common-setting.so";
        public const string EPCOMMONXMLPARSER_SO = "/usr/lib/libep-common-xmlparser.so";
        /// <summary>
        /// Matches the literal path in every EPStorageAPI import. Those attributes repeat the
        /// string instead of referencing this constant.
        /// </summary>
        public const string EPSTORAGEAPI_SO = "/usr/lib/libep-event-manager-interface.so";
        public const string EPSYSTEMAPI_SO = "/usr/lib/libep-system-api.so";
        public const string EPLDAP_SO = "/usr/lib/libep-ldap-api.so";
        public const string EPKERBEROS_SO = "/usr/lib/libep-kerberos-api.so";

        /// <summary>
        /// Same name the Libc.Free import spells out literally.
        /// </summary>
        internal const string Libc = "libc.so.6";
    }
}
