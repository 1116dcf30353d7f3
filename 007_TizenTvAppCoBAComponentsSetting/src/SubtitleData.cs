/*
 * Plain value struct describing one subtitle entry. instanceId "Off" marks the off entry, and
 * index is what selection compares against the current entry.
 */
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    public struct SubtitleData {
        public string instanceId;
        public int index;
        public int languageCode;
        public string subtitleName;
        public int subtitleMode;

        /// <summary>
        /// Builds a single-line text of all fields, used for logging.
        /// </summary>
        public override string ToString() {
            string str = "";
            str += "instanceId: " + instanceId + " ";
            str += $"index: {index} ";
            str += $"languageCode: {languageCode} ";
            str += "subtitleName: " + subtitleName + " ";
            str += $"subtitleMode: {subtitleMode}";

            return str;
        }
    }
}
