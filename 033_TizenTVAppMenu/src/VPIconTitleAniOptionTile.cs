/*
 * Shows an option tile with a main image and a small component area in which a looping 15-frame
 * equalizer animation plays while the option's UIJson reports Selected. CreateView builds the
 * animation view and its frame animation inside the component area, then calls UpdateView itself
 * so the initial selection state takes effect. Each UpdateView refreshes the main image and starts
 * or stops the animation. DestroyView stops it, detaches it and disposes the view before calling
 * the base.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPIconTitleAniOptionTile : VPTextTileComplexSingleLine
    {
        FrameAnimation frameAnimation = null;
        ImageView animationView = null;

        protected override void CreateView()
        {
            base.CreateView();
            // Enables markup in the main text.
            this.textTileComplex.MainTextPropertyMap = new Dictionary<string, object> { { "EnableMarkup", true } };
            this.textTileComplex.ImageBoxVisibility = true;

            // If the element is missing or is not an ImageBox, the image keeps its default size.
            if (this.textTileComplex.GetElement("MainImage") is ImageBox mainImage)
            {
                mainImage.UnitSize = new UnitSize(6, 6);
            }
            this.textTileComplex.ComponentAreaUnitSize = new UnitSize(3, 3);

            // The animation view and frame animation are only built when this element exists.
            if (this.textTileComplex.GetElement("ComponentArea") is Component componentArea)
            {
                this.animationView = new ImageView
                {
                    Size2D = new global::Tizen.NUI.Size2D(24, 24),
                };
                componentArea.Add(this.animationView);
                // Fills frame slots 0..14 with image indices 1..15.
                string[] imageArray = new string[15];
                for (int i = 0; i < 15; ++i)
                {
                    imageArray[i] = this.GetEqualizerImagePath(i + 1);
                }
                this.frameAnimation = new FrameAnimation
                {
                    FPS = 16,
                    Looping = true,
                    ImageArray = imageArray,
                };
                this.frameAnimation.Attach(this.animationView);
            }
            this.UpdateView();
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            FluxExternal.UpdateMainImageResourceURL(this.textTileComplex, TileViewModel.UIJson.ImageResourcePath);
            this.UpdateOption();
        }

        protected override void DestroyView()
        {
            // Cancels a running animation before detaching it from the view that is about to be
            // disposed.
            if (this.frameAnimation.AnimationState == global::Tizen.NUI.Animation.States.Playing)
            {
                this.frameAnimation.Stop(global::Tizen.NUI.Animation.EndActions.Cancel);
            }
            this.frameAnimation.Detach();
            EraseUtil.DisposeAndErase(ref this.animationView);
            base.DestroyView();
        }

        private void UpdateOption()
        {
            // A null Selected counts as not selected. A UIJson that is not an OptionTileUIJson
            // also hides the animation.
            if (TileViewModel.UIJson is OptionTileUIJson tileUIJson && (tileUIJson.Selected ?? false))
            {
                this.animationView.Show();
                // Starts only from Stopped or Paused, so repeated updates do not restart an
                // animation that is already playing.
                if (this.frameAnimation.AnimationState == global::Tizen.NUI.Animation.States.Stopped ||
                    this.frameAnimation.AnimationState == global::Tizen.NUI.Animation.States.Paused)
                {
                    this.frameAnimation.Play();
                }
            }
            else
            {
                this.animationView.Hide();
                if (this.frameAnimation.AnimationState == global::Tizen.NUI.Animation.States.Playing)
                {
                    this.frameAnimation.Stop(global::Tizen.NUI.Animation.EndActions.Cancel);
                }
            }
        }

        /// <summary>
        /// Zero-pads single-digit indices to two digits: 7 gives "settings_icon_equalizer_07.png"
        /// and 12 gives "settings_icon_equalizer_12.png".
        /// </summary>
        private string GetEqualizerImagePath(int index)
        {
            string path;
            if (index < 10)
            {
                path = CommonUIData.RES_PATH + "Sound Resource/equalizer/settings_icon_equalizer_0" + index.ToString() + ".png";
            }
            else
            {
                path = CommonUIData.RES_PATH + "Sound Resource/equalizer/settings_icon_equalizer_" + index.ToString() + ".png";
            }
            FSLogger.InfoC("path：%s1", path);
            return path;
        }
    }
}
