/*
 * Immersive banner that reuses the base tree unchanged and differs only in returning
 * "C_ImmersiveBannerItem_02" from ItemPresetName.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// Immersive banner preset
    /// </summary>
    internal class PImmersiveBanner02 : PImmersiveBanner01
    {
        public PImmersiveBanner02() : base()
        {
            // The base constructor has already built the tree, so this empty Initialize adds
            // nothing.
            Initialize();
        }

        private void Initialize()
        {
        }

        internal override string ItemPresetName { get => "C_ImmersiveBannerItem_02"; }
    }
}
