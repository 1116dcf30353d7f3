// Stand-in for the platform's launch of another application process: in-process stand-ins of native applications
// that a program launches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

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
