/*
 * Base class for tile elements that render a channel or source tile from PIGData. Update takes
 * fresh data from the parent CompPIGBase, then fills one UIDataPIGCh through a fixed sequence of
 * setters and serializes it into UIJson with ResourcePIGCh.GeneratePIGCh. Subclasses supply image
 * paths through the abstract getters and may override the title, lock, default-image, tile-data
 * and final UI-data steps. Order matters: SetDefaultImage reads the title and focused icon that
 * SetTitle wrote, and SetUIData runs last, so a subclass can overwrite any earlier field.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public abstract class PIGElementBase : Element
    {
        /// <summary>
        /// Enum.ToString on these undefined values yields "-1", which is the text sent for tiles
        /// that are not TV Plus.
        /// </summary>
        private const AntennaMode InvalidAntennaMode = (AntennaMode)(-1);
        private const ServiceMode InvalidServiceMode = (ServiceMode)(-1);

        /// <summary>
        /// Holds the constructor's data until the first successful UpdateTileData replaces it with
        /// the parent's.
        /// </summary>
        protected PIGData tileData;

        public PIGElementBase(Entity component, PIGData data) : base(component, null)
        {
            this.tileData = data;
        }

        public override void Update()
        {
            // Without a CompPIGBase parent, nothing is rebuilt and UIJson keeps its previous
            // value.
            if (!UpdateTileData())
            {
                return;
            }

            UIDataPIGCh uiData = new UIDataPIGCh();
            SetSourceData(ref uiData);
            SetTitle(ref uiData);
            SetErrorMsg(ref uiData);
            SetLockStatus(ref uiData, this.tileData);
            SetATSCFlag(ref uiData, this.tileData);
            SetTVPlusTvMode(ref uiData, this.tileData);
            // Must follow SetTitle, since the fallback icon and display modes depend on
            // focused_icon and title.
            SetDefaultImage(ref uiData);
            SetUIData(ref uiData);

            this.UIJson = ResourcePIGCh.GeneratePIGCh(uiData);
            FSLogger.ErrorC(UIJson);
        }
        
        private void SetSourceData(ref UIDataPIGCh uiData)
        {
            uiData.extension.source_type = (int)(this.tileData.SourceType);
            uiData.extension.is_tvplus = this.tileData.IsTVPlus;
            uiData.extension.is_pc144 = this.tileData.IsPC144;
            uiData.extension.mbr_index = (int)(this.tileData.MbrIndex);
            uiData.extension.action_play_url = this.tileData.ActionData;
            uiData.extension.action_type = this.tileData.ActionType.ToString();

            var sourceData = LiveTVUtil.GetSourceTextAndIcon(this.tileData.SourceType, (int)this.tileData.MbrIndex, this.tileData.IsTVPlus, true);
            // Name and icon are applied only as a pair. If either is empty, both fields keep
            // whatever the fresh UIDataPIGCh holds.
            if (!string.IsNullOrEmpty(sourceData.Item1) && !string.IsNullOrEmpty(sourceData.Item2))
            {
                uiData.extension.source_name = sourceData.Item1;
                uiData.extension.source_icon_path = sourceData.Item2;
            }
        }

        protected virtual void SetTitle(ref UIDataPIGCh uiData)
        {
            if (this.tileData.HasChannelInfo())
            {
                SetTitleByChannelInfo(ref uiData);
            }
            else
            {
                SetTitleBySourceName(ref uiData);
            }
        }

        protected virtual void SetUIData(ref UIDataPIGCh uiData) { }

        protected virtual void SetDefaultImage(ref UIDataPIGCh uiData)
        {
            // Only applies when SetTitle left no thumbnail. The source-name path never sets one,
            // so it always takes this fallback.
            if (string.IsNullOrEmpty(uiData.focused_icon))
            {
                uiData.focused_icon = GetDefaultFocusedIconPath();

                // Example: channel name and number present but no program name gives title "---",
                // so only the subtitle is shown, and only when unfocused.
                if (string.IsNullOrEmpty(uiData.title) || string.Equals(uiData.title, "---"))
                {
                    uiData.extension.title_display_mode = null;
                    uiData.extension.subtitle_display_mode = "UnfocusedOnly";
                } // [Workaround] Where "---" is, title_display_mode feature doesn't work.
                else
                {
                    uiData.extension.title_display_mode = "UnfocusedOnly";
                    uiData.extension.subtitle_display_mode = null;
                }
            }

            // Set on every update, regardless of whether a thumbnail exists.
            uiData.extension.portait_focus_icon = GetDefaultFocusedPortraitIconPath();
            uiData.unfocused_icon = GetDefaultUnfocusedIconPath();
        }
        protected abstract string GetDefaultFocusedIconPath();
        protected abstract string GetDefaultFocusedPortraitIconPath();
        /// <summary>
        /// By default, no unfocused icon is sent unless a subclass overrides this.
        /// </summary>
        protected virtual string GetDefaultUnfocusedIconPath() { return null; }
        protected abstract string GetNoSignalImagePath();

        protected void SetTitleByChannelInfo(ref UIDataPIGCh uiData)
        {
            uiData.channel_name = this.tileData.ChannelName;
            uiData.channel_number = this.tileData.ChannelNumber;

            // Title priority: the program name; else "---" when both channel name and number
            // exist; else the empty string, which SetDefaultImage treats the same as "---".
            if (!string.IsNullOrEmpty(this.tileData.ProgramName))
            {
                uiData.title = this.tileData.ProgramName;
            }
            else if (!string.IsNullOrEmpty(this.tileData.ChannelName) && !string.IsNullOrEmpty(this.tileData.ChannelNumber))
            {
                uiData.title = "---";
            }
            else
            {
                uiData.title = "";
            }

            uiData.focused_icon = this.tileData.ThumbnailPath;
            // Progress is shown only when both bounds are nonzero. For example, DisplayFrom 100
            // with DisplayUntil 0 gives "0", though both numbers are still sent as text.
            uiData.extension.is_progress = (this.tileData.DisplayFrom != 0 && this.tileData.DisplayUntil != 0) ? "1" : "0";
            uiData.extension.display_from = this.tileData.DisplayFrom.ToString();
            uiData.extension.display_until = this.tileData.DisplayUntil.ToString();
        }

        protected void SetTitleBySourceName(ref UIDataPIGCh uiData)
        {
            // Unlike SetSourceData, this passes false as the last argument and assigns the text
            // without an emptiness check, so the title may be empty or null.
            var sourceData = LiveTVUtil.GetSourceTextAndIcon(this.tileData.SourceType, (int)this.tileData.MbrIndex, this.tileData.IsTVPlus, false);
            uiData.title = sourceData.Item1;
            uiData.extension.is_progress = "0";
        }

        protected virtual bool UpdateTileData()
        {
            // The as-cast returns null for a missing parent or one of another type, and both cases
            // stop Update.
            CompPIGBase parent = this.Parent as CompPIGBase;
            if (parent == null)
            {
                return false;
            }

            this.tileData = parent.tileData;
            return true;
        }

        protected void SetErrorMsg(ref UIDataPIGCh uiData)
        {
            // The same no-signal image serves the not-supported, no-signal and audio-only states.
            // error_msg and not_supported_title are cleared on every update.
            uiData.extension.error_msg = null;
            uiData.extension.not_supported_title = null;
            uiData.extension.not_supported_focused_icon = GetNoSignalImagePath();
            uiData.extension.no_signal_title = ResourceLiveTV.Text(ResourceLiveTV.TextType.NoSignal);
            uiData.extension.no_signal_focused_icon = GetNoSignalImagePath();
            uiData.extension.audio_only_title = ResourceLiveTV.Text(ResourceLiveTV.TextType.AudioOnly);
            uiData.extension.audio_only_focused_icon = GetNoSignalImagePath();
        }

        protected void SetSourceDeviceIcon(ref UIDataPIGCh uiData, PIGData tileData)
        {
            // The three icon fields are reset first, so a tile that no longer qualifies does not
            // keep a stale TV Plus icon.
            uiData.extension.icon_type = null;
            uiData.extension.icon_fit = false;
            uiData.extension.source_icon_url = null;

            // default(SourceType) is the enum's zero value. Only that source combined with TV Plus
            // gets the rectangular, fitted device icon.
            if (tileData.SourceType == default(SourceType) && tileData.IsTVPlus)
            {
                uiData.extension.icon_type = "rect";
                uiData.extension.icon_fit = true;
                uiData.extension.source_icon_url = GetTVPlusDeviceIcon();
            }
        }

        protected virtual void SetLockStatus(ref UIDataPIGCh uiData, PIGData tileData)
        {
            uiData.extension.rating_lock = tileData.IsRatingLocked();
            uiData.extension.manual_lock = tileData.IsManualLocked();
            FSLogger.DebugC($"[{uiData.title}] manual_lock: {(uiData.extension.manual_lock ? "T" : "F")}, rating_lock: {(uiData.extension.rating_lock ? "T" : "F")}");
        }

        private void SetATSCFlag(ref UIDataPIGCh uiData, PIGData tileData)
        {
            uiData.extension.is_atsc30 = tileData.ATSC30;
        }

        private void SetTVPlusTvMode(ref UIDataPIGCh uiData, PIGData tileData)
        {
            // For a TV Plus tile, the tuple's antenna and service modes are sent by name;
            // otherwise both fields are "-1".
            uiData.extension.tvplus_antenna_mode = tileData.IsTVPlus ? tileData.TVPlusTvMode.Item1.ToString() : InvalidAntennaMode.ToString();
            uiData.extension.tvplus_service_mode = tileData.IsTVPlus ? tileData.TVPlusTvMode.Item2.ToString() : InvalidServiceMode.ToString();
        }

        private string GetTVPlusDeviceIcon()
        {
            // Tizen Lite devices use the variant resource with the "_s" suffix.
            if (FSSystemProperty.IsTizenLite)
            {
                return ResourceHelper.GetResourcePathLiveTV("home_i_icon_tvplus_s", "HOME/");
            }

            return ResourceHelper.GetResourcePathLiveTV("home_i_icon_tvplus", "HOME/");
        }

        private void SetExternalDeviceIconPath(ref UIDataPIGCh uiData)
        {
            string sourceId = LiveTVUtil.GetSourceIDForSourceManager(this.tileData.SourceType, (int)this.tileData.MbrIndex);
            SourceManager.GetInstance().GetSourceInfo(sourceId, out SourceInfo sourceInfo);
            // Null-conditionals are needed here because this log runs before the null check on
            // sourceInfo.
            FSLogger.ErrorC($"[{sourceId} Check SourceInfo] Conditions:{FSLogger.GetEnumName(sourceInfo?.Conditions)}, IconPath:{sourceInfo?.IconPath}, OrgIconPath:{sourceInfo?.OrgIconPath}");

            if (sourceInfo == null)
            {
                FSLogger.ErrorC($"Cannot find - [{sourceId} {uiData?.ToString()}]");
                // On a missing SourceInfo, the icon fields are left exactly as they were.
                return;
            }

            bool hasBrandLogo = !string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath);
            FSLogger.DebugC($"[{sourceId} Check Brand Logo] => {uiData.title}, hasBrandLogo: {(hasBrandLogo ? "T" : "F")}");

            // A brand logo is fitted only when a launcher focused icon exists and IconPath still
            // equals OrgIconPath. Both branches send IconPath with a "round" icon type.
            if (hasBrandLogo && sourceInfo.IconPath != null && sourceInfo.IconPath.Equals(sourceInfo.OrgIconPath))
            {
                FSLogger.DebugC($"[{sourceId} Set Brand Logo Image Path] - [{sourceInfo.IconPath}]");
                uiData.extension.icon_type = "round";
                uiData.extension.icon_fit = true;
                uiData.extension.source_icon_url = sourceInfo.IconPath;
            }
            else
            {
                FSLogger.DebugC($"[{sourceId} Set Icon Path] - [{sourceInfo.IconPath}]");
                uiData.extension.icon_type = "round";
                uiData.extension.icon_fit = false;
                uiData.extension.source_icon_url = sourceInfo.IconPath;
            }
        }

        private void SetDefaultSourceDeivceIcon(ref UIDataPIGCh uiData)
        {
            FSLogger.DebugC($"[{FSLogger.GetEnumName(this.tileData.SourceType)}] {uiData.extension.source_category}");
            uiData.extension.icon_type = "round";
            uiData.extension.icon_fit = false;

            // An unlisted category keeps the round, unfitted settings but leaves source_icon_url
            // unchanged.
            switch (uiData.extension.source_category)
            {
                case "GAME_CONSOLE":
                    uiData.extension.source_icon_url = ResourceHelper.GetResourcePathLiveTV("i_icon_device_m_gamepad", "PRINCIPLE");
                    break;
                case "PC":
                    uiData.extension.source_icon_url = ResourceHelper.GetResourcePathLiveTV("i_icon_device_m_pc", "PRINCIPLE");
                    break;
                case "DISC_PLAYER":
                    uiData.extension.source_icon_url = ResourceHelper.GetResourcePathLiveTV("i_icon_device_m_blueray", "PRINCIPLE");
                    break;
                case "HOME_THEATER":
                    uiData.extension.source_icon_url = ResourceHelper.GetResourcePathLiveTV("i_icon_device_m_tvhometheater", "PRINCIPLE");
                    break;
                case "CABLE_BOX":
                    uiData.extension.source_icon_url = ResourceHelper.GetResourcePathLiveTV("i_icon_device_m_cablebox", "PRINCIPLE");
                    break;
            }
        }
    }
}
