using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.BPI.Library
{
    /// <summary>Called on each tick; returning true keeps the timer running.</summary>
    public interface ITimer
    {
        bool OnTimer();
    }

    /// <summary>A timer of the presentation's loop (BPIBase.GetLibrary().GetTimer(ms)).</summary>
    public abstract class CSTimer
    {
        public abstract void Start([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0);

        public abstract void Stop(bool sync = false);

        public abstract void SetHandler(ITimer timer);

        public abstract void Delete();
    }

    /// <summary>Services of the presentation for components.</summary>
    public abstract class LibraryBase
    {
        public abstract CSTimer GetTimer(uint ms);
    }
}
