/*
 * Derives a default PIG preview's channel data entirely from a dotted instance ID.
 * UpdateChannelData first has ParseInstanceID fill SourceID, defaultChType, SourceType, MbrIndex
 * and ActionData, and must call it first because both branches read SourceType and ActionData. A
 * tuner source then resolves number and name from a service ID, while any other source parses a
 * major-minor string and looks the channel up. Program title and time window come from
 * ProgramSourceID, or are cleared when it or the live program lookup is missing.
 */
using System;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class DefaultPIGData : PIGData
    {
        public ParamDefChType defaultChType = ParamDefChType.Default;
        public string SourceID = "";
        public int ChMajor = 0;
        public int ChMinor = 0;

        /// <summary>
        /// Starts null, so UpdateProgramInfo clears program info until this is set.
        /// </summary>
        private string ProgramSourceID = null;

        public void UpdateChannelData(string instanceID)
        {
            ParseInstanceID(instanceID);
            // For a tuner, ActionData is a service ID; the channel number found for it is then
            // split into ChMajor and ChMinor.
            if (SourceType == SourceType.TUNER)
            {
                ActionType = ActionType.TunnerRequest;
                ChannelNumber = LiveTVUtil.GetChannelNumberByServiceID(ActionData);
                ChannelName = LiveTVUtil.GetChannelNameByServiceID(ActionData);
                LiveTVUtil.DecodeChToMajorMinor(ChannelNumber, out ChMajor, out ChMinor);
                UpdateManualLock();
            }
            else
            {
                this.ActionType = ActionType.MbrRequest;
                int dashIndex = ActionData.IndexOf('-');
                // A dash past position 0 splits the text into two parts; for example, "7-2" gives
                // ChMajor 7 and ChMinor 2.
                if (dashIndex > 0)
                {
                    ChMajor = int.Parse(ActionData.Substring(0, dashIndex), NumberStyles.Any, CultureInfo.InvariantCulture);
                    ChMinor = int.Parse(ActionData.Substring(dashIndex + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else
                {
                    // A bare major has no minor part, so ChMinor is reset to 0.
                    ChMajor = int.Parse(ActionData, NumberStyles.Any, CultureInfo.InvariantCulture);
                    ChMinor = 0;
                }
                // The display number is rebuilt from the parsed major and minor, across all
                // service modes and channel types.
                ChannelNumber = ChannelInfo.GetInstance().ChannelNumberString(Tizen.TV.Broadcast.TVService.Types.ServiceMode.All,
                                Tizen.TV.Broadcast.TVService.Types.ChannelType.All, ChMajor, ChMinor);
                ChannelName = LiveTVUtil.GetChannelNameBySLive(SourceType, ChMajor, ChMinor);
            }
            PrintPIGContent();
        }
        protected override void PrintPIGContent()
        {
            FSLogger.DebugC("PIG Content %s1 (%s2::%d1-%d2)", ChMajor, ChMinor, FSLogger.GetEnumName(defaultChType), SourceID);
            base.PrintPIGContent();
            FSLogger.DebugC("    - ProgramSourceID: %s1", ProgramSourceID);
        }
        public override bool HasChannelInfo()
        {
            return true;
        }

        private void ParseInstanceID(string instanceID)
        {
            // FORMAT: {targetLid, defaultChannel}.{continueWatching.position, recentlyWatched.position}
            // FORMAT: {targetLid, defaultChannel}.{S-LIVE, TUNER, APPS, INPUT__SOURCES, MBR, HDMI1...4, COMPONENT}.{mbrIndex}.{triggerRelated.position, recentlyWatched.position}
            // Eg. i1.TUNER.TUNER.1 or i1.MBR.0.1
            // Eg. d2.TUNER.TUNER.5 or d3.MBR.2.5

            //[NOTE] - Get data from instanceID

            string[] idParts = instanceID.Split('.');
            //TargetLid
            SourceID = idParts[0];
            // Enum.Parse throws when the second segment matches no ParamDefChType name.
            defaultChType = (ParamDefChType)Enum.Parse(typeof(ParamDefChType), idParts[1]);

            //Type
            if (SourceID.Contains("/"))
            {
                string[] sourceParts = SourceID.Split('/');
                SourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceParts[0]);
                MbrIndex = (SourceMbrActivityIndex)int.Parse(sourceParts[1], NumberStyles.Number, CultureInfo.InvariantCulture);
            }
            else
            {
                SourceType = (SourceType)Enum.Parse(typeof(SourceType), SourceID);
            }

            //i1.TUNER.TUNER.1 
            //i1.MBR.0.5

            //index 3
            ActionData = SourceType == SourceType.TUNER ? idParts[3] : idParts[2];

        }

        private void UpdateProgramInfo()
        {
            // With no program source ID there is nothing to look up, so stale program data is
            // cleared.
            if (string.IsNullOrEmpty(ProgramSourceID))
            {
                FSLogger.DebugC("ProgramSourceID is null or empty. Can't get program info");
                ClearProgramInfo();
                return;
            }

            global::Tizen.TV.Broadcast.Hybridcast.Types.LiveProgramAttribute programAttr;
            SLiveUtil.GetLiveProgramByProgramSourceID(ProgramSourceID, out programAttr);
            // The lookup reports "no live program" through a null out value, which also clears the
            // info.
            if (programAttr == null)
            {
                FSLogger.DebugC("LiveProgramAttribute is null");
                ClearProgramInfo();
                return;
            }

            ProgramName = programAttr.Title;
            DisplayFrom = programAttr.UtcStartTime;
            // The end is start plus duration; for example, start 1000 with duration 60 gives 1060.
            DisplayUntil = DisplayFrom + (ulong)programAttr.Duration;
            FSLogger.DebugC("UtcStartTime: %s1", programAttr.UtcStartTime.ToString());
            FSLogger.DebugC("Duration: %d1", programAttr.Duration);
            FSLogger.DebugC("EndTime: %s1", programAttr.EndTime.ToString());
        }
        /// <summary>
        /// Empty title and a zero window mean no program is shown.
        /// </summary>
        private void ClearProgramInfo()
        {
            ProgramName = "";
            DisplayFrom = 0;
            DisplayUntil = 0;
        }
    }
}
