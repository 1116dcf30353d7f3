namespace Tizen.TV.System.Config
{
    /// <summary>
    /// The values of the platform smart-type setting (system information key
    /// CONFIG_PLATFORM_SMART_TYPE), in the names callers use; CPP is the lite (native-only) platform.
    /// </summary>
    public enum SystemInfoPlatformTypeE
    {
        NONE = 0,
        CPP = 1,
    }
}
