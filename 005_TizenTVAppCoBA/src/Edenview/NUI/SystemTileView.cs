/*
 * Builds a sidebar tile whose title color changes with hover and input-device changes, and so does
 * its image overlay in maintenance mode. Its image can also scale between 0.8 at rest and 1.0 when
 * focused. The type string given at construction decides both: any type other than
 * "SystemTileView" turns on scaling, and types starting with "Global" are the ones whose hover is
 * frozen in maintenance mode. UpdateNormalVisual and UpdateFocusedVisual share one lazily created
 * animation, which DisposeItem releases. BindData runs the optional SetPosition callback and
 * records the tile ID.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class SystemTileView : SideBarItemTileView
    {
        /// <summary>
        /// Created on the first UpdateNormalVisual or UpdateFocusedVisual call that needs scaling.
        /// It stays null for the plain "SystemTileView" type.
        /// </summary>
        private FluxAnimation scaleAni;
        public static readonly Vector3 SCALE_NORMAL = new Vector3(0.8f, 0.8f, 1f);
        public static readonly Vector3 SCALE_FOCUSED = new Vector3(1f, 1f, 1f);
        public string TileID { get; set; } = null;
        /// <summary>
        /// Optional callback, invoked on every BindData after the base binding.
        /// </summary>
        public Action SetPosition = null;

        /// <summary>
        /// True for every type except "SystemTileView", and only then do the visual updates touch
        /// image.Scale.
        /// </summary>
        private bool useScaleDown = false;
        private string strSystemTileType = null;

        public SystemTileView(string type, string presetName = "SideBarItemTileViewPreset") :
            base(presetName)
        {
            // Kept for OnHoverEvent, which checks it for the "Global" prefix.
            strSystemTileType = type;
            UnitSize = new TV.FLUX.UnitSize(GUIDef.SIDEBAR_EXTENDED_WIDTH, 9); //width, height
            image.UnitSize = new TV.FLUX.UnitSize(5, 5);
            
            // type must be non-null, because Equals is called on it. Scaling tiles start at
            // SCALE_NORMAL, matching what UpdateNormalVisual sets.
            if (type.Equals("SystemTileView"))
            {
                useScaleDown = false;
            }
            else
            {
                useScaleDown = true;
                image.Scale = SCALE_NORMAL;
            }

            title.PointSize = Constant.T22;
            title.UnitSize = new TV.FLUX.UnitSize(28, 5);
            title.UpdateStateProperty(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");
            title.UpdateStateProperty(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
            title.ThemeColor["TextColor"].ColorPreset = "CP_Home_Info_170";

            HoverEvent += OnHoverEvent;
            Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged += InputDeviceChanged;
        }

        /// <summary>
        /// The title gets the CC_Basic170 chip while isFakeColor is set and the preset otherwise.
        /// The image overlay is not touched here.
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
            // Hover is suppressed for all tiles while loading, but in maintenance mode only for
            // types starting with "Global". For example, a "GlobalX" tile is frozen while a
            // "SystemTileView" tile still reacts. Suppression applies only the base fake chip,
            // without this class's title and overlay changes.
            if ((GUIDef.MAINTENANCE_MODE && !string.IsNullOrEmpty(strSystemTileType) && strSystemTileType.StartsWith("Global")) ||
                CurrentState.ShowLoading)
            {
                base.SetFakeColorChip();
                return false;
            }
            PointStateType stateType = e.Hover.GetState(0);
            FSLogger.InfoC("stateType : %s1", stateType);
            switch (stateType)
            {
                case PointStateType.Down:
                case PointStateType.Motion:
                    base.SetRealColorChip();
                    title.ThemeColor["TextColor"].ColorChip = "CC_Basic2100";
                    // In maintenance mode the image overlay gets CC_Basic2100 while hovered, and
                    // returns to the preset on Leave and Interrupted.
                    if (GUIDef.MAINTENANCE_MODE)
                    {
                        image.ThemeColor["OverlayColor"].ColorChip = "CC_Basic2100";
                    }
                    break;
                // On Leave the title keeps a CC_Basic170 chip, while in maintenance mode the
                // overlay goes back to its preset.
                case PointStateType.Leave:
                    title.ThemeColor["TextColor"].ColorChip = "CC_Basic170";
                    if (GUIDef.MAINTENANCE_MODE)
                    {
                        image.ThemeColor["OverlayColor"].ColorChip = null;
                        image.ThemeColor["OverlayColor"].ColorPreset = "CP_Home_Info_170";
                    }
                    break;
                case PointStateType.Interrupted:
                    title.ThemeColor["TextColor"].ColorChip = null;
                    title.ThemeColor["TextColor"].ColorPreset = "CP_Home_Info_170";
                    if (GUIDef.MAINTENANCE_MODE)
                    {
                        image.ThemeColor["OverlayColor"].ColorChip = null;
                        image.ThemeColor["OverlayColor"].ColorPreset = "CP_Home_Info_170";
                    }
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
            // Outside maintenance mode, the image overlay is not changed here.
            if(GUIDef.MAINTENANCE_MODE)
            {
                if (image != null)
                {
                    image.ThemeColor["OverlayColor"].ColorChip = "CC_Basic170";
                }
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
            if (GUIDef.MAINTENANCE_MODE)
            {
                if (image != null)
                {
                    image.ThemeColor["OverlayColor"].ColorChip = null;
                    image.ThemeColor["OverlayColor"].ColorPreset = "CP_Home_Info_170";
                }
            }
        }

        /// <summary>
        /// Applies the page's system color preset to the image overlay, and a null or empty preset
        /// leaves the overlay unchanged. selectedIcon is not used.
        /// </summary>
        public override void PageChanged(string selectedIcon = null, string systemColorPreset = null)
        {
            if (image != null && !string.IsNullOrEmpty(systemColorPreset))
            {
                image.ThemeColor["OverlayColor"].ColorChip = null;
                image.ThemeColor["OverlayColor"].ColorPreset = systemColorPreset;
            }
        }

        /// <summary>
        /// For scaling tiles, the shared animation is stopped and cleared before the new target is
        /// set, so a running focus animation does not compete with the return to SCALE_NORMAL.
        /// Without animation the scale is set at once, and the base visual update runs in every
        /// case.
        /// </summary>
        public override void UpdateNormalVisual(bool withAni)
        {
            if (useScaleDown)
            {
                if (scaleAni == null)
                {
                    scaleAni = new FluxAnimation();
                    scaleAni.DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_FLUX_BASIC;
                }
                if (withAni)
                {
                    scaleAni.Stop();
                    scaleAni.Clear();
                    scaleAni.AnimateTo(image, "Scale", SCALE_NORMAL, 0, 100);
                    scaleAni.Play();
                }
                else
                {
                    image.Scale = SCALE_NORMAL;
                }
            }
            base.UpdateNormalVisual(withAni);
        }

        /// <summary>
        /// Mirrors UpdateNormalVisual, with SCALE_FOCUSED (1, 1, 1) as the target.
        /// </summary>
        public override void UpdateFocusedVisual(bool withAni)
        {
            if (useScaleDown)
            {
                if (scaleAni == null)
                {
                    scaleAni = new FluxAnimation();
                    scaleAni.DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_FLUX_BASIC;
                }
                if (withAni)
                {
                    scaleAni.Stop();
                    scaleAni.Clear();
                    scaleAni.AnimateTo(image, "Scale", SCALE_FOCUSED, 0, 100);
                    scaleAni.Play();
                }
                else
                {
                    image.Scale = SCALE_FOCUSED;
                }
            }
            base.UpdateFocusedVisual(withAni);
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
            // SetPosition runs after the base binding and before TileID is updated, so it still
            // sees the previous TileID.
            SetPosition?.Invoke();
            TileID = data?.Tile?.ID;
        }

        public override void DisposeItem()
        {
            FSLogger.DebugC("DisposeItem");
            // Releases the scale animation before the base teardown, and the ref lets the helper
            // reset the field.
            EraseUtil.DisposeAndEraseAni(ref scaleAni);
            base.DisposeItem();
        }
    }
}
