using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>Creates an instance of a page view plug-in class.</summary>
    public delegate ViewPluginPageBase DelegateFork(string instanceId);

    /// <summary>A registered page class: its factory, its version and the package that supplied it.</summary>
    public class ViewPluginAgent
    {
        internal string packageId;

        public DelegateFork function;

        public int version;

        public ViewPluginAgent(DelegateFork function, int version)
        {
            this.function = function;
            this.version = version;
        }
    }

    /// <summary>
    /// The registry of page view plug-in classes (class id → agent). A page package's Factory.GetViewPlugin adds
    /// its classes; a class id already registered is replaced only by a higher version.
    /// </summary>
    public class ViewPluginPageVersionManager
    {
        internal Dictionary<string, ViewPluginAgent> hashs = new Dictionary<string, ViewPluginAgent>();

        public bool Add(string classId, ViewPluginAgent agent, string doxygen = null)
        {
            lock (hashs)
            {
                if (hashs.TryGetValue(classId, out var registered))
                {
                    if (registered.version >= agent.version)
                    {
                        FSLogger.Debug("{0} was not added because the version of this page is low", classId);
                        return false;
                    }
                    hashs.Remove(classId);
                }
                if (doxygen != null)
                {
                    FSLogger.Debug(">{0}  (Ver{1}) \n@{2}", classId, agent.version, doxygen);
                }
                hashs.Add(classId, agent);
            }
            return true;
        }

        /// <summary>The factory of classId, null when it is not registered.</summary>
        public DelegateFork Data(string classId)
        {
            lock (hashs)
            {
                return hashs.TryGetValue(classId, out var agent) ? agent.function : null;
            }
        }
    }
}
