/*
 * Wraps a NUI timer so that each tick is passed to one listener set through SetHandler, whose
 * OnTimer result is returned from the tick handler to decide whether ticking goes on. The creation
 * site is captured once in the constructor and used to label every log and timing check. Start and
 * Stop act on the timer directly when called on the thread recorded as CurrentState.MainThreadId;
 * otherwise they hand the timer to FSE.Send with a static callback that starts or stops it. Delete
 * only unhooks the tick handler, so a started timer is not stopped by it.
 */
namespace Tizen.Tv.App.CoBA.Edenview.Library
{
    using global::System;
    using global::System.Diagnostics;
    using global::System.Runtime.CompilerServices;
    using global::System.Threading;
    using Tizen.TV.Service.CoBA.BPI.Library;
    using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.Tv.App.CoBA.Edenview.Library;
    using Tizen.TV.Service.ViewPlugin.Page;
    using NUI = Tizen.NUI;
    using FSE = Tizen.TV.Service.CoBA.Common.FSEventManager;

    /// <summary>
    /// Timer
    /// </summary>
    public class CSTimerImpl : CSTimer
    {
        /// <summary>
        /// Underlying timer
        /// </summary>
        private NUI.Timer timer;
        /// <summary>
        /// Interval in milliseconds passed to the NUI timer and logged by the constructor.
        /// </summary>
        private uint ms;

        /// <summary>
        /// Set together with the next two fields either from the stack trace or from the caller
        /// attributes.
        /// </summary>
        private string memberName;
        /// <summary>
        /// Source File path
        /// </summary>
        private string sourceFilePath;
        /// <summary>
        /// Source line number
        /// </summary>
        private int sourceLineNumber;
        private string Caller()
        {
            return $"{memberName}/{sourceFilePath}({sourceLineNumber})";
        }

        /// <summary>
        /// Listener
        /// </summary>
        private ITimer timerListener = null;
        /// <summary>
        /// Constructor
        /// </summary>
        public CSTimerImpl(uint ms
        , [CallerMemberName] string memberName = ""
        , [CallerFilePath] string sourceFilePath = ""
        , [CallerLineNumber] int sourceLineNumber = 0
        )
        {
            this.ms = ms;

            try
            {
                // Frame 0 is this constructor and frame 1 its caller, so frame 2 names the code
                // that called the caller.
                StackFrame[] stack = new StackTrace().GetFrames();

                this.sourceFilePath = stack[2].GetFileName();
                this.memberName = stack[2].GetMethod().ReflectedType.Name + "." + stack[2].GetMethod().Name;
                this.sourceLineNumber = stack[2].GetFileLineNumber();
            }
            catch (Exception e)
            {
                // Reached when frame 2 is missing or its method lookup throws; the
                // compiler-supplied caller values are used instead.
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;

                FSLogger.Error(e);
            }
            // The timer is created after the caller info is set, so the constructor log already
            // carries it.
            this.timer = new NUI.Timer(ms);
            FSLogger.DebugC("Constructor : %d1 %s1", d1: ms, s1: Caller());
            this.timer.Tick += OnHandler;
        }

        /// <summary>
        /// Only logs when the object is finalized; nothing is released here.
        /// </summary>
        ~CSTimerImpl()
        {
            FSLogger.DebugC("Destructor CSTimer%s1", s1: Caller());
        }

        /// <summary>
        /// Run Handler
        /// </summary>
        protected bool OnHandler(object o, NUI.Timer.TickEventArgs args)
        {
            // Both scopes wrap the whole listener call, so a slow or blocking OnTimer is reported
            // with the creation site.
            using var t = new CheckTime($"OnHandler : {Caller()}");
            using var d = new CheckDeadlock($"OnHandler : {Caller()}");

            // With no listener the handler returns false, which ends the NUI timer's ticking.
            bool _continue = false;
            if (null != this.timerListener)
            {
                FSLogger.DebugC($"Invoke Timer {Caller()}");
                _continue = this.timerListener.OnTimer();
            }
            return _continue;
        }

        /// <summary>
        /// Delete Listner
        /// </summary>
        public override void Delete()
        {
            // Removing the handler leaves the underlying timer running if it was started; call
            // Stop as well to halt it.
            this.timer.Tick -= OnHandler;
            FSLogger.DebugC("Delete");
        }

        /// <summary>
        /// Set Listner
        /// </summary>
        public override void SetHandler(ITimer timer)
        {
            this.timerListener = timer;
        }

        /// <summary>
        /// Static callback for FSE.Send; the timer arrives as the event object's userdata.
        /// </summary>
        private static void CbStart(FSE.Object o)
        {
            FSLogger.DebugC("CSTimer:CbStart");
            NUI.Timer tmp = (NUI.Timer)o.userdata;
            tmp.Start();
        }

        /// <summary>
        /// Start Timer
        /// </summary>
        public override void Start(
            [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "",
            [CallerLineNumber] int sourceLineNumber = 0
        )
        {
            FSLogger.DebugC("CSTimer:Start");
            // Starting directly is limited to the main thread; any other thread defers the start
            // to the callback.
            int currentThreadid = Thread.CurrentThread.ManagedThreadId;
            int mainThreadid = CurrentState.MainThreadId;
            if (currentThreadid == mainThreadid)
            {
                timer.Start();
            }
            else
            {
                // The caller's member name, file and line are forwarded so the queued event can be
                // traced to its origin.
                FSE.Send(CbStart, new FSE.Object(timer), FSE.Priority.NORMAL,
                        memberName + "/CSTimer.Start"
                , sourceFilePath, sourceLineNumber
                );
            }
        }

        /// <summary>
        /// Counterpart of CbStart, stopping the timer carried in userdata.
        /// </summary>
        private static void CbStop(FSE.Object o)
        {
            FSLogger.DebugC("CSTimer:CbStop");
            NUI.Timer tmp = (NUI.Timer)o.userdata;
            tmp.Stop();
        }

        /// <summary>
        /// Stop timer
        /// </summary>
        public override void Stop(bool sync)
        {
            FSLogger.DebugC("CSTimer:Stop");
            int currentThreadid = Thread.CurrentThread.ManagedThreadId;
            int mainThreadid = CurrentState.MainThreadId;
            if (currentThreadid == mainThreadid)
            {
                timer.Stop();
            }
            else
            {
                // Only the method name is passed here, so the queued stop carries no caller
                // location.
                FSE.Send(CbStop, new FSE.Object(timer), FSE.Priority.NORMAL
                , nameof(Stop)
                );
            }
        }
    }

}
