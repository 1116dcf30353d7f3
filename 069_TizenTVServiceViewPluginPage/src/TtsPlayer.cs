namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>Speaks texts through the screen-reader TTS (TtsWrapper): a whole text, or the front or back half of one.</summary>
    public static class TtsPlayer
    {
        public enum ContentPosition
        {
            Total,
            Front,
            Back,
            ContentPositionTop = Front,
            ContentPositionBottom = Back,
        }

        public static void Play(string contents, ContentPosition position = ContentPosition.Total)
        {
            TtsWrapper.GetInstance().Play(contents, position);
        }

        /// <summary>Whether the TTS setting is on.</summary>
        public static bool FlagEnable()
        {
            return TtsWrapper.GetInstance().FlagEnable();
        }
    }
}
