using System;
using Tizen.TV.System.DeviceTracker;
using Xunit;

namespace Device.Tests
{
    public class DeviceTrackerTests
    {
        [Fact]
        public void StartCallReportsZeroOrAnErrno()
        {
            Assert.Equal(0, STApi.StartCall("tracker.start", SCType.SCENARIO_NORMAL));
            Assert.Equal(22, STApi.StartCall(""));
        }

        [Fact]
        public void OperationsAreRecordedOnlyAgainstAStartedScenario()
        {
            STApi.StartCall("tracker.menu");
            Assert.Equal(0, STApi.OperationCall("tracker.menu"));
            Assert.Equal(0, STApi.OperationCallInt("tracker.menu", 3));
            Assert.Equal(0, STApi.OperationCallString("tracker.menu", "picture"));
            Assert.Equal(2, STApi.OperationCall("tracker.never-started"));
        }

        [Fact]
        public void SelfDiagnosisRunsTheResultSetForAnItem()
        {
            Assert.False(STApi.CheckVisible("tracker.hdmi"));
            Assert.True(STApi.SetSelfDiagnosisResult("tracker.hdmi", true));
            Assert.True(STApi.CheckVisible("tracker.hdmi"));
            Assert.True(STApi.CheckEnable("tracker.hdmi"));
            Assert.True(STApi.RunSDItemDiagnosis("tracker.hdmi"));
            STApi.SetSelfDiagnosisResult("tracker.hdmi", false);
            Assert.False(STApi.RunSDItemDiagnosis("tracker.hdmi"));
        }

        [Fact]
        public void HealthRecordsOfAModeOrFailure()
        {
            Assert.Equal("mode:all;extra:panel;records:2", PHMApi.GetPHMRecords("all", "panel"));
            Assert.Throws<InvalidOperationException>(() => PHMApi.GetPHMRecords("weekly", ""));
        }
    }
}
