/*
 * View plugin tile that shows one icon button sized from the tile's UI JSON. CreateView builds and
 * configures the button, adds it to MyFluxView, and then runs UpdateView to load the icon path;
 * DestroyView disposes it. Focus, enable, disable and layout calls are forwarded to the button.
 * The button is assigned only in CreateView, so these calls expect it to exist.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPIconTileBase : SettingViewPluginTileBase
    {
        protected ButtonBasicIcon iconButton;
        /// <summary>
        /// Read only while CreateView runs, so a subclass must set it before the view is created.
        /// Later changes do not reach the background stroke.
        /// </summary>
        protected bool SupportBorderLine;

        protected override void CreateView()
        {
            iconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = this.GetType()?.Name,
                UnitSize = new FLUX.UnitSize(TileViewModel.UIJson.Width, TileViewModel.UIJson.Height)
            };
            if (iconButton.GetElement("Background") is UIPlate bg)
            {
                bg.BackgroundStrokeColorVisible = SupportBorderLine;
            }

            iconButton.DisableTouchAndTap();
            // The preset comes from the UI JSON only when it is an ImageTileUIJson; otherwise null
            // is assigned.
            iconButton.ThemeColor["PlaneColorInternal"].ColorPreset = (TileViewModel.UIJson as ImageTileUIJson)?.PlaneThemeColorPreset;
            iconButton.UpdateStateProperty(StateUtility.Focused, "Scale", new global::Tizen.NUI.Vector3(TileViewModel.UIJson.focusScale, TileViewModel.UIJson.focusScale, 1.0f));
            MyFluxView.Add(iconButton);

            UpdateView();
        }

        protected override void UpdateView()
        {
            iconButton.UpdateIconResourceURL(TileViewModel.UIJson.ImageResourcePath);
        }

        protected override void DestroyView()
        {
            EraseUtil.DisposeAndEraseComponent(ref iconButton);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);

            iconButton.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);

            iconButton.KillFocus();
        }


        public override void UpdateLayout()
        {
            iconButton.UpdateLayout();
            base.UpdateLayout();
        }

        protected override void Enable()
        {
            iconButton.Disabled = false;
        }

        protected override void Disable()
        {
            iconButton.Disabled = true;
        }

        public override bool EnableHover { set { } }
    }
}
