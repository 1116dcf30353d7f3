namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>Events the home app sends to a provider (BP) app; the name is the IPC command.</summary>
    public enum IPCEvent
    {
        OnSelected,
        OnMenuSelected,
        OnMove,
        OnBPIEvent,
        OnFocused,
        OnUnfocused,
    }

    /// <summary>A receiver of the requests provider apps send to the home app's stub (IPC_Stub).</summary>
    public interface IReceived
    {
        void Received(string process, string funcName, Tizen.Applications.Bundle data);
    }
}
