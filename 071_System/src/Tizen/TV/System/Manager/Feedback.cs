namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Sound feedback of user actions (a key press, a notification) over the feedback library.
    /// Each call returns the native result, 0 on success.
    /// </summary>
    public static class Feedback
    {
        /// <summary>The feedback patterns, under the name some callers use.</summary>
        public enum Pattern
        {
            Back = FeedbackPattern.Back,
            Noti = FeedbackPattern.Noti,
        }

        public static int FeedbackInitialize()
        {
            return Interop.Feedback.feedback_initialize();
        }

        public static int FeedbackDeinitialize()
        {
            return Interop.Feedback.feedback_deinitialize();
        }

        public static int FeedbackPlay(FeedbackPattern pattern)
        {
            return Interop.Feedback.feedback_play(pattern);
        }

        public static int FeedbackPlay(Pattern pattern)
        {
            return FeedbackPlay((FeedbackPattern)pattern);
        }

        /// <summary>A pattern given as another enum of the native pattern numbers (e.g. a toolkit's own).</summary>
        public static int FeedbackPlay(global::System.Enum pattern)
        {
            return FeedbackPlay((FeedbackPattern)global::System.Convert.ToInt32(pattern));
        }

        public static int FeedbackStop()
        {
            return Interop.Feedback.feedback_stop();
        }
    }
}
