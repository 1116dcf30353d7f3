/*
 * Builds a settings tile that shows a title and subtitle beside a round image inside a horizontal
 * layout, with every value taken from TileViewModel.UIJson. CreateView builds the component tree
 * once, UpdateView re-applies the same three values, and DestroyView disposes everything. Focusing
 * enlarges the text tile and may send a voice-guide event. Selecting a disabled tile shows a
 * popup. Selecting an enabled tile plays a 200 ms press animation that is created on first use and
 * reused, and its Finished handler then requests the account popup.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.App.Menu
{
    class VPAccountTile : SettingViewPluginTileBase
    {
        private Layout tileLayout;
        private TextTileDoubleLine accoutTextTile;
        private ImageBox accountImage;
        private FluxAnimation selectAnimation;

        protected override void CreateView()
        {
            // The outer layout and the text tile at 28 take the same width and height from UIJson,
            // so the text tile fills the whole background.
            tileLayout = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height),
                UnitCornerRadius = 2
            };
            tileLayout.ThemeBackgroundColorChip = "CC_Setting_BG_ListGroup";
            MyFluxView.Add(tileLayout);

            // The 9x9 component area matches the 9x9 image placed into it at 50.
            accoutTextTile = new TextTileDoubleLine("C_TextTileDoubleLine_04", true)
            {
                UnitSize = new UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height),
                ComponentAreaUnitSize = new UnitSize(9, 9),
                SubTextUnitSizeHeight = 5,
            };
            FontUtil.SetProperty(accoutTextTile, FontUtil.FontType.MainTextTile, FontUtil.FontType.SubTextTile, "VPAccountTile");

            // Sets the sub text area height directly, in addition to SubTextUnitSizeHeight; this
            // step is skipped when the element is not found.
            Layout subTextLayout = accoutTextTile.GetElement("SubTextArea") as Layout;
            if (subTextLayout != null)
                subTextLayout.UnitSizeHeight = 5;

            FluxExternal.DisableTouchAndTap(accoutTextTile);
            FluxExternal.UpdateMainText(accoutTextTile, TileViewModel.UIJson.Title);
            FluxExternal.UpdateSubText1(accoutTextTile, TileViewModel.UIJson.SubTitle);

            // Registers the focus scale as a Focused-state property; the last step of the select
            // animation at 185 returns the tile to this same scale.
            accoutTextTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(TileViewModel.UIJson.focusScale, TileViewModel.UIJson.focusScale, 1.0F));
            tileLayout.Add(accoutTextTile);

            // The image is created only when the text tile exposes a ComponentArea element.
            ComponentBase nodeComponent = accoutTextTile.GetElement("ComponentArea");
            if (nodeComponent != null)
            {
                accountImage = new ImageBox("C_ImageTileBasic_03")
                {
                    UnitSize = new UnitSize(9, 9),
                    ResourceUrl = TileViewModel.UIJson.ImageResourcePath,
                    CornerRadius = new Tizen.NUI.Vector4(48f, 48f, 48f, 48f)
                };
                nodeComponent.Add(accountImage);
            }
            tileLayout.UpdateLayout();
        }

        protected override void UpdateView()
        {
            // description updated if title/subtitle different
            bool updateDescription = false;
            FSLogger.Debug($"Focused {Focused} TTSWrapper.TTSOn {TTSWrapper.TTSOn}");
            if (Focused)
            {
                // This comparison must run before 75–76 overwrite the text; after that, the two
                // values would always match.
                if (accoutTextTile.MainText != TileViewModel.UIJson.Title ||
                    accoutTextTile.SubText1 != TileViewModel.UIJson.SubTitle)
                {
                    updateDescription = true;
                }
            }

            FluxExternal.UpdateMainText(accoutTextTile, TileViewModel.UIJson.Title);
            FluxExternal.UpdateSubText1(accoutTextTile, TileViewModel.UIJson.SubTitle);
            FluxExternal.UpdateResourceURL(accountImage, TileViewModel.UIJson.ImageResourcePath);

            accountImage.UpdateLayout();
            accoutTextTile.UpdateLayout();

            if (updateDescription)
            {
                ReadTTS(true);
            }
        }


        protected override void DestroyView()
        {
            // The Finished handler is detached before disposal so the account popup request is no
            // longer tied to the disposed animation.
            if (selectAnimation != null)
            {
                selectAnimation.Stop();
                selectAnimation.Finished -= OnSelectAnimationFinished;
                selectAnimation.Dispose();
            }

            // Children are disposed before the layout that holds them.
            EraseUtil.DisposeAndEraseComponent(ref accountImage);
            EraseUtil.DisposeAndEraseComponent(ref accoutTextTile);
            EraseUtil.DisposeAndEraseLayout(ref tileLayout);
        }

        /// <summary>
        /// Calls the base first, then focuses the inner text tile, then reads TTS with the re-read
        /// flag cleared.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused");
            base.OnFocused(notifyEvent);
            accoutTextTile.SetFocus();
            ReadTTS(false);
        }

        /// <summary>
        /// Does nothing when TTS is off. Otherwise it sets ReadFocusedItemAgain from update and
        /// sends title and subtitle joined by a comma; a title "A" and subtitle "B" are sent as "A,
        /// B". Nothing is sent if either text is null or empty.
        /// </summary>
        private void ReadTTS(bool update)
        {
            if (TTSWrapper.TTSOn)
            {
                if (update)
                {
                    TTSWrapper.ReadFocusedItemAgain = true;
                }
                else
                {
                    TTSWrapper.ReadFocusedItemAgain = false;
                }

                if (!string.IsNullOrEmpty(accoutTextTile.MainText) && !string.IsNullOrEmpty(accoutTextTile.SubText1))
                {
                    FSLogger.Info($"Title {accoutTextTile.MainText} SubTitle {accoutTextTile.SubText1}");
                    string account = accoutTextTile.MainText;
                    account += ", ";
                    account += accoutTextTile.SubText1;
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, new object[1] { account });
                }
                else
                    FSLogger.Debug("empty account text , skip tts");
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);

            accoutTextTile.KillFocus();
            // Resets the outer layout to its natural scale of 1 on every unfocus.
            tileLayout.Scale = new Tizen.NUI.Vector3(1f, 1f, 1f);
        }

        public override void OnSelected()
        {
            // For a disabled item, the popup text and the open-URL flag are filled through ref
            // arguments, and the method returns before any animation.
            if (TileViewModel.UIJson.Enable == false)
            {
                FSLogger.Info("quaviloraccount disabled");

                string toastMessage = "";
                bool openURL = false;
                Singleton<DataProvider>.GetInstance().GetItemDisableText("quaviloraccount", ref toastMessage, ref openURL);
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup,
                    new object[1] { PopupGUIUtil.GetDisablePopupAttributes(openURL, toastMessage) });
                return;
            }

            // The animation is built once, on the first enabled selection, and kept until
            // DestroyView.
            if (selectAnimation == null)
            {
                CreateAnimation();
            }

            // Stopping first makes a repeated selection restart the animation from the beginning.
            selectAnimation.Stop();
            selectAnimation.Play();
        }

        protected override void Enable()
        {
            accoutTextTile.Disabled = false;
        }

        protected override void Disable()
        {
            accoutTextTile.Disabled = true;
        }

        private void CreateAnimation()
        {
            // Total 200 ms. From 0 to 100 ms the text tile fades to 0.5 opacity and shrinks to
            // 0.9. From 100 to 200 ms it returns to full opacity and the focus scale.
            selectAnimation = new FluxAnimation(200);
            selectAnimation.Finished += OnSelectAnimationFinished;
            selectAnimation.AnimateTo(accoutTextTile, "Opacity", 0.5f, 0, 100);
            selectAnimation.AnimateTo(accoutTextTile, "Scale", new Tizen.NUI.Vector3(0.9f, 0.9f, 1f), 0, 100);
            selectAnimation.AnimateTo(accoutTextTile, "Opacity", 1.0f, 100, 200);
            selectAnimation.AnimateTo(accoutTextTile, "Scale", new Tizen.NUI.Vector3(TileViewModel.UIJson.focusScale, TileViewModel.UIJson.focusScale, 1f), 100, 200);
        }

        private void OnSelectAnimationFinished(object sender, EventArgs e)
        {
            // The account popup is requested only after the press animation finishes.
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowAccountPopup);
        }

        public override bool EnableHover
        {
            // The setter ignores its value, so hover settings have no effect on this tile.
            set
            {
            }
        }
    }
}
