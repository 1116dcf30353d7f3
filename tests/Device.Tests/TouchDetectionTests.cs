using System;
using Tizen.TV.TouchDetection;
using Xunit;

namespace Device.Tests
{
    public class TouchDetectionTests
    {
        [Fact]
        public void AutoScaleRunsUntilItsResultIsAcceptedOrRejected()
        {
            TouchDetectionAPI.EnableAutoScale();
            Assert.True(TouchDetectionAPI.IsTouchInteractionRunning());
            TouchDetectionAPI.AcceptAutoScaleResult();
            Assert.False(TouchDetectionAPI.IsTouchInteractionRunning());

            TouchDetectionAPI.TriggerCalibration();
            Assert.True(TouchDetectionAPI.IsTouchInteractionRunning());
            TouchDetectionAPI.RejectAutoScaleResult();
            Assert.False(TouchDetectionAPI.IsTouchInteractionRunning());
            // A result with no interaction running is a native failure, which the API throws.
            Assert.Throws<Exception>(() => TouchDetectionAPI.RejectAutoScaleResult());
        }
    }
}
