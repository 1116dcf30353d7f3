namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>The SUPPORT_USE_MODE value of business (shop, hotel) use (Message).</summary>
    internal enum AppMode
    {
        BIZ = 1,
    }
}
