using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Security.CA;
using Xunit;

namespace Broadcast.Tests
{
    // The CA stand-in (stubs/native/libsecurity-ca.c) starts with two operator profiles.
    public class SecurityCATests
    {
        [Fact]
        public void RemovingAnInstalledProfileSignalsSubscribersAndShrinksTheList()
        {
            OperatorProfile profile = API.GetOperatorProfile();
            Assert.True(profile.GetInstalledOperatorProfiles(out List<OperatorProfile.OperatorProfileData> before));
            Assert.Equal(new[] { "Sat Operator", "Cable Operator" }, before.Select(p => p.name));
            Assert.Equal(AntennaMode.Cable, before[1].tvMode.antennaMode);

            var signals = new List<SignalSubscriber.SignalType>();
            SignalSubscriber.SignalCallback callback = (type, p, screen, data, user) => { signals.Add(type); return 0; };
            SignalSubscriber subscriber = API.GetSignalSubscriber(callback);
            Assert.Same(subscriber, API.GetSignalSubscriber(callback));
            Assert.True(subscriber.Subscribe(SignalSubscriber.SignalType.TVKeyOperatorCallback, IntPtr.Zero, Profile.First, 0));

            Assert.True(profile.RemoveOperatorProfile(before[1].tvMode));
            Assert.False(profile.RemoveOperatorProfile(before[1].tvMode));
            Assert.Equal(new[] { SignalSubscriber.SignalType.TVKeyOperatorCallback }, signals);
            profile.GetInstalledOperatorProfiles(out List<OperatorProfile.OperatorProfileData> after);
            Assert.Equal(new[] { "Sat Operator" }, after.Select(p => p.name));

            Assert.True(API.ReleaseSignalSubscriber(callback));
            Assert.False(API.ReleaseSignalSubscriber(callback));
        }

        [Fact]
        public void OperatorLogoSourceAndApplicationInfoAreRead()
        {
            OperatorProfile profile = API.GetOperatorProfile();
            Assert.True(profile.GetOperatorLogo(OperatorProfile.OPLogoType.OP_LOGO_GUIDE, out string path, out string name));
            Assert.Equal("/opt/usr/ca/op1_logo.png", path);
            Assert.Equal("Sat Operator", name);
            Assert.True(profile.SelectNextSource(out path, out name));
            Assert.Equal("Sat Operator", name);

            OperatorApplications.Info info = API.GetOperatorApplications().GetApplicationInfo((OperatorApplications.OperatorAppType)1);
            Assert.Equal("https://operator.invalid/app/1", info.applicationURL);
            Assert.True(info.mustBeConnected);
            Assert.Null(API.GetOperatorApplications().GetApplicationInfo(OperatorApplications.OperatorAppType.EUNDEFINED_OPERATOR_APP).applicationURL);
            Assert.True(API.GetGeneral().SendAskRelease());
        }
    }
}
