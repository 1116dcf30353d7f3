using System;
using System.Collections.Generic;
using Tizen.TV.Service.IoT.Sensor;
using Xunit;

namespace Apps.Tests
{
    public class IoTSensorTests
    {
        private static readonly List<string> activations = new List<string>();
        private static readonly Callback onActivation = (type, on, user) => activations.Add(type + "=" + on);
        private static readonly List<string> ambient = new List<string>();
        private static readonly AmbientInfoCallback onAmbient = (settings, user) => ambient.Add(settings);

        [Fact]
        public void SwitchingASensorIsReadBackAndReported()
        {
            Assert.True(IoTSensor.RegisterSensorActivationCallback(onActivation, IntPtr.Zero));
            Assert.True(IoTSensor.SetSensorActiveValue(IoTSensor.SensorType.CameraSensor, true));
            Assert.True(IoTSensor.GetSensorActiveValue(IoTSensor.SensorType.CameraSensor));
            Assert.False(IoTSensor.GetSensorActiveValue(IoTSensor.SensorType.LightSensor));
            Assert.True(IoTSensor.UnregisterSensorActivationCallback(onActivation));
            Assert.Equal(new[] { "CameraSensor=True" }, activations);
        }

        [Fact]
        public void AmbientSettingsAreWrittenByTheServiceAndReadFromVconf()
        {
            Assert.True(IoTSensor.RegisterAmbientInfoCallback(onAmbient, IntPtr.Zero));
            Assert.Equal(30, IoTSensor.GetAmbientInfoDisplayTime());
            Assert.True(IoTSensor.GetAmbientInfoSettingValue("weather"));
            Assert.True(IoTSensor.SetAmbientInfoSensitivityLevel(4));
            Assert.Equal(4, IoTSensor.GetAmbientInfoSensitivityLevel());
            Assert.Contains("\"sensitivity\":4", Assert.Single(ambient));
            // A setting never stored reads as off and is stored as off.
            Assert.False(IoTSensor.GetAmbientInfoSettingValue("motion"));
            Assert.Contains("\"motion\":\"off\"", IoTSensor.GetAmbientInfoAllSettingValues());
            Assert.True(IoTSensor.UnregisterAmbientInfoCallback(onAmbient));
        }
    }
}
