/*
 * Keeps a registry of wizard activity agents keyed by activity id, where each agent pairs a
 * DelegateFork with an integer version. Add, Remove, Data and Clear all lock the same dictionary,
 * so calls from different threads act on one consistent map. Add replaces an existing entry only
 * when the new version is higher. Data returns the stored delegate, or null when the id is
 * unknown.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.Wizard
{
    // @endcond
    public class WizardActivityAgent
    {
        /// <summary>
        /// Not assigned by the constructor, so a new agent has no package id until other code sets
        /// one.
        /// </summary>
        internal string packageId;
        public DelegateFork function;
        public int version;

        // @cond
        public WizardActivityAgent(DelegateFork function, int version)
        {
            this.function = function;
            this.version = version;
        }
        // @endcond
    }
    // @endcond

    public class WizardActivityVersionManager
    {
        internal Dictionary<string, WizardActivityAgent> hashs = new Dictionary<string, WizardActivityAgent>();

        // @endcond
        public bool Add(string activityId, WizardActivityAgent agent, string doxygen = null)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(activityId))
                {
                    WizardActivityAgent oldAgent = hashs[activityId];

                    // Only a strictly higher version replaces the old agent. With an old version
                    // 3, a new version 4 is stored, but a new version 3 or 2 is logged and
                    // rejected with false.
                    if (oldAgent.version < agent.version)
                    {
                        hashs.Remove(activityId);
                    }
                    else
                    {
                        CoBA.Common.FSLogger.Info(activityId + " was not added because the version is low");
                        return false;
                    }
                }

                // The doxygen text only decides whether a log line is written. The agent is added
                // in both cases.
                if (doxygen != null)
                {
                    CoBA.Common.FSLogger.Info($">{activityId} (Ver{agent.version}) is added.\n@{doxygen}");
                }
                hashs.Add(activityId, agent);
            }

            return true;
        }

        public void Remove(string activityId)
        {
            lock (hashs)
            {
                if (hashs.ContainsKey(activityId))
                {
                    hashs.Remove(activityId);
                }
            }
        }

        // @cond
        public DelegateFork Data(string activityId)
        {
            lock (hashs)
            {
                // The check and the read happen under the lock, so a concurrent Remove cannot slip
                // between them.
                if (hashs.ContainsKey(activityId))
                {
                    return hashs[activityId].function;
                }
            }

            return null;
        }

        public void Clear()
        {
            lock (hashs)
            {
                hashs.Clear();
            }
        }
        // @endcond
    }
}
