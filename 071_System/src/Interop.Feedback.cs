/*
 * Binds the feedback library: initialization and teardown, pattern playback and stopping, and a
 * support query per type and pattern.
 */
using System;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.System.Manager;

internal static partial class Interop
{
    internal static partial class Feedback
    {
        /// <summary>
        /// Paired with feedback_deinitialize below; both return int status codes.
        /// </summary>
        [DllImport(Libraries.Feedback, EntryPoint = "feedback_initialize")]
        internal static extern int feedback_initialize();

        [DllImport(Libraries.Feedback, EntryPoint = "feedback_deinitialize")]
        internal static extern int feedback_deinitialize();

        [DllImport(Libraries.Feedback, EntryPoint = "feedback_play")]
        internal static extern int feedback_play(FeedbackPattern pattern);

        [DllImport(Libraries.Feedback, EntryPoint = "feedback_play_type")]
        internal static extern int feedback_play_type(FeedbackType type, FeedbackPattern pattern);

        [DllImport(Libraries.Feedback, EntryPoint = "feedback_stop")]
        internal static extern int feedback_stop();

        /// <summary>
        /// status is a pointer to caller-provided memory that native code writes the answer into.
        /// </summary>
        [DllImport(Libraries.Feedback, EntryPoint = "feedback_is_supported_pattern")]
        internal static extern int feedback_is_supported_pattern(FeedbackType type, FeedbackPattern pattern, IntPtr status);
    }
}
