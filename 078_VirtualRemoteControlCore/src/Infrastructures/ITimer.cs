using System;

namespace VirtualRemoteControl.Core.Infrastructures
{
    /// <summary>
    /// One-shot timer: after Create, ReStart(ms) runs the handler once when ms have passed.
    /// </summary>
    public interface ITimer
    {
        void Create(uint ms, Action timeoutHandler);
        void Destroy();
        void ReStart(uint ms);
        void Stop();
    }
}
