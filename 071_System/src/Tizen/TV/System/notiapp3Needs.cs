// Added for the notification app (031): the result code and the boolean values of the system
// settings, under the names the app compares SystemSettings.GetValueInt results and values with.
namespace Tizen.TV.System.Information
{
    /// <summary>The result of a system settings call: 0 on success.</summary>
    public enum Error
    {
        None = 0,
    }

    /// <summary>A boolean kept by the system settings as an int.</summary>
    public enum BooleanState
    {
        False = 0,
        True = 1,
    }
}
