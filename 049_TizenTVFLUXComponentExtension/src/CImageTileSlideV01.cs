using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Vertical image tile slide preset 01
    /// </summary>
    internal class CImageTileSlideV01 : CImageTileSlidePresetBase
    {
        public CImageTileSlideV01() 
        {
            // The base constructor builds nothing, so this call builds the tree once.
            Initialize();
        }

        private void Initialize()
        {
            base.Initialize();
        }
    }
}
