/*
 * Builds the launcher tile for one live TV source as UI JSON, rereading the source settings from
 * the parent CompLiveTV on every Update. Update fills a UIDataLauncher with the movable flag,
 * source name and title, then passes it to a helper for that source type. RF tiles get an antenna
 * or service subtitle, TVKey tiles take the operator name and logos, and HDMI, RVU, AV and COMP
 * tiles take their icon and category from the SourceManager. The result is kept in
 * savedLauncherData, so a later subtitle from the delayed lookup can regenerate UIJson and refresh
 * the parent without a full rebuild.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLiveTVElement : Element
    {
        /// <summary>
        /// Source settings for this tile. Update replaces this value with the parent CompLiveTV's
        /// Param each time, so the constructor value only lasts until the first Update.
        /// </summary>
        public LiveTVParameter Param = null;
        /// <summary>
        /// Parent entity seen as a Component. Update and the helpers read status, validity and ID
        /// through it, and Update also requires it to be a CompLiveTV.
        /// </summary>
        public Component ParentComp = null;
        /// <summary>
        /// Last launcher data built by Update. ReadyToUpdateSubtitle edits its subtitle in place
        /// and regenerates UIJson from it. SetLauncherDataRF compares its title with the new one to
        /// decide whether the subtitle is computed now or later.
        /// </summary>
        UIDataLauncher savedLauncherData = new UIDataLauncher();

        ~CompLiveTVElement()
        {
        }

        /// <param name="parent">Component</param>
        /// <param name="param">Live TV parameter</param>
        public CompLiveTVElement(Entity parent, LiveTVParameter param)
            : base(parent)
        {
            this.Param = param;
            this.ParentComp = parent as Component;
        }

        public override void Update()
        {
            // The using block disposes the CheckTime object when the update ends, whether it
            // returns normally or throws. The label records whether the parent is virtual.
            using (new CheckTime("LiveTV::Update [IsVirtual: " + ParentComp.IsVirtual + "]"))
            {
                CompLiveTV comp = this.ParentComp as CompLiveTV;
                // Update works only under a CompLiveTV parent; any other parent type ends in this
                // exception.
                if (comp == null)
                {
                    throw new Exception("parent is null");
                }

                // The settings are reread on each call, so a change to the parent's source, HDMI
                // port or MBR index shows up in the next Update.
                Param = comp.Param;

                UIDataLauncher launcherData = new UIDataLauncher();
                // The movable flag decides which icon the helpers choose. SetLauncherDataTvKey may
                // clear it again when no source logo exists.
                launcherData.is_moveable = this.IsMovableState();
                launcherData.source = Param.Source.ToString();
                // The default title is derived from the source, HDMI port and MBR index. TVKey may
                // replace it, and SetLauncherDataSTB skips the icon and category lookup when it is
                // null.
                launcherData.title = LiveTVUtil.GetSourceText(Param.Source, Param.HdmiPort, Param.MbrIndex, true);
                FSLogger.ErrorC("%s1, %d1, %d2 => %s2, %s3",
                               Param.HdmiPort,  Param.MbrIndex,
                               FSLogger.GetEnumName(Param.Source), launcherData.source, launcherData.title);

                // Sources not listed here fall to default and keep only the source, title and
                // movable flag set above.
                switch (Param.Source)
                {
                    case ParamSource.RF:
                        this.SetLauncherDataRF(ref launcherData);
                        break;
                    case ParamSource.TVKey:
                        this.SetLauncherDataTvKey(ref launcherData);
                        break;
                    case ParamSource.HDMI:
                    case ParamSource.RVU:
                    case ParamSource.AV:
                    case ParamSource.COMP:
                        this.SetLauncherDataSTB(ref launcherData);
                        break;
                    default:
                        break;
                }

                // Saved before UIJson is generated, so later subtitle callbacks and the next RF
                // title comparison start from this data.
                this.savedLauncherData = launcherData;
                this.UIJson = ResourceLiveTV.GenerateLauncherIcon(savedLauncherData);
            }
        }

        /// <summary>
        /// True only while the parent component's status is Component.Status.MOVE; every other
        /// status yields false.
        /// </summary>
        private bool IsMovableState()
        {
            if (ParentComp.GetStatus() == Component.Status.MOVE)
            {
                FSLogger.DebugC("{0} is MovableState.", ParentComp.ID);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Output the file path associated with tv source name
        /// </summary>
        /// <param name="sourceName">Source name</param>
        /// <param name="isMovable">If the module is movable</param>
        /// <returns>Return the file path for the brand logo if it has brand logo. Return null if no associated logo exists</returns>
        private string GetLogoIconPath(string sourceName, bool isMovable)
        {
            // The lookup ID is built from Param, not from sourceName. sourceName appears only in
            // the log messages below.
            SourceInfo sourceInfo;
            SourceManager.GetInstance().GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(Param.Source, Param.HdmiPort, Param.MbrIndex), out sourceInfo);
            FSLogger.ErrorC($"[Check SourceInfo] Conditions:{sourceInfo?.Conditions}, IconPath:{sourceInfo?.IconPath}, OrgIconPath:{sourceInfo?.OrgIconPath}");
            if (sourceInfo != null)
            {
                // A custom icon is one whose IconPath differs from OrgIconPath. A null IconPath
                // makes the comparison null rather than false, so it counts as no custom icon.
                if (sourceInfo.IconPath?.Equals(sourceInfo.OrgIconPath) == false) //custom icon exist
                {
                    if (isMovable)
                    {
                        // In move mode a custom icon is returned directly, before any brand logo
                        // check.
                        return sourceInfo.IconPath;
                    }
                    else if (!sourceInfo.Conditions.HasFlag(SourceCondition.CONNECT) || sourceInfo.Conditions.HasFlag(SourceCondition.FOCUSED))
                    {
                        // A non-movable tile with a custom icon gets no logo when the source is
                        // not connected or is focused. A connected, unfocused source falls through
                        // to the brand logo checks.
                        return null;
                    }
                }

                // A brand logo exists when LauncherFocusedIconPath is set. Movable tiles still
                // show IconPath, and the others show the focused launcher icon.
                bool hasBrandLogo = !string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath);
                FSLogger.DebugC($"[Check Brand Logo] {sourceName} => {hasBrandLogo}");
                if (hasBrandLogo)
                {
                    var result = (isMovable) ? sourceInfo.IconPath : sourceInfo.LauncherFocusedIconPath;
                    FSLogger.DebugC($"[Set Brand Logo Image Path] - [{result}]");
                    return (result);
                }
                else if (isMovable)
                {
                    FSLogger.InfoC($"isMovable [{isMovable}] hasBrandLogo [{hasBrandLogo}]. return {sourceInfo.IconPath}");
                    // With no brand logo, a movable tile falls back to IconPath; a non-movable
                    // tile continues to the null return.
                    return (sourceInfo.IconPath);
                }
            }
            else
            {
                FSLogger.ErrorC($"Cannot find - [{sourceName}]");
            }
            // Null covers a missing SourceInfo as well as a non-movable source that has no brand
            // logo.
            return null;
        }

        private void SetLauncherDataSTB(ref UIDataLauncher launcherData)
        {
            // With a null title, both focused_icon and source_category keep whatever Update left
            // in them.
            if (launcherData.title != null)
            {
                launcherData.focused_icon = GetLogoIconPath(launcherData.title, launcherData.is_moveable);
                SourceInfo sourceInfo;
                // Same lookup ID as in GetLogoIconPath, repeated here to read the category. A
                // missing entry leaves source_category null.
                SourceManager.GetInstance().GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(Param.Source, Param.HdmiPort, Param.MbrIndex), out sourceInfo);
                launcherData.source_category = (sourceInfo != null) ? sourceInfo.SourceCategory.ToString() : null;
                FSLogger.InfoC($"source category: {launcherData.source_category}");
            }
        }

        /// <summary>
        /// Callback passed to LiveTVUtil.GetAntennaCountForKOR in SetLauncherDataRF. While the
        /// parent is valid it reruns Update, so the antenna count check is made again, then asks
        /// the parent to refresh its item. Counts that arrive while the parent is not valid change
        /// nothing.
        /// </summary>
        private void OnAntennaCountChanged(int count)
        {
            FSLogger.DebugC("OnAntennaCountChanged {0} (valid: {1})", count, ParentComp.Valid ? "true" : "false");
            if (ParentComp.Valid)
            {
                Update();
                ParentComp.UpdateItem();
            }
        }

        /// <summary>
        /// Applies a subtitle found by the delayed lookup in GetSubtitle. It edits
        /// savedLauncherData rather than rerunning Update, so the rest of the tile is not rebuilt.
        /// </summary>
        private void ReadyToUpdateSubtitle(string subtitle)
        {
            FSLogger.DebugC("ReadyToUpdateSubtitle to {0} (ParentComp.Valid: {1})", subtitle, ParentComp.Valid ? "true" : "false");
            // Nothing changes when the subtitle is the same or the parent is not valid; the log
            // line below is written in both cases.
            if (savedLauncherData.subtitle != subtitle && ParentComp.Valid)
            {
                savedLauncherData.subtitle = subtitle;
                this.UIJson = ResourceLiveTV.GenerateLauncherIcon(savedLauncherData);
                this.ParentComp.UpdateItem();
            }
            else
            {
                FSLogger.DebugC($"subtitle is already updated [{subtitle}]");
            }
        }

        private void SetLauncherDataTvKey(ref UIDataLauncher launcherData)
        {
            CompLiveTV comp = (CompLiveTV)this.ParentComp;
            // Without an operator name the tile keeps the source, title and icon that Update set.
            if (comp?.TVKeyOperatorName != null)
            {
                FSLogger.DebugC($"Set LiveTV element to TVKey [{comp?.TVKeyOperatorName}, {comp?.TVKeyOperatorLogo}, {comp?.TVKeyOperatorSourceLogo}]");
                // The source is forced to "TVKEY" and the subtitle cleared, replacing the values
                // Update set for this source.
                launcherData.source = "TVKEY";
                launcherData.title = comp?.TVKeyOperatorName;
                launcherData.subtitle = null;

                if (launcherData.is_moveable)
                {
                    // A movable tile without a source logo loses its movable flag and shows the
                    // operator logo, so the generated icon is not movable.
                    if (string.IsNullOrEmpty(comp?.TVKeyOperatorSourceLogo))
                    {
                        launcherData.is_moveable = false;
                        launcherData.focused_icon = comp?.TVKeyOperatorLogo;
                    }
                    else
                    {
                        launcherData.focused_icon = comp?.TVKeyOperatorSourceLogo;
                    }
                }
                else
                {
                    // Non-movable tiles always show the operator logo, even when a source logo
                    // exists.
                    launcherData.focused_icon = comp?.TVKeyOperatorLogo;
                }
            }
            else
            {
                FSLogger.Error("TVKeyOperatorName is null");
            }
        }

        private void SetLauncherDataRF(ref UIDataLauncher launcherData)
        {
            // The country code picks the subtitle rule. Code 8 always gets "& " plus the cable
            // subtitle text. Code 2 gets a subtitle only with more than one antenna, and every
            // other code always gets one.
            int digitalCountryCode = LiveTVUtil.GetDigitalCountryCode();
            if (digitalCountryCode == 8)
            {
                FSLogger.DebugC($"[DigitalCountryCode] {digitalCountryCode}");
                launcherData.subtitle = "& " + ResourceLiveTV.Text(ResourceLiveTV.TextType.CABLE_SUBTITLE);
            }
            else
            {
                // The count is read, and OnAntennaCountChanged is passed along with it, for every
                // code except 8, though the count only affects the decision for code 2.
                int antennaCount = LiveTVUtil.GetAntennaCountForKOR(OnAntennaCountChanged);
                FSLogger.DebugC($"[DigitalCountryCode] {digitalCountryCode}, [AntennaCount] {antennaCount}");
                // Example: code 2 with one antenna leaves the subtitle unset on this new launcher
                // data. Code 2 with two antennas, or any other code with any count, goes on to set
                // a subtitle.
                if ((digitalCountryCode != 2) || ((digitalCountryCode == 2) && (antennaCount > 1)))
                {
                    object[] param = { digitalCountryCode };
                    // If the title differs from the last built tile, the subtitle is computed now
                    // and synchronously. Otherwise the previous subtitle is reused at once and
                    // checked again later.
                    if (savedLauncherData != null && launcherData.title != savedLauncherData.title)
                    {
                        launcherData.subtitle = this.GetSubtitle(param, false);
                        FSLogger.InfoC($"livetv tile is changed. Update subtitle [{launcherData.subtitle}]");
                    }
                    else
                    {
                        launcherData.subtitle = savedLauncherData?.subtitle;
                        FSLogger.InfoC($"lazy update. use prev subtitle [{launcherData.subtitle}]");
                        // Delayed check scheduled through FSParallelThread.Task with a 5000 ms
                        // delay. If it finds a subtitle different from savedLauncherData,
                        // GetSubtitle sends an event that applies it.
                        FSParallelThread.Task(o => { this.GetSubtitle(param, true); return null; }, null, false, delayTimeMs: 5000);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the RF antenna mode to subtitle text. AIR gives the air or digital text depending
        /// on the country code, CABLE gives the cable text, and SATELLITE gives a name per service
        /// mode. Any other mode gives an empty string. obj must be the object array built in
        /// SetLauncherDataRF, with the country code as an int at index 0.
        /// </summary>
        private string GetSubtitle(object obj, bool lazyUpdate)
        {
            var param = (object[])obj;
            int digitalCountryCode = (int)param[0];

            TvMode tvMode;
            // Reads the TV mode that RF would use on a source change; its antenna and service
            // modes drive the switches below.
            Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.RF, out tvMode);

            AntennaMode antennaMode = tvMode.antennaMode;
            ServiceMode serviceMode = tvMode.serviceMode;
            FSLogger.InfoC($"[antennaMode] {FSLogger.GetEnumName(antennaMode)}, [serviceMode] {FSLogger.GetEnumName(serviceMode)}, [digitalCountryCode] {digitalCountryCode}");

            // Stays empty for antenna modes other than AIR, CABLE and SATELLITE.
            string newtitle = "";
            switch (antennaMode)
            {
                case AntennaMode.AIR:
                    // The listed country codes show the air text; any code not listed shows the
                    // digital text.
                    switch (digitalCountryCode)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 34:
                        case 44:
                        case 50:
                        case 63:
                        case 64:
                        case 65:
                        case 67:
                        case 69:
                        case 71:
                        case 72:
                        case 73:
                        case 74:
                        case 80:
                        case 87:
                            newtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.AIR);
                            break;
                        default:
                            newtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.DIGITAL);
                            break;
                    }
                    break;
                case AntennaMode.CABLE:
                    newtitle = ResourceLiveTV.Text(ResourceLiveTV.TextType.CABLE);
                    break;
                case AntennaMode.SATELLITE:
                    newtitle = SatelliteServiceName(serviceMode, digitalCountryCode);
                    break;
                default:
                    break;
            }
            FSLogger.InfoC($"LiveTV subtitle [{newtitle}]");

            // Only the delayed call pushes a change. The sent callback reaches
            // ReadyToUpdateSubtitle, which checks the value and parent validity again before
            // applying it. The synchronous call just returns the text.
            if (lazyUpdate && savedLauncherData.subtitle != newtitle)
            {
                FSEventManager.Send(o =>
                {
                    FSLogger.ErrorC($"Update LiveTV subtitle [{savedLauncherData.subtitle} -> {newtitle}]");
                    ReadyToUpdateSubtitle(newtitle);
                });
            }

            return newtitle;
        }

        /// <summary>
        /// Returns the display text for a satellite service mode. Several modes share the generic
        /// satellite text, and any mode not listed falls back to it as well.
        /// </summary>
        private string SatelliteServiceName(ServiceMode serviceMode, int digitalCountryCode)
        {
            string ret;
            switch (serviceMode)
            {
                case ServiceMode.ASTRA_DIGITAL_RADIO:
                case ServiceMode.CLEAR_CUBE_HD:
                case ServiceMode.CLEAR_CUBE_SD:
                case ServiceMode.CSAT_3A:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SATELLITE);
                    break;
                case ServiceMode.HYPSAT_TV:
                case ServiceMode.NOOS:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.HYPSAT_TV);
                    break;
                case ServiceMode.FREESAT:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.FREESAT);
                    break;
                case ServiceMode.TIVUSAT:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TIVUSAT);
                    break;
                case ServiceMode.SKY:
                    // SKY chooses its text by country code: codes 14 and 42 each have their own
                    // text, and any other code uses the SKY_DE text.
                    if (digitalCountryCode == 14)
                    {
                        ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKY_UK);
                    }
                    else if (digitalCountryCode == 42)
                    {
                        ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKY_IRELAND);
                    }
                    else
                    {
                        ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKY_DE);
                    }
                    break;
                case ServiceMode.FREETOUR:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.FREETOUR);
                    break;
                case ServiceMode.TELECENTER:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TELECENTER);
                    break;
                case ServiceMode.FOXSAT_HD:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.FOXSAT_HD);
                    break;
                case ServiceMode.STRIPE_TV:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.STRIPE_TV);
                    break;
                case ServiceMode.TV_TUR:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_TUR);
                    break;
                case ServiceMode.TV_TUR_FTA:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_TUR_FTA);
                    break;
                case ServiceMode.KA_SAT:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.KA_SAT);
                    break;
                case ServiceMode.XPLORE:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.XPLORE);
                    break;
                case ServiceMode.WENWEI:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.WENWEI);
                    break;
                case ServiceMode.GLOBAL_SATELLITE:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.GLOBAL_SATELLITE);
                    break;
                case ServiceMode.FRANSAT:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.FRANSAT);
                    break;
                case ServiceMode.HD_PLUS:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.HD_PLUS);
                    break;
                case ServiceMode.MI_SAT:
                case ServiceMode.RADOST_TV:
                case ServiceMode.AL_HILWAH:
                case ServiceMode.BBTV:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SATELLITE);
                    break;
                case ServiceMode.SKYNETWORK:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKYNETWORK);
                    break;
                case ServiceMode.RAYCOM_GEN:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.RAYCOM_GEN);
                    break;
                case ServiceMode.GALAXY_SATELLITE:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.GALAXY_SATELLITE);
                    break;
                case ServiceMode.TIANTONG_SATELLITE:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TIANTONG_SATELLITE);
                    break;
                case ServiceMode.SKYBOX:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKYBOX);
                    break;
                case ServiceMode.HAIYAN:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.HAIYAN);
                    break;
                case ServiceMode.SUNNIWA:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SUNNIWA);
                    break;
                case ServiceMode.CHINA_SATELLITE:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.CHINA_SATELLITE);
                    break;
                case ServiceMode.NILESAT:
                case ServiceMode.RCS:
                case ServiceMode.GLOBECAST:
                case ServiceMode.OTV:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SATELLITE);
                    break;
                case ServiceMode.DIGITURK:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.DIGITURK);
                    break;
                case ServiceMode.D_SMART:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.D_SMART);
                    break;
                case ServiceMode.TURKSAT:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TURKSAT);
                    break;
                case ServiceMode.CANAL_DIGITAAL:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.CANAL_DIGITAAL);
                    break;
                case ServiceMode.TV_VLAANDEREN:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_VLAANDEREN);
                    break;
                case ServiceMode.SKYLINK:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SKYLINK);
                    break;
                case ServiceMode.ORANGE_TV:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.ORANGE_TV);
                    break;
                case ServiceMode.CYFRA_PLUS:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.CYFRA_PLUS);
                    break;
                case ServiceMode.NC_PLUS:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.NC_PLUS);
                    break;
                case ServiceMode.POLSAT:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.POLSAT);
                    break;
                case ServiceMode.TELEKOM:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TELEKOM);
                    break;
                case ServiceMode.M7:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.M7);
                    break;
                case ServiceMode.TELESAT:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.TELESAT);
                    break;
                case ServiceMode.SMART_HD:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SMART_HD);
                    break;
                default:
                    ret = ResourceLiveTV.Text(ResourceLiveTV.TextType.SATELLITE);
                    break;
            }

            return ret;
        }
    }
}
