namespace PanelKeyApp.Core.Shared
{
    /// <summary>A key of the front panel (or the key a panel key stands for).</summary>
    public enum PanelKeyId
    {
        Power,
        ChannelUp,
        ChannelDown,
        VolumeUp,
        VolumeDown,
        InputSource,
        Up,
        Down,
        Left,
        Right,
        Enter,
        Back,
        // The one-way panel's single button, as the pages name it.
        KEY_VK_OK = Enter,
    }

    /// <summary>An item of a control menu (one image tile each).</summary>
    public enum MenuItemId
    {
        PowerOff,
        MobileRemote,
        DirectionalPad,
        ChannelUp,
        ChannelDown,
        VolumeUp,
        VolumeDown,
        Source,
        Rotation,
        PreviousMenu,
        Up,
        Down,
        Left,
        Right,
        Select,
        Return,
        Home,
        Settings,
        GameSettings,
        EyeSaver,
    }

    public enum ScreenRotationDegree
    {
        Angle0,
        Angle90,
        Angle180,
        Angle270,
    }
}
