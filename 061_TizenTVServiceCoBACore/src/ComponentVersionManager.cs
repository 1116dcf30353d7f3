/*
 * Keeps a registry that maps component keys to lists of agents and locks the dictionary itself
 * around every access, so callers on different threads share one consistent store. Add either
 * inserts an agent or refreshes the package data of an agent with the same version. Lists are
 * re-sorted newest version first after each insert into an existing key, so lookups that read
 * index 0 get the highest version. Remove drops a whole key or only the agents of one version.
 * SetData attaches a function to matching agents, which GetData and DataComponentAgent later
 * return.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// This is class for ComponentVersionManager.
    /// </summary>
    public class ComponentVersionManager
    {
        /// <summary>
        /// Each key is either a bare class id or a combined id from Component.ComponentID, and each
        /// list is kept in descending version order.
        /// </summary>
        internal Dictionary<string, List<ComponentAgent>> hashs = new Dictionary<string, List<ComponentAgent>>();

        /// <summary>
        /// ComponentVersionManager's constructor
        /// </summary>
        public ComponentVersionManager()
        {
            // The privilege check runs before any agent can be stored.
            FSPrivilegeUtil.PrivilegeChecker();
        }

        /// <summary>
        /// You should call this method. This method adds agent to store.
        /// </summary>
        /// <param name="id">component id</param>
        /// <param name="agent"> Information about the component that will be stored </param>
        public bool Add(string id, ComponentAgent agent)
        {
            lock (hashs)
            {
                // The agent's id is overwritten with the key it is stored under, so logging and
                // lookups see that key.
                agent.id = id;
                if (hashs.ContainsKey(id))
                {
                    bool isadd = true;

                    foreach (var item in hashs[id])
                    {
                        // An agent is updated in place only when its version matches and its
                        // package version differs. If both match, isadd stays true and a second
                        // agent with the same version is appended.
                        if (item.version == agent.version)
                        {
                            if (item.packageVersion != agent.packageVersion)
                            {
                                FSLogger.InfoC("Package(%s1) version update::%s2->%s3", agent.packageId, item.packageVersion, agent.packageVersion);
                                item.packageVersion = agent.packageVersion;
                                item.dllPath = agent.dllPath;
                                isadd = false;
                                break;
                            }
                        }
                    }

                    if (isadd)
                    {
                        hashs[id].Add(agent);
                        // Versions are sorted in descending order. For example, a list holding 3
                        // and 1 becomes [3, 2, 1] after adding 2, so DataComponentAgent returns
                        // the version 3 agent.
                        hashs[id].Sort((ComponentAgent a, ComponentAgent b) => {
                            if (a.version > b.version) return -1;
                            else if (a.version < b.version) return 1;
                            else return 0;
                        });
                    }
                }
                else
                {
                    agent.id = id;
                    hashs.Add(id, new List<ComponentAgent>());
                    hashs[id].Add(agent);
                }
            }

            // Every path returns true, so the result says nothing about whether an agent was added
            // or updated.
            return true;
        }

        /// <summary>
        /// You should call this method. This method adds agent to store.
        /// </summary>
        /// <param name="classId">component class id</param>
        /// <param name="instanceId">component instance id</param>
        /// <param name="agent"> Information about the component that will be stored </param>
        public bool Add(string classId, string instanceId, ComponentAgent agent)
        {
            // Lookups must build the same combined id from classId and instanceId to find this
            // agent.
            return Add(Component.ComponentID(classId, instanceId), agent);
        }

        /// <summary>
        /// You should call this method. This method removes all agent which stored with id.
        /// </summary>
        /// <param name="id">component id</param>
        public void Remove(string id)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(id))
                {
                    // Every version stored under the key is dropped at once, and an unknown id is
                    // ignored.
                    hashs.Remove(id);
                }
            }
        }

        /// <summary>
        /// You should call this method. This method removes agent stored with classId, instanceId.
        /// </summary>
        /// <param name="classId">component class id</param>
        /// <param name="instanceId">component instance id</param>
        public void Remove(string classId, string instanceId)
        {
            Remove(Component.ComponentID(classId, instanceId));
        }
        internal void Remove(string id, int version)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(id))
                {
                    // Matches are collected first because removing from a list while enumerating
                    // it with foreach throws.
                    List<ComponentAgent> removeTarget = new List<ComponentAgent>();
                    foreach (var agent in hashs[id])
                    {
                        if (agent.version == version)
                        {
                            FSLogger.DebugC("%s1, %d1", (int) agent.version, agent.id);
                            removeTarget.Add(agent);
                        }
                    }

                    foreach (var agent in removeTarget)
                    {
                        hashs[id].Remove(agent);
                        // When the last agent goes, the key itself is dropped so lookups treat the
                        // component as absent.
                        if (hashs[id].Count == 0)
                        {
                            hashs.Remove(id);
                        }
                    }
                }
            }
        }

        internal DelegateFork GetData(string classId, string instanceId = null)
        {
            // Returns null when no agent exists for the key or when no function was ever set on
            // the top agent.
            return DataComponentAgent(classId, instanceId)?.function;
        }

        /// <summary>
        /// The classId is used directly as the key, so this reaches only agents stored under the
        /// bare class id. Every agent with the given version receives the function.
        /// </summary>
        internal void SetData(string classId, int version, DelegateFork function)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(classId))
                {
                    foreach (var item in hashs[classId])
                    {
                        if (item.version == version)
                        {
                            item.function = function;
                        }
                    }
                }
            }
        }

        internal void Clear()
        {
            lock (hashs)
            {
                hashs.Clear();
            }
        }

        internal ComponentAgent DataComponentAgent(string classId, string instanceId = null)
        {
            string key;
            
            // A null or empty instance id means the class id alone is the key.
            if (string.IsNullOrEmpty(instanceId))
            {
                key = classId;
            }
            else
            {
                key = Component.ComponentID(classId, instanceId);
            }

            lock (hashs)
            {
                // The Count check guards the index 0 read, and because of the descending sort,
                // index 0 holds the highest version.
                if (hashs.ContainsKey(key) && hashs[key].Count > 0)
                {
                    FSLogger.DebugC("Component : %s1 [%s2 - %s3]", key, hashs[key][0].packageId, hashs[key][0].packageVersion);
                    return hashs[key][0];
                }
               
                return null;
            }
        }
    }
}
