using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Log of the SAF and SAFSdk code (tag "SAF"), with the caller's file, function and line.
    /// </summary>
    public static class SAFLogger
    {
        private const string Tag = "SAF";

        public static void Log(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(Tag, message, file, func, line);

        public static void D(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Debug(Tag, message, file, func, line);

        public static void E(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(Tag, message, file, func, line);
    }

    /// <summary>
    /// Settings of SAFUIApplication.SetConfig: DISABLE_MENU takes the menu item names (string[]),
    /// WINDOW_EVT whether window focus events are handled (bool).
    /// </summary>
    public enum AppConfigType
    {
        DISABLE_MENU,
        WINDOW_EVT,
    }

    /// <summary>
    /// Handler of the events SAFFocusMgr passes on.
    /// </summary>
    public delegate void SAFEventHandler<T>(object sender, T e);

    /// <summary>
    /// SAF's command: executed with its sender and the key event / parameter that caused it.
    /// </summary>
    public interface ICommand
    {
        event EventHandler CanExecuteChanged;

        bool CanExecute(object sender, CommandEventArgs args);

        void Execute(object sender, CommandEventArgs args);
    }

    /// <summary>
    /// The UI thread and its task scheduler.
    /// </summary>
    public interface IUITaskSchedulerService
    {
        TaskScheduler GetUITaskScheduler();

        Thread GetUIThread();

        bool IsOnUIThread();
    }
}
