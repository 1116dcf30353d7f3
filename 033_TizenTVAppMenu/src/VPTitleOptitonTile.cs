/*
 * Shows an option tile whose check image, in a 3 by 3 component area, is visible only when the
 * OptionTileUIJson marks the option as selected; UpdateView re-evaluates this after each base
 * update. Focusing the tile can also apply the option as a preview: when notifyEvent is set and
 * the current page's menu ID allows item preview, it sends SetOptionValue with the tile's menu ID
 * and value.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPTitleOptitonTile : VPTextTileComplexSingleLine
    {
        private ImageBox optionImage;

        protected override void CreateView()
        {
            base.CreateView();

            textTileComplex.ComponentAreaUnitSize = new UnitSize(3, 3);
            Component componentArea = textTileComplex.GetElement("ComponentArea") as Component;
            if (componentArea != null)
            {
                optionImage = new ImageBox(GUIConfig.GetCheckImageResource())
                {
                    UnitSize = new UnitSize(3, 3)
                };
                componentArea.Add(optionImage);
            }

            UpdateView();
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            UpdateChecked();
        }

        protected override void DestroyView()
        {
            EraseUtil.DisposeAndEraseComponent<ImageBox>(ref optionImage);
            base.DestroyView();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);

            string targetID = CurrentState.CurrentPageMenuID;

            FSLogger.InfoC("%s1", targetID);

            // The null-or-empty check on the page ID runs first, so GetItemPreView is only called
            // with a real ID.
            if (notifyEvent && !string.IsNullOrEmpty(targetID) && Singleton<DataProvider>.GetInstance().GetItemPreView(targetID))
            {
                Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetOptionValue, new object[] { TileViewModel.MenuID, TileViewModel.UIJson.Value, true });
            }
        }

        private void UpdateChecked()
        {
            // A UIJson that is missing or is not an OptionTileUIJson counts as unselected and
            // hides the check.
            if ((TileViewModel.UIJson as OptionTileUIJson)?.Selected ?? false)
                optionImage.Show();
            else
                optionImage.Hide();
        }
    }
}
