// Stand-in for the platform's application manager (Tizen.Applications.ApplicationManager, ApplicationInfo,
// ApplicationRunningContext, RecentApplicationInfo): the installed applications are those of the package
// list (see PackageManager.cs); the running ones are this program's application and every application a
// launch request was sent to (answered as launched: it comes to the foreground). Terminating one is printed
// as one line and raises ApplicationTerminated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Tizen.Applications
{
    public enum ApplicationType
    {
        All = 0,
        Ui = 1,
        Service = 2,
    }

    public class ApplicationInfo : IDisposable
    {
        private readonly Package package;
        private readonly string exec;

        /// <summary>The installed application of that id (an application not in the package list has only its id).</summary>
        public ApplicationInfo(string applicationId)
        {
            ApplicationInfo installed = PackageList.Applications.FirstOrDefault(a => a.ApplicationId == applicationId);
            ApplicationId = applicationId;
            package = installed?.package;
            exec = installed?.exec;
            IsService = installed?.IsService ?? false;
            Metadata = installed?.Metadata ?? new Dictionary<string, string>();
        }

        internal ApplicationInfo(string applicationId, Package package, string exec, bool service, IDictionary<string, string> metadata)
        {
            ApplicationId = applicationId;
            this.package = package;
            this.exec = exec;
            IsService = service;
            Metadata = new Dictionary<string, string>(metadata);
        }

        internal string Exec => exec;

        internal bool IsService { get; }

        public string ApplicationId { get; }

        public string PackageId => package?.Id ?? ApplicationId;

        /// <summary>"dotnet" for a program of this build, "webapp" for a wgt package.</summary>
        public string ApplicationType => package?.PackageType == Tizen.Applications.PackageType.Wgt ? "webapp" : "dotnet";

        public IDictionary<string, string> Metadata { get; }

        private string Root => package?.RootPath ?? AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        public string ExecutablePath => Path.Combine(Root, "bin", exec ?? ApplicationId);

        public string SharedResourcePath => Path.Combine(Root, "shared", "res") + Path.DirectorySeparatorChar;

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    public class RecentApplicationInfo : ApplicationInfo
    {
        internal RecentApplicationInfo(string applicationId) : base(applicationId)
        {
        }
    }

    public class ApplicationInfoFilter
    {
        public IDictionary<string, string> Filter { get; } = new Dictionary<string, string>();

        internal virtual bool Matches(ApplicationInfo app) => true;
    }

    /// <summary>Applications whose metadata hold every key of Filter with its value (a null value: any value).</summary>
    public class ApplicationInfoMetadataFilter : ApplicationInfoFilter
    {
        internal override bool Matches(ApplicationInfo app)
        {
            return Filter.All(f => app.Metadata.TryGetValue(f.Key, out string value) && (f.Value == null || f.Value == value));
        }
    }

    public class ApplicationRunningContext : IDisposable
    {
        public enum AppState
        {
            Undefined = 0,
            Foreground,
            Background,
            Service,
            Terminated,
        }

        /// <summary>The running application of that id; ArgumentException when it is not running.</summary>
        public ApplicationRunningContext(string applicationId)
        {
            if (!ApplicationManager.IsRunning(applicationId))
            {
                throw new Exceptions.AppNotFoundException("Application is not running: " + applicationId);
            }
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        public int ProcessId => ApplicationManager.ProcessIdOf(ApplicationId);

        public AppState State => ApplicationManager.StateOf(ApplicationId);

        public void Terminate() => ApplicationManager.Terminate(ApplicationId);

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    public class ApplicationTerminatedEventArgs : EventArgs
    {
        internal ApplicationTerminatedEventArgs(ApplicationRunningContext context)
        {
            ApplicationRunningContext = context;
        }

        public ApplicationRunningContext ApplicationRunningContext { get; }
    }

    public static class ApplicationManager
    {
        private class Running
        {
            public int Pid;
            public ApplicationRunningContext.AppState State;
        }

        private static readonly object gate = new object();
        private static readonly Dictionary<string, Running> running = new Dictionary<string, Running>();
        private static readonly List<string> recent = new List<string>();
        private static int nextPid = Environment.ProcessId + 1000;
        private static ApplicationInfo current;

        public static event EventHandler<ApplicationTerminatedEventArgs> ApplicationTerminated;

        /// <summary>This program's application: the package list's entry whose exec is the entry assembly, else one named after it.</summary>
        internal static ApplicationInfo CurrentApplication
        {
            get
            {
                if (current == null)
                {
                    string name = Assembly.GetEntryAssembly()?.GetName().Name ?? "app";
                    current = PackageList.Applications.FirstOrDefault(a => a.Exec == name) ?? new ApplicationInfo(name);
                }
                return current;
            }
        }

        private static Dictionary<string, Running> Table
        {
            get
            {
                string self = CurrentApplication.ApplicationId;
                if (!running.ContainsKey(self))
                {
                    running[self] = new Running { Pid = Environment.ProcessId, State = ApplicationRunningContext.AppState.Foreground };
                }
                return running;
            }
        }

        /// <summary>A launch request was answered as launched: that application runs, in the foreground.</summary>
        internal static void MarkLaunched(string applicationId)
        {
            if (string.IsNullOrEmpty(applicationId))
            {
                return;
            }
            SetState(applicationId, new ApplicationInfo(applicationId).IsService ? ApplicationRunningContext.AppState.Service : ApplicationRunningContext.AppState.Foreground);
            lock (gate)
            {
                recent.Remove(applicationId);
                recent.Insert(0, applicationId);
            }
        }

        /// <summary>Raised for each application whose state changed: application id, process id, new state.</summary>
        internal static event Action<string, int, ApplicationRunningContext.AppState> StateChanged;

        /// <summary>
        /// Moves an application to a state (starting it if it does not run); the application in the
        /// foreground before goes to the background, and a terminated one leaves the table. Returns its process id.
        /// </summary>
        internal static int SetState(string applicationId, ApplicationRunningContext.AppState state)
        {
            var changed = new List<(string, int, ApplicationRunningContext.AppState)>();
            int pid;
            lock (gate)
            {
                if (!Table.TryGetValue(applicationId, out Running app))
                {
                    Table[applicationId] = app = new Running { Pid = nextPid++, State = ApplicationRunningContext.AppState.Undefined };
                }
                if (state == ApplicationRunningContext.AppState.Foreground)
                {
                    foreach (var other in Table.Where(a => a.Value != app && a.Value.State == ApplicationRunningContext.AppState.Foreground))
                    {
                        other.Value.State = ApplicationRunningContext.AppState.Background;
                        changed.Add((other.Key, other.Value.Pid, other.Value.State));
                    }
                }
                if (app.State != state)
                {
                    app.State = state;
                    changed.Add((applicationId, app.Pid, state));
                }
                if (state == ApplicationRunningContext.AppState.Terminated)
                {
                    running.Remove(applicationId);
                }
                pid = app.Pid;
            }
            foreach (var (id, p, st) in changed)
            {
                StateChanged?.Invoke(id, p, st);
            }
            return pid;
        }

        internal static string ForegroundApplication
        {
            get
            {
                lock (gate)
                {
                    return Table.FirstOrDefault(a => a.Value.State == ApplicationRunningContext.AppState.Foreground).Key;
                }
            }
        }

        internal static ApplicationRunningContext.AppState StateOf(string applicationId)
        {
            lock (gate)
            {
                return Table.TryGetValue(applicationId, out Running app) ? app.State : ApplicationRunningContext.AppState.Terminated;
            }
        }

        internal static int ProcessIdOf(string applicationId)
        {
            lock (gate)
            {
                return Table.TryGetValue(applicationId, out Running app) ? app.Pid : 0;
            }
        }

        internal static void Terminate(string applicationId)
        {
            lock (gate)
            {
                if (!Table.ContainsKey(applicationId))
                {
                    return;
                }
            }
            Console.WriteLine("terminate: " + applicationId);
            var context = new ApplicationRunningContext(applicationId);
            lock (gate)
            {
                running.Remove(applicationId);
            }
            HostLoop.Deliver(() => ApplicationTerminated?.Invoke(null, new ApplicationTerminatedEventArgs(context)));
        }

        public static bool IsRunning(string applicationId)
        {
            if (applicationId == null)
            {
                throw new ArgumentNullException(nameof(applicationId));
            }
            lock (gate)
            {
                return Table.ContainsKey(applicationId);
            }
        }

        public static string GetAppId(int processId)
        {
            lock (gate)
            {
                foreach (var app in Table)
                {
                    if (app.Value.Pid == processId)
                    {
                        return app.Key;
                    }
                }
            }
            throw new ArgumentException("No application runs as process " + processId, nameof(processId));
        }

        public static ApplicationInfo GetInstalledApplication(string applicationId)
        {
            ApplicationInfo app = PackageList.Applications.FirstOrDefault(a => a.ApplicationId == applicationId);
            if (app == null)
            {
                throw new ArgumentException("No such application: " + applicationId, nameof(applicationId));
            }
            return app;
        }

        public static Task<IEnumerable<ApplicationInfo>> GetInstalledApplicationsAsync()
        {
            return Task.FromResult<IEnumerable<ApplicationInfo>>(PackageList.Applications.ToList());
        }

        public static Task<IEnumerable<ApplicationInfo>> GetInstalledApplicationsAsync(ApplicationInfoFilter filter)
        {
            return Task.FromResult<IEnumerable<ApplicationInfo>>(PackageList.Applications.Where(a => filter == null || filter.Matches(a)).ToList());
        }

        public static Task<IEnumerable<ApplicationRunningContext>> GetRunningApplicationsAsync()
        {
            lock (gate)
            {
                return Task.FromResult<IEnumerable<ApplicationRunningContext>>(Table.Keys.Select(id => new ApplicationRunningContext(id)).ToList());
            }
        }

        /// <summary>The applications launched from here, the latest first.</summary>
        public static IEnumerable<RecentApplicationInfo> GetRecentApplications()
        {
            lock (gate)
            {
                return recent.Select(id => new RecentApplicationInfo(id)).ToList();
            }
        }
    }
}
