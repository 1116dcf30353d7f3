using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

#pragma warning disable CA1014

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This delegate is used to create the instance of specific class.
    /// @ingroup CAPI_TV_VIEWPLUGIN_MODULE
    /// </summary>
    public delegate ViewPluginBase DelegateFork(ViewPluginBase parent, string instanceId);

    /// <summary>
    /// The ViewPlugin Agent.
    /// Launcher will save & mange the function and version together.
    /// @ingroup CAPI_TV_VIEWPLUGIN_MODULE
    /// </summary>
    public class ViewPluginAgent
    {
        /// <summary>
        /// Not set by the constructor; it is copied into the cache as-is, so it may be saved as
        /// null.
        /// </summary>
        internal string    packageId;

        /// <summary>
        /// Function pointer including instance generator & version number
        /// @ingroup CAPI_TV_VIEWPLUGIN_MODULE
        /// </summary>
        public  DelegateFork function;
        /// <summary>
        /// Version numver of this component
        /// @ingroup CAPI_TV_VIEWPLUGIN_MODULE
        /// </summary>
        public  int          version;

        /// <summary>
        /// This is an instructor of ViewPluginAgent class
        /// @ingroup CAPI_TV_VIEWPLUGIN_MODULE
        /// </summary>
        /// <param name="function">  Function pointer including instance generator & version number</param>
        /// <param name="version">   Version number</param>
        public ViewPluginAgent(DelegateFork function, int version)
        {
            this.function = function;
            this.version = version;
        }
    }

    /// <summary>
    /// ViewPlugin Version Manager
    /// This class keeps the registered ViewPlugin agents and their versions.
    ///
    /// @ingroup CAPI_TV_VIEWPLUGIN_MODULE
    /// </summary>
    public class ViewPluginVersionManager
    {
        /// <summary>
        /// All access goes through lock(hashs), and ViewPluginManagerCache locks the same object
        /// when reading it.
        /// </summary>
        internal Dictionary<string, ViewPluginAgent> hashs = new Dictionary<string, ViewPluginAgent>();

        /// <summary>
        /// Register new ViewPlugin
        /// </summary>
        /// <param name="classId">    ViewPlugin Component ID input</param>
        /// <param name="agent">      ViewPlugin Agent for calling the instantiion function and version number</param>
        /// <param name="doxygen">    Documentation for Gen Doc</param>
        /// <returns>   True is OK / False is NG</returns>
        public bool Add(string classId, ViewPluginAgent agent, string doxygen = null)
        {
            lock(hashs)
            {
                if (hashs.ContainsKey(classId))
                {
                    var registered = hashs[classId];
                    // The newer registration wins only when its version is strictly higher; an
                    // equal version keeps the first agent. For example, existing 3 and new 3
                    // returns false, new 4 replaces it.
                    if (registered.version < agent.version)
                        hashs.Remove(classId);
                    else
                    {
                        FSLogger.Debug("{0} was not added because the version of this component is low", classId);
                        return false;
                    }
                }
                // The doxygen text is only logged; it is never stored with the agent.
                if (doxygen != null)
                    FSLogger.Debug(">{0}  (Ver{1}) \n@{2}", classId, agent.version, doxygen);
                // Reached either for a new id or after the lower version was removed, so Add
                // cannot throw on a duplicate key.
                hashs.Add(classId, agent);
            }
            return true;

        }
        /// <summary>
        /// Remove resited ViewPlugin
        /// </summary>
        /// <param name="classId">ViewPlugin Component ID input</param>
        public void Remove(string classId)
        {
            lock(hashs)
            {
                // Removing an id that is not registered does nothing.
                if (hashs.ContainsKey(classId))
                    hashs.Remove(classId);
            }
        }
        /// <summary>
        /// Create Class Function Pointer of ViewPlugin including version
        /// </summary>
        /// <param name="classId">ViewPlugin Component ID input</param>
        public DelegateFork Data(string classId)
        {
            lock(hashs)
            {
                // Returns null for an unknown id, so callers must check before invoking the
                // delegate.
                if (hashs.ContainsKey(classId))
                    return hashs[classId].function;
            }
            return null;
        }
        /// <summary>
        /// Clear resisited ViewPlugin Information
        /// </summary>
        public void Clear()
        {
            lock (hashs)
                hashs.Clear();
        }
    }
}
