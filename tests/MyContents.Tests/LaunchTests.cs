using Tizen.Applications;
using Tizen.TV.Service.MyContents;
using Xunit;

namespace MyContents.Tests
{
    /// <summary>029: the launch mode picked from each launch's data, as OnAppControlReceived asks for it.</summary>
    public class LaunchTests
    {
        [Fact]
        public void ALaunchFromAnotherAppAfterADmrLaunchOpensMyContents()
        {
            var dmr = new AppControl().ExtraData;
            dmr.Add("called_app", "dmr_service_app");
            MCLaunchParamters.GetInstance().SetLaunchType(dmr);
            Assert.Equal(MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR, MCLaunchParamters.GetInstance().ParamLaunchType);
            var other = new AppControl().ExtraData;
            other.Add("called_app", "org.example.gallery");
            MCLaunchParamters.GetInstance().SetLaunchType(other);
            Assert.Equal(MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT, MCLaunchParamters.GetInstance().ParamLaunchType);
        }
    }
}
