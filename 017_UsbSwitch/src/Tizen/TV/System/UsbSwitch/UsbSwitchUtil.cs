/// <summary>
/// Contains the constants and helper classes for UsbSwitch.
/// </summary>
///
namespace Tizen.TV.System.UsbSwitch
{
    ///<summary>
    /// UsbSwitchUtil Class
    ///<summary>
    class UsbSwitchUtil
    {
        /// <summary>
        /// Tag used to mark log entries from this component.
        /// </summary>
        public static string LogTag = "ep-device-mgr-itf-cs";
    }
}
