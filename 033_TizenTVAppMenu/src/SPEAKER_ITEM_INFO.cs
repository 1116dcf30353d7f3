namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// SPEAKER_ITEM_INFO define speaker info
    /// and it will change the info when the external speaker status changed
    /// </summary>
    public struct SPEAKER_ITEM_INFO
    {
        /// <summary>
        /// The speaker type
        /// </summary>
        public int eType;

        /// <summary>
        /// The speaker name
        /// </summary>
        public string strName;

        /// <summary>
        /// The uri path of the speaker unfocused icon
        /// </summary>
        public string strUnFocusIconImage;

        /// <summary>
        /// The string of the speaker common icon
        /// </summary>
        public string strIconImage;

        /// <summary>
        /// The speaker is selected or not
        /// </summary>
        public bool bSelect;
    }
}
