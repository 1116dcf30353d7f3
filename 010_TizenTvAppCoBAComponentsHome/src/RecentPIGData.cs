/*
 * Keeps the most recently watched source or app for the home grid, storing a PIGSource and copying
 * its fields into the inherited PIGData properties. UpdateByRecentInfo is the entry point. It
 * ignores an unchanged source. For a changed one it clears the previous state, adopts the new
 * PIGSource, derives the action type and channel display fields, writes a recent-type string to
 * Vdb under "recenttype", and stamps the current time. Reads and state changes run under the
 * inherited synclock.
 */
using System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Types = Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class RecentPIGData : PIGData
    {
        /// <summary>
        /// Never null within this class: it starts empty and is replaced either by a fresh
        /// PIGSource in ClearData or by the caller's object in UpdateByRecentInfo.
        /// </summary>
        private PIGSource pigInfo = new PIGSource();

        // pigInfo 업데이트 되면 항상 현재 Time으로 업데이트
        // 화면에 recent thumbnail의 정렬 기준으로 사용
        private string recentTime = null;

        public RecentPIGData() : base()
        {
        }

        //최근 시청 시 업데이트된 시간을 string형태로 리턴해줌
        internal string GetRecentUpdatedTime()
        {
            return recentTime;
        }

        public override bool HasChannelInfo()
        {
            bool result = false;

            lock (synclock)
            {
                result = pigInfo?.HasChannelInfo() ?? false;
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the stored source changed. A null newInfo, or one equal under
        /// PIGSource.Equals, returns false and leaves recentTime and the Vdb key untouched.
        /// </summary>
        public bool UpdateByRecentInfo(PIGSource newInfo)
        {
            if (newInfo == null)
            {
                Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("lastPIGInfo is null");
                return false;
            }

            lock (synclock)
            {
                if (pigInfo.HasAppInfo())
                {
                    FSLogger.InfoC("App: %s1/%s2/%s3/%s4/%s5", pigInfo.AppID, pigInfo.AppTitle, pigInfo.AppStoreID, (pigInfo.AppPlayable) ? ("T") : ("F"), (pigInfo.AppLock) ? ("T") : ("F"));
                }
                else
                {
                    FSLogger.InfoC("Source:%s1, ActionData:%s2, ProgramName:%s3 ", FSLogger.GetEnumName(pigInfo.SourceType), ActionData, pigInfo.ChannelInfo?.ProgramName);
                }
                if (newInfo.HasAppInfo())
                {
                    FSLogger.InfoC("-> App: %s1/%s2/%s3/%s4/%s5", newInfo.AppID, newInfo.AppTitle, newInfo.AppStoreID, (newInfo.AppPlayable) ? ("T") : ("F"), (newInfo.AppLock) ? ("T") : ("F"));
                }
                else
                {
                    FSLogger.InfoC("-> Source:%s1, ActionData:%s2, ProgramName:%s3 ", FSLogger.GetEnumName(newInfo.SourceType), newInfo.ChannelInfo?.ActionData, newInfo.ChannelInfo?.ProgramName);
                }

                if (pigInfo.Equals(newInfo))
                {
                    return false;
                }

                // ClearData takes synclock again; C# locks are re-entrant on the owning thread, so
                // this nested lock does not block.
                ClearData();

                // Keeps the caller's object rather than a copy, so later changes made to newInfo
                // show through pigInfo.
                pigInfo = newInfo;

                // Set App Info
                AppID = pigInfo.AppID;
                AppTitle = pigInfo.AppTitle;
                AppStoreID = pigInfo.AppStoreID;
                AppPlayable = pigInfo.AppPlayable;
                AppLock = pigInfo.AppLock;

                // Set USB Info
                UniqueKey = pigInfo.UniqueKey;
                USBDevicePath = pigInfo.USBDevicePath;

                // Set Source Info
                UpdateSource(pigInfo.SourceType, pigInfo.MbrIndex, pigInfo.IsTVPlus, pigInfo.IsPC144);

                // Set Channel Info
                if (pigInfo.HasChannelInfo())
                {
                    // Must run after UpdateSource, because SetActionType reads the SourceType and
                    // MbrIndex that were just set.
                    UpdateActionData(pigInfo.ChannelInfo.ActionData);
                    SetManualLock(pigInfo.ChannelInfo.LockedMode);
                }

                // Runs after UpdateSource has set IsTVPlus, because SetChannelInfo chooses the TV
                // Plus mode pair from that flag.
                UpdateUIData();

                // recenttype
                UpdateRecentType();

                // recenttime
                recentTime = LiveTVUtil.GetCurrentTimeStamp(false).ToString();
                return true;
            }
        }

        /// <summary>
        /// After ClearData the new PIGSource has no channel, so UpdateUIData only logs the emptied
        /// content.
        /// </summary>
        public void Clear()
        {
            lock (synclock)
            {
                ClearData();
                UpdateUIData();
            }
        }

        protected override void ClearData()
        {
            lock (synclock)
            {
                base.ClearData();

                pigInfo = new PIGSource();
                recentTime = null;
            }
        }

        protected override void PrintPIGContent()
        {
            FSLogger.DebugC("PIG Content Recent");
            base.PrintPIGContent();
        }

        private void UpdateSource(SourceType sourceType, SourceMbrActivityIndex mbrIndex, bool isTVPlus, bool isPC144)
        {
            SourceType = sourceType;
            MbrIndex = mbrIndex;
            IsTVPlus = isTVPlus;
            IsPC144 = isPC144;
        }

        private void UpdateActionData(string actionData)
        {
            ActionData = actionData;
            SetActionType();
        }

        private void SetActionType()
        {
            // Tuner takes precedence over the Mbr index. For example, a Tuner source with a valid
            // index still gets TunnerRequest, and a non-tuner source whose index is below zero
            // gets Unknown.
            if (SourceType == SourceType.Tuner)
            {
                ActionType = Components.Home.ActionType.TunnerRequest;
            }
            else if (MbrIndex >= 0)
            {
                ActionType = Components.Home.ActionType.MbrRequest;
            }
            else
            {
                ActionType = Components.Home.ActionType.Unknown;
            }
        }

        private int GetImageType()
        {
            switch (FSSystemProperty.Resolution)
            {
                // Only Resolution1080 gives 44; Resolution720 and any other value fall through to
                // 46.
                case FSSystemProperty.ImageResolution.Resolution1080:
                    return 44;
                case FSSystemProperty.ImageResolution.Resolution720:
                default:
                    return 46;
            }
        }

        private void UpdateUIData()
        {
            SetChannelInfo();
            PrintPIGContent();
        }

        private void SetChannelInfo()
        {
            // Without a channel, the display fields keep whatever ClearData left in them.
            if (!HasChannelInfo())
            {
                return;
            }

            ChannelName = pigInfo.ChannelInfo.ChannelName;
            ChannelNumber = pigInfo.ChannelInfo.ChannelNumber;
            ProgramName = pigInfo.ChannelInfo.ProgramName;
            ATSC30 = pigInfo.ChannelInfo.ATSC30;
            // Non-TV Plus sources get the Invalid/Invalid pair even when their channel carries
            // modes.
            TVPlusTvMode = (IsTVPlus) ? (new Tuple<Types.AntennaMode, Types.ServiceMode>(pigInfo.ChannelInfo.TVPlusAntennaMode, pigInfo.ChannelInfo.TVPlusServiceMode)) : (new Tuple<Types.AntennaMode, Types.ServiceMode>(Types.AntennaMode.Invalid, Types.ServiceMode.Invalid));
        }

        // recenttype set to VDB
        private string GetRecentType()
        {
            string recentType = "";

            try 
            {
                // An app entry wins over the source type, so an app whose SourceType is Tuner
                // still yields "app".
                if (GetPIGDataType() == PIGDataType.App)
                {
                    recentType = "app";
                    return recentType;
                }

                if (SourceType == SourceType.Tuner)
                {
                    recentType = (IsTVPlus) ? ("tvplus") : ("tuner");
                    return recentType;
                }

                SourceInfo sourceInfo;
                // The lookup ID is built from SourceType and the Mbr index; the null check below
                // covers a lookup that yields no SourceInfo.
                SourceManager.GetInstance().GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(SourceType, (int)MbrIndex), out sourceInfo);

                // Invalid and Mbr categories are not reported; both cases fall back to the
                // SourceType name.
                if (sourceInfo != null && sourceInfo.SourceCategory != SourceCategory.Invalid && sourceInfo.SourceCategory != SourceCategory.Mbr)
                {
                    recentType = sourceInfo.SourceCategory.ToString();
                }
                else
                {
                    recentType = SourceType.ToString();
                }
            }
            catch (Exception ex)
            {
                // After an exception the method still returns whatever recentType held at that
                // point, which can be the empty string.
                Tizen.TV.Service.CoBA.Common.FSLogger.Error(ex);
            }
            finally
            {
                // The finally block also runs on the early returns, so each computed type is
                // logged.
                FSLogger.DebugC("%s1 %s2, %s3 => %s4", FSLogger.GetEnumName(SourceType), FSLogger.GetEnumName(MbrIndex), AppID, recentType);
            }

            return recentType;
        }

        private void UpdateRecentType()
        {
            // Only a changed update calls this; Clear does not, so after clearing the key keeps
            // the last written type.
            Singleton<Vdb>.GetInstance().SetCustomKey("recenttype", GetRecentType());
        }
    }
}
