using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Horizontal image tile slide preset 01
    /// </summary>
    internal class CImageTileSlideH01 : CImageTileSlidePresetBase
    {
        public CImageTileSlideH01() 
        {
            // The base constructor builds nothing, so the shared Initialize builds the tree once, here.
            Initialize();
        }

        private void Initialize()
        {
            base.Initialize();
        }
    }
}
