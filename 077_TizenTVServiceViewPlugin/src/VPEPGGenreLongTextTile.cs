/*
 * View plugin for the long-text genre tile. It keeps VPEPGGenreTile's size, selection launch and
 * Doxygen text, and differs only in building its card from the single-line text preset. Factory
 * creates it through the static Alloc.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// EPG genre tile (long text) 를 구현한다.
    /// </summary>
    class VPEPGGenreLongTextTile : VPEPGGenreTile
    {
        /// <summary>
        /// This hides the base CLASS_ID. Alloc passes this value, so ClassID reports the long-text
        /// id, while the inherited Doxygen() still returns the genre tile's text.
        /// </summary>
        public static readonly string CLASS_ID = "VPEPGGenreLongTextTile"; // this should be same as file name

        public VPEPGGenreLongTextTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Info(Const.LOG_TAG + "VPEPGGenreLongTextTile constructor");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC(Const.LOG_TAG + "Alloc: %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, CLASS_ID, instanceId, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06);
            return new VPEPGGenreLongTextTile(parent, CLASS_ID, instanceId);
        }

        protected override void CreateCard()
        {
            //preset id creation
            string presetId = "C_EPGGenreLongTextCard_01";
            // Maps the id to the preset type so that the EPGTileCard built on the next line can
            // resolve it by id.
            PresetManager.RegisterPreset(presetId, typeof(EPGGenreCardLongTextPresent));
            card = new EPGTileCard(presetId);
            FSLogger.Info(Const.LOG_TAG + $"{presetId} created {card}");
        }
    }
}
