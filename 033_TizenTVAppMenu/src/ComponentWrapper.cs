/*
 * Hosts one view-plugin tile inside a focusable FLUX component and relays focus, hover, touch,
 * key, show and hide events to the SettingViewPluginTileManager singleton. BindData is the entry
 * point. The first call builds the root layout and the tile, and later calls update the existing
 * tile. Each call then resizes the wrapper from the tile's UI JSON and rebuilds the keys and
 * touches the wrapper intercepts. UnBindData destroys the tile and the layout, so a later BindData
 * creates them again. The isFocused flag filters repeated focus notifications and lets a tile
 * created while the wrapper is focused receive focus at once.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.TV.App.Menu
{
    class ComponentWrapper : Component
    {
        /// <summary>
        /// Raised with Hover on a hover press, Leave on hover up, leave or interrupt, and
        /// PrimaryClick on a short primary touch release.
        /// </summary>
        public Action<ComponentWrapper, ItemMouseEventType> ItemMouseEvent;

        /// <summary>
        /// When set, it replaces the tile's own handling of Return keys and of short primary
        /// clicks; the wrapper passes itself.
        /// </summary>
        public Action<ComponentWrapper> ProcessOnSelectedOutWrapper;

        /// <summary>
        /// Created in CreateTile as the parent of the tile; disposed and erased in UnBindData.
        /// </summary>
        Layout rootLayout;

        /// <summary>
        /// Rebuilt by GrabKey on every BindData; OnKey consumes only key names in this list.
        /// </summary>
        List<String> grabKeyList = new List<String>();

        public SettingViewPluginTileBase viewPluginTile;
        /// <summary>
        /// True between CreateTile and DestroyTile; BindData uses it to choose create or update,
        /// and DestroyTile uses it to skip a second destroy.
        /// </summary>
        private bool createFlag = false;
        /// <summary>
        /// Set by GrabTouch; while false, touch events pass through unhandled.
        /// </summary>
        private bool enableTouchInWrapper = false;
        /// <summary>
        /// Time of the last primary press, compared with the release time to tell a click from a
        /// long press.
        /// </summary>
        uint PrimaryTouchDownTime = 0;

        /// <summary>
        /// Filters duplicate focus gained and lost notifications; CreateTile also reads it to
        /// replay focus onto a new tile.
        /// </summary>
        private bool isFocused = false;

        /// <summary>
        /// Model from the last BindData; it drives size, grabbed keys, touch mode and Category
        /// lighting.
        /// </summary>
        NSTileViewModel rootTile;

        /// <summary>
        /// Handlers attached here are removed only on explicit disposal.
        /// </summary>
        public ComponentWrapper()
        {
            FSLogger.InfoC("[MENU PERF]ComponentWrapper Start");
            Focusable = true;
            EnablePropagateState = true;

            FocusGained += ComponentWrapper_FocusGained;
            FocusLost += ComponentWrapper_FocusLost;
            TouchEvent += OnComponentWrapperTouched;
            HoverEvent += OnComponentWrapperHovered;

            FSLogger.InfoC("[MENU PERF]ComponentWrapper End");
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                FocusGained -= ComponentWrapper_FocusGained;
                FocusLost -= ComponentWrapper_FocusLost;
                TouchEvent -= OnComponentWrapperTouched;
                HoverEvent -= OnComponentWrapperHovered;
            }
            base.Dispose(type);
        }
        /// <summary>
        /// Returns true only for a key-down of a grabbed key, consuming it. Key-ups of grabbed keys
        /// and every key not in the list return false, so they keep propagating.
        /// </summary>
        public override bool OnKey(Key key)
        {
            FSLogger.InfoC("ComponentWrapper OnKey Start");
            // Runs before any early return, so every key, grabbed or not, records its device name.
            CommonUtil.SetRemoteDeviceName(key.DeviceName);
            if (grabKeyList.Count == 0)
            {
                return false;
            }
            if (grabKeyList.Contains(key.KeyPressedName))
            {
                if (key.State == Key.StateType.Up)
                {
                    return false;
                }
                // On the search page any grabbed key selects; elsewhere Return may go to the
                // outside handler, and other grabbed keys such as Left and Right go to the tile.
                if (viewPluginTile.TileViewModel.MenuID == "searchpagesearch")
                {
                    // in search, the tile handles the key as a selection
                    Onselected();
                }
                else if (key.KeyPressedName == "Return")
                {
                    // wrapper will execute the ProcessOnSelectOutWrapper
                    if (ProcessOnSelectedOutWrapper != null)
                    {
                        ProcessOnSelectedOutWrapper(this);
                    }
                    else
                    {
                        viewPluginTile.OnKey(key);
                    }
                }
                else
                {
                    viewPluginTile.OnKey(key);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every hover state reaches the manager first; states other than those listed raise no
        /// ItemMouseEvent. Returning false lets the hover keep propagating.
        /// </summary>
        private bool OnComponentWrapperHovered(object source, HoverEventArgs e)
        {
            PointStateType state = e.Hover.GetState(0);
            FSLogger.InfoC($"OnComponentWrapperHovered [{state.ToString()}]");

            // deliver state to viewPlugin
            Singleton<SettingViewPluginTileManager>.GetInstance().SetHovered(viewPluginTile, state);

            switch (state)
            {
                case PointStateType.Down:
                    {
                        ItemMouseEvent?.Invoke(this, ItemMouseEventType.Hover);
                        break;
                    }
                case PointStateType.Up:
                case PointStateType.Leave:
                case PointStateType.Interrupted:
                    {
                        ItemMouseEvent?.Invoke(this, ItemMouseEventType.Leave);
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Works only for styles enabled by GrabTouch. For example, with longPressedTime 500, a
        /// press at 1000 and a release at 1300 give 300 &lt; 500, a click that is consumed. A
        /// release at 1600 gives 600, which is not a click, so the method returns false.
        /// </summary>
        private bool OnComponentWrapperTouched(object source, TouchEventArgs e)
        {
            if (!enableTouchInWrapper)
            {
                return false;
            }
            string funcName = "OnComponentWrapperTouched [%s1] [%s2] [%d1]";
            FSLogger.InfoC(funcName, (long)e.Touch.GetTime(), 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(e.Touch.GetMouseButton(0)), FSLogger.GetEnumName(e.Touch.GetState(0)));
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    // Store the press time to tell a click from a long press.
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up && (e.Touch.GetTime() - PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                {
                    ItemMouseEvent?.Invoke(this, ItemMouseEventType.PrimaryClick);
                    if (ProcessOnSelectedOutWrapper != null)
                    {
                        ProcessOnSelectedOutWrapper(this);
                    }
                    else
                    {
                        Onselected();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A second gain without a loss between returns early. Focus lighting is requested only
        /// when the input device manager has focus effects enabled.
        /// </summary>
        private void ComponentWrapper_FocusGained(object sender, EventArgs e)
        {
            FSLogger.InfoC("ComponentWrapper FocusGained [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, viewPluginTile?.TileViewModel?.MenuID);
            if (isFocused)
            {
                FSLogger.InfoC("Focus state, return!");
                return;
            }
            isFocused = true;

            bool needFocusLighting = true;
            if (!InputDeviceManager.Instance.FocusEffectEnabled)
            {
                FSLogger.InfoC("InValid Focus");
                needFocusLighting = false;
            }
            Singleton<SettingViewPluginTileManager>.GetInstance().SetFocus(viewPluginTile, VPFocusedObj.OnFocused, needFocusLighting);

            // For Category tiles the wrapper itself carries the first-depth lighting, so it is
            // attached and the layout redone.
            if (rootTile.UIJson.Style == TileStyle.Category)
            {
                Singleton<FirstDepthViewLighting>.GetInstance().AttachLighting(this);
                UpdateLayout();
            }
        }

        /// <summary>
        /// Mirrors the focus-gained handler: a loss without a prior gain is ignored, and Category
        /// lighting is detached.
        /// </summary>
        private void ComponentWrapper_FocusLost(object sender, EventArgs e)
        {
            FSLogger.InfoC("ComponentWrapper FocusLost [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, viewPluginTile?.TileViewModel?.MenuID);
            if (!isFocused)
            {
                FSLogger.InfoC("UnFocus state, return!");
                return;
            }
            isFocused = false;
            Singleton<SettingViewPluginTileManager>.GetInstance().SetFocus(viewPluginTile, VPFocusedObj.OnUnfocused);

            if (rootTile.UIJson.Style == TileStyle.Category)
            {
                Singleton<FirstDepthViewLighting>.GetInstance().DetachLighting(this);
                UpdateLayout();
            }
        }

        public void OnShow()
        {
            Singleton<SettingViewPluginTileManager>.GetInstance().Show(viewPluginTile);
        }

        public void OnHide()
        {
            Singleton<SettingViewPluginTileManager>.GetInstance().Hide(viewPluginTile);
        }

        /// <summary>
        /// Returns without selecting when the tile, its view model or its UI JSON is missing. With
        /// supportRIS set on a Switch-style tile, a HideRis view event goes out before the
        /// selection.
        /// </summary>
        public void Onselected(bool supportRIS = false)
        {
            if (viewPluginTile?.TileViewModel?.UIJson == null)
            {
                FSLogger.ErrorC($"Error viewPluginTile");
                return;
            }
            FSLogger.InfoC("Onselected [%s1] [%s2] [%s3]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(viewPluginTile.TileViewModel.UIJson.Style), FSLogger.GetEnumName(viewPluginTile.TileViewModel.UIJson.SelectStyle), CommonUtil.Bool2String(supportRIS));
            if (supportRIS && viewPluginTile.TileViewModel.UIJson.SelectStyle == TileSelectStyle.Switch)
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideRis, null);
            }
            Singleton<SettingViewPluginTileManager>.GetInstance().OnSelected(viewPluginTile);
        }

        public void SetEnableHover(bool enable)
        {
            Singleton<SettingViewPluginTileManager>.GetInstance().SetEnableHover(viewPluginTile, enable);
        }

        public void SendEvent(TileEventArgs args)
        {
            Singleton<SettingViewPluginTileManager>.GetInstance().SendEvent(viewPluginTile, args);
        }

        /// <summary>
        /// rootTile is set first because CreateTile, OnSizeChanged, GrabKey and GrabTouch all read
        /// it. Sizing must follow the create-or-update step, which supplies rootLayout.
        /// </summary>
        public void BindData(NSTileViewModel tile)
        {
            FSLogger.InfoC("ComponentWrapper BindData Start");
            rootTile = tile;

            if (!createFlag)
            {
                // tile doesnt be created, create tile
                CreateTile();
            }
            else
            {
                // tile already created, update tile
                Singleton<SettingViewPluginTileManager>.GetInstance().Update(ref viewPluginTile, tile, rootLayout);
            }

            // Prefix plus at most the first 16 characters of MenuID, e.g. "brightness" gives
            // "CW_brightness" and "pictureModeSettingsAdvanced" gives "CW_pictureModeSetti"; a
            // null MenuID falls back to the style name.
            Name = $"CW_{rootTile?.MenuID?.Substring(0, (int)(rootTile.MenuID.Length > 16 ? 16 : rootTile.MenuID.Length)) ?? rootTile?.UIJson?.Style.ToString()}";
            OnSizeChanged();
            GrabKey();
            GrabTouch();

            FSLogger.InfoC("ComponentWrapper BindData End");
        }

        /// <summary>
        /// Clearing isFocused keeps CreateTile from giving focus to the next bound tile. The tile
        /// is destroyed before the layout it was created on.
        /// </summary>
        public void UnBindData()
        {
            FSLogger.InfoC("ComponentWrapper UnBindData Start");
            isFocused = false;
            DestroyTile();
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);

            FSLogger.InfoC("ComponentWrapper UnBindData End");
        }

        public void DestroyWrapper()
        {
            UnBindData();
        }

        /// <summary>
        /// The wrapper and its root layout both take WrapperWidth by WrapperHeight units from the
        /// UI JSON, then the layout is redone.
        /// </summary>
        private void OnSizeChanged()
        {
            UnitSize = new UnitSize(rootTile.UIJson.WrapperWidth, rootTile.UIJson.WrapperHeight);
            rootLayout.UnitSize = new UnitSize(rootTile.UIJson.WrapperWidth, rootTile.UIJson.WrapperHeight);
            UpdateLayout();
        }

        /// <summary>
        /// The layout is added to the wrapper before the tile is created on it.
        /// </summary>
        private void CreateTile()
        {
            FSLogger.InfoC("ComponentWrapper CreateTile Start %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(rootTile.UIJson.Style));

            // create rootLayout and add it to this wrapper.
            rootLayout = new Layout(LayoutTypes.FluxType) { Name = "WrapperRootView", Focusable = false };
            rootLayout.LayoutParam.Align = Aligns.CenterVertical;
            Add(rootLayout);

            // create the viewplugin tile on rootLayout.
            viewPluginTile = Singleton<SettingViewPluginTileManager>.GetInstance().Create(rootTile, rootLayout);
            // Focus may arrive before binding; it is replayed here without the lighting argument
            // that the focus handler passes.
            if (isFocused)
            {
                FSLogger.InfoC("Set focus after create vp.");
                Singleton<SettingViewPluginTileManager>.GetInstance().SetFocus(viewPluginTile, VPFocusedObj.OnFocused);
            }
            createFlag = true;
            FSLogger.InfoC("ComponentWrapper CreateTile End");
        }

        /// <summary>
        /// The list is cleared first so a rebind to another style keeps no stale keys. The
        /// brightness menu adds the panel brightness keys on top of any style keys.
        /// </summary>
        private void GrabKey()
        {
            FSLogger.InfoC("ComponentWrapper GrabKey Start");

            grabKeyList.Clear();
            switch (rootTile.UIJson.Style)
            {
                case TileStyle.PreviousIcon:
                case TileStyle.Search:
                case TileStyle.SearchIcon:
                case TileStyle.SuggestionItem:
                    {
                        grabKeyList.Add("Return");
                        break;
                    }
                case TileStyle.TitleSliderValue:
                case TileStyle.OfftimerCheckBox:
                    {
                        grabKeyList.Add("Left");
                        grabKeyList.Add("Right");
                        break;
                    }
            }

            switch (rootTile.MenuID)
            {
                case "brightness":
                    {
                        grabKeyList.Add("XF86PanelBrightnessDown");
                        grabKeyList.Add("XF86PanelBrightnessUp");
                        break;
                    }
            }

            FSLogger.InfoC("ComponentWrapper GrabKey End");
        }

        /// <summary>
        /// Only PreviousIcon and SuggestionItem tiles take touch in the wrapper; every other style
        /// turns it off.
        /// </summary>
        private void GrabTouch()
        {
            switch (rootTile.UIJson.Style)
            {
                case TileStyle.PreviousIcon:
                case TileStyle.SuggestionItem:
                    enableTouchInWrapper = true;
                    break;
                default:
                    enableTouchInWrapper = false;
                    break;
            }
        }

        /// <summary>
        /// Does nothing unless a tile was created. It clears the reference and the flag so the next
        /// BindData creates a fresh tile.
        /// </summary>
        private void DestroyTile()
        {
            FSLogger.InfoC("ComponentWrapper DestroyTile Start");
            if (!createFlag)
            {
                return;
            }

            Singleton<SettingViewPluginTileManager>.GetInstance().Destroy(viewPluginTile);
            viewPluginTile = null;
            createFlag = false;

            FSLogger.InfoC("ComponentWrapper DestroyTile End");
        }

        /// <summary>
        /// Lays out the tile first, then the root layout, then the wrapper itself.
        /// </summary>
        public override void UpdateLayout()
        {
            Singleton<SettingViewPluginTileManager>.GetInstance().UpdateLayout(viewPluginTile);
            rootLayout?.UpdateLayout();
            base.UpdateLayout();
        }
    }
}
