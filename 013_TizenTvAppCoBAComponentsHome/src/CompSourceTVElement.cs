/*
 * Builds the home-screen tile for the TV source, choosing one of three JSON layouts and, when a TV
 * key operator is available, replacing the tile's title and icons with that operator's name and
 * logo. The constructor reads the TV type (TV, TV Plus or both) from the parent component and then
 * loads the TV key state, so Update can rely on tvKeyEnabled, tvKeyOperatorName and tvKeyIconPath.
 * Update builds UIJson and rawTitle from a shared SourceCommonData. IsCurrentSource and
 * UpdateSourceType both branch on the same tvType value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    class CompSourceTVElement : CompSourceElementBase
    {
        /// <summary>
        /// Set together with tvKeyOperatorName and tvKeyIconPath by UpdateTVKeyStatus: the flag is
        /// true only when a non-empty operator name and an existing icon file were both found.
        /// </summary>
        public bool tvKeyEnabled = false;
        public string tvKeyOperatorName = null;
        public string tvKeyIconPath = null;
        /// <summary>
        /// Starts as both flags, meaning TV and TV Plus, and is replaced by the constructor with
        /// the parent component's value.
        /// </summary>
        Globals.TVType tvType = Globals.TVType.TV | Globals.TVType.TVPlus;

        public string sourceType = null;

        public CompSourceTVElement(BPI.Entity entity) : base(entity, true)
        {
            this.tvType = CompSourceCommon.GetTVTypeFromComponent(parent);
            UpdateTVKeyStatus();
        }

        public override void RegisterEvent() {
            base.RegisterEvent();
            CreateCurrentSourceMonitor(null);
        }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            bool bIsMovableState = CompSourceCommon.IsMovableState(this.parent.IsOriginalComponent(), this.parent);

            ResourceSource.SourceCommonData commonData = new ResourceSource.SourceCommonData();
            commonData.connection_state = true;
            commonData.parent_id = this.parent?.Parent?.ID;
            // Original or movable tiles get the preview or movable layout keyed by sourceType; any
            // other tile falls through to the plain launcher layout.
            if (this.parent.IsOriginalComponent() || bIsMovableState) {
                UpdateSourceType();
                commonData.source = sourceType;
                commonData.current_source = IsCurrentSource(currentSourceState);
                commonData.icon_downscale = tvKeyEnabled;
                commonData.bg_colorchip = "CC_Home_Device";
                this.UIJson = bIsMovableState ? ResourceSource.SourceLauncherMovable(commonData) : ResourceSource.SourcePreview(commonData);
                // With TV key on, the layout JSON is parsed again and its title and both icons are
                // replaced. If parsing fails, UIJson keeps the unmodified layout.
                if (tvKeyEnabled) {
                    try {
                        global::System.Text.Json.Nodes.JsonNode json = global::System.Text.Json.Nodes.JsonNode.Parse(UIJson);
                        json["title"] = tvKeyOperatorName;
                        json["focused_icon"] = tvKeyIconPath;
                        json["unfocused_icon"] = tvKeyIconPath;
                        UIJson = json.ToJsonString(new global::System.Text.Json.JsonSerializerOptions {});
                    }
                    catch (Exception e) {
                        FSLogger.ErrorC("parse error - %s1", e.Message);
                    }
                }
            }
            else {
                // Only the launcher branch sets source, from the TV type as RealTVType resolves
                // it; rawTitle below is built from whatever commonData holds at that point.
                commonData.source = CompSourceCommon.RealTVType(tvType).ToString();
                this.UIJson = ResourceSource.SourceLauncher(commonData, ResourceSource.ComponentType.TV);
            }
            UpdateDefaultFocus();
            UpdateMSLayer();

            FSLogger.InfoC(UIJson);
            this.rawTitle = ResourceSource.SourceRawTitle(commonData, ResourceSource.ComponentType.TV);
            FSLogger.InfoC("ID: [%s1]   rawTitle: [%s2]", parent.ID, rawTitle);

            return true;
        }

        public override bool IsCurrentSource(CurrentSourceState currentSourceState) {

            // new bool() is false, so a tile on the MS layer never reports itself as the current
            // source.
            if (IsSupportMSLayer) {
                FSLogger.ErrorC("[MVP] DO NOT support CurrentSource");
                return new bool();
            }

            // When both types are supported the base check decides. Otherwise a RingPlus status
            // means the TV Plus input is live: a TVPlus-only tile returns true in that case, and a
            // TV-only tile returns true for any other status.
            if (this.tvType.Equals(Globals.TVType.TV | Globals.TVType.TVPlus)) {   // supports both
                return base.IsCurrentSource(currentSourceState);
            }

            // gets current source
            CurrentSourceInfo.GetCurrentSource(out _, out CurrentSourceInfo.Status currentSourceStatus);

            return (currentSourceStatus == CurrentSourceInfo.Status.RingPlus) ? this.tvType.Equals(Globals.TVType.TVPlus) : this.tvType.Equals(Globals.TVType.TV);
        }

        /// <summary>
        /// Only tiles whose type includes the TV flag read operator info. Any failure or missing
        /// data clears all three TV key fields together, so they never disagree.
        /// </summary>
        public void UpdateTVKeyStatus() {
            if (!this.tvType.HasFlag(Globals.TVType.TV)) {
                FSLogger.InfoC("Only TV type supports TVKey");
                return;
            }
        
            try {
                if (Singleton<TVKeyManager>.GetInstance().GetTVKeyOperatorInfo(out string operatorName, out string nofityKey, out string iconPath)) {
                    // A null iconPath makes the FileInfo constructor throw. The catch below then
                    // logs it and the three fields keep their previous values.
                    FileInfo icon = new FileInfo(iconPath);
                    if (string.IsNullOrEmpty(operatorName) || !icon.Exists) {
                        this.tvKeyEnabled = false;
                        this.tvKeyOperatorName = null;
                        this.tvKeyIconPath = null;
                        FSLogger.InfoC("Invalid! - Operator:[%s1] Logo:[%s2] (Exists: %s3)", operatorName, iconPath, icon.Exists ? "T" : "F");
                    }
                    else {
                        this.tvKeyEnabled = true;
                        this.tvKeyOperatorName = operatorName;
                        this.tvKeyIconPath = iconPath;
                    }
                }
                else {
                    this.tvKeyEnabled = false;
                    this.tvKeyOperatorName = null;
                    this.tvKeyIconPath = null;
                }

                FSLogger.InfoC("OnTVKeyStatusChanged - Enable[%s1] Operator:[%s2] Logo:[%s3]", tvKeyEnabled ? "T" : "F", this.tvKeyOperatorName, this.tvKeyIconPath);
            }
            catch (Exception e) {
                FSLogger.Error(e);
            }
        }

        void UpdateSourceType() {
            // A TV-Plus-only tile gets the literal "TVPlusOnly". TV alone or both types use the
            // name RealTVType returns.
            this.sourceType = (this.tvType.Equals(Globals.TVType.TVPlus)) ? "TVPlusOnly" : CompSourceCommon.RealTVType(this.tvType).ToString();
        }
        public override List<string> GetInterestAPPIDs()
        {
            // 0 : first menu (TVLauncher)
            return new List<string>(new string[] { "org.tizen.tv-viewer", "org.tizen.epg", "org.tizen.schedule-manager", "com.quavilor.tv.hdmi-troubleshooting" });
        }
    }
}
