namespace Tizen.TV.System.Capture
{
    /// <summary>The caller kinds and modes of a screen capture request, named by the capture interop.</summary>
    public enum AppType { }

    public enum CaptureMode { }
}
