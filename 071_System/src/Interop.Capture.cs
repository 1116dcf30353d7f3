/*
 * Binds three display-capture requests: two take an app type, mode, size and two app strings, and
 * one takes a block that the caller prepares in native memory.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Capture;

internal static partial class Interop
{
    internal static partial class Capture
    {
        [DllImport(Libraries.Capture, EntryPoint = "dc_request_capture")]
        public static extern int dc_request_capture(AppType appType, CaptureMode captureMode, int width, int height, string appID, string appInfo);

        [DllImport(Libraries.Capture, EntryPoint = "dc_request_capture_sync")]
        public static extern int dc_request_capture_sync(AppType appType, CaptureMode captureMode, int width, int height, string appID, string appInfo);

        /// <summary>
        /// The caller must marshal the request into unmanaged memory and keep it valid for the
        /// duration of the call.
        /// </summary>
        [DllImport(Libraries.Capture, EntryPoint = "dc_request_capture_to_file_sync")]
        public static extern int dc_request_capture_to_file_sync(IntPtr requestedCaptureData);
    }
}
