/*
 * Shows a title tile with an icon in its component area, using the focused, normal or dimmed image
 * URL from a TitleIconTileUIJson. CreateView builds the icon and runs UpdateView once; UpdateView
 * picks the URL from both the enable flag and the current focus. OnFocused and OnUnfocused later
 * swap only the icon for the new focus state, and a disabled tile keeps the dimmed icon whatever
 * the focus. DestroyView disposes the icon before the base view is torn down.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPTitleIconTile : VPTextTileComplexSingleLine
    {
        private ImageBox iconBox;

        protected override void CreateView()
        {
            base.CreateView();

            // The component area is given the same 12 by 6 unit size as the icon placed in it, and
            // both resize policies are OwnSpaceUnit.
            textTileComplex.ComponentAreaUnitSize = new UnitSize(12, 6);
            ComponentBase componentArea = textTileComplex.GetElement("ComponentArea");
            if (componentArea != null)
            {
                iconBox = new ImageBox()
                {
                    UnitSize = new UnitSize(12, 6)
                };
                iconBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.OwnSpaceUnit;
                iconBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.OwnSpaceUnit;
                componentArea.Add(iconBox);
            }

            UpdateView();
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            try
            {
                FSLogger.InfoC($"{TileViewModel.MenuID}");
                FSLogger.InfoC($"{TileViewModel.UIJson?.Enable}");
                FSLogger.InfoC($"{(TileViewModel.UIJson as TitleIconTileUIJson)?.strListItemIconFocused}");
                // A missing UIJson counts as disabled and falls to the dimmed branch; a UIJson
                // that is not a TitleIconTileUIJson yields a null URL in any branch.
                if (TileViewModel.UIJson?.Enable ?? false)
                {
                    if(Focused)
                    {
                        iconBox.ResourceUrl = (TileViewModel.UIJson as TitleIconTileUIJson)?.strListItemIconFocused;
                    }
                    else
                    {
                        iconBox.ResourceUrl = (TileViewModel.UIJson as TitleIconTileUIJson)?.strListItemIconNormal;
                    }
                }
                else
                {
                    iconBox.ResourceUrl = (TileViewModel.UIJson as TitleIconTileUIJson)?.strListItemIconDimmed;
                }
                iconBox.Show();
            }
            catch (Exception e)
            {
                // Any failure while choosing or showing the icon hides it instead of propagating,
                // and both layouts below are still refreshed.
                FSLogger.ErrorC("%s1", e.Message);
                iconBox.Hide();
            }
            iconBox.UpdateLayout();
            textTileComplex.UpdateLayout();
        }

        protected override void DestroyView()
        {
            EraseUtil.DisposeAndEraseComponent<ImageBox>(ref iconBox);
            base.DestroyView();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            // Only the focused-or-dimmed choice is made here, without rerunning UpdateView, so a
            // disabled tile stays dimmed even when focused.
            if (TileViewModel.UIJson?.Enable ?? false)
            {
                iconBox.ResourceUrl = (TileViewModel.UIJson as TitleIconTileUIJson)?.strListItemIconFocused;
            }
            else
            {
                iconBox.ResourceUrl = (TileViewModel.UIJson as TitleIconTileUIJson)?.strListItemIconDimmed;
            }
            iconBox.UpdateLayout();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            if(TileViewModel.UIJson?.Enable ?? false)
            {
                iconBox.ResourceUrl = (TileViewModel.UIJson as TitleIconTileUIJson)?.strListItemIconNormal;
            }
            else
            {
                iconBox.ResourceUrl = (TileViewModel.UIJson as TitleIconTileUIJson)?.strListItemIconDimmed;
            }
            iconBox.UpdateLayout();
        }
    }
}
