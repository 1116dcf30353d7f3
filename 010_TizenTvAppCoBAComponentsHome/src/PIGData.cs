/*
 * Holds the state of one home-screen PIG entry and refreshes its lock flags from the TV service.
 * An entry is either a recent app (non-empty AppID) or a source/channel, and GetPIGDataType picks
 * between them. The app queries, launch parameters and title all branch on that choice.
 * UpdateManualLock looks up the service named by ActionData and stores its locked mode through
 * SetManualLock. UpdateRatingLock asks either the TVPlus API or an AV control. Both report whether
 * the stored flag changed and write it under synclock, which ClearData also takes while it resets
 * every field.
 */
using System;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Abstract base; HasChannelInfo returns false here, so IsTimeout never reports a timeout
    /// unless a subclass overrides it.
    /// </summary>
    public abstract class PIGData
    {
        public string AppID = "";
        public string AppTitle = "";
        public string AppStoreID = "";
        public bool AppPlayable = false;
        public bool AppLock = false;
        public string USBDevicePath = "";
        public string UniqueKey = "";

        /// <summary>
        /// SourceType.Max and SourceMbrActivityIndex.Invalid mark an unset source; ClearData
        /// restores these same defaults.
        /// </summary>
        public SourceType SourceType = SourceType.Max;
        public SourceMbrActivityIndex MbrIndex = SourceMbrActivityIndex.Invalid;
        public bool IsTVPlus = false;
        public bool IsPC144 = false;
        /// <summary>
        /// Max and Invalid mark an unset TVPlus mode; it is only logged when IsTVPlus is true.
        /// </summary>
        public Tuple<AntennaMode, ServiceMode> TVPlusTvMode = new(AntennaMode.Max, ServiceMode.Invalid);
        public string ActionData = "";
        public ActionType ActionType = ActionType.Unknown;

        /// <summary>
        /// Written only by SetManualLock and ClearData, so every change goes through synclock.
        /// </summary>
        private bool manualLock = false;
        public string ChannelName = "";
        public string ChannelNumber = "";
        public bool ATSC30 = false;
        public string ProgramName = "";
        /// <summary>
        /// Both bounds are compared inclusively with curUTCTime in IsTimeout; leaving both at zero
        /// makes an entry with channel info count as timed out.
        /// </summary>
        public ulong DisplayFrom = 0;
        public ulong DisplayUntil = 0;
        public string ThumbnailPath = "";
        /// <summary>
        /// Protected so subclasses that override UpdateRatingLock can store the refreshed state
        /// themselves.
        /// </summary>
        protected bool ratingLock = false;

        /// <summary>
        /// Guards the writes to manualLock, ratingLock and the field reset in ClearData.
        /// </summary>
        protected object synclock = new object();
        /// <summary>
        /// An entry is live only when a display window is set and curUTCTime lies within it.
        /// Example: with DisplayFrom 100 and DisplayUntil 200, a time of 200 returns false and 201
        /// returns true. With both bounds at 0, any time returns true.
        /// </summary>
        public bool IsTimeout(ulong curUTCTime)
        {
            if (HasChannelInfo() == false)
                return false;

            if (((DisplayFrom != 0 || DisplayUntil != 0) && curUTCTime >= DisplayFrom) && curUTCTime <= DisplayUntil)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Only ManuallyLocked and ManuallyLocked_Periodically count as locked. Every other mode
        /// clears the flag, including InvalidMode from a failed lookup. Returns true only when the
        /// flag flips.
        /// </summary>
        public bool SetManualLock(LockedMode lockMode)
        {
            lock (synclock)
            {
                bool before = manualLock;
                bool after = (lockMode == LockedMode.ManuallyLocked || lockMode == LockedMode.ManuallyLocked_Periodically);

                FSLogger.InfoC("[%s1] Update ManualLock %s2 -> %s3, LockedMode: %s4", ActionData, before ? "T" : "F", after ? "T" : "F", FSLogger.GetEnumName(lockMode));

                manualLock = after;

                return before != after;
            }
        }

        /// <summary>
        /// Non-TV sources skip the service query and report no change.
        /// </summary>
        public bool UpdateManualLock()
        {
            if (SourceType != SourceType.TV)
            {
                FSLogger.DebugC("%s1 is no need to update manual lock", FSLogger.GetEnumName(SourceType));
                return false;
            }

            bool changed = false;
            LockedMode mode = LockedMode.InvalidMode;
            try
            {
                // A missing service yields a null api, so mode becomes InvalidMode and the flag is
                // cleared rather than left as it was.
                using (var checktime = new CheckTime("GetLockedMode of " + ActionData))
                using (var api = Singleton<TVServiceManager>.GetInstance().FindService(ActionData))
                    mode = api?.GetLockedMode() ?? LockedMode.InvalidMode;

                changed = SetManualLock(mode);
            }
            catch (Exception e)
            {
                // On an exception, changed stays false, so the caller sees no change.
                FSLogger.Error(e);
            }
            return changed;
        }

        public virtual bool UpdateRatingLock()
        {
            if (SourceType != SourceType.TV)
            {
                FSLogger.DebugC("%s1 is no need to update program rating lock", FSLogger.GetEnumName(SourceType));
                return false;
            }

            // The whole refresh, including the external API calls, runs under synclock.
            lock (synclock)
            {
                bool before = ratingLock;
                // Despite its name, changed holds the new lock state, not a change flag. Seeding
                // it with before means a failed query keeps the old state.
                bool changed = before;
                try
                {
                    if (IsTVPlus)
                    {
                        using (var checktime = new CheckTime("CheckTVPlusRatingLock"))
                        {
                            var tvplus = HybridcastAPIFactory.GetTVPlusAPI();
                            if (tvplus == null)
                            {
                                FSLogger.ErrorC("Can't get TVPlus API.");
                                // Leaves ratingLock untouched and reports no change when the
                                // TVPlus API is unavailable.
                                return false;
                            }
                            // For TVPlus channels the API's answer is taken directly as the new
                            // lock state.
                            changed = tvplus.CheckTVPlusRatingLock();
                        }
                    }
                    else
                    {
                        using (var checktime = new CheckTime("GetRatingLockState"))
                        {
                            // Uses a MainFree AV control at index 0, disposed once the state has
                            // been read.
                            using (var av_c = TVServiceAPI.Instance().CreateAVControl(Profile.MainFree, 0))
                            {
                                int eResult = av_c.GetRatingLockState(out changed);
                                FSLogger.InfoC("GetRatingLockState. ret: %d1, currentLock: %s1", eResult, changed ? "T" : "F");
                                if (eResult != (int)ResultType.Success)
                                {
                                    FSLogger.ErrorC("GetRatingLockState failed. ret: %d1", eResult);
                                    // A non-success result discards whatever the out parameter
                                    // held, so an error never reports a change.
                                    changed = before;
                                }
                            }
                        }
                    }
                    FSLogger.InfoC("[%s1] Update RatingLock %s2 -> %s3", ActionData, before ? "T" : "F", changed ? "T" : "F");

                    ratingLock = changed;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                // True only when the stored state now differs from the one read at the start.
                return before != changed;
            }
        }
        public bool IsManualLocked()
        {
            return manualLock;
        }
        public bool IsRatingLocked()
        {
            return ratingLock;
        }
        /// <summary>
        /// Base entries carry no channel info; subclasses override this to enable the IsTimeout
        /// window check.
        /// </summary>
        public virtual bool HasChannelInfo()
        {
            return false;
        }
        /// <summary>
        /// Only USB apps get launch parameters; sources and other apps return null.
        /// </summary>
        public object GetLaunchParams()
        {
            if (GetPIGDataType() == PIGDataType.App)
            {
                if (PIGUtil.IsUSBApp(AppID))// usb
                {
                    return new global::System.Collections.Generic.Dictionary<string, string>()
                    {
                        { "device_name", AppTitle},
                        { "device_path", USBDevicePath ?? UniqueKey },
                        { "device_type", SourceType.Usb.ToString() },
                    };
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// A null or empty AppID means a source entry. Each call that finds an app writes a debug
        /// log line.
        /// </summary>
        public PIGDataType GetPIGDataType()
        {
            if (string.IsNullOrEmpty(AppID) == false)
            {
                FSLogger.DebugC("Recent APP. %s1, %s2, %s3", AppID, AppTitle, AppStoreID);
                return PIGDataType.App;
            }
            else
            {
                return PIGDataType.Source;
            }
        }
        public bool IsAppPlayable()
        {
            // AppPlayable counts only for app entries; a source with the flag set still returns
            // false.
            if (GetPIGDataType() == PIGDataType.App && AppPlayable == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool IsAppLocked()
        {
            // As with IsAppPlayable, AppLock is ignored for source entries.
            if (GetPIGDataType() == PIGDataType.App && AppLock == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public bool HasValidActionPlayUrl()
        {
            // Checks only that ActionData is non-empty, not that it forms a usable URL.
            return string.IsNullOrEmpty(ActionData) == false;
        }

        protected virtual void PrintPIGContent()
        {
            // Uses the same empty-AppID test as GetPIGDataType without calling it, so no extra
            // "Recent APP" line is logged.
            if (string.IsNullOrEmpty(AppID))
            {
                FSLogger.DebugC("    - Source:          %s1, %s2 (tvplus: %s3)",
                    FSLogger.GetEnumName (SourceType),
                    FSLogger.GetEnumName(MbrIndex),
                    IsTVPlus ? "T" : "F");
                if (IsTVPlus)
                    FSLogger.DebugC("    - TVPlus TvMode:   %s1, %s2", TVPlusTvMode.Item1.ToString(), TVPlusTvMode.Item2.ToString());
                FSLogger.DebugC("    - ActionData:      %s1", ActionData);
                FSLogger.DebugC("    - ActionType:      %s1", FSLogger.GetEnumName(ActionType));
                FSLogger.DebugC("    - ChannelName:     %s1", ChannelName);
                FSLogger.DebugC("    - ChannelNumber:   %s1", ChannelNumber);
                FSLogger.DebugC("    - ATSC 3.0 Ch:     %s1", ATSC30 ? "T" : "F");
                FSLogger.DebugC("    - ProgramName:     %s1", ProgramName);
                FSLogger.DebugC("    - DisplayFrom:     %d1", DisplayFrom);
                FSLogger.DebugC("    - DisPlayUntil:    %d1", DisplayUntil);
                FSLogger.DebugC("    - ThumbnailPath:   %s1", ThumbnailPath);
                FSLogger.DebugC("    - ManualLock:      %s1", manualLock ? "T" : "F");
                FSLogger.DebugC("    - RatingLock:      %s1", ratingLock ? "T" : "F");
                FSLogger.DebugC("    - IsPC144   :      %s1", IsPC144 ? "T" : "F");
            }
            else
            {
                FSLogger.DebugC("    - App ID:          %s1", AppID);
                FSLogger.DebugC("    - App Title:       %s1", AppTitle);
                FSLogger.DebugC("    - App StoreID:     %s1", AppStoreID);
                FSLogger.DebugC("    - App Playable:    %s1", AppPlayable ? "T" : "F");
                FSLogger.DebugC("    - App Lock:        %s1", AppLock ? "T" : "F");
                if (PIGUtil.IsUSBApp(AppID))
                {
                    FSLogger.DebugC("    - Unique Key       %s1", UniqueKey);
                    FSLogger.DebugC("    - Device Path      %s1", USBDevicePath);
                }
            }
        }

        protected virtual void ClearData()
        {
            // Held under synclock so a concurrent lock refresh cannot interleave with the reset;
            // the values match the field initializers.
            lock (synclock)
            {
                AppID = "";
                AppTitle = "";
                AppStoreID = "";
                AppPlayable = false;
                AppLock = false;
                UniqueKey = "";
                USBDevicePath = "";

                SourceType = SourceType.Max;
                MbrIndex = SourceMbrActivityIndex.Invalid;
                IsTVPlus = false;
                IsPC144 = false;
                TVPlusTvMode = new(AntennaMode.Max, ServiceMode.Invalid);
                ActionData = "";
                ActionType = ActionType.Unknown;

                manualLock = false;
                ChannelName = "";
                ChannelNumber = "";
                ATSC30 = false;
                ProgramName = "";
                DisplayFrom = 0;
                DisplayUntil = 0;
                ThumbnailPath = "";
                ratingLock = false;
            }
        }

        internal string GetPIGTitle()
        {
            if (GetPIGDataType() == PIGDataType.App)
            {
                // Returns the literal text "null" rather than an empty string when the title is
                // missing.
                return string.IsNullOrEmpty(AppTitle) ? "null" : AppTitle;
            }
            else
            {
                // Source entries are titled by their program name, with the same "null" fallback.
                return string.IsNullOrEmpty(ProgramName) ? "null" : ProgramName;
            }
        }
    }
}
