/*
 * Styles a circular sidebar tile and keeps its title color in step with touch, hover and
 * input-device changes. The constructor sizes the tile, image and title, then attaches the
 * handlers. Each handler switches the title's TextColor between the CP_Home_Info_170 preset and
 * the CC_Basic2100 or CC_Basic170 chips, alongside the base class's real and fake color chip
 * calls. BindData records the bound tile's ID in TileID.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using static Tizen.TV.FLUX.Component.Constant;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class SsoTileView : SideBarItemTileView
    {
        /// <summary>
        /// Null until BindData runs, and it stays null when the bound model or its Tile is null.
        /// </summary>
        public string TileID { get; set; } = null;

        public SsoTileView(string type, string presetName = "SidebarItemCircleTileViewPreset") :
            base(presetName)
        {
            UnitSize = new TV.FLUX.UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, 10); //width, height
            image.UnitSize = new TV.FLUX.UnitSize(6, 6);
            image.UpdateLayout();

            // The image ignores touch, tap and hover input, while the hover and touch handlers
            // below are attached to the tile itself.
            image.InputEnabler["Touch"] = false;
            image.InputEnabler["Tap"] = false;
            image.InputEnabler["Hover"] = false;

            title.PointSize = T20;
            // The title is bolder in the focused state (700) than in the basic state (600).
            title.UpdateStateProperty(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");
            title.UpdateStateProperty(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
            title.UnitSize = new TV.FLUX.UnitSize(25, 5);
            title.ThemeColor["TextColor"].ColorPreset = "CP_Home_Info_170";

            HoverEvent += OnHoverEvent;
            Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged += InputDeviceChanged;
            TouchEvent += OnTouchEvent;
        }

        /// <summary>
        /// Reacts only to the primary mouse button. Down applies the real chip and the CC_Basic2100
        /// title chip, Up clears the chip and reassigns the constructor's preset, and any other
        /// state changes nothing. It returns true for every touch, including ignored ones.
        /// </summary>
        protected override bool OnTouchEvent(object source, TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    base.SetRealColorChip();
                    title.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
                }
                else if (e.Touch.GetState(0) == PointStateType.Up)
                {
                    title.ThemeColor["TextColor"].ColorChip = null;
                    title.ThemeColor["TextColor"].ColorPreset = "CP_Home_Info_170";
                }
            }
            return true;
        }

        /// <summary>
        /// Runs when the shared input device manager reports a change. The title follows
        /// isFakeColor: it gets the CC_Basic170 chip when the flag is set and the preset otherwise.
        /// </summary>
        protected override void InputDeviceChanged()
        {
            if (!isFakeColor)
            {
                title.ThemeColor["TextColor"].ColorChip = null;
                title.ThemeColor["TextColor"].ColorPreset = "CP_Home_Info_170";
            }
            else
            {
                title.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            }
        }

        protected override bool OnHoverEvent(object source, HoverEventArgs e)
        {
            // While maintenance mode or loading is active, every hover only applies the base fake
            // chip. Calling base directly skips this class's override, so the title color is left
            // as it was.
            if (GUIDef.MAINTENANCE_MODE || CurrentState.ShowLoading)
            {
                base.SetFakeColorChip();
                return false;
            }
            PointStateType stateType = e.Hover.GetState(0);
            FSLogger.InfoC("stateType : %s1", stateType);
            switch (stateType)
            {
                // Down and Motion share one branch. Leave sets the CC_Basic170 chip instead of
                // returning to the preset, Interrupted restores the preset, and other states
                // change nothing.
                case PointStateType.Down:
                case PointStateType.Motion:
                    base.SetRealColorChip();
                    title.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
                    break;
                case PointStateType.Leave:
                    title.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
                    break;
                case PointStateType.Interrupted:
                    title.ThemeColor["TextColor"].ColorChip = null;
                    title.ThemeColor["TextColor"].ColorPreset = "CP_Home_Info_170";
                    break;
            }
            return false;
        }

        public override void SetFakeColorChip()
        {
            base.SetFakeColorChip();
            if (title != null)
            {
                title.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
            }
        }

        public override void SetRealColorChip()
        {
            base.SetRealColorChip();
            if (title != null)
            {
                title.ThemeColor["TextColor"].ColorChip = null;
                title.ThemeColor["TextColor"].ColorPreset = "CP_Home_Info_170";
            }
        }

        /// <summary>
        /// The body is empty, so the base PageChanged is not run for this tile.
        /// </summary>
        public override void PageChanged(string selectedIcon = null, string systemColorPreset = null)
        {
        }

        public override void OnFocused(TileViewModel tile, string tts = null)
        {
            FSLogger.DebugC(Name);
            base.OnFocused(tile, tts);
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            FSLogger.DebugC(Name);
            // Always passes false to the base, whatever selected was.
            base.OnUnfocused(tile, false);
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);
            TileID = data?.Tile?.ID;
        }
    }
}
