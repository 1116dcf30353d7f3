/*
 * Enumerations shared across the viewer for text styles, key names, animation styles, AOT types
 * and app install states. Members without an explicit value count up from zero in declaration
 * order.
 */
namespace AppInfoViewer
{
    public enum FontStyle
    {
        R_BLACKTEXT_TITLEITEM = 0,
        R_BLACKTEXT_INFO,
        R_BLACKTEXT_INFO_MINI
    }
    /// <summary>
    /// Member names match key names as the platform reports them; values run 0 to 6 in the order
    /// listed.
    /// </summary>
    public enum KeyName
    {
        XF86Green = 0,
        XF86Red,
        XF86Yellow,
        XF86Blue,
        XF86AudioRecord,
        XF86FactoryMode,
        XF86AudioPause
    }
    public enum AnimationStyle
    {
        Elastic = 0,
        Out,
        Basic,
        BreathIn,
        BreathOut
    }
    public enum AOTTypes
    {
        Full,
        Dynamic,
        None
    }
    public enum InstallStates
    {
        Installed,
        Installing,
        Uninstalled,
        Uninstalling,
        BGInstalled,
        Unknown,
        NotInstalled,
        NotUpdated,
        Download,
        Downloading,
        Downloaded,
        PreUpdate
    }
}
