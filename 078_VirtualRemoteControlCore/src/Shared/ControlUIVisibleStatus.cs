namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Visibility reported to the system: the number pad (QuickButtons*, written to
    /// number_pad_show) or the whole remote (VirtualRemoteControl*, written to
    /// virtual_remote_show). The pages' names are aliases of those two groups: the number pad
    /// reports VISIBLE / INVISIBLE, the colour, playback and secure pads report the remote shown
    /// or hidden.
    /// </summary>
    public enum ControlUIVisibleStatus
    {
        QuickButtonsShow = 0,
        QuickButtonsHide,
        HideAll,
        VirtualRemoteControlShow,
        VirtualRemoteControlHide,
        VirtualRemoteControlHideAndAllHide,
        VISIBLE_FOR_LEGACY_MENUITEM,

        // Other names of the values above.
        VISIBLE = QuickButtonsShow,
        INVISIBLE = QuickButtonsHide,
        ColorButtonInputPanelUp = VirtualRemoteControlShow,
        ColorButton = VirtualRemoteControlHide,
        SHOWN = VirtualRemoteControlShow,
        HIDDING = VirtualRemoteControlHide,
        Full = VirtualRemoteControlShow,
        Hide = VirtualRemoteControlHide,
    }
}
