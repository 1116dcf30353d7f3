/*
 * View plugin tile built on a TextTileDoubleLine sized from the tile's UI JSON, with fonts set for
 * main and value text and with touch and tap turned off. UpdateView is empty, so this class writes
 * no text into the tile itself. Focus, enable, disable and layout calls go to the tile, and hover
 * requests are ignored.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.ViewPlugin;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPTextTileDoubleLine_02 : SettingViewPluginTileBase
    {
        /// <summary>
        /// Assigned in CreateView and passed to EraseUtil in DestroyView; the forwarding methods
        /// below expect it to be set.
        /// </summary>
        protected TextTileDoubleLine textTile = null;

        protected override void CreateView()
        {
            textTile = new TextTileDoubleLine("C_TextTileDoubleLine_02", true)
            {
                UnitSize = new FLUX.UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height)
            };
            textTile.SubTextUnitSizeHeight = 5;

            FontUtil.SetProperty(textTile,
                FontUtil.FontType.MainTextTile,
                FontUtil.FontType.ValueTextTile,
                TileViewModel.MenuID);

            // In the focused state, the tile scales by focusScale in x and y and keeps z at 1. For
            // example, a focusScale of 1.1 enlarges it by 10 percent.
            textTile.UpdateStateProperty(StateUtility.Focused, "Scale", new global::Tizen.NUI.Vector3(TileViewModel.UIJson.focusScale, TileViewModel.UIJson.focusScale, 1.0f));
            textTile.DisableTouchAndTap();
            MyFluxView.Add(textTile);
        }

        protected override void UpdateView()
        {
        }

        protected override void DestroyView()
        {
            EraseUtil.DisposeAndEraseComponent(ref textTile);
        }

        public override void UpdateLayout()
        {
            textTile.UpdateLayout();
            base.UpdateLayout();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);

            textTile.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);

            textTile.KillFocus();
        }

        public override void OnSelected()
        {
            base.OnSelected();
        }

        protected override void Enable()
        {
            textTile.Disabled = false;
        }

        protected override void Disable()
        {
            textTile.Disabled = true;
        }

        public override bool EnableHover { set { } }
    }
}
