/*
 * Turns tile view models into concrete tile plugins and routes later calls to them. Create checks
 * the view model and maps its UIJson style to a new tile object through Instance and
 * CreateViewPluginTile. It then registers that tile's preset once and lets the tile build itself
 * under the parent view. Update reuses a tile when the style is unchanged, and otherwise destroys
 * it and hands a freshly created one back through its ref argument. The remaining public methods
 * ignore a null plugin with an error log, log, and forward to the plugin; TileEventArgs carries
 * the arguments for SendEvent.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Wraps an object array for SendEvent; the constructor stores the caller's array reference, so
    /// later changes to that array show through Params.
    /// </summary>
    public class TileEventArgs
    {
        public object[] Params;
        public TileEventArgs(object[] Params)
        {
            this.Params = Params;
        }
    }

    internal class SettingViewPluginTileManager : Singleton<SettingViewPluginTileManager>
    {
        
        /// <summary>
        /// Preset ids already handed to PresetManager by this manager instance; the set only grows.
        /// </summary>
        private HashSet<string> registeredPreset = new HashSet<string>();
        
        /// <summary>
        /// Returns a new tile for any style strictly between NONE and MAX. NONE, MAX or anything
        /// outside that range is logged and yields null, which Create then reports as an error.
        /// </summary>
        public SettingViewPluginTileBase Instance(TileStyle tileStyle)
        {
            FSLogger.InfoC("Get ViewPluginTile Instance [%s1] ", tileStyle.GetEnumName());

            SettingViewPluginTileBase newVP = null;

            if (tileStyle > TileStyle.NONE && tileStyle < TileStyle.MAX)
            {
                // create new viewPlugin
                newVP = CreateViewPluginTile(tileStyle);
            }
            else
            {
                FSLogger.DebugC("tileStyle is Invalid");
            }

            return newVP;
        }

        /// <summary>
        /// Returns null in three cases: no view model, no UIJson, or a style that Instance rejects.
        /// Otherwise the returned tile has already had its preset registered and its own Create
        /// called.
        /// </summary>
        public SettingViewPluginTileBase Create(NSTileViewModel tileViewModel, FluxView parentView)
        {
            if (tileViewModel == null)
            {
                FSLogger.Exception(new Exception("tileViewModel should not be null!"));
                return null;
            }
            
            // The log reads Style through a null-conditional because UIJson is only checked on the
            // next step.
            FSLogger.InfoC("ViewPluginTile Create [%s1] [%s2]", tileViewModel.MenuID, tileViewModel.UIJson?.Style.GetEnumName());

            if (tileViewModel.UIJson is null)
            {
                return null;
            }

            SettingViewPluginTileBase viewPlugin = Singleton<SettingViewPluginTileManager>.GetInstance().Instance(tileViewModel.UIJson.Style);

            if (viewPlugin != null)
            {
                FSLogger.InfoC("ViewPlugin != null");
                
                // The preset is registered before the tile's Create runs, so it is in place when
                // the tile builds itself.
                CheckPresetRegistered(viewPlugin);

                viewPlugin.Create(parentView, tileViewModel);
                
                FSLogger.InfoC("Create end");

                return viewPlugin;
            }
            else
            {
                FSLogger.ErrorC("Viewplugin is null");
                return null;
            }
            
        }

        /// <summary>
        /// Returns true whenever curr is non-null, even when nothing changes because tileViewModel
        /// or its UIJson is null. False means there was no tile, and none is created. For example,
        /// a Title tile given a Title view model is updated in place, while a Title tile given a
        /// TitleSwitch view model is destroyed and replaced.
        /// </summary>
        public bool Update(ref SettingViewPluginTileBase curr, NSTileViewModel tileViewModel, FluxView parentView)
        {
            
            FSLogger.InfoC("ViewPluginTile Update [%s1] ", tileViewModel?.MenuID);
            
            if (curr != null)
            {
                FSLogger.InfoC("MenuID Update [%s1] -> [%s2]", curr.TileViewModel.MenuID, tileViewModel?.MenuID);
                FSLogger.InfoC("TileStyle Update [%s1] -> [%s2]", curr.TileViewModel.UIJson?.Style.GetEnumName(), tileViewModel?.UIJson?.Style.GetEnumName());
                if (tileViewModel?.UIJson != null)
                {
                    if (curr.TileViewModel.UIJson.Style == tileViewModel.UIJson.Style)
                    {
                        curr.Update(tileViewModel);
                    }
                    else
                    {
                        // The old tile is destroyed before the new one is made. If Create returns
                        // null, the caller's curr becomes null.
                        curr.Destroy();
                        // The replacement goes back to the caller through curr.
                        curr = Create(tileViewModel, parentView);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null plugin is logged and ignored, the same pattern as in every forwarding method
        /// below.
        /// </summary>
        public void Destroy(SettingViewPluginTileBase plugin)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            FSLogger.InfoC("ViewPluginTile Destroy [%s1] ", plugin.TileViewModel.MenuID);
            plugin.Destroy();
        }

        public void Show(SettingViewPluginTileBase plugin)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            FSLogger.InfoC("ViewPluginTile Show [%s1] ", plugin.TileViewModel.MenuID);
            plugin.Show();
        }

        public void Hide(SettingViewPluginTileBase plugin)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            FSLogger.InfoC("ViewPluginTile Hide [%s1] ", plugin.TileViewModel.MenuID);
            plugin.Hide();
        }

        public void SetFocus(SettingViewPluginTileBase plugin, VPFocusedObj focusedVpObj, bool notifyEvent = true)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            FSLogger.InfoC("ViewPluginTile SetFocus [%s1] . focusedVpObj: [%s2]", plugin.TileViewModel.MenuID, focusedVpObj.GetEnumName());

            // Only gaining focus records the menu id in CurrentState. OnUnfocused and OnSelected
            // both call the plugin's OnUnfocused, with a first argument of true only for
            // selection.
            switch (focusedVpObj)
            {
                case VPFocusedObj.OnFocused:
                    CurrentState.CurrentFocusedMenuID = plugin.TileViewModel.MenuID;
                    plugin.OnFocused(notifyEvent);
                    break;
                case VPFocusedObj.OnUnfocused:
                    plugin.OnUnfocused(false, notifyEvent);
                    break;
                case VPFocusedObj.OnSelected:
                    plugin.OnUnfocused(true, notifyEvent);
                    break;
                default:
                    FSLogger.ErrorC("Please Check the focusedVpObj.");
                    break;
            }
        }

        public void SetHovered(SettingViewPluginTileBase plugin, PointStateType type)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            // Here MenuID is read through a null-conditional, so a tile without a view model still
            // logs and receives the hover call.
            FSLogger.InfoC($"ViewPluginTile SetHovered [{plugin.TileViewModel?.MenuID}] . type: [{type.ToString()}]");
            plugin.OnHovered(type);
        }

        public void OnSelected(SettingViewPluginTileBase plugin)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            FSLogger.InfoC("ViewPluginTile OnSelected [%s1] ", plugin.TileViewModel.MenuID);
            plugin.OnSelected();
        }

        public void UpdateLayout(SettingViewPluginTileBase plugin)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            FSLogger.InfoC("ViewPluginTile UpdateLayout [%s1] ", plugin.TileViewModel.MenuID);
            plugin.UpdateLayout();
        }

        public void SetEnableHover(SettingViewPluginTileBase plugin, bool enableHover)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            // Sets the flag directly, without logging.
            plugin.EnableHover = enableHover;
        }

        public void SendEvent(SettingViewPluginTileBase plugin, TileEventArgs args)
        {
            if (plugin is null)
            {
                FSLogger.ErrorC("Viewplugin is null");
                return;
            }
            FSLogger.InfoC("ViewPluginTile OnSelected [%s1] ", plugin.TileViewModel.MenuID);
            // args is passed through as is; the manager never reads Params.
            plugin.OnEvent(args);
        }

        /// <summary>
        /// Null or empty ids are skipped, and an id seen before is not registered again. Two tiles
        /// reporting the same preset id therefore cause a single RegisterPreset call.
        /// </summary>
        private void CheckPresetRegistered(SettingViewPluginTileBase vp)
        {
            vp.GetPresetInfo(out var presetId, out var presetClass);
            if (!string.IsNullOrEmpty(presetId) && !registeredPreset.Contains(presetId))
            {
                FSLogger.InfoC("register preset - %s1", presetId);
                registeredPreset.Add(presetId);
                PresetManager.RegisterPreset(presetId, presetClass);
            }
        }

        /// <summary>
        /// Builds a new object on each call, with no reuse. Any style without its own case,
        /// including ones Instance accepts, falls back to a plain VPTitleTile, the same class used
        /// for TileStyle.Title.
        /// </summary>
        private SettingViewPluginTileBase CreateViewPluginTile(TileStyle tileStyle)
        {
            FSLogger.InfoC("ViewPluginData GetVPTiles Start %s1", tileStyle.GetEnumName());
            
            switch (tileStyle)
            {
                case TileStyle.TitleSwitch:
                    return new VPTitleSwitchTile();
                case TileStyle.AccessibilitySwitchValue:
                    return new VPAccessibilityTitleSwitchTile();
                case TileStyle.AccessibilityCheckValue:
                    return new VPCheckBoxTile();
                case TileStyle.PreviousIcon:
                    return new VPPreviousIconTile();
                case TileStyle.Account:
                    return new VPAccountTile();
                case TileStyle.SearchIcon:
                    return new VPSearchIconTile();
                case TileStyle.Search:
                    return new VPSearchTile();
                case TileStyle.RecentItem:
                    return new VPRecentTile();
                case TileStyle.SuggestionItem:
                    return new VPSuggestionCard();
                case TileStyle.RecentDeleteAll:
                    return new VPDeleteAllIconTile();
                case TileStyle.TitleValue:
                    return new VPTitleValueTile();
                case TileStyle.AccessibilityTitle:
                    return new VPAccessibilityTitleTile();
                case TileStyle.AccessibilityTitleValue:
                    return new VPAccessibilityTitleValueTile();
                case TileStyle.TitleIcon:
                    return new VPTitleIconTile();
                case TileStyle.TitleValueArrow:
                    return new VPTitleValueDownArrowTile();
                case TileStyle.AccessibilityTitleValueArrow:
                    return new VPAccessibilityTitleValueDownArrowTile();
                case TileStyle.OfftimerCheckBox:
                    return new VPOffTimerWeekCheckBoxTile();
                case TileStyle.Category:
                    return new VPCategoryTile();
                case TileStyle.Title:
                    return new VPTitleTile();
                case TileStyle.SearchTitle:
                    return new VPSearchTitleTile();
                case TileStyle.TitleSliderValue:
                    return new VPTitleSliderTile();
                case TileStyle.OptionTitle:
                    return new VPTitleOptitonTile();
                case TileStyle.IconTitleAniOption:
                    return new VPIconTitleAniOptionTile();
                case TileStyle.IconTitleIcon:
                    return new VPIconTitleIconTile();
                case TileStyle.IconTitleValue:
                    return new VPIconTitleValueTile();
                case TileStyle.IconTitleValueAniOption:
                    return new VPIconTitleValueAniOptionTile();
                default:
                    return new VPTitleTile();
            }
        }
    }
}
