using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin
{
    //overwrite the card size for Launcher only
    class EPGLauncherOnlyCardPreset : EPGLauncherCardPreset
    {
        /// <summary>
        /// A 28x23 card instead of 28x14; VPEPGLauncherOnlyTile.UnfocusedUnitSize returns the same
        /// values.
        /// </summary>
        protected override UnitSize GetCardSize()
        {
            return new UnitSize(Const.EPG_LAUNCHER_ONLY_CARD_WIDTH, Const.EPG_LAUNCHER_ONLY_CARD_HEIGHT);
        }
    }
}
