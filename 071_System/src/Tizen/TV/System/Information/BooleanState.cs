namespace Tizen.TV.System.Information
{
    /// <summary>A boolean kept by the system settings as an int.</summary>
    public enum BooleanState
    {
        False = 0,
        True = 1,
    }
}
