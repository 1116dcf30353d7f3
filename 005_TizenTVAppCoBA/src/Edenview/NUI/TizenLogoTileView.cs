/*
 * Shows a non-focusable sidebar tile holding a license logo and a Tizen logo inside one anchor
 * layout, and fades that layout in and out. The preset class builds the layout under the name the
 * tile view asks for, and the constructor adds both image boxes to it. BindData sets the image
 * paths and creates the opacity animation, so it has to run before ShowLogo or HideLogo. Top
 * padding depends on portrait mode, both at creation and in UpdateTopPadding.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using static Tizen.TV.FLUX.Component.Constant;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class TizenLogoTileView : TileView
    {
        private Layout rootLayout = null;
        private ImageBox licenseIcon = null;
        private ImageBox tizenIcon = null;
        private FluxAnimation opacityAni = null;

        public TizenLogoTileView(string presetName = "TizenLogoTileViewPreset") :
            base(presetName)
        {
            UnitSize = new TV.FLUX.UnitSize(44, 19); //width, height
            Attribute = new TileViewAttribute(1, 1);
            Focusable = false;
            // Resolves to the layout registered as "1" by TizenLogoTileViewPreset. The Add calls
            // below need it to be non-null.
            rootLayout = GetElement("RootLayout") as Layout;
            licenseIcon = new ImageBox()
            {
                UnitSize = new TV.FLUX.UnitSize(26, 5),
                Focusable = false
            };
            tizenIcon = new ImageBox()
            {
                UnitSize = new TV.FLUX.UnitSize(15, 5),
                Focusable = false
            };
            // The license icon is added before the Tizen icon.
            rootLayout.Add(licenseIcon);
            rootLayout.Add(tizenIcon);
        }

        public override void DisposeItem()
        {
            EraseUtil.DisposeAndEraseAni(ref opacityAni);
            base.DisposeItem();
        }

        public override void BindData(TileViewModel data)
        {
            FSLogger.DebugC("%s1 %s2", data.Tile.ClassID, data.CurrentElement?.Type);
            base.BindData(data);
            // Without a license brand logo, the license box gets no image but keeps its 26x5 size.
            if (GUIDef.LICENSE_BRAND_LOGO_PATH_EXIST)
            {
                licenseIcon.ResourceUrl = GUIDef.SIDEBAR_LICENSE_LOGO_PATH;
            }
            if (tizenIcon != null)
            {
                tizenIcon.ResourceUrl = GUIDef.SIDEBAR_TIZEN_LOGO_PATH;
            }
            UpdateLayout();
            // ShowLogo and HideLogo both use this animation.
            opacityAni = new FluxAnimation();
        }

        public void ShowLogo()
        {
            if (tizenIcon == null)
            {
                return;
            }
            // Stopping and clearing first means the most recent Show or Hide call decides the
            // final opacity.
            opacityAni.Stop();
            opacityAni.Clear();
            opacityAni.AnimateTo(rootLayout, "Opacity", 1f, 150, 300);
            opacityAni.Play();
        }

        public void HideLogo()
        {
            if (tizenIcon == null)
            {
                return;
            }
            opacityAni.Stop();
            opacityAni.Clear();
            opacityAni.AnimateTo(rootLayout, "Opacity", 0f, 0, 100);
            opacityAni.Play();
        }

        public void UpdateTopPadding()
        {
            // Uses the same rule as the preset, 24 in portrait mode and 3 otherwise, followed by a
            // relayout.
            rootLayout.LayoutParam.Padding.Top = (CurrentState.PortraitMode ? 24 : 3);
            rootLayout.UpdateLayout();
        }
    }

    class TizenLogoTileViewPreset : PresetBase
    {
        /// <summary>
        /// Maps "RootLayout", the name the tile view passes to GetElement, onto the layout created
        /// below as "1".
        /// </summary>
        public TizenLogoTileViewPreset()
        {
            //Definition of Elements
            ElementName["RootLayout"] = "1";

            //Creation of Elements
            var baseLayout = CreateLayout("1", LayoutTypes.Anchor);
            baseLayout.UnitSize = new TV.FLUX.UnitSize(44, 19);
            baseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            baseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToBoth;
            baseLayout.LayoutParam.Padding.Left = 4;
            // Top padding is fixed from portrait mode at creation, and UpdateTopPadding applies it
            // again later.
            baseLayout.LayoutParam.Padding.Top = (CurrentState.PortraitMode ? 24 : 3);
            baseLayout.LayoutParam.Align = Aligns.TopLeft;
        }

        /// <summary>
        /// Registers each layout in elements under its own name, which is the key ElementName
        /// points at.
        /// </summary>
        private Layout CreateLayout(string name, LayoutTypes type)
        {
            var item = new Layout(type) { Name = name };
            elements[name] = item;
            return item;
        }
    }
}
