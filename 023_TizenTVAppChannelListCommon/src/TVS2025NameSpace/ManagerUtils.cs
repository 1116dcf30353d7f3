/*
 * Answers channel-list questions about the current TV state: whether the list is in remote-channel
 * mode, which action a UI event should trigger, whether a feature is offered for a category, which
 * lock mode applies, and what state a button has. GetAction and IsSupport consult
 * IsRemoteChannelMode first, so remote mode overrides their other rules. Remote mode and lock mode
 * are read from the system once and then kept in nullable fields for the life of the shared
 * instance reached through Instance. The other checks query TVConfig, TVState, SpecInfo and
 * TVServiceAPIWrapper on every call, and button states are delegated to ButtonStates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.System.Information;
using Tizen.TV.System.Mbr;

using static Tizen.TV.Broadcast.TVService.API.Interface.Instance;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    public class ManagerUtils
    {
        public ManagerUtils() { }

        // Singleton instance
        private static readonly Lazy<ManagerUtils> lazy = new Lazy<ManagerUtils>(() => new ManagerUtils());
        /// <summary>
        /// Null until a usable activity index has been read; after that it holds the cached answer.
        /// </summary>
        private bool? isRemoteChannelMode = null;

        // Singleton access point
        public static ManagerUtils Instance { get { return lazy.Value; } }

        /// <summary>
        /// Remote-channel mode needs two things: a current source that is neither invalid nor TV,
        /// and an MBR activity mode of InternalforTV or InternalforTVThumbnail. For example, source
        /// TV with InternalforTV gives false, while another valid source with
        /// InternalforTVThumbnail gives true.
        /// </summary>
        public bool IsRemoteChannelMode()
        {
            Logger.Debug("");
            // Once stored, this value is returned for the lifetime of the instance, and later
            // source or activity changes are not read again.
            if (isRemoteChannelMode != null)
            {
                Logger.Debug($"Return stored value [{isRemoteChannelMode}]");
                return (bool)isRemoteChannelMode;
            }

            Logger.Debug("calling mbr");
            MbrActivityIndex activeIndex = Mbr.GetActivityIndex();
            Logger.Debug("ActiveIndex=" + activeIndex);

            // An invalid index returns false without storing it, so the next call queries MBR
            // again.
            if (activeIndex == MbrActivityIndex.InvalidActivityIndex)
            {
                Logger.Error("Mbr.GetActivityIndex() == InvalidActivityIndex");
                return false;
            }

            Logger.Debug("Getting CurrentActivityInfo");
            // From here on the result is cached, and it stays false unless the conditions below
            // match.
            isRemoteChannelMode = false;
            // The -1 cast marks the case with no activity info, so a null activityInfo matches
            // neither internal mode and the result stays false.
            MbrActivityMode i_currentActivityMode = (MbrActivityMode)(-1);
            Mbr.GetCurrentActivityInfo(out ActivityInfoUnit activityInfo);
            if (activityInfo != null)
            {
                i_currentActivityMode = activityInfo.activityMode;
            }

            Source currentSource = TVState.Instance.GetCurrentSource();
            if ((currentSource != Source.Invalidsource)
                && (currentSource != Source.TV)
                && ((i_currentActivityMode == MbrActivityMode.InternalforTV)
                    || (i_currentActivityMode == MbrActivityMode.InternalforTVThumbnail)))
            {
                isRemoteChannelMode = true;
            }

            Logger.Info($"m_isRemoteChannelMode = [{isRemoteChannelMode}]");
            return (bool)isRemoteChannelMode;
        }

        /// <summary>
        /// Maps a UI event to the action the caller should run, and features not listed fall
        /// through to AppAction.Unknown. In the two delete-related cases remote mode is checked
        /// before anything else.
        /// </summary>
        public AppAction GetAction(AppActionFeature appActionFeature, AppStateArguments arguments)
        {
            switch (appActionFeature)
            {
                case AppActionFeature.OnRestoreDeleteButtonClicked:
                    {
                        if (IsRemoteChannelMode())
                        {
                            return AppAction.CallOnRestoreRemoteClicked;
                        }
                        else if (!SpecInfo.Instance.IsPalSpec && !arguments.AllSelectedChannelsAreRemembered)
                        {
                            // Outside PAL spec, a selection that contains any channel not
                            // remembered turns the button into Add; otherwise it deletes.
                            return AppAction.CallOnAddClicked;
                        }
                        else
                        {
                            return AppAction.CallOnDeleteClicked;
                        }
                    }
                case AppActionFeature.OnDeleteClicked:
                    {
                        if (IsRemoteChannelMode())
                        {
                            Logger.Debug("");
                            return AppAction.CallDeleteRemoteChannel;
                        }
                        else if (SpecInfo.Instance.BroadcastTVStandard != BroadcastTVStandard.DVB)
                        {
                            Logger.Debug("");
                            // Non-DVB standards ask for confirmation, while DVB takes its own
                            // SpecificationDVB path below.
                            return AppAction.CallOnConfirmDelete;
                        }
                        else
                        {
                            Logger.Debug("");
                            return AppAction.SpecificationDVB;
                        }
                    }
                case AppActionFeature.DeleteChannelsToast:
                    {
                        // Only DVB shows a toast after deletion; other standards do nothing.
                        if (SpecInfo.Instance.BroadcastTVStandard == BroadcastTVStandard.DVB)
                        {
                            Logger.Debug("");
                            return AppAction.ShowToast;
                        }
                        else
                        {
                            Logger.Debug("");
                            return AppAction.DoNothing;
                        }
                    }
                case AppActionFeature.OnChangeNumberButtonClicked:
                    {
                        var channelType = arguments.ChannelTypeOfFirstSelectedChannel;
                        // The change-number mode depends only on the channel type of the first
                        // selected channel, and any mode not listed maps to
                        // ChangeNumberNotSupport.
                        var mode = ButtonStates.GetChangeNumberMode(channelType);

                        switch (mode)
                        {
                            case ChangeNumberMode.InsertForAnalog:
                                return AppAction.ChangeNumberAnalog;

                            case ChangeNumberMode.InsertForDigital:
                                return AppAction.ChangeNumberDigital;

                            case ChangeNumberMode.InsertForAstra:
                                return AppAction.ChangeNumberAstra;

                            case ChangeNumberMode.Swap:
                                return AppAction.ChangeNumberSwap;

                            case ChangeNumberMode.NotSupport:
                            default:
                                return AppAction.ChangeNumberNotSupport;
                        }
                    }
                default:
                    break;
            }

            return AppAction.Unknown;
        }

        /// <summary>
        /// 버튼의 상태와 이미지 정보를 반환
        /// </summary>
        /// <param name="featureType">Button Type</param>
        /// <param name="arguments">App state arguments</param>
        /// <returns>ButtonState object(IsEnabled, ImageNormal, ImageFocused, ImagePressed, ImageDimmed)</returns>
        public ButtonState GetButtonState(Feature featureType, AppStateArguments arguments)
        {
            // Each known feature is handed to its ButtonStates helper, and any other feature gets
            // a default-constructed ButtonState.
            switch (featureType)
            {
                case Feature.Delete:
                    Logger.Debug("GetButtonState for Delete");
                    return ButtonStates.GetStateForDeleteButton(arguments);
                case Feature.Lock:
                    Logger.Debug("GetButtonState for Lock");
                    return ButtonStates.GetStateForLockButton(arguments);
                case Feature.RenameChannel:
                    Logger.Debug("GetButtonState for RenameChannel");
                    return ButtonStates.GetStateForRenameButton(arguments);
                case Feature.ChangeNumber:
                    Logger.Debug("GetButtonState for ChangeNumber");
                    return ButtonStates.GetStateForChangeNumberButton(arguments);
                case Feature.CopyChannel:
                    Logger.Debug("GetButtonState for CopyChannel");
                    return ButtonStates.GetStateForCopyButton(arguments);
                case Feature.RestoreTVPlusChannel:
                    Logger.Debug("GetButtonState for RestoreTVPlusChannel");
                    return ButtonStates.GetStateForRestoreTVPlusChannel(arguments);
                default:
                    Logger.Debug("GetButtonState default");
                    return new ButtonState();
            }
        }

        /// <summary>
        /// Cached lock mode, null until the service-operator spec has been read once.
        /// </summary>
        private LockMode? lockMode = null;

        /// <summary>
        /// Returns TimedChildLock only when the service-operator spec tag reads 1, and Child
        /// otherwise.
        /// </summary>
        public LockMode GetLockMode()
        {
            if (!(lockMode is null))
            {
                Logger.Debug($"Return stored value [{lockMode}]");
                return (LockMode)lockMode;
            }

            // The spec app wrapper is disposed when this block ends, after the value has been
            // read.
            using (var sospecApp = TVServiceAPIWrapper.Instance.ServiceOperatorSpecApp)
            {
                // Without the spec API, Child is returned but not cached, so a later call tries
                // again.
                if (sospecApp is null)
                {
                    Logger.Error("Failed to get SOSpecAppAPI");
                    return LockMode.Child;
                }

                // If Get fails, value stays 0, so Child is chosen and cached.
                int value = 0;
                if (sospecApp.Get(ServiceOperatorSpecTag.SOSPEC_TAG_SUPPORT_TIMED_CHILD_LOCK, ref value))
                {
                    Logger.Info($"SOSPEC_TAG_SUPPORT_TIMED_CHILD_LOCK : {(value == 1 ? "TRUE" : "FALSE")}");
                }

                lockMode = value == 1 ? LockMode.TimedChildLock : LockMode.Child;
            }

            // The cast holds because every path that reaches this line has assigned lockMode.
            return (LockMode)lockMode;
        }

        /// <summary>
        /// Reports whether a feature is offered for a category. Remote-channel mode turns off every
        /// feature, and any feature not handled below returns false.
        /// </summary>
        public bool IsSupport(Feature featureType, Category category)
        {
            Logger.Debug($"featureType={featureType}, category={category}");

            if (IsRemoteChannelMode())
            {
                Logger.Error("Not supported for RemoteChannelMode");
                return false;
            }

            bool ret = false;
            switch (featureType)
            {
                case Feature.ChangeNumber:
                    ret = IsSupportChangeNumber(category);
                    break;
                case Feature.Lock:
                    // Lock is never offered for the Usa or LaKrKorea countries; elsewhere it
                    // follows the TV's lock support.
                    if (TVConfig.Instance.GetCountry() != SystemSettingsCountry.Usa &&
                        TVConfig.Instance.GetCountry() != SystemSettingsCountry.LaKrKorea)
                    {
                        ret = TVConfig.Instance.IsLockSupport();
                    }
                    break;
                case Feature.Delete:
                    ret = IsSupportDelete();
                    break;
                case Feature.Search:
                    var tvMode = TVState.Instance.GetTVMode();
                    // Search needs a satellite antenna and the All category, and a null TV mode
                    // means it is not supported.
                    if ((tvMode != null) && (tvMode.antennaMode == AntennaMode.Satellite) &&
                        (category.id == Category.ID.All))
                    {
                        ret = true;
                    }
                    break;
                case Feature.RenameChannel:
                    ret = HasAnalogChannels(category);
                    break;
                case Feature.CopyChannel:
                    var tvModeCopy = TVState.Instance.GetTVMode();
                    // Copy needs a satellite antenna, analog service mode and the All category all
                    // at once.
                    if ((tvModeCopy != null) && (tvModeCopy.antennaMode == AntennaMode.Satellite) &&
                        (tvModeCopy.serviceMode == ServiceMode.Analog) && (category.id == Category.ID.All))
                    {
                        ret = true;
                    }
                    break;
                case Feature.RestoreTVPlusChannel:
                    // Only All and TVPlus are considered. Within them, restore also needs DVB spec
                    // and either a non-zero GetServiceCount(true) or a deleted TVPlus service for
                    // the current mode.
                    if (category.id == Category.ID.All || category.id == Category.ID.TVPlus)
                    {
                        var tvModeRestore = TVState.Instance.GetTVMode();

                        // support restore all tvplus channels if one or more services are deleted
                        // for now, only dvb has the tvplus entry
                        ret = TVConfig.Instance.IsDvbSpec()
                            && (ChannelUtil.GetServiceCount(true) != 0
                                || ((tvModeRestore != null) && ChannelUtil.IsAnyTVPlusServiceDeleted(tvModeRestore)));
                    }
                    else
                    {
                        Logger.Debug($"Not supported category={category}");
                    }
                    break;
                case Feature.RenameFavoriteList:
                    ret = TVConfig.Instance.IsRenameFirstFavoriteEnabled(category);
                    break;
                case Feature.InsecureChannel:
                    // Requires both the Usa country and ATSC3 support.
                    ret = TVConfig.Instance.GetCountry() == SystemSettingsCountry.Usa &&
                                TVConfig.Instance.IsATSC3Support();
                    break;
                default:
                    break;
            }

            Logger.Info($"feature type({featureType}) : {(ret ? "TRUE" : "FALSE")}");
            return ret;
        }

        /// <summary>
        /// The checks run in a fixed order: DVB spec, All category, a known TV mode, then plain
        /// DVB-S satellite. DVB-S satellite is allowed without reading the operator spec, and every
        /// other mode falls back to the SOSPEC_TAG_EDIT_CHANNEL_NUMBER setting.
        /// </summary>
        private bool IsSupportChangeNumber(Category category)
        {
            if (!TVConfig.Instance.IsDvbSpec())
            {
                Logger.Debug("Change Number is available only for DVB.");
                return false;
            }

            // EPG Guide List does not support change number
            if (category.id != Category.ID.All)
            {
                Logger.Debug("Change Number is available only for All category.");
                return false;
            }

            var tvMode = TVState.Instance.GetTVMode();
            if (tvMode is null)
            {
                Logger.Error("tvmode is null");
                return false;
            }

            Logger.Debug($"tvmode=[{tvMode.antennaMode},{tvMode.serviceMode}]");
            if (tvMode.antennaMode == AntennaMode.Satellite && tvMode.serviceMode == ServiceMode.DvbS)
            {
                Logger.Debug("General satellite");
                return true;
            }

            // DecideOnUser is the default when the spec tag cannot be read.
            int value = (int)EditChannelNumberCondition.DecideOnUser;
            using (var soSpecApp = TVServiceAPIWrapper.Instance.ServiceOperatorSpecApp)
            {
                // A missing spec API turns off change number entirely, even before the tag is
                // read.
                if (soSpecApp is null)
                {
                    Logger.Fatal("soSpecApp is null");
                    return false;
                }

                if (soSpecApp.Get(ServiceOperatorSpecTag.SOSPEC_TAG_EDIT_CHANNEL_NUMBER, ref value))
                {
                    Logger.Debug($"SOSPEC_TAG_EDIT_CHANNEL_NUMBER : {value}");
                }
            }

            switch ((EditChannelNumberCondition)value)
            {
                case EditChannelNumberCondition.AlwaysSupport:
                    Logger.Debug("sospec : EDIT_CHANNEL_ALWAYS_SUPPORT");
                    return true;
                case EditChannelNumberCondition.DecideOnUser:
                    using (var soSpecUtilApp = TVServiceAPIWrapper.Instance.Util)
                    {
                        bool isChangeNumberSupported = false;
                        // A null utility gives status -2 and leaves the flag false.
                        int status = soSpecUtilApp?.CheckRCNEditable(tvMode, out isChangeNumberSupported) ?? -2;
                        // The status only decides which message is logged, because the flag from
                        // CheckRCNEditable is returned in both branches.
                        if (status > 0)
                        {
                            Logger.Debug("sospec : EDIT_CHANNEL_DECIDE_ON_USER && FlagServiceNumberEditable is " + (isChangeNumberSupported ? "true" : "false"));
                        }
                        else
                        {
                            Logger.Error("sospec : EDIT_CHANNEL_DECIDE_ON_USER && IUtil::CheckRCNEditable failed pUtil=" + soSpecUtilApp + " ret=" + status);
                        }
                        return isChangeNumberSupported;
                    }
                // NotSupport and any unknown value fall through to the final false.
                case EditChannelNumberCondition.NotSupport:
                    Logger.Debug("sospec : EDIT_CHANNEL_NOT_SUPPORT");
                    break;
                default:
                    Logger.Debug("sospec : default");
                    break;
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as one service in the category has an analog channel type. An empty
        /// list, null entries, or a missing ServiceUtility all count as not analog.
        /// </summary>
        private bool HasAnalogChannels(Category category)
        {
            Logger.Debug($"category=[{category}]");
            var list = ChannelUtil.GetServiceListByCategory(category, false);
            if (list.Count == 0)
            {
                Logger.Debug("list.Count == 0");
                return false;
            }

            foreach (var service in list)
            {
                if (service is null) continue;
                bool isAnalogChannelType = TVServiceAPIWrapper.Instance.ServiceUtility
                    ?.IsAnalogChannelType((ChannelType)service.Get(ServiceDataTag.SD_TAGID_CHANNEL_TYPE)) ?? false;
                if (isAnalogChannelType)
                {
                    Logger.Debug("Found analog channel");
                    return true;
                }
            }

            Logger.Debug("No analog channels found");
            return false;
        }

        /// <summary>
        /// Delete support comes from CheckServiceDeleteSupport for the current TV mode. A missing
        /// TV mode, a missing utility, or a call result of 0 gives false.
        /// </summary>
        private bool IsSupportDelete()
        {
            var tvMode = TVState.Instance.GetTVMode();
            if (tvMode is null)
            {
                Logger.Error("tvmode is null");
                return false;
            }

            bool isServiceDeleteSupported = false;
            using (var util = TVServiceAPIWrapper.Instance.Util)
            {
                if (util is null)
                {
                    Logger.Error("pUtil == null");
                    return false;
                }

                // Here a result of 0 is the failure case, unlike CheckRCNEditable, where only a
                // positive status is logged as success.
                if (util.CheckServiceDeleteSupport(tvMode, out isServiceDeleteSupported) == 0)
                {
                    Logger.Error("Fail to CheckServiceDeleteSupport");
                    return false;
                }
            }

            Logger.Debug($"sospec: CheckServiceDeleteSupport={isServiceDeleteSupported}");
            return isServiceDeleteSupported;
        }
    }
}
