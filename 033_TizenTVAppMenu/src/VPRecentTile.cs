/*
 * Shows one recent entry as a capsule text button whose size comes from the tile's UI JSON units
 * and whose label is the tile title. On selection, the SelectStyle decides the path: a
 * search-recent item starts a new search with the title as the keyword, and any other item uses
 * the base selection. Focus, enabled state and hover are passed on to the button.
 */
using System.Collections.Generic;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPRecentTile : SettingViewPluginTileBase
    {
        protected ButtonBasicText recentButton;

        protected override void CreateView()
        {
            recentButton = new ButtonBasicText("C_ButtonBasicText_01", TileViewModel.UIJson.Title, ButtonBase.CapsuleTypes.Somewhat)
            {
                Text = TileViewModel.UIJson.Title,
                LabelPropertyMap = new Dictionary<string, object>
                {
                    {
                        "UnitPadding",
                        new Tizen.NUI.Extents(3, 3, 1, 1)
                    }
                }
            };

            // Unit sizes are converted to pixels according to whether the button is scalable;
            // UpdateView repeats this so size changes in the UI JSON take effect.
            recentButton.SizeWidth = DisplayMetrics.Instance.UnitToPixel(TileViewModel.UIJson.Width, recentButton.IsScalable);
            recentButton.SizeHeight = DisplayMetrics.Instance.UnitToPixel(TileViewModel.UIJson.Height, recentButton.IsScalable);

            FluxExternal.DisableTouchAndTap(recentButton);
            recentButton.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane200";

            FontUtil.SetProperty(recentButton, FontUtil.FontType.TipsButtonTextTile, TileViewModel.MenuID, true);

            // In the focused state the button scales x and y by the UI JSON focusScale and leaves
            // z at 1.
            recentButton.UpdateStateProperty(StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(
                TileViewModel.UIJson.focusScale,
                TileViewModel.UIJson.focusScale,
                1f));
            // The label element may be absent, so text enlargement is switched off only when the
            // lookup returns a TextBox.
            TextBox TextBoxInstance = recentButton.GetElement("ButtonLabel") as TextBox;
            if (!(TextBoxInstance is null)) {
                TextBoxInstance.TextEnlargeEnabled = false;
            }
            MyFluxView.Add(recentButton);

            recentButton.UpdateLayout();
        }

        protected override void UpdateView()
        {
            recentButton.SizeWidth = DisplayMetrics.Instance.UnitToPixel(TileViewModel.UIJson.Width, recentButton.IsScalable);
            recentButton.SizeHeight = DisplayMetrics.Instance.UnitToPixel(TileViewModel.UIJson.Height, recentButton.IsScalable);
            recentButton.Text = TileViewModel.UIJson.Title;
            recentButton.UpdateLayout();
        }

        public override void OnSelected()
        {
            FSLogger.Info("TileViewModel.UIJson.SelectStyle " + TileViewModel.UIJson.SelectStyle.ToString());
            if (TileViewModel.UIJson.SelectStyle == TileSelectStyle.SearchRecentItem)
            {
                SearchRecentItemSelected();
            }
            else
            {
                RecentItemSelected();
            }
        }

        private void RecentItemSelected()
        {
            base.OnSelected();
        }

        private void SearchRecentItemSelected()
        {
            // The tile title is used directly as the search keyword.
            Singleton<SearchController>.GetInstance().StartSearchForRecentKeyword(TileViewModel.UIJson.Title);
        }

        protected override void DestroyView()
        {
            EraseUtil.DisposeAndEraseComponent(ref recentButton);
        }

        public override void UpdateLayout()
        {
            // The button is laid out before the base layout runs.
            recentButton.UpdateLayout();
            base.UpdateLayout();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            recentButton.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            recentButton.KillFocus();
        }

        protected override void Enable()
        {
            recentButton.Disabled = false;
        }

        protected override void Disable()
        {
            recentButton.Disabled = true;
        }

        public override bool EnableHover
        {
            set
            {
                // Hover is switched on the button's own input enabler.
                recentButton.InputEnabler["Hover"] = value;
            }
        }
    }
}
