/*
 * Adds a category tile on top of a double-line text tile. Its subtitle row is shown only while the
 * tile is focused or hovered. A static field tracks the tile whose subtitle was shown most
 * recently, and assigning a tile with a different MenuID hides the previous tile's subtitle, so
 * moving between categories leaves only the newest one visible. If the subtitle is empty the first
 * time it is shown, it is fetched as a next-depth hint and stored back into UIJson. The
 * subTextVisible flag makes repeated show or hide calls return early without another relayout.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.NUI;

namespace Tizen.TV.App.Menu
{
    class VPCategoryTile : VPTextTileDoubleLine_02
    {
        /// <summary>
        /// Shared by all instances; it holds the tile whose subtitle was shown most recently.
        /// </summary>
        private static VPCategoryTile currentShowSubTextVP;
        private Layout SubTextLayout;
        private bool hoverIn = false;
        private bool subTextVisible = false;
        private bool initImageElement = false;

        private static VPCategoryTile CurrentShowSubTextVP
        {
            set
            {
                // Tiles are compared by MenuID rather than by reference, so assigning a tile with
                // the same MenuID hides nothing.
                if (currentShowSubTextVP?.TileViewModel?.MenuID != value?.TileViewModel?.MenuID)
                {
                    currentShowSubTextVP?.HideSubText();
                }
                currentShowSubTextVP = value;
            }
        }

        protected override void CreateView()
        {
            // The base creates textTile. InitTextElement then hides the subtitle row before
            // UpdateView decides whether to show it.
            base.CreateView();

            // Text
            textTile.MainTextUnitSizeHeight = 5;
            textTile.SubTextUnitSizeHeight = 5;

            textTile.InfoAreaItemGap = 2;

            InitTextElement();
            UpdateView();

            textTile.UpdateLayout();
        }

        protected override void UpdateView()
        {
            FluxExternal.UpdateMainText(textTile, TileViewModel.UIJson.Title);

            SetMainImage();
            SetSubText();

            textTile.UpdateLayout();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Info($"OnFocused {TileViewModel.MenuID} hoverIn {hoverIn} Focused {Focused}");
            ShowSubText();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            HideSubText();
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void OnHovered(PointStateType type)
        {
            // Up events are ignored. Down marks the tile as hovered, and any other type clears the
            // hover.
            if (type == PointStateType.Up)
                return;

            if (type == PointStateType.Down)
            {
                hoverIn = true;
            }
            else
            {
                hoverIn = false;
            }
            FSLogger.Info($"OnHovered {TileViewModel.MenuID}  type {type.ToString()} hoverIn {hoverIn.ToString()} Focused {Focused.ToString()}");
            // The subtitle stays visible while either hover or focus holds, so a hover-out on a
            // focused tile keeps it shown.
            UpdateSubText(hoverIn || Focused);
        }

        private void InitTextElement()
        {
            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
                mainText.TextEnlargeEnabled = false;

            TextBox subText = textTile.GetElement("SubText1") as TextBox;
            if (subText != null)
            {
                // Long subtitles scroll as a marquee instead of enlarging.
                subText.OverflowOption = (int)TextBox.OverflowType.MarqueeSet1Second;
                subText.TextEnlargeEnabled = false;
            }

            // store subTextlayout
            if (SubTextLayout == null)
            {
                Layout textLayout = textTile.GetElement("SubTextLayout") as Layout;
                if (textLayout != null)
                    SubTextLayout = textLayout;
            }
            SubTextLayout?.Hide();
        }

        private void SetMainImage()
        {
            FluxExternal.UpdateMainImageResourceURL(textTile, TileViewModel.UIJson.ImageResourcePath);
            // Image sizing is applied once, the first time the element is found; if it is missing,
            // the next UpdateView tries again.
            if (!initImageElement)
            {
                ImageBox mainImage = textTile.GetElement("MainImage") as ImageBox;
                if (mainImage != null)
                {
                    initImageElement = true;
                    mainImage.UnitSize = new UnitSize(7, 7);
                    mainImage.HeightResizePolicy = ResizePolicyType.Fixed;
                    mainImage.WidthResizePolicy = ResizePolicyType.Fixed;
                }
            }
        }

        private void SetSubText()
        {
            // An empty subtitle leaves both the text and the row visibility unchanged.
            if (!string.IsNullOrEmpty(TileViewModel.UIJson.SubTitle))
            {
                FluxExternal.UpdateSubText1(textTile, TileViewModel.UIJson.SubTitle);
                if (hoverIn || Focused)
                {
                    SubTextLayout?.Show();
                }
                else
                {
                    SubTextLayout?.Hide();
                }

                FSLogger.Info("set SubTitle for " + TileViewModel.MenuID);
            }
        }

        private void UpdateSubText(bool show)
        {
            if (show)
                ShowSubText();
            else
                HideSubText();
        }

        private void ShowSubText()
        {
            if (subTextVisible)
                return;

            subTextVisible = true;
            // Registering this tile first hides the subtitle of the previously registered tile.
            CurrentShowSubTextVP = this;
            // check empty subtitle
            if (string.IsNullOrEmpty(TileViewModel.UIJson.SubTitle))
            {
                FSLogger.Info("start update SubTitle for " + TileViewModel.MenuID);
                TileViewModel.UIJson.SubTitle = Singleton<DataManager>.GetInstance().GetNextDepthHint(TileViewModel.MenuID);
                FSLogger.Info("end update SubTitle for " + TileViewModel.MenuID);
            }

            // set text and show
            SetSubText();
            if (SubTextLayout != null)
            {
                SubTextLayout.Show();
                textTile.UpdateLayout();
            }
        }

        private void HideSubText()
        {
            if (!subTextVisible)
                return;

            subTextVisible = false;
            if (SubTextLayout != null)
            {
                SubTextLayout.Hide();
                textTile.UpdateLayout();
            }
        }
    }
}
