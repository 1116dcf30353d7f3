using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Turns the picture on or off through the device power state. The second argument is always 1
    /// here.
    /// </summary>
    public class MCSealStaticApi
    {
        /// <summary>
        /// to set normal mode for picture
        /// </summary>
        public static void SetPictureNormal()
        {
            MCLogger.E(" to set picture normal");
            Deviced.DevicePowerSetState(PowerState.Normal, 1);
        }

        /// <summary>
        /// to set off mode for picture
        /// </summary>
        public static void SetPictureOff()
        {
            MCLogger.E(" to set picture off");
            Deviced.DevicePowerSetState(PowerState.Off, 1);
        }
    }
}
