/*
 * View plugin for the launcher-only EPG tile. It overrides only the unfocused size, setting it to
 * 28x23, and the card preset, using EPGLauncherOnlyCardPreset, which builds the launcher layout at
 * that taller size.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// EPG launcher only tile 를 구현한다.
    /// </summary>
    class VPEPGLauncherOnlyTile : VPEPGLauncherTile
    {
        public static readonly string CLASS_ID = "VPEPGLauncherOnlyTile"; // this should be same as file name
        public static readonly string DOXYGEN = CLASS_ID + " Doxygen";

        public VPEPGLauncherOnlyTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Info(Const.LOG_TAG + "VPEPGLauncherOnlyTile constructor");
        }

        /// <summary>
        /// The new keyword hides the base Alloc, so registering VPEPGLauncherOnlyTile.Alloc creates
        /// this class with its own CLASS_ID instead of the base tile.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC(Const.LOG_TAG + "Alloc: %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, CLASS_ID, instanceId, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06);
            return new VPEPGLauncherOnlyTile(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// VPEPGBaseTile applies this size to the view on every create and update, so it must match
        /// the preset's card size, which EPGLauncherOnlyCardPreset takes from the same Const
        /// values.
        /// </summary>
        public override UnitSize UnfocusedUnitSize()
        {
            return new UnitSize(Const.EPG_LAUNCHER_ONLY_CARD_WIDTH, Const.EPG_LAUNCHER_ONLY_CARD_HEIGHT);
        }

        protected override void CreateCard()
        {
            //preset id creation
            string presetId = "C_EPGLauncherOnlyCard_01";
            PresetManager.RegisterPreset(presetId, typeof(EPGLauncherOnlyCardPreset));
            card = new EPGTileCard(presetId);
            FSLogger.Info(Const.LOG_TAG + $"{presetId} created {card}");
        }
    }
}
