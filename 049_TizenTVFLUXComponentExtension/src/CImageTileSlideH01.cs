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
            // The base constructor has already run the shared Initialize, so the tree is built a
            // second time here.
            Initialize();
        }

        private void Initialize()
        {
            base.Initialize();
        }
    }
}
