using Tizen.TV.System.Source;
using Tizen.TV.System.Source.EPSystemAPIEnum;
using Xunit;

namespace Connectivity.Tests
{
    public class SourceTests
    {
        [Fact]
        public void SetSourceChangesTheCurrentSourceOnlyToAnExistingOne()
        {
            Assert.Equal(0, SourceAPI.SetSource((int)EPSourceType.DP, 1));
            Assert.NotEqual(0, SourceAPI.SetSource((int)EPSourceType.HDMI8, 1));
            int source = -1;
            Assert.Equal(0, SourceAPI.GetSource(ref source, 1));
            Assert.Equal((int)EPSourceType.DP, source);
        }

        [Fact]
        public void CheckSourceExistedTellsPresentFromAbsentSources()
        {
            Assert.Equal(0, SourceAPI.CheckSourceExisted((int)EPSourceType.HDMI2));
            Assert.NotEqual(0, SourceAPI.CheckSourceExisted((int)EPSourceType.SDI1));
        }

        [Fact]
        public void SourceOrientationSetIsRead()
        {
            Assert.Equal(0, SourceAPI.SetSourceOrientation((int)EPSourceType.HDMI2, 1, 0, 0));
            int orientation = -1;
            Assert.Equal(0, SourceAPI.GetSourceOrientation((int)EPSourceType.HDMI2, ref orientation));
            Assert.Equal(1, orientation);
        }

        [Fact]
        public void SignalStatusIsThatOfTheProfilesCurrentSource()
        {
            int status = -1;
            SourceAPI.SetSource((int)EPSourceType.HDMI2, 2);
            Assert.Equal(0, SourceAPI.GetSignalStatus(ref status, 2));
            Assert.Equal(0, status);
            SourceAPI.SetSource((int)EPSourceType.HDMI1, 2);
            SourceAPI.GetSignalStatus(ref status, 2);
            Assert.Equal(1, status);
        }
    }
}
