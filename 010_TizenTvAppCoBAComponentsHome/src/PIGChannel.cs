using Tizen.TV.Broadcast.ItvsHybridInfo;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using Types = Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /**
    /// @class PIGChannel
    /// @brief Public Info Grid 에서 채널 patch에서 필요한 정보를 저장
    */
    public class PIGChannel
    {
        /// 채널 워치의 ChannelType, ServiceType (Live, VOD, Antenna, Radio 등)
        public Types.AntennaMode   TVPlusAntennaMode = Types.AntennaMode.Invalid;
        /// 채널 워치의 ChannelType, ServiceType (Live, VOD, Antenna, Radio 등)
        public Types.ServiceMode   TVPlusServiceMode = Types.ServiceMode.Invalid;
        /// JSON string 을 통해 TV+채널을 Tune 하기 위한 ActionData
        public string              ActionData  = "";
        /// Now&Next 프로그램 변경을 위한 programSourceID
        public string              ProgramSourceID  = "";
        /// 소스 타이틀에 표시될 Channel Name
        public string              ChannelName  = "";
        /// 소스 타이틀에 표시될 Channel Number
        public string              ChannelNumber  = "";
        /// 소스 타이틀에 표시될 Major Number
        public string              ChMajor = "0";
        /// 소스 타이틀에 표시될 Minor Number
        public string              ChMinor = "0";
        /// 채널 하단에 표시될 Program Name
        public string              ProgramName  = "";
        /// Program 시작(Unix time stamp)
        public string              StartTime  = "0";
        /// Program 종료(Unix time stamp)
        public string              EndTime  = "0";
        /// 현재 채널이 8VSB ATSC로 부터 일 때 ITV 완료된 Program 데이터
        public IHCProgram          Program  = null;
        /// 현재 채널이 ATSC 3.0 채널 일 때 주는 Flag
        public bool                ATSC30  = false;
        /// 채널 Lock 상태 정보
        public Types.LockedMode    LockedMode = Types.LockedMode.None;

        /// <summary>
        /// Default state matches Clear(): strings empty, channel numbers and times "0", modes
        /// Invalid or None, and no program.
        /// </summary>
        public PIGChannel()
        {
        }

        /// <summary>
        /// Field-by-field copy. Program is an object reference, so both channels share the same
        /// IHCProgram instance afterwards.
        /// </summary>
        public PIGChannel(PIGChannel channel)
        {
            TVPlusAntennaMode = channel.TVPlusAntennaMode;
            TVPlusServiceMode = channel.TVPlusServiceMode;
            ActionData = channel.ActionData;
            ProgramSourceID = channel.ProgramSourceID;
            ChannelName = channel.ChannelName;
            ChannelNumber = channel.ChannelNumber;
            ChMajor = channel.ChMajor;
            ChMinor = channel.ChMinor;
            ProgramName = channel.ProgramName;
            StartTime = channel.StartTime;
            EndTime = channel.EndTime;
            Program = channel.Program;
            ATSC30 = channel.ATSC30;
            LockedMode = channel.LockedMode;
        }

        /// <summary>
        /// Only action data, program name, start and end time and lock mode are compared, so a
        /// change in name, number or modes alone does not count as a change. A null argument
        /// throws.
        /// </summary>
        public bool Equals(PIGChannel other)
        {
            // Times are compared as strings, so "0" and "00" count as different.
            return ActionData == other.ActionData
                && ProgramName == other.ProgramName
                && StartTime == other.StartTime
                && EndTime == other.EndTime
                && LockedMode == other.LockedMode;
        }

        /**
        /// @fn		Clear
        /// @brief 수집한 PIGChannel의 정보를 라이브 및 기타 Source 정보 초기화
        */
        public void Clear()
        {
            // Keep these resets in step with the field initialisers, so a cleared channel compares
            // like a fresh one.
            TVPlusAntennaMode = Types.AntennaMode.Invalid;
            TVPlusServiceMode = Types.ServiceMode.Invalid;
            ActionData = "";
            ProgramSourceID = "";
            ChannelName = "";
            ChannelNumber = "";
            ChMajor = "0";
            ChMinor = "0";
            ProgramName = "";
            StartTime = "0";
            EndTime = "0";
            Program = null;
            ATSC30 = false;
            LockedMode = Types.LockedMode.None;
        }

        /// <summary>
        /// Logs every field on its own line. Program is not printed.
        /// </summary>
        public void Print()
        {
            FSLogger.InfoC("Channel Info");
            FSLogger.InfoC(" - [ActionData] %s1", ActionData);
            FSLogger.InfoC(" - [TVPlus TvMode] %s1, %s2", GetEnumName(TVPlusAntennaMode), GetEnumName(TVPlusServiceMode));
            FSLogger.InfoC(" - [ATSC 3.0] %s1", (ATSC30) ? ("T") : ("F"));
            FSLogger.InfoC(" - [LockMode] %s1", GetEnumName(LockedMode));
            FSLogger.InfoC(" - [ProgramSourceID] %s1", ProgramSourceID);
            FSLogger.InfoC(" - [ChannelName] %s1", ChannelName);
            FSLogger.InfoC(" - [ChMajor] %s1", ChMajor);
            FSLogger.InfoC(" - [ChMinor] %s1", ChMinor);
            FSLogger.InfoC(" - [ChannelNumber] %s1", ChannelNumber);
            FSLogger.InfoC(" - [ProgramName] %s1", ProgramName);
            FSLogger.InfoC(" - [StartTime] %s1", StartTime);
            FSLogger.InfoC(" - [EndTime] %s1", EndTime);
        }
    }
}
