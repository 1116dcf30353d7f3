/*
 * Holds one grid entry's source description. An entry is either an app, marked by a non-empty
 * AppID, or a platform source with its type, Mbr index, flags and an optional channel. The copy
 * constructor gives the copy its own PIGChannel, while SetChannelInfo keeps the caller's instance.
 * Because Clear also clears the channel object, clearing after SetChannelInfo resets that shared
 * instance for every holder. Equals compares every field here and hands the channel part to
 * EqualChannel, which uses the narrower PIGChannel comparison.
 */
using System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /**
    /// @class PIGSource
    /// @brief Public Info Grid 에서 Source patch에서 필요한 정보를 저장
    */
    public class PIGSource
    {
        /// App ID
        public string              AppID  = "";
        /// 소스 타이틀에 표시될 App Title
        public string              AppTitle  = "";
        /// 소스 하단에 표시될 App Store ID
        public string              AppStoreID  = "";
        /// App이 Playable 한지 Not Playable 한지 정보
        public bool                AppPlayable  = false;
        /// App이 Lock인지 아닌지의 정보
        public bool                AppLock  = false;
        /// USB Source 사용 시 USB 연결마다 변하는 unique key
        public string              UniqueKey  = "";
        /// USB Source 사용 시 USB Device Path
        public string              USBDevicePath  = "";
        /// Platform 의 Source Type
        public SourceType          SourceType  = SourceType.None;
        /// Mbr 소스인 경우 Mbr 인덱스
        public SourceMbrActivityIndex MbrIndex  = SourceMbrActivityIndex.SOURCE_MBR_ACTIVITY_INDEX_INVALID;
        /// 소스가 TV Plus 소스인지 아닌지 확인
        public bool                IsTVPlus  = false;
		/// <summary>
		/// Copied, compared, cleared and logged together with the other source flags.
		/// </summary>
		public bool 			   IsPC144	= false;
        /// Live TV 이고 Channel 정보가 있는 경우 채널 정보
        public PIGChannel          ChannelInfo  = null;

        public PIGSource()
        {
        }

        public PIGSource(PIGSource sourceInfo)
        {
            AppID = sourceInfo.AppID;
            AppTitle = sourceInfo.AppTitle;
            AppStoreID = sourceInfo.AppStoreID;
            AppPlayable = sourceInfo.AppPlayable;
            AppLock = sourceInfo.AppLock;
            UniqueKey = sourceInfo.UniqueKey;
            USBDevicePath = sourceInfo.USBDevicePath;
            SourceType = sourceInfo.SourceType;
            MbrIndex = sourceInfo.MbrIndex;
            IsTVPlus = sourceInfo.IsTVPlus;
            IsPC144 = sourceInfo.IsPC144;

            // Without a channel the copy keeps the default null, so HasChannelInfo gives the same
            // answer on both objects.
            if (sourceInfo.HasChannelInfo())
            {
                ChannelInfo = new PIGChannel(sourceInfo.ChannelInfo);
            }
        }

        /// <summary>
        /// other must not be null. Any difference in the app, USB or source fields gives false. For
        /// channels only ActionData, ProgramName, StartTime, EndTime and LockedMode are compared,
        /// so two channels that differ only in name or number still compare equal.
        /// </summary>
        public bool Equals(PIGSource other)
        {
            return AppID == other.AppID
                && AppTitle == other.AppTitle
                && AppStoreID == other.AppStoreID
                && AppPlayable == other.AppPlayable
                && AppLock == other.AppLock
                && UniqueKey == other.UniqueKey
                && USBDevicePath == other.USBDevicePath
                && SourceType == other.SourceType
                && MbrIndex == other.MbrIndex
                && IsTVPlus == other.IsTVPlus
                && IsPC144 == other.IsPC144
                && EqualChannel(other);
        }

        /**
        /// @fn		Clear
        /// @brief 수집한 PIGSource의 정보를 초기화
        */
        public void Clear()
        {
            AppID = "";
            AppTitle = "";
            AppStoreID = "";
            AppPlayable = false;
            AppLock = false;
            UniqueKey = "";
            USBDevicePath = "";
            SourceType = SourceType.None;
            MbrIndex = SourceMbrActivityIndex.SOURCE_MBR_ACTIVITY_INDEX_INVALID;
            IsTVPlus = false;
            IsPC144 = false;
            // Resets the channel object itself before dropping the reference, so a PIGChannel
            // shared through SetChannelInfo is emptied for every holder.
            ChannelInfo?.Clear();
            ChannelInfo = null;
        }

        public void SetChannelInfo(PIGChannel channel)
        {
            // Stores the reference as given, without copying; passing null removes the channel,
            // and HasChannelInfo then returns false.
            ChannelInfo = channel;
        }

        public void Print()
        {
            FSLogger.InfoC("Source Info");
            // An empty AppID means a platform source, so the source and channel fields are logged.
            // Otherwise only the app fields are logged, plus the USB key and path when
            // PIGUtil.IsUSBApp accepts the ID.
            if (string.IsNullOrEmpty(AppID))
            {
                FSLogger.InfoC(" - [SourceType] %s1(IsTVPlus: %s2) (IsPC144: %s3)", FSLogger.GetEnumName(SourceType), (IsTVPlus) ? ("T") : ("F"), (IsPC144) ? ("T") : ("F"));
                FSLogger.InfoC(" - [MbrIndex] %s1", MbrIndex.ToString());
                ChannelInfo?.Print();
            }
            else
            {
                FSLogger.InfoC(" - [App ID]     %s1", AppID);
                FSLogger.InfoC(" - [App Title]  %s1", AppTitle);
                FSLogger.InfoC(" - [App StoreID]  %s1", AppStoreID);
                FSLogger.InfoC(" - [Playable]   %s1", (AppPlayable) ? ("T") : ("F"));
                FSLogger.InfoC(" - [App Lock]   %s1", (AppLock) ? ("T") : ("F"));
                if (PIGUtil.IsUSBApp(AppID))
                {
                    FSLogger.InfoC(" - [UniqueKey]  %s1", UniqueKey);
                    FSLogger.InfoC(" - [DevicePath]  %s1", USBDevicePath);
                }
            }
        }

        public bool HasAppInfo()
        {
            return string.IsNullOrEmpty(AppID) == false;
        }

        public bool HasChannelInfo()
        {
            return ChannelInfo != null;
        }        
        
        private bool EqualChannel(PIGSource other)
        {
            // Two missing channels count as equal. If only one side has a channel, the second
            // operand is false in both orders: a null ChannelInfo turns the lifted Equals into
            // null, which is not true.
            if (ChannelInfo == null && other.ChannelInfo == null) return true;

            return other.ChannelInfo != null && ChannelInfo?.Equals(other.ChannelInfo) == true;
        }
    }
}
