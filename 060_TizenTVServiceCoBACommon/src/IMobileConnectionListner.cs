namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// OCF is 0, so a field that was never set reads as OCF.
    /// </summary>
    public enum MobileConnectionType
    {
        OCF = 0,
        MSF,
        /// <summary>The name the wizard (070) uses for the IoT cloud (OCF) channel connection.</summary>
        CHANNEL_MODE = OCF
    }

    public interface IMobileConnectionListner
    {
        void OnMobileConnectionEvent(MobileConnectionType connectionType, string channelName, string data);
    }
}
