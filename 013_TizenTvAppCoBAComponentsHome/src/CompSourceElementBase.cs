/*
 * Builds and refreshes the UI data for one source tile on the home screen: a JSON tile description
 * (UIJson), its title, its icon paths and its sub-menu, all derived from the owning
 * CompSourceBase's SourceInfo. Update chooses between a preview or movable tile and a launcher
 * tile, then rewrites the JSON for default focus and the multiscreen layer before extracting the
 * titles. A CurrentSourceMonitor, created only for original placements, reports whether this
 * source is on screen through OnCurrentSourceChanged, which rebuilds the tile and asks the parent
 * to redraw. When the USB input port is set up, RegisterEvent and OnExit add and remove config
 * listeners on the USB hub keys, and OnChange rebuilds the tile when one of them changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Tizen.TV.System;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The base class for CompSourceBase.Element.
    /// CompSourceBase internally contains this.
    /// </summary>
    /// <remarks>
    /// MVVM: this class is to provide the data presented in current component.
    /// </remarks>
    public class CompSourceElementBase : Element, ICurrentSource, IAdditionalConfigIntListener
    {
        /// <summary>
        /// Owning component, taken from the constructor's entity; every method reads SourceInfo and
        /// ID through it.
        /// </summary>
        public CompSourceBase parent = null;
        /// <summary>
        /// Forced to false when the multiscreen layer is supported, so UpdateMenu then builds no
        /// menu.
        /// </summary>
        public bool HasMenu { get; private set; } = true;
        protected bool IsSupportMSLayer { get; set; } = false;

        public string title = null;
        public string rawTitle = null;
        public string prefixTitle = null;

        public string sourceIconPath = null;
        public string launcherFocusedIconPath = null;
        public string launcherUnfocusedIconPath = null;

        /// <summary>
        /// Maps a USB hub number (1 to 4) to the config key holding that hub's connection bit mask;
        /// used both for change listeners and for reading subtitles.
        /// </summary>
        protected Dictionary<int, string> USBHubConnectionVconfDic = new Dictionary<int, string>
        {
            { 1, "db/smartmonitor/menu/usb_hub1_connection" },
            { 2, "db/smartmonitor/menu/usb_hub2_connection" },
            { 3, "db/smartmonitor/menu/usb_hub3_connection" },
            { 4, "db/smartmonitor/menu/usb_hub4_connection" }
        };

        /// <summary>
        /// Bit mask per source type, tested against each hub's config value; for example USB3 is
        /// bit value 4, so a hub value of 6 (4 + 2) counts USB3 and USB2 as connected to that hub.
        /// </summary>
        public Dictionary<SourceType, int> USBHubConnectionSource = new Dictionary<SourceType, int>
        {
            { SourceType.USB1, 1 },
            { SourceType.USB2, 2 },
            { SourceType.USB3, 4 },
            { SourceType.USB4, 8 },
            { SourceType.USB, 16 },
            { SourceType.PCMODE, 256 }
        };

        /// <param name="entity"></param>
        /// <param name="hasMenu"> whether this shows menu tile when selecting the element </param>
        public CompSourceElementBase(Entity entity, bool hasMenu = true) : base(entity)
        {
            // The entity must be a CompSourceBase; any other type makes the cast null and the
            // constructor throws.
            parent = entity as CompSourceBase;
            if (parent == null)
            {
                throw new ArgumentException("Invalid Entity : " + entity.ID);
            }
            if (parent.Parent != null)
            {
                // Multiscreen layer support is checked only when the component already has a
                // parent; without one it stays false.
                IsSupportMSLayer = CompSourceMultiviewCommon.HasSupportFeature(parent.Parent.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
            }

            HasMenu = IsSupportMSLayer ? false : hasMenu;
            // Builds the initial menu here, so Menu is already set once construction finishes.
            UpdateMenu();
        }

        ~CompSourceElementBase()
        {
            FSLogger.DebugC("~CompSourceElementBase");
        }

        /// <summary>
        /// Called from parent
        /// </summary>
        /// <remarks>
        /// User's action to terminate
        /// </remarks>
        public virtual void OnExit()
        {
            FSLogger.InfoC("[%s1]", parent.ID);
            // Disposing the monitor stops current-source callbacks; setting it to null also lets
            // CreateCurrentSourceMonitor build a new one later.
            currentSourceMonitor?.Dispose();
            currentSourceMonitor = null;

            // Mirrors RegisterEvent: listeners are removed only if the USB input port is still set
            // up, so the check should give the same answer at both calls.
            if (parent.IsUsbInputPortSetUp()==true) UnregisterUSBHubConnectionChanged();

        }

        /// <summary>
        /// Called from parent
        /// </summary>
        /// <remarks>
        /// Called after entering. SpatialCellSystem is ready
        /// </remarks>
        public virtual void RegisterEvent()
        {
            if (parent.IsUsbInputPortSetUp() == true) RegisterUSBHubConnectionChanged();
        }

        /// <summary>
        /// Adds this object as the int-change listener for all four hub keys; OnChange then
        /// receives the updates.
        /// </summary>
        private void RegisterUSBHubConnectionChanged()
        {
            foreach (KeyValuePair<int, string> k in USBHubConnectionVconfDic)
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(k.Value, this);
            }
        }

        private void UnregisterUSBHubConnectionChanged()
        {
            foreach (KeyValuePair<int, string> k in USBHubConnectionVconfDic)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(k.Value, this);
            }
        }

        /// <summary>
        /// Ignores keys other than the hub keys; for a hub key it rebuilds the tile with an UNKNOWN
        /// state, so the current-source flag is read again from the monitor, then asks the parent
        /// to refresh the item.
        /// </summary>
        public void OnChange(string key, int changedValue)
        {
            if (USBHubConnectionVconfDic.ContainsValue(key))
            {
                Update();
                parent.UpdateItem();
            }
        }

        /// <summary>
        /// Called from parent
        /// </summary>
        /// <remarks>
        /// Update elements to reflect latest info
        /// </remarks>
        public override void Update()
        {
            // UNKNOWN makes IsCurrentSource query the monitor instead of keeping a cached state.
            Update(CurrentSourceState.UNKNOWN);
        }

        /// <summary>
        /// Updates menu tile when the source info is changed
        /// Able to update when the pan cell is changed
        /// </summary>
        public bool UpdateMenu()
        {
            // Returns true when the menu list was replaced or an add-to-home item was refreshed;
            // it stays false for non-original components or when HasMenu is false.
            bool changed = false;
            if (HasMenu && parent.IsOriginalComponent())
            {
                List<MenuItem> newMenu;
                // No Menu if InstaMode + Hdmi + NO Signal
                if (CompSourceCommon.IsNoHdmiIdent && parent.SourceInfo.PowerState == SourcePowerState.SIGNAL_OFF)
                {
                    FSLogger.DebugC("[%s1] No Menu!!!", parent.ID);
                    newMenu = null;
                }
                else
                {
                    newMenu = SourceMenuCreator.CreateSubMenuList(parent, Menu);
                }

                // Null and empty lists count the same, so going from null to an empty list is not
                // a change.
                var isCurrMenuNull = (Menu == null || Menu.Count == 0);
                var isNewMenuNull = (newMenu == null || newMenu.Count == 0);
                if (isCurrMenuNull && isNewMenuNull)
                {
                    changed = false;
                }
                else if (isCurrMenuNull != isNewMenuNull)
                {
                    changed = true;
                }
                else
                {
                    // Only reached when both lists are non-empty.
                    if (!newMenu.Equals(Menu))
                    {
                        changed = true;
                    }
                }

                if (changed)
                {
                    FSLogger.InfoC("Menu Changed:%s1", parent.ID);
                    Menu = newMenu;
                }

                // When the list itself is unchanged, add-to-home items whose title lacks the menu
                // string ID for the current source category get refreshed, and that also counts as
                // a change.
                if (CompSourceCommon.IsHomeCategorySupport && Menu != null && !changed)
                {
                    foreach (var item in Menu)
                    {
                        if (item is AddToHomMenuItem)
                        {
                            String mSid = SourceCategoryInfoManager.GetInstance().GetMenuSID(parent.SourceInfo?.SourceCategory.ToString());
                            if (!item.Title.Contains(mSid))
                            {
                                item.Update();
                                changed = true;
                            }
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Interface to ICurrentSource for CurrentSourceMonitor
        /// </summary>
        /// <remarks>
        /// Called after getting current source state
        /// </remarks>
        /// <returns>return whether something is changed to make sync with experimental parent</returns>
        public virtual bool Update(CurrentSourceState currentSourceState)
        {
            // The public overload never downscales, never uses square icons and never asks for an
            // icon check.
            return Update(currentSourceState, false, false, false);
        }

        /// <summary>
        /// Update tile build logic
        /// </summary>
        /// <returns>return whether something is changed to make sync with experimental parent</returns>
        protected bool Update(CurrentSourceState currentSourceState, bool downscale, bool squareIcon, bool needIconCheck)
        {
            SourceInfo sourceInfo = parent.SourceInfo;
            bool isMovable = CompSourceCommon.IsMovableState(parent.IsOriginalComponent(), parent);
            ResourceSource.SourceCommonData previewData = new ResourceSource.SourceCommonData();
            previewData.need_icon_check = needIconCheck;

            // Original components and movable tiles that are not square get the preview or movable
            // layout; every other case uses the launcher layout.
            if (parent.IsOriginalComponent() || (isMovable && !squareIcon))
            {
                previewData.icon_downscale = downscale;
                BuildSourcePreviewTile(currentSourceState, ref previewData, isMovable);
            }
            else
            {
                BuildSourceLauncherTile(ref previewData);
            }

            // Order matters: default focus is set first, then UpdateMSLayer may override
            // default_focus to false and change the tile type, and the titles are read from the
            // final UIJson.
            UpdateDefaultFocus();
            UpdateMSLayer();

            FSLogger.DebugC(UIJson);
            rawTitle = ResourceSource.SourceRawTitle(previewData, ResourceSource.ComponentType.Launcher);
            // The displayed title is read back from the generated JSON, while rawTitle comes from
            // the tile data before the JSON rewrites.
            title = CompSourceCommon.ExtractTitle(parent.ID, UIJson, parent.SourceInfo.SourceType.ToString());
            FSLogger.InfoC("ID: [%s1] title: [%s2] rawTitle: [%s3]", parent.ID, title, rawTitle);
            return true;
        }

        /// <summary>
        /// Get paths to build LauncherTile or SourcePreviewTile from outside
        /// </summary>
        /// <remarks>
        /// SourcePreviewTile will be deprecated. Use LauncherTile instead.
        /// </remarks>
        public virtual void UpdateIconPath()
        {
            // Fills the three icon fields that BuildSourceLauncherTile and BuildSourcePreviewTile
            // read; if it has not run, those fields stay null.
            SourceInfo sourceInfo = parent.SourceInfo;
            bool isMovable = CompSourceCommon.IsMovableState(parent.IsOriginalComponent(), parent);
            try
            {
                Tuple<string, string, string> icons;
                CompSourceCommon.CoordinateIconPath(sourceInfo, out icons);

                // An icon path set on SourceInfo wins over the first coordinated path; the focused
                // icon falls back to the source icon when the second path is null.
                sourceIconPath = sourceInfo.IconPath ?? icons?.Item1;
                launcherFocusedIconPath = icons?.Item2 ?? sourceIconPath;

                // In the original or movable case the unfocused launcher icon is left at whatever
                // value it already had.
                if (parent.IsOriginalComponent() || isMovable)
                {
                    // Movable or BasePanel
                }
                else
                {
                    // Launcher
                    launcherUnfocusedIconPath = GetPrincipleDeviceIcon(icons?.Item3) ?? launcherFocusedIconPath;
                }
                FSLogger.InfoC("[%s1] %s2 | %s3 | %s4", parent.ID, sourceIconPath, launcherFocusedIconPath, launcherUnfocusedIconPath);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[%s1] Exception: %s2", parent.ID, e.Message);
                // On any exception all three paths are cleared, so tiles built later see no icons
                // instead of a partial set.
                sourceIconPath = null;
                launcherFocusedIconPath = null;
                launcherUnfocusedIconPath = null;
            }
        }

        /// <summary>
        /// Check whether the component is a current source or not
        /// </summary>
        public virtual bool IsCurrentSource(CurrentSourceState currentSourceState)
        {
            // With the multiscreen layer the source is never current, and the cached state is not
            // touched.
            if (IsSupportMSLayer)
            {
                FSLogger.ErrorC("[MVP] DO NOT support CurrentSource");
                return false;
            }

            bool isCurrent = false;
            if (currentSourceState == CurrentSourceState.UNKNOWN)
            {
                // With no monitor the answer is false, and NOT_CURRENT is cached.
                isCurrent = currentSourceMonitor?.IsCurrent ?? false;
                this.currentSourceState = isCurrent ? CurrentSourceState.CURRENT : CurrentSourceState.NOT_CURRENT;
                FSLogger.InfoC("[%s1] currentSourceState : %s2", parent.ID, FSLogger.GetEnumName(this.currentSourceState));
            }
            else
            {
                if (this.currentSourceState == currentSourceState)
                {
                    FSLogger.InfoC("[%s1] No change on currentSourceState : %s2", parent.ID, FSLogger.GetEnumName(this.currentSourceState));
                }
                else
                {
                    this.currentSourceState = currentSourceState;
                    FSLogger.InfoC("[%s1] currentSourceState changed : %s2", parent.ID, FSLogger.GetEnumName(this.currentSourceState));
                }
                // A known state is stored as given and never checked against the monitor.
                isCurrent = (this.currentSourceState == CurrentSourceState.CURRENT);
            }

            return isCurrent;
        }

        /// <summary>
        /// Apis to build UI
        /// </summary>
        protected virtual void BuildSourcePreviewTile(CurrentSourceState currentSourceState, ref ResourceSource.SourceCommonData previewData, bool movable)
        {
            SourceInfo sourceInfo = parent.SourceInfo;

            SourceCategory sourceCategory = SourceManager.GetInstance().SourceCategory(sourceInfo);
            // None and Unknown count as unchecked categories; unchecked and TV categories are both
            // shown as powered off, and only the other categories pass the real power state
            // through.
            bool isCheckedSourceCategory = !(sourceCategory == SourceCategory.None || sourceCategory == SourceCategory.Unknown);
            bool isTVSourceCategory = sourceCategory == SourceCategory.TvSource;

            previewData.parent_id = parent?.Parent?.ID;
            previewData.source = sourceInfo.SourceType.ToString();
            // Title preference: USB device name, then edited name, then detected name.
            previewData.title = sourceInfo.UsbDeviceName ?? sourceInfo.EditName ?? sourceInfo.DetectedName ?? null;
            // Movable tiles prefer the source icon; other preview tiles prefer the focused
            // launcher icon, with the source icon and then SourceInfo's own path as fallbacks.
            previewData.focused_icon = movable ? (sourceIconPath ?? sourceInfo.IconPath) : (launcherFocusedIconPath ?? sourceIconPath ?? sourceInfo.IconPath);
            previewData.unfocused_icon = GetPrincipleDeviceIcon(previewData.focused_icon);
            previewData.current_source = IsCurrentSource(currentSourceState);
            previewData.power_state = !isCheckedSourceCategory
                                    ? Convert.ToInt32(SourcePowerState.POWERED_OFF)
                                    : isTVSourceCategory
                                        ? Convert.ToInt32(SourcePowerState.POWERED_OFF)
                                        : Convert.ToInt32(sourceInfo.PowerState);
            previewData.icon_fit = NeedToFit(previewData.focused_icon);
            previewData.connection_state = sourceInfo.ConnectionState;
            // Icons that are fitted get no background color chip; all others use the device chip.
            previewData.bg_colorchip = previewData.icon_fit ? null : "CC_Home_Device";

            // External HDMI in InstaMode overrides the title: it is shown only when the
            // ValidSignal bit is also set and the edited name is not "PC"; otherwise it is null.
            if (sourceInfo.SourceCategory == SourceCategory.ExtHdmi && ((int)sourceInfo.Conditions & (int)SourceCondition.InstaMode) == (int)SourceCondition.InstaMode)
            {
                previewData.title = ((int)sourceInfo.Conditions & (int)SourceCondition.ValidSignal) == (int)SourceCondition.ValidSignal ? (sourceInfo.EditName == "PC" ? null : sourceInfo.EditName) : null;
                FSLogger.InfoC("Update title. %s1", previewData.title);
            }
            
            // Null unless the source is one of the USB types found connected to a hub.
            previewData.subtitle = GetUSBHubCableSubtitle(sourceInfo.SourceType);

            UIJson = movable ? ResourceSource.SourceLauncherMovable(previewData) : ResourceSource.SourcePreview(previewData);
        }

        protected virtual void BuildSourceLauncherTile(ref ResourceSource.SourceCommonData previewData)
        {
            SourceInfo sourceInfo = parent.SourceInfo;

            previewData.parent_id = parent?.Parent?.ID;
            previewData.source = sourceInfo.SourceType.ToString();
            previewData.connection_state = sourceInfo.ConnectionState;
            previewData.title = sourceInfo.UsbDeviceName ?? sourceInfo.EditName ?? sourceInfo.DetectedName ?? null;
            // Unlike the preview tile, the launcher tile uses the launcher icon fields directly
            // with no fallback.
            previewData.focused_icon = launcherFocusedIconPath;
            previewData.unfocused_icon = launcherUnfocusedIconPath;
            previewData.connection_state = sourceInfo.ConnectionState;

            if (sourceInfo.SourceCategory == SourceCategory.ExtHdmi && ((int)sourceInfo.Conditions & (int)SourceCondition.InstaMode) == (int)SourceCondition.InstaMode)
            {
                previewData.title = ((int)sourceInfo.Conditions & (int)SourceCondition.ValidSignal) == (int)SourceCondition.ValidSignal ? (sourceInfo.EditName == "PC" ? null : sourceInfo.EditName) : null;
                FSLogger.InfoC("Update title. %s1", previewData.title);
            }

            UIJson = ResourceSource.SourceLauncher(previewData, ResourceSource.ComponentType.Launcher);
        }

        protected string GetUSBHubCableSubtitle(SourceType sourceType)
        {
            // Gives no subtitle unless the USB input port is set up and the source type has a hub
            // bit mask.
            if (parent.IsUsbInputPortSetUp() == false ) return null;
            if (!USBHubConnectionSource.ContainsKey(sourceType)) return null;

            int value;
            foreach (KeyValuePair<int, string> k in USBHubConnectionVconfDic)
            {
                Vconf.GetInt(k.Value, out value);
                // All bits of the type's mask must be set in the hub value; the first hub in
                // enumeration order that matches decides the text.
                if ((USBHubConnectionSource[sourceType] & value) == USBHubConnectionSource[sourceType])
                {
                    FSLogger.DebugC("[%s1] %s2 => %d1, ", value, sourceType.ToString(), k.Value);

                    // With a single hub the text carries no hub number; with more hubs, hubs 1 and
                    // 2 and hubs 3 and 4 use differently prefixed keys, each ending in the hub
                    // number.
                    if (CompSourceCommon.NumberOfUsbHubCount == 1)
                    {
                        return ResourceHelper.Text("COM_SID_SMNT_CCDEC_USB_HUB_CABLE");
                    }
                    else
                    {
                        switch (k.Key)
                        {
                            case 1:
                            case 2: return ResourceHelper.Text($"COM_SID_SMNT_CCDEC_USB_HUB_CABLE_{k.Key}");
                            case 3:
                            case 4: return ResourceHelper.Text($"TV_SID_SMNT_CDMAR_USB_HUB_CABLE_{k.Key}");
                            default: break;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the path unchanged only when its file name starts with one of the device icon
        /// prefixes or the path lies in one of the listed folders; any other path, null or empty
        /// gives null.
        /// </summary>
        protected string GetPrincipleDeviceIcon(string path)
        {
            if (!String.IsNullOrEmpty(path))
            {
                var iconName = global::System.IO.Path.GetFileName(path);
                if (iconName?.StartsWith("i_icon_device_") == true || iconName?.StartsWith("r_icon_device_") == true
                    || (path.Contains("/com.quavilor.tv.canalysis-service/") || path.Contains("/canalysis/") || path.Contains("/dlna/"))
                    || path.Contains("/EPMBRLogo/"))
                {
                    return path;
                }
            }
            return null;
        }

        protected bool NeedToFit(string path)
        {
            bool isCanalysis = false;

            if (!String.IsNullOrEmpty(path))
            {
                isCanalysis = path.Contains("/canalysis/") || path.Contains("/com.quavilor.tv.canalysis-service/");
                bool isCBRL = path.Contains("/EPMBRLogo/");
                // True for logo-folder icons, and for analysis-folder icons unless they end with a
                // name in canalysisSourceOnlyIcons; for example an analysis-folder path ending in
                // source_icon_pc.png gives false, while any other analysis-folder file gives true.
                return !(isCanalysis && canalysisSourceOnlyIcons.Any(icon => path.EndsWith(icon))) && (isCanalysis || isCBRL);
            }

            return false;
        }

        /// <summary>
        /// Monitor current source state
        /// </summary>
        private CurrentSourceMonitor currentSourceMonitor = null;
        /// <summary>
        /// Cached result of IsCurrentSource; starts UNKNOWN until the first query or callback.
        /// </summary>
        public CurrentSourceState currentSourceState = CurrentSourceState.UNKNOWN;

        protected void CreateCurrentSourceMonitor(string sourceID = null)
        {
            // No monitor is created with the multiscreen layer, which keeps IsCurrentSource and
            // OnCurrentSourceChanged from ever seeing one.
            if (IsSupportMSLayer)
            {
                FSLogger.ErrorC("[MVP] DO NOT monitor CurrentSource");
            }
            else if (currentSourceMonitor == null && CheckOriginal())
            {
                // Created at most once and only for original placements; it watches the given
                // source ID, or the parent's instance ID when none is given, and reports back to
                // this object.
                currentSourceMonitor = new CurrentSourceMonitor(
                    sourceID ?? parent.InstanceID,
                    GetInterestAPPIDs(),
                    this,
                    "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.coba.newhome-2.0.0/CompSource/CompSource/Base/CompSourceElementBase.cs"
                );
                // Refreshing straight away fetches the initial state instead of waiting for the
                // next change.
                currentSourceMonitor.Refresh();
            }
        }

        public void UpdateCurrentSourceMonitorSourceID(string sourceID)
        {
            // Without a monitor nothing happens; the ID is only swapped, and the state refreshed,
            // while the placement still counts as original.
            if (currentSourceMonitor != null)
            {
                if (CheckOriginal())
                {
                    currentSourceMonitor.UpdateInterestSourceID(sourceID);
                    currentSourceMonitor.Refresh();
                }
            }
            else
            {
                FSLogger.DebugC("IsSupportMSLayer: %s1", IsSupportMSLayer ? "T" : "F");
            }
        }

        private bool CheckOriginal()
        {
            bool isOriginal = false;
            // A component without a parent counts as original only in sidebar mode.
            if (parent.Parent == null)
            {
                isOriginal = CompSourceCommon.IsSidebarMode;
            }
            else
            {
                // Otherwise it counts as original when its grandparent is the source class or its
                // parent is the source layer.
                if (parent.Parent.Parent != null && parent.Parent.Parent.ID == Globals.CLASS_ID_SOURCE)
                {
                    isOriginal = true;
                }
                else if (parent.Parent.ID == Globals.CLASS_ID_SOURCE_LAYER)
                {
                    isOriginal = true;
                }
            }
            //Support Operation Guide
            if (isOriginal || this is CompSourceHdmiElement)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Interface to register event call-backs
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetInterestAPPIDs()
        {
            return null;
        }

        /// <summary>
        /// Interface to get event call-back
        /// </summary>
        public void OnCurrentSourceChanged(bool changed)
        {
            // changed is the new "is current" flag; nothing is rebuilt when it matches the cached
            // state, unless that state is still UNKNOWN.
            bool isOldCurrent = (currentSourceState == CurrentSourceState.CURRENT);
            bool needUpdate = (currentSourceState == CurrentSourceState.UNKNOWN);
            // For example, with a cached UNKNOWN state and changed false, the flags match, but
            // needUpdate is already true, so the tile is rebuilt as NOT_CURRENT.
            if (isOldCurrent == changed)
            {
                FSLogger.InfoC("[%s1] No Change: %s2", parent.ID, changed ? "T" : "F");
            }
            else
            {
                FSLogger.InfoC("[%s1] Change: %s2", parent.ID, changed ? "T" : "F");
                needUpdate = true;
            }

            if (needUpdate)
            {
                if (Update(changed ? CurrentSourceState.CURRENT : CurrentSourceState.NOT_CURRENT))
                {
                    FSLogger.InfoC("[%s1] Update", parent.ID);
                    parent.UpdateItem();
                }

            }

        }

        /// <summary>
        /// Update MS layer logic.
        /// </summary>
        protected void UpdateMSLayer()
        {
            // Applies only when the element has a parent and the multiscreen layer is supported;
            // it rewrites UIJson in place.
            if (Parent != null && IsSupportMSLayer)
            {
                try
                {
                    int loadingDelayed;

                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONFKEY_SMART_UX_FIRST_RUN_FLAG, out loadingDelayed);

                    // If UIJson does not parse, or it has no extension object, the exception is
                    // logged and UIJson is kept as it was.
                    global::System.Text.Json.Nodes.JsonNode value = global::System.Text.Json.Nodes.JsonNode.Parse(UIJson);

                    value["type"] = "MVAddPreview";
                    value["default_focus"] = false;

                    // A first-run flag of 0 gives a select loading time of 20; any other value
                    // gives 0.
                    if (0 == loadingDelayed)
                    {
                        value["select_loading_time"] = 20;
                    }
                    else
                    {
                        value["select_loading_time"] = 0;
                    }

                    // To support CMW
                    var extensions = value["extension"];
                    // Extension defaults are only filled in when missing, so values set by the
                    // tile builders are kept.
                    if (extensions["width"] == null)
                        extensions["width"] = 18;
                    if (extensions["masking"] == null)
                        extensions["masking"] = true;
                    if (extensions["icon_fit"] == null)
                        extensions["icon_fit"] = true;

                    UIJson = value.ToJsonString();
                    FSLogger.ErrorC("[MVP] [%s1]:[%s2]", Parent.ID, UIJson);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("parse error - %s1", e.Message);
                }
            }
        }

        /// <summary>
        /// Analysis-folder icon names that NeedToFit excludes from fitting.
        /// </summary>
        private static readonly List<String> canalysisSourceOnlyIcons = new List<String>
        {
            "source_icon_bd.png",
            "source_icon_game.png",
            "source_icon_hometheater.png",
            "source_icon_pc.png",
            "source_icon_receiver.png",
            "source_icon_soundbar.png",
            "source_icon_stb.png",
            "source_icon_streamingmediaplayer.png"
        };

        /// <summary>
        /// Always set default focus for NOT original.
        /// </summary>
        protected void UpdateDefaultFocus()
        {
            // Original components keep the default focus chosen by the tile builder; a parse
            // failure leaves UIJson unchanged.
            if (parent != null && !parent.IsOriginalComponent())
            {
                FSLogger.DebugC("%s1 is not original", parent.ID);
                try
                {
                    global::System.Text.Json.Nodes.JsonNode value = global::System.Text.Json.Nodes.JsonNode.Parse(UIJson);
                    value["default_focus"] = true;
                    UIJson = value.ToJsonString();
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("parse error - %s1", e.Message);
                }
            }
        }
    };
}
