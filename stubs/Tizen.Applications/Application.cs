// Stand-in for the platform's application classes. Run(args) drives the lifecycle here:
// OnCreate, OnAppControlReceived (the key=value arguments as extra data), the launch raise, OnResume, then one
// standard-input line at a time until the end of input or Exit(): "appcontrol key=value ..." delivers
// another app control, "wait N" lets N milliseconds of timers run, "Exit" exits, and any other line is
// handed to OnHostInput (UI applications deliver it as a key). After each line OnHostPrint prints the
// program's state. While the loop runs the platform pauses the program once when the user no longer sees it
// (a UI program's window hidden or lowered: PauseByHost), and an app control reaching a paused program is
// followed by the launch raise and OnResume (ResumeByHost). At the end: OnPause (unless paused already),
// OnTerminate; once Main has returned the process ends with Main's exit
// code, as the launcher ends it on the device when the main loop ends (worker threads do not keep it).
using System;
using System.IO;
using System.Reflection;

namespace Tizen.Applications
{
    public abstract class Application : IDisposable
    {
        public static Application Current { get; private set; }

        protected Application()
        {
            Current = this;
        }

        public DirectoryInfo DirectoryInfo { get; } = new DirectoryInfo();

        /// <summary>This program's application: its entry in the package list (stubs/Tizen.Applications/packages.txt).</summary>
        public ApplicationInfo ApplicationInfo => ApplicationManager.CurrentApplication;

        public string Version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString();

        public event EventHandler Created;
        public event EventHandler Terminated;

        public virtual void Run(string[] args)
        {
            Current = this;
        }

        public virtual void Exit()
        {
            HostLoop.Quit();
        }

        protected void RaiseCreated() => Created?.Invoke(this, EventArgs.Empty);

        protected void RaiseTerminated() => Terminated?.Invoke(this, EventArgs.Empty);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class CoreApplication : Application
    {
        public static void Post(Action runner) => HostLoop.Post(runner);

        public override void Run(string[] args)
        {
            base.Run(args);
            HostLoop.Attach();
            OnPreCreate();
            object mark = LaunchMark();
            OnCreate();
            RaiseCreated();
            OnAppControlReceived(new AppControlReceivedEventArgs(ReceivedAppControl.FromArguments(args)));
            RaiseForLaunch(mark);
            OnResume();
            OnHostResumed();
            hostStarted = true;
            OnHostPrint(Console.Out);
            HostLoop.Run(line =>
            {
                string trimmed = line.Trim();
                if (trimmed.Length == 0)
                {
                    return;
                }
                if (trimmed == "Exit")
                {
                    Exit();
                    return;
                }
                if (trimmed.StartsWith("appcontrol", StringComparison.Ordinal))
                {
                    // A paused program: the app control, then the launch raise and OnResume (the platform brings it to the front).
                    bool wasPaused = hostPaused;
                    object launch = LaunchMark();
                    OnAppControlReceived(new AppControlReceivedEventArgs(ReceivedAppControl.FromArguments(trimmed.Substring(10).Split(' ', StringSplitOptions.RemoveEmptyEntries))));
                    if (wasPaused && RaiseForLaunch(launch))
                    {
                        ResumeByHost();
                    }
                }
                else if (RPCPort.StandInRpcClient.HostLine(trimmed))
                {
                }
                else if (trimmed.StartsWith("wait ", StringComparison.Ordinal) && int.TryParse(trimmed.Substring(5), out int ms))
                {
                    var until = DateTime.UtcNow.AddMilliseconds(ms);
                    while (DateTime.UtcNow < until)
                    {
                        HostLoop.RunPending();
                        global::System.Threading.Thread.Sleep(5);
                    }
                }
                else
                {
                    OnHostInput(trimmed);
                }
                HostLoop.RunPending();
                OnHostPrint(Console.Out);
            });
            if (!hostPaused)
            {
                OnPause();
            }
            OnTerminate();
            RaiseTerminated();
            EndProcessAfterMain();
        }

        /// <summary>
        /// Run on the program's main thread (a test calling Run on another thread is left alone): once Main has returned (that thread is no longer alive), the process
        /// ends with Main's exit code, whatever foreground threads are still waiting.
        /// </summary>
        private static void EndProcessAfterMain()
        {
            var main = global::System.Threading.Thread.CurrentThread;
            if (main.ManagedThreadId != 1)
            {
                return;
            }
            new global::System.Threading.Thread(() =>
            {
                while (main.IsAlive)
                {
                    global::System.Threading.Thread.Sleep(20);
                }
                Environment.Exit(Environment.ExitCode);
            }) { IsBackground = true, Name = "end-after-main" }.Start();
        }

        private bool hostStarted;
        private bool hostPaused;

        /// <summary>True from the first OnResume while the host loop runs.</summary>
        protected bool IsHostStarted => hostStarted;

        /// <summary>The platform pauses the running program (once, until it is resumed).</summary>
        protected void PauseByHost()
        {
            if (hostStarted && !hostPaused)
            {
                hostPaused = true;
                OnPause();
            }
        }

        /// <summary>The platform resumes a paused program.</summary>
        protected void ResumeByHost()
        {
            if (hostStarted && hostPaused)
            {
                hostPaused = false;
                OnResume();
                OnHostResumed();
            }
        }

        /// <summary>Taken before a launch is handled; handed to RaiseForLaunch.</summary>
        protected virtual object LaunchMark() => null;

        /// <summary>The platform's raise after a launch was handled: true when the program is then seen (one without a window always is).</summary>
        protected virtual bool RaiseForLaunch(object mark) => true;

        /// <summary>After each OnResume that the host made.</summary>
        protected virtual void OnHostResumed() { }

        protected virtual void OnPreCreate() { }
        protected virtual void OnCreate() { }
        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnTerminate() { }
        protected virtual void OnLowMemory(LowMemoryEventArgs e) { }
        protected virtual void OnLocaleChanged(LocaleChangedEventArgs e) { }

        /// <summary>A standard-input line that is not a host command (a key name, for UI applications).</summary>
        protected virtual void OnHostInput(string line)
        {
            Console.WriteLine($"(no window: input '{line}' ignored)");
        }

        /// <summary>Prints what the program shows after each input line.</summary>
        protected virtual void OnHostPrint(TextWriter output) { }
    }

    public class CoreUIApplication : CoreApplication
    {
    }

    public class ServiceApplication : CoreApplication
    {
    }

    /// <summary>The application's folders: res/ and data/ beside the program.</summary>
    public class DirectoryInfo
    {
        private static string Folder(string name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        public string Resource => Folder("res");
        public string Data => Folder("data");
        public string SharedResource => Folder(Path.Combine("shared", "res"));
        public string SharedTrusted => Folder(Path.Combine("shared", "trusted"));
    }

    /// <summary>How low the system's memory is.</summary>
    public enum LowMemoryStatus
    {
        None = 0x00,
        Normal = 0x01,
        SoftWarning = 0x02,
        HardWarning = 0x04,
    }

    public class LowMemoryEventArgs : EventArgs
    {
        public LowMemoryEventArgs() { }

        /// <summary>The memory level the event reports.</summary>
        public LowMemoryStatus LowMemoryStatus { get; }
    }

    public class LocaleChangedEventArgs : EventArgs
    {
        public string Locale { get; }
    }
}
