/*
 * View plugin for the EPG genre tile. Alloc is the factory hook that creates an instance with this
 * class id. CreateCard registers the genre preset and builds the card, and UnfocusedUnitSize gives
 * the 38x14 size that VPEPGBaseTile applies to both the view and the card. Selecting the tile
 * launches another app and passes it the genre id from the card, which the base class filled from
 * the genre_id field of the UI JSON.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// EPG genre tile 를 구현한다.
    /// </summary>
    class VPEPGGenreTile : VPEPGBaseTile
    {
        public static readonly string CLASS_ID = "VPEPGGenreTile"; // this should be same as file name
        /// <summary>
        /// Also returned by Doxygen() and passed to the version manager when the plugin is
        /// registered.
        /// </summary>
        public static readonly string DOXYGEN = CLASS_ID + " Doxygen";

        public VPEPGGenreTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Info(Const.LOG_TAG + "VPEPGGenreTile constructor");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC(Const.LOG_TAG + "Alloc: %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, CLASS_ID, instanceId, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06);
            return new VPEPGGenreTile(parent, CLASS_ID, instanceId);
        }

        public override void OnSelected()
        {
            base.OnSelected();

            FSLogger.InfoC(Const.LOG_TAG + "OnSelected %s1 - %s2 GenreId:%s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ClassID, InstanceID, card.GenreId, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06);

            // card.GenreId is null when the JSON had no genre_id, and the dictionary then carries
            // a null value under that key.
            Dictionary<string, string> arg = new Dictionary<string, string>()
            {
                {"called_app", "com.quavilor.tv.coba.epg"},
                {"genre_id", card.GenreId},
            };
            AppLauncher.LaunchApp("http://quavilor.com/tv/appcontrol/operation/epg", arg, false);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override UnitSize UnfocusedUnitSize()
        {
            return new UnitSize(Const.EPG_GENRE_CARD_WIDTH, Const.EPG_GENRE_CARD_HEIGHT);
        }

        protected override void CreateCard()
        {
            string presetId = "C_EPGGenreCard_01";
            PresetManager.RegisterPreset(presetId, typeof(EPGGenreCardPresent));
            card = new EPGTileCard(presetId);
            FSLogger.Info(Const.LOG_TAG + $"{presetId} created {card}");
        }

    }
}
