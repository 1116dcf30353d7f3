// Stand-in additions for the setup wizard (026/070), which talks with a native application over a message
// port: the platform's message ports of other applications (Tizen.Applications.Messages.MessagePort owned
// by an application other than this program's), and in-process stand-ins of native applications that a
// program launches (the platform's launch of another application process).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Tizen.Applications.Messages
{
    public partial class MessagePort
    {
        private string ownerAppId;

        /// <summary>A port of the given application (a stand-in of that application running in this process).</summary>
        public MessagePort(string portName, bool trusted, string appId) : this(portName, trusted)
        {
            ownerAppId = appId;
        }

        /// <summary>The application that owns this port: this program's unless given.</summary>
        public string AppId => ownerAppId ?? ApplicationManager.CurrentApplication.ApplicationId;
    }
}

namespace Tizen.Applications
{
    /// <summary>
    /// Native applications whose stand-ins run in this process: a stand-in is an assembly named after the
    /// application id, beside the program, that registers itself here from its module initializer; a launch request to
    /// that application loads it and hands it the request.
    /// </summary>
    public static class StandInApplications
    {
        private static readonly Dictionary<string, Action<AppControl>> standIns = new Dictionary<string, Action<AppControl>>();
        private static readonly HashSet<string> absent = new HashSet<string>();

        /// <summary>Called by a stand-in when its assembly loads: it receives each launch request to the application.</summary>
        public static void Register(string applicationId, Action<AppControl> onLaunch)
        {
            lock (standIns)
            {
                standIns[applicationId] = onLaunch;
            }
        }

        internal static void Launch(AppControl request)
        {
            string id = request.ApplicationId;
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            Action<AppControl> onLaunch;
            lock (standIns)
            {
                if (!standIns.ContainsKey(id) && !absent.Contains(id))
                {
                    try
                    {
                        global::System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(Assembly.Load(new AssemblyName(id)).ManifestModule.ModuleHandle);
                    }
                    catch (Exception e) when (e is FileNotFoundException || e is FileLoadException || e is BadImageFormatException || e is ArgumentException)
                    {
                    }
                    if (!standIns.ContainsKey(id))
                    {
                        absent.Add(id);
                    }
                }
                standIns.TryGetValue(id, out onLaunch);
            }
            onLaunch?.Invoke(request);
        }
    }
}
