using System.Runtime.CompilerServices;
using VirtualRemoteControl.Core.Infrastructures;

namespace VirtualRemoteControl.TizenTV.Infrastructures
{
    /// <summary>Logs to the platform log under one tag, with the calling method; trace marks go to the tracer.</summary>
    public class TizenTVLogger : ILogger
    {
        private readonly string _tag;

        public TizenTVLogger(string tag)
        {
            _tag = tag;
        }

        public void Info(string message = "") => Tizen.Log.Info(_tag, message);

        public void Warn(string message) => Tizen.Log.Warn(_tag, message);

        public void Error(string message) => Tizen.Log.Error(_tag, message);

        public void TraceBegin() => Tizen.Tracer.Begin(_tag);

        public void TraceEnd() => Tizen.Tracer.End();
    }
}
