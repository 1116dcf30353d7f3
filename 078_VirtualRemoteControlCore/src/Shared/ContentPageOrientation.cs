namespace VirtualRemoteControl.Core.Shared
{
    public enum ContentPageOrientation
    {
        Landscape = 0,
        Portrait,

        // Other names of the values above.
        Horizontal = Landscape,
    }
}
