/*
 * Collects package name and version pairs and turns them into a text dump for the shared logger's
 * exception reporting. The constructor registers the singleton instance with FSLogger as an
 * exception log, and Dispose unregisters it after clearing the map. DebugInfo returns a header, a
 * home version line read from a file, then one name|version line per recorded package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ComponentManagerLogger : Singleton<ComponentManagerLogger>, FSLogger.IExceptionLog, IDisposable
    {
        private readonly string HOME_VERSION = "com.quavilor.tv.coba.homeversion";
        private readonly string HOME_VERSION_FILE = "/opt/usr/apps/com.quavilor.tv.coba.homeversion/shared/res/Version.txt";

        /// <summary>
        /// Guards logs; once Dispose sets logs to null, Put does nothing and DebugInfo lists no
        /// packages.
        /// </summary>
        private readonly object logLock = new object();
        private Dictionary<string, string> logs = new Dictionary<string, string>();

        public ComponentManagerLogger()
        {
            FSLogger.RegisterException(this);
        }

        public void Dispose()
        {
            lock (logLock)
            {
                logs.Clear();
                logs = null;
            }

            FSLogger.UnregisterException(this);
        }

        public string DebugInfo(ref StreamWriter writer)
        {
            string ret = "########## ComponentManagerLogger ##########" + "\n";
            ret += HOME_VERSION + "|" + GetHomeVersion() + "\n";
            lock (logLock)
            {
                if (logs != null)
                {
                    foreach (var item in logs)
                    {
                        ret += item.Key + "|" + item.Value + "\n";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// A later call for the same package name overwrites the stored version, so DebugInfo shows
        /// only the last version per name.
        /// </summary>
        internal void Put(string packageName, string packageVersion)
        {
            if (logs == null)
            {
                return;
            }
            lock (logLock)
            {
                if (!logs.ContainsKey(packageName))
                {
                    logs.Add(packageName, packageVersion);
                }
                else
                {
                    logs[packageName] = packageVersion;
                }
            }
        }

        /// <summary>
        /// Returns the first line of the version file; if opening or reading throws, the exception
        /// message is returned in its place so the dump still has a value on that line.
        /// </summary>
        private string GetHomeVersion()
        {
            string version = "";
            try
            {
                using (var stream = File.Open(HOME_VERSION_FILE, global::System.IO.FileMode.Open, global::System.IO.FileAccess.Read))
                using (var reader = new StreamReader(stream))
                {
                    version = reader.ReadLine();
                }
            }
            catch (Exception e)
            {
                version = e.Message;
            }
            return version;
        }
    }
}
