namespace VirtualRemoteControl.Core.Infrastructures
{
    /// <summary>
    /// The services a pad works with, provided by the platform front end.
    /// </summary>
    public interface IServiceManager
    {
        ILogger Logger { get; }
        ISystemInfoManager SystemInfoManager { get; }
        IVirtualKeyManager VirtualKeyManager { get; }
        ITtsService TtsService { get; }
        IKPILogger KPILogger { get; }
        IVConfSaver VConfSaver { get; }
        IAudioFeedbackManager AudioFeedbackManager { get; }
    }
}
