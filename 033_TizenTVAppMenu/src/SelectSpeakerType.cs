namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Define speaker types
    /// </summary>
    public enum SelectSpeakerType
    {
        /// <summary>
        /// Define speaker is bluetooth
        /// </summary>
        BTSpeaker = 0,

        /// <summary>
        /// Define speaker is bluetooth connected
        /// </summary>
        BTSpeakerList = 1,

        /// <summary>
        /// Define speaker is Q-Symphony
        /// </summary>
        QsymphoneySetUp = 2,

        /// <summary>
        /// Define speaker is wifi
        /// </summary>
        WiFiSpeaker = 3,

        /// <summary>
        /// Define speaker is invalid
        /// </summary>
        Invalid = 4
    }
}
