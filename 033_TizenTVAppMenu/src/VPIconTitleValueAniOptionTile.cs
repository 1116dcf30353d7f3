/*
 * Shows a double-line option tile: a title, a subtitle value, an optional main image, and the same
 * 15-frame equalizer animation, which plays while the option's UIJson reports Selected. CreateView
 * decides once whether the image box is visible, builds the animation in the component area, and
 * then calls UpdateView. UpdateView refreshes the subtitle, image and animation state. The first
 * time a non-empty subtitle is present, UpdateView also restyles the subtitle text box, and the
 * firstUpdate flag keeps that from happening again. DestroyView cancels the animation, detaches it
 * and disposes its view.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPIconTitleValueAniOptionTile : VPTextTileComplexDoubleLine
    {
        FrameAnimation frameAnimation = null;
        ImageView animationView = null;
        /// <summary>
        /// Stays true while updates arrive with an empty subtitle, so the styling is applied on the
        /// first update that has one.
        /// </summary>
        private bool firstUpdate = true;

        protected override void CreateView()
        {
            base.CreateView();
            this.textTileComplex.SubText1Visibility = true;
            // Image box visibility is set only here. A later UpdateView changes the image URL but
            // not its visibility.
            if (string.IsNullOrEmpty(TileViewModel.UIJson.ImageResourcePath))
            {
                this.textTileComplex.ImageBoxVisibility = false;
            }
            else
            {
                this.textTileComplex.ImageBoxVisibility = true;
            }

            if (this.textTileComplex.GetElement("MainImage") is ImageBox mainImage)
            {
                mainImage.UnitSize = new UnitSize(6, 6);
            }
            this.textTileComplex.ComponentAreaUnitSize = new UnitSize(3, 3);
            if (this.textTileComplex.GetElement("ComponentArea") is Component componentArea)
            {
                this.animationView = new ImageView
                {
                    Size2D = new global::Tizen.NUI.Size2D(24, 24),
                };
                componentArea.Add(this.animationView);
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
            // Called here so the initial subtitle, image and selection state take effect.
            this.UpdateView();
        }

        protected override void DestroyView()
        {
            if (this.frameAnimation.AnimationState == global::Tizen.NUI.Animation.States.Playing)
            {
                this.frameAnimation.Stop(global::Tizen.NUI.Animation.EndActions.Cancel);
            }
            this.frameAnimation.Detach();
            EraseUtil.DisposeAndErase(ref this.animationView);
            base.DestroyView();
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            FluxExternal.UpdateSubText(this.textTileComplex, TileViewModel.UIJson.SubTitle);
            FluxExternal.UpdateMainImageResourceURL(this.textTileComplex, TileViewModel.UIJson.ImageResourcePath);
            this.UpdateOption();
            // Runs after UpdateOption, so the animation state is settled before the subtitle is
            // styled.
            if (this.firstUpdate && !string.IsNullOrEmpty(TileViewModel.UIJson.SubTitle))
            {
                this.firstUpdate = false;
                if (this.textTileComplex.GetElement("SubText") is TextBox subText)
                {
                    subText.TextEnlargeEnabled = false;
                    subText.UnitSizeHeight = 5;
                    subText.OverflowOption = 4;
                    // The trailing true is forwarded to FontUtil.SetProperty as given.
                    FontUtil.SetProperty(subText, FontUtil.FontType.ValueTextTile, TileViewModel.MenuID, true);
                }
            }
        }

        private void UpdateOption()
        {
            // A null Selected, or a UIJson that is not an OptionTileUIJson, hides the animation
            // and cancels it if it is playing.
            if (TileViewModel.UIJson is OptionTileUIJson tileUIJson && (tileUIJson.Selected ?? false))
            {
                this.animationView.Show();
                // Play is skipped while already Playing, so an update does not restart the loop.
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
        /// Builds the frame path, zero-padding indices below 10: 3 gives
        /// "settings_icon_equalizer_03.png" and 15 gives "settings_icon_equalizer_15.png".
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
