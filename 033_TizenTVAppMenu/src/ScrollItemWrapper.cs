/*
 * Hosts one settings view plugin inside a focusable list item and forwards show, hide, focus,
 * selection and teardown to the singleton manager that owns that kind of plugin, which is either a
 * tile plugin or a page plugin. BindData creates the plugin inside a vertical root layout on its
 * first call and updates it on later calls, with createFlag recording which path applies.
 * UnBindData destroys the plugin and disposes the layout, so the next BindData creates afresh.
 * Most handlers test ViewPlugin against the tile type first and then the page type, so a plugin of
 * neither type makes them do nothing or return false. A short primary touch or a Return key press
 * on a tile ends in the tile manager's OnSelected.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Network.Bluetooth;
using Tizen.TV.Service;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System.DeviceTracker;

namespace Tizen.TV.App.Menu
{
    internal class ScrollItemWrapper : Tizen.TV.FLUX.Component.Component
    {
        /// <summary>
        /// Null until the first BindData and again after DestroyViewPlugin. The tile manager's
        /// Update may replace it through its ref parameter.
        /// </summary>
        public object? ViewPlugin;
        /// <summary>
        /// Parent container handed to the managers when the plugin is created or updated. It is
        /// built in CreateViewPlugin and disposed in UnBindData.
        /// </summary>
        Layout rootLayout;
        /// <summary>
        /// Chooses between create and update in BindData, and lets DestroyViewPlugin do nothing
        /// before a first create.
        /// </summary>
        bool createFlag = false;
        /// <summary>
        /// Time of the last primary-button touch-down. OnScrollItemWrapperTouched compares it with
        /// the touch-up time to tell a tap from a long press.
        /// </summary>
        uint PrimaryTouchDownTime;

        public ScrollItemWrapper() : base()
        {
            //이쪽에서 키/터치 이벤트 먹힘 (BaseComponents.View로 이벤트 추가)
            this.Focusable = true;
            this.HoverEvent += OnScrollItemWrapperHovered;
            this.TouchEvent += OnScrollItemWrapperTouched;
        }

        /// <summary>
        /// The early return keeps a second Dispose from unsubscribing again or calling base twice.
        /// Handlers are removed only on explicit disposal.
        /// </summary>
        protected override void Dispose(global::Tizen.NUI.DisposeTypes type)
        {
            if (this.Disposed)
            {
                return;
            }
            if (type == global::Tizen.NUI.DisposeTypes.Explicit)
            {
                this.HoverEvent -= OnScrollItemWrapperHovered;
                this.TouchEvent -= OnScrollItemWrapperTouched;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Returns false, so the hover is never consumed here.
        /// </summary>
        bool OnScrollItemWrapperHovered(object source, View.HoverEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Only a primary-button gesture can count as a tap, and its result is OnTouched's. A down
        /// records its time. An up within the long-press limit selects a tile. Every other case
        /// returns false, so the event is not consumed.
        /// </summary>
        bool OnScrollItemWrapperTouched(object source, View.TouchEventArgs e)
        {
            FSLogger.InfoC(
                "OnScrollItemWrapperTouched [%s1] [%s2] [%d1]",
                (long)e.Touch.GetTime(),
                9999999L, 9999999L, 9999999L, 9999999L,
                FSLogger.GetEnumName(e.Touch.GetMouseButton(0)),
                FSLogger.GetEnumName(e.Touch.GetState(0))
            );

            // Example: down at 1000 and up at 1300 with longPressedTime 500 gives 300 < 500, so
            // OnTouched runs. Up at 1600 gives 600, which is treated as a long press and returns
            // false.
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up && (e.Touch.GetTime() - PrimaryTouchDownTime) < (uint)GUIConfig.longPressedTime)		// touch up
                {
                    return OnTouched();
                }
            }
            return false;
        }

        /// <summary>
        /// Unsubscribes itself before calling OnUnfocused, so each subscription made in OnFocused
        /// yields a single unfocus call.
        /// </summary>
        private void ScrollItemWrapper_FocusLost(object? sender, EventArgs e)
        {
            this.FocusLost -= ScrollItemWrapper_FocusLost;
            OnUnfocused();
        }

        /// <summary>
        /// The tile case returns early, so a plugin is only ever shown by one manager.
        /// </summary>
        public void OnShow()
        {
            SettingViewPluginTileBase? tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
            if (tileViewPlugin != null)
            {
                Singleton<SettingViewPluginTileManager>.GetInstance().Show(tileViewPlugin);
                return;
            }

            var pageViewPlugin = ViewPlugin as SettingViewPluginPageBase;
            if (pageViewPlugin != null)
            {
                Singleton<SettingViewPluginPageManager>.GetInstance().Show(pageViewPlugin, true);
            }
        }

        /// <summary>
        /// Mirrors OnShow: the tile manager hides a tile plugin, and the page manager hides a page
        /// plugin.
        /// </summary>
        public void OnHide()
        {
            SettingViewPluginTileBase? tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
            if (tileViewPlugin != null)
            {
                Singleton<SettingViewPluginTileManager>.GetInstance().Hide(tileViewPlugin);
                return;
            }

            var pageViewPlugin = ViewPlugin as SettingViewPluginPageBase;
            if (pageViewPlugin != null)
            {
                Singleton<SettingViewPluginPageManager>.GetInstance().Hide(pageViewPlugin);
            }
        }

        /// <summary>
        /// Only a page plugin can contain focusTile. A tile plugin or a null ViewPlugin gives
        /// false.
        /// </summary>
        public bool IsCanBeFocusedPage(NSTile focusTile)
        {
            var pageViewPlugin = ViewPlugin as SettingViewPluginPageBase;
            if(pageViewPlugin != null)
            {
                return Singleton<SettingViewPluginPageManager>.GetInstance().IsFocusTileInPage(pageViewPlugin, focusTile);
            }
            return false;
        }

        /// <summary>
        /// Returns whether focus was taken. A tile plugin makes this wrapper the focused view,
        /// subscribes the one-shot FocusLost handler, requests FitToTop scrolling, focuses the tile
        /// and attaches lighting. A page plugin returns the page manager's SetFocus result.
        /// </summary>
        public bool OnFocused(NSTile curr, bool defaultFocus = true)
        {
            SettingViewPluginTileBase? tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
            if (tileViewPlugin != null)
            {
                // A non-default focus request that already carries a current tile is refused. For
                // example, defaultFocus false with curr set returns false, while defaultFocus
                // false with curr null still focuses the tile.
                if (!defaultFocus && curr != null)
                {
                    return false;
                }

                FocusManager.Instance.SetCurrentFocusView(this);
                // Added on every successful tile focus. ScrollItemWrapper_FocusLost removes it
                // when focus leaves.
                this.FocusLost += ScrollItemWrapper_FocusLost;
                CurrentState.FirstPageScrollTypeChanged?.Invoke(FirstPageScrollType.FitToTop);
                Singleton<SettingViewPluginTileManager>.GetInstance().SetFocus(tileViewPlugin, VPFocusedObj.OnFocused, true);
                Singleton<FirstDepthViewLighting>.GetInstance().AttachLighting(this);
                // Only the account tile updates the scroll view clip area for lighting.
                // OnUnfocused undoes this with false.
                if (tileViewPlugin.TileViewModel.MenuID == "account")
                {
                    Singleton<FirstDepthViewLighting>.GetInstance().UpdateScrollViewClipAreaForLighting?.Invoke(true);
                }
                return true;
            }
            else
            {
                var pageViewPlugin = ViewPlugin as SettingViewPluginPageBase;
                if (pageViewPlugin != null)
                {
                    bool isFocused = false;
                    // The main menu item page scrolls by item list offset, and every other page
                    // fits to top.
                    if(pageViewPlugin.RootTile.MenuID == "mainmenuitempage")
                    {
                        CurrentState.FirstPageScrollTypeChanged?.Invoke(FirstPageScrollType.ItemListOffset);
                    }
                    else
                    {
                        CurrentState.FirstPageScrollTypeChanged?.Invoke(FirstPageScrollType.FitToTop);
                    }

                    isFocused = Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(pageViewPlugin, curr, VPFocusedObj.OnFocused, defaultFocus, false, true);
                    // Lighting is attached only when focus succeeded and only for the recent and
                    // suggestion pages. This matches the detach condition in OnUnfocused.
                    if(isFocused && (pageViewPlugin.RootTile.MenuID == "recentpage" || pageViewPlugin.RootTile.MenuID == "suggestionpage"))
                    {
                        Singleton<FirstDepthViewLighting>.GetInstance().AttachLighting(this);
                    }
                    return isFocused;
                }
            }
            return false;
        }

        /// <summary>
        /// Reverses OnFocused. For a tile it detaches lighting, resets the account clip area and
        /// reports OnUnfocused to the tile manager. For a page it passes a null current tile to the
        /// page manager.
        /// </summary>
        public void OnUnfocused()
        {
            SettingViewPluginTileBase? tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
            if (tileViewPlugin != null)
            {
                Singleton<FirstDepthViewLighting>.GetInstance().DetachLighting(this);
                if (tileViewPlugin.TileViewModel.MenuID == "account")
                {
                    Singleton<FirstDepthViewLighting>.GetInstance().UpdateScrollViewClipAreaForLighting?.Invoke(false);
                }
                Singleton<SettingViewPluginTileManager>.GetInstance().SetFocus(tileViewPlugin, VPFocusedObj.OnUnfocused, true);
                return;
            }
            
            var pageViewPlugin = ViewPlugin as SettingViewPluginPageBase;
            if (pageViewPlugin != null)
            {
                if (pageViewPlugin.RootTile.MenuID == "recentpage" 
                    || pageViewPlugin.RootTile.MenuID == "suggestionpage")
                {
                    Singleton<FirstDepthViewLighting>.GetInstance().DetachLighting(this);
                }
                Singleton<SettingViewPluginPageManager>.GetInstance().SetFocus(pageViewPlugin, null, VPFocusedObj.OnUnfocused, true, false, true);
            }
        }

        /// <summary>
        /// Only tile plugins react to selection. A page plugin or a null ViewPlugin is ignored.
        /// </summary>
        public void Onselected()
        {
            SettingViewPluginTileBase? tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
            if (tileViewPlugin != null)
            {
                Singleton<SettingViewPluginTileManager>.GetInstance().OnSelected(tileViewPlugin);
                return;
            }
        }


        /// <summary>
        /// Returns true only when a tile plugin was selected, which marks the touch as consumed.
        /// </summary>
        public bool OnTouched()
        {
            SettingViewPluginTileBase? tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
            if (tileViewPlugin != null)
            {
                Singleton<SettingViewPluginTileManager>.GetInstance().OnSelected(tileViewPlugin);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A Return key-down on a tile triggers selection, but the key still goes to base.OnKey,
        /// whose result is returned either way.
        /// </summary>
        public override bool OnKey(Key key)
        {
            SettingViewPluginTileBase? tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
            if (tileViewPlugin != null && key.State == Key.StateType.Down && key.KeyPressedName == "Return")
            {
                Singleton<SettingViewPluginTileManager>.GetInstance().OnSelected(tileViewPlugin);
            }
            return base.OnKey(key);
        }

        /// <summary>
        /// Layouts are refreshed after both create and update, so size changes reach the wrapper
        /// and its root layout.
        /// </summary>
        public void BindData(NSTileViewModel tile)
        {
            FSLogger.InfoC($"ComponentWrapper BindData Start");
            if (!this.createFlag)
            {
                CreateViewPlugin(tile);
                this.createFlag = true;
            }
            else
            {
                UpdateViewPlugin(tile);
            }
            this.UpdateLayout();

            FSLogger.InfoC($"ComponentWrapper BindData End");
        }

        /// <summary>
        /// Destroys the plugin while its parent layout still exists, then disposes the layout
        /// through the ref field. Because DestroyViewPlugin clears createFlag, the next BindData
        /// creates a new plugin.
        /// </summary>
        public void UnBindData() 
        {
            DestroyViewPlugin();
            EraseUtil.DisposeAndEraseLayout<Layout>(ref rootLayout);
        }

        /// <summary>
        /// Sizes the wrapper and the root layout from the tile's wrapper width and height, then
        /// adds the layout as a child before the plugin is built into it.
        /// </summary>
        void CreateViewPlugin(NSTileViewModel tile)
        {
            FSLogger.InfoC($"CreateViewPlugin Start");

            this.Focusable = true;
            this.UnitSize = new UnitSize(tile.UIJson.WrapperWidth, tile.UIJson.WrapperHeight);

            this.rootLayout = new Layout(LayoutTypes.LinearVertical)
            {
                Focusable = false,
                UnitSize = new UnitSize(tile.UIJson.WrapperWidth, tile.UIJson.WrapperHeight)
            };
            this.rootLayout.LayoutParam.Align = Aligns.All;

            this.Add(this.rootLayout);
            
            // A SubPage gets a page plugin that is created under the parent menu ID, then started
            // and shown. A DefaultList gets a tile plugin. Any other type leaves ViewPlugin
            // unchanged.
            if (tile.tileUIType == TileUIType.SubPage)
            {
                this.ViewPlugin = Singleton<SettingViewPluginPageManager>.GetInstance().Create(tile.ParentMenuID, rootLayout, tile.Tile);
                SettingViewPluginPageBase? pageViewPlugin = ViewPlugin as SettingViewPluginPageBase;
                if(pageViewPlugin != null)
                {
                    Singleton<SettingViewPluginPageManager>.GetInstance().Start(pageViewPlugin);
                    Singleton<SettingViewPluginPageManager>.GetInstance().Show(pageViewPlugin, true);
                }
            }
            else if (tile.tileUIType == TileUIType.DefaultList)
            {
                this.ViewPlugin = Singleton<SettingViewPluginTileManager>.GetInstance().Create(tile, this.rootLayout);
            }

            FSLogger.InfoC($"CreateViewPlugin End");
        }

        /// <summary>
        /// Updates only when the stored plugin matches the kind tileUIType names. On a mismatch
        /// nothing is updated.
        /// </summary>
        void UpdateViewPlugin(NSTileViewModel tile)
        {
            if (tile.tileUIType == TileUIType.SubPage)
            {
                SettingViewPluginPageBase? pageViewPlugin = ViewPlugin as SettingViewPluginPageBase;
                if (pageViewPlugin != null)
                {
                    Singleton<SettingViewPluginPageManager>.GetInstance().Update(pageViewPlugin, tile.Tile);
                    return;
                }
            }
            else if (tile.tileUIType == TileUIType.DefaultList)
            {
                SettingViewPluginTileBase? tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
                if (tileViewPlugin != null)
                {
                    // The manager may hand back a different instance through ref. Writing it back
                    // keeps ViewPlugin pointing at the live plugin.
                    Singleton<SettingViewPluginTileManager>.GetInstance().Update(ref tileViewPlugin, tile, rootLayout);
                    ViewPlugin = tileViewPlugin;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns at once before a first create. A page plugin is tried first, then a tile plugin.
        /// Both the field and the flag are cleared at the end.
        /// </summary>
        void DestroyViewPlugin()
        {
            if (!createFlag)
            {
                return;
            }

            var pageViewPlugin = ViewPlugin as SettingViewPluginPageBase;
            if (pageViewPlugin != null)
            {
                Singleton<SettingViewPluginPageManager>.GetInstance().Destroy(pageViewPlugin, true);
            }
            else
            {
                var tileViewPlugin = ViewPlugin as SettingViewPluginTileBase;
                if (tileViewPlugin != null)
                {
                    Singleton<SettingViewPluginTileManager>.GetInstance().Destroy(tileViewPlugin);
                }
            }

            this.ViewPlugin = null;
            this.createFlag = false;
        }

        /// <summary>
        /// rootLayout is null before the first bind and after UnBindData, and in those cases only
        /// the base layout updates.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            this.rootLayout?.UpdateLayout();
        }
    }

}
