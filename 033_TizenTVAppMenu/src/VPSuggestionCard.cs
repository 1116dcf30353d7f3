/*
 * Shows a suggestion card with a background image and a title taken from the tile's UI JSON,
 * scaled up by focusScale when focused. The Return key runs selection, and every key is consumed.
 * Selecting the "FakeID-AboutTVUG-EditName" card sets UG arguments, sends an ItemSelected view
 * event with the Ug select style, and reports the selection to SuggestionManager; every other card
 * uses the base selection.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.App.Menu
{
    internal class VPSuggestionCard : SettingViewPluginTileBase
    {
        private SettingSuggestionCard suggestionCard;
        protected override void CreateView()
        {
            // The info area is padded 4 units left and right and 3 units top and bottom.
            suggestionCard = new SettingSuggestionCard("C_Card_01")
            {
                CardUnitSize = new FLUX.UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height),
                InfoAreaPadding = new Tizen.TV.FLUX.Component.Padding
                {
                    Left = 4,
                    Right = 4,
                    Top = 3,
                    Bottom = 3
                }
            };

            suggestionCard.UpdateStateProperty(FLUX.Component.StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(
                TileViewModel.UIJson.focusScale,
                TileViewModel.UIJson.focusScale,
                1f));
            MyFluxView.Add(suggestionCard);
            // UpdateView fills in the image and title, so the card is complete before its first
            // layout.
            UpdateView();
            suggestionCard.UpdateLayout();
        }

        protected override void UpdateView()
        {
            suggestionCard.BackgroundImage = TileViewModel.UIJson.ImageResourcePath;
            suggestionCard.MainText = TileViewModel.UIJson.Title;
            suggestionCard.UpdateLayout();
        }

        protected override void DestroyView()
        {
            EraseUtil.DisposeAndEraseComponent(ref suggestionCard);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            suggestionCard.SetFocus();

            // When TTS is on, the card title is spoken on focus.
            if (CommonFlag.TTSOn)
            {
                TTSWrapper.Instance.Play(suggestionCard.MainText);
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            suggestionCard.KillFocus();
        }

        /// <summary>
        /// Enable and Disable do nothing, so the card's appearance does not change with enabled
        /// state.
        /// </summary>
        protected override void Enable()
        {
        }

        protected override void Disable()
        {
        }

        /// <summary>
        /// Returns true for every key, so no key passes on from this card; only Return triggers
        /// selection.
        /// </summary>
        public override bool OnKey(Tizen.NUI.Key key)
        {
            if (key.KeyPressedName == "Return")
            {
                this.OnSelected();
            }
            return true;
        }

        public override bool EnableHover
        {
            set
            {
            }
        }

        public override void Show()
        {
            FSLogger.Info("SuggestionCard " + TileViewModel.MenuID + " show");
            base.Show();
        }

        public override void OnSelected()
        {
            FSLogger.Info("SuggestionCard " + TileViewModel.MenuID + " OnSelected");
            if (TileViewModel.MenuID == "FakeID-AboutTVUG-EditName")
            {
                Singleton<MenuControl>.GetInstance().SetUGArgsList("item::editbutton", "", "");
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ItemSelected, new ViewEventArgs(TileSelectStyle.Ug, "contact-quavilor"));
                Singleton.Resolve<SuggestionManager>().CardSelected(TileViewModel.MenuID);
            }
            else
            {
                base.OnSelected();
            }
        }
    }
}
