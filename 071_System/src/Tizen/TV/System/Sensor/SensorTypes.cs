namespace Tizen.TV.System.Sensor
{
    /// <summary>The sensor types, attributes and accuracies named by the sensor interop.</summary>
    public enum SensorType { }

    public enum SensorAttribute { }

    public enum SensorDataAccuracy { }
}
