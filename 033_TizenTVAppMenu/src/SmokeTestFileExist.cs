namespace Tizen.TV.App.Menu
{
    /// <summary>State of the smoke-test flag file check: not checked yet, found, not found.</summary>
    internal enum SmokeTestFileExist
    {
        Checking,
        Exist,
        NotExist,
    }
}
