namespace Tizen.TV.System.Information
{
    /// <summary>The result of a system settings call: 0 on success.</summary>
    public enum Error
    {
        None = 0,
    }
}
