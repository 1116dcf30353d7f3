namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// The device the browser was launched for. Init runs once the device layer is up (MCAppControl.InitDevice)
    /// and records that device's name, type and path from the launch parameters.
    /// </summary>
    public sealed class MCDeviceInfor
    {
        public static MCDeviceInfor Instance { get; } = new MCDeviceInfor();

        private MCDeviceInfor() { }

        public void Init()
        {
            MCLaunchParamters launch = MCLaunchParamters.GetInstance();
            MCLogger.E($"device: [{launch.DeviceName}] type: [{launch.DeviceTypeString}] path: [{launch.MountPath}]");
        }
    }
}
