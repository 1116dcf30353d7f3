/*
 * Hosts the shared SearchInputField singleton inside this tile. CreateView, and Show after a Hide,
 * size the field from the UI JSON, add it to this tile's view and set this tile as its parent.
 * DestroyView leaves the field alone because the instance is shared. Focus changes pass through to
 * the field, and selection either enters search mode or, on the "searchpagesearch" menu, opens the
 * input panel.
 */
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Application.Utility;


namespace Tizen.TV.App.Menu
{
    internal class VPSearchTile : SettingViewPluginTileBase
    {
        /// <summary>
        /// Starts true because CreateView has already attached the field; Hide clears it so the
        /// next Show attaches it again.
        /// </summary>
        private bool showing = true;

        protected override void CreateView()
        {
            // When the UI JSON is not a SearchTileUIJson, the hint text and icon path are passed
            // as null.
            SearchInputField.Instance.Update(new FLUX.UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height),
                (TileViewModel.UIJson as SearchTileUIJson)?.SearchHintText,
                (TileViewModel.UIJson as SearchTileUIJson)?.SearchIconResourcePath,
                TileViewModel.UIJson.focusScale);

            MyFluxView.Add(SearchInputField.Instance);
            SearchInputField.Instance.SetParent(this);
        }

        public override void Show()
        {
            base.Show();
            // Reattaches only after a Hide, so a repeated Show does not add the field a second
            // time.
            if(!showing)
            {
                showing = true;
                SearchInputField.Instance.Update(new FLUX.UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height),
                    (TileViewModel.UIJson as SearchTileUIJson)?.SearchHintText,
                    (TileViewModel.UIJson as SearchTileUIJson)?.SearchIconResourcePath,
                    TileViewModel.UIJson.focusScale);

                MyFluxView.Add(SearchInputField.Instance);
                SearchInputField.Instance.SetParent(this);
            }
        }

        public override void Hide()
        {
            base.Hide();
            showing = false;
        }

        protected override void UpdateView()
        {
            // Only the hint text is refreshed here; size, icon and focus scale keep the values set
            // when the field was attached.
            FluxExternal.UpdateHintText(SearchInputField.Instance, (TileViewModel.UIJson as SearchTileUIJson)?.SearchHintText);
        }

        protected override void DestroyView()
        {
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            SearchInputField.Instance.SetFocus();

            // When TTS is on, reads the search label, the text-box label and the field's current
            // text, and sends them as a view event instead of playing them directly.
            if (TTSWrapper.TTSOn)
            {
                string FocusedVoiceGuide = DefaultData.GetDefaultString("COM_SID_SEARCH");
                FocusedVoiceGuide += ", ";
                FocusedVoiceGuide += DefaultData.GetDefaultString("COM_TV_SID_TEXT_BOX");
                FocusedVoiceGuide += ", ";
                FocusedVoiceGuide += SearchInputField.Instance.Text;
                FocusedVoiceGuide += ", ";
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, FocusedVoiceGuide);
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            SearchInputField.Instance.KillFocus();
        }

        public override void OnSelected()
        {
            if (TileViewModel.MenuID != "searchpagesearch")
            {
                Singleton<SearchController>.GetInstance().EnterSearchMode();
            }
            else
            {
                Singleton<SearchController>.GetInstance().ShowInputPanel(true);
            }
        }

        protected override void Enable()
        {
            SearchInputField.Instance.Disabled = false;
        }

        protected override void Disable()
        {
            SearchInputField.Instance.Disabled = true;
        }

        /// <summary>
        /// Hover settings are ignored by this tile.
        /// </summary>
        public override bool EnableHover
        {
            set
            {
            }
        }
    }
}
