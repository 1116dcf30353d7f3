namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// What is on screen. kCec and CEC are one source under two names.
    /// </summary>
    public enum SourceKind
    {
        UNKONW = 0,
        HOME,
        APP_MODE,
        EPG,
        CH_MANAGER,
        PVRPLAYER,
        TV_PLUS,
        TV_KEY,
        RF,
        HDMI,
        MULTI_VIEW_APP,
        CEC,
        RVU,
        MBR_URI,
        MBR_URI_SCHEMA,
        MBR_BROWSER,
        MBR_WEBAPP,
        MBR_LINUXDLNAAPP,
        MBR_LINUXDLNALAUNCH,
        MBR_ANDROIDAPP,
        kComponent,
        kHdmi1,
        kHdmi2,
        kHdmi3,
        kHdmi4,
        kHdmi5,
        kHdmi6,

        // Other names of the values above.
        kCec = CEC,
    }
}
