using VirtualRemoteControl.Core.Infrastructures;

namespace VirtualRemoteControl.TizenTV.Infrastructures
{
    /// <summary>
    /// The TV services the core and the pages use, made and started once by the app: the system
    /// state first, since speech reads it.
    /// </summary>
    public class TizenTVServiceManager : IServiceManager
    {
        private readonly TizenTVSystemInfoManager _sysMgr;
        private readonly TizenTVVirtualKeyManager _vkMgr;
        private readonly TizenTVTtsService _tts;

        public TizenTVServiceManager(ILogger logger)
        {
            Logger = logger;
            _sysMgr = new TizenTVSystemInfoManager(logger);
            _vkMgr = new TizenTVVirtualKeyManager(logger);
            _tts = new TizenTVTtsService(logger, _sysMgr);
            KPILogger = new TizenTVKPILogger(logger);
            VConfSaver = new TizenTVVConfSaver(logger);
            AudioFeedbackManager = new TizenTVAudioFeedbackManager(logger);
        }

        public ILogger Logger { get; }
        public ISystemInfoManager SystemInfoManager => _sysMgr;
        public IVirtualKeyManager VirtualKeyManager => _vkMgr;
        public ITtsService TtsService => _tts;
        public IKPILogger KPILogger { get; }
        public IVConfSaver VConfSaver { get; }
        public IAudioFeedbackManager AudioFeedbackManager { get; }

        public void Create()
        {
            _sysMgr.Create();
            _vkMgr.Create();
            _tts.Create();
        }

        public void Destroy()
        {
            _tts.Destroy();
            _vkMgr.Destroy();
        }
    }
}
