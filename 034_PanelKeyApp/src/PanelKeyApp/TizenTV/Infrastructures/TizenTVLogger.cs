using PanelKeyApp.Core.Infrastructures;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    /// <summary>Logs to the platform log under one tag; trace marks go to the tracer.</summary>
    public class TizenTVLogger : ILogger
    {
        private readonly string _tag;

        public TizenTVLogger(string tag)
        {
            _tag = tag;
        }

        public void Info(string message, string caller = "") => Tizen.Log.Info(_tag, $"[{caller}] {message}");

        public void Warn(string message, string caller = "") => Tizen.Log.Warn(_tag, $"[{caller}] {message}");

        public void Error(string message, string caller = "") => Tizen.Log.Error(_tag, $"[{caller}] {message}");

        public void TraceBegin(string caller = "") => Tizen.Tracer.Begin($"{_tag}:{caller}");

        public void TraceEnd(string caller = "") => Tizen.Tracer.End();
    }
}
