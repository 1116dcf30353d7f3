namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// OCF is 0, so a field that was never set reads as OCF.
    /// </summary>
    public enum MobileConnectionType
    {
        OCF = 0,
        MSF
    }

    public interface IMobileConnectionListner
    {
        void OnMobileConnectionEvent(MobileConnectionType connectionType, string channelName, string data);
    }
}
