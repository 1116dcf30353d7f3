using PanelKeyApp.Core.Infrastructures;
using Tizen.Uix.Tts;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    /// <summary>Reads texts aloud through the TTS client while the screen reader is on.</summary>
    public class TizenTVTtsService : ITtsService
    {
        private readonly ILogger _logger;
        private TtsClient _client;

        public TizenTVTtsService(ILogger logger)
        {
            _logger = logger;
        }

        public void Create()
        {
            _client = new TtsClient();
            _client.CurrentMode = Mode.ScreenReader;
            _client.Prepare();
        }

        public void Destroy()
        {
            if (_client != null)
            {
                _client.Unprepare();
                _client.Dispose();
                _client = null;
            }
        }

        public void Read(string text)
        {
            if (_client == null || string.IsNullOrEmpty(text) || !_client.IsScreenReaderOn)
            {
                return;
            }
            _logger.Info(text);
            _client.Stop();
            _client.AddText(text, "en_US", 0, 0);
            _client.Play();
        }

        public void Stop() => _client?.Stop();
    }
}
