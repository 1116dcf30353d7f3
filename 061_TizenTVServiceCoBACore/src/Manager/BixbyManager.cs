/*
 * Public entry point for the Bixby integration. Callers register handlers per (actionId, item)
 * pair and declare which action ids the loaded assembly should send here. Initialize loads the
 * assembly once, then applies every action id that SetAction queued before it ran. After that,
 * SetAction and UnsetAction write straight to the handler map in the other part of this class, and
 * the static request callback reads the locked handler dictionary to dispatch each request.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public partial class BixbyManager : Singleton<BixbyManager>
    {
        /// <summary>
        /// The custom comparer lets separately built ActionKey objects holding the same strings
        /// find the same entry.
        /// </summary>
        private Dictionary<ActionKey, IBixbyHandler> bixbyHandler = new Dictionary<ActionKey, IBixbyHandler>(new ActionKeyEqualityComparer());
        /// <summary>
        /// Action ids requested before Initialize, replayed and then cleared there.
        /// </summary>
        private List<string> actionIdList = new List<string>();

        private bool isInitialized = false;
        private bool isBixbyLoaded = false;

        public void Initialize()
        {
            using (var t = new CheckTime("Initialize Bixby"))
            {
                try
                {
                    if (isInitialized)
                    {
                        FSLogger.Error("BixbyManager already initialized, load bixby state [" + isBixbyLoaded + "]");
                        return;
                    }

                    // The |= keeps a true result from an earlier load, and a false result does not
                    // stop initialization.
                    isBixbyLoaded |= LoadBixby();

                    if (actionIdList.Count > 0)
                    {
                        foreach (var item in actionIdList)
                        {
                            // Duplicates in the queue are harmless because SetBixbyAction skips
                            // ids it has already set.
                            SetBixbyAction(item);
                        }

                        actionIdList.Clear();
                    }

                    // Set last, so an exception in any earlier step leaves it false and a later
                    // call tries again.
                    isInitialized = true;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        public void SetAction(string actionId)
        {
            if (string.IsNullOrEmpty(actionId))
            {
                FSLogger.Error("actionId is null or empty");
                return;
            }

            FSLogger.Debug("actionId : " + actionId);
            if (!isInitialized)
            {
                // Before Initialize the id is only queued, and Initialize applies it later.
                actionIdList.Add(actionId);
                FSLogger.Debug("Bixby is not initialized.");
                return;
            }

            SetBixbyAction(actionId);
        }

        public void UnsetAction(string actionId)
        {
            if (string.IsNullOrEmpty(actionId))
            {
                FSLogger.Error("actionId is null or empty");
                return;
            }
            else if (!isInitialized)
            {
                // Unlike SetAction, an unset before initialization is not queued and has no
                // effect.
                FSLogger.Error("Bixby is not initialized.");
                return;
            }

            FSLogger.Debug("actionId : " + actionId);
            UnsetBixbyAction(actionId);
        }

        public void RegisterHandler(string actionId, string item, IBixbyHandler handler)
        {
            // Empty values are only logged; the handler is still stored under that key.
            if (string.IsNullOrEmpty(actionId) || string.IsNullOrEmpty(item))
            {
                FSLogger.Error("actionId: " + (actionId ?? "null") + " item: " + (item ?? "null"));
            }

            ActionKey key = new ActionKey(actionId, item);

            lock (bixbyHandler)
            {
                // The first handler registered for a pair is kept, and a later registration for
                // the same pair is silently ignored.
                if (!bixbyHandler.ContainsKey(key))
                {
                    FSLogger.Debug("RegisterHandler Add, actionID: " + key.ActionId + ", itme: " + key.Item);
                    bixbyHandler.Add(key, handler);
                }
            }
        }

        public void UnregisterHandler(string actionId, string item)
        {
            if (string.IsNullOrEmpty(actionId) || string.IsNullOrEmpty(item))
            {
                FSLogger.Error("actionId: " + (actionId ?? "null") + " item: " + (item ?? "null"));
            }

            ActionKey key = new ActionKey(actionId, item);

            lock (bixbyHandler)
            {
                // Removal does nothing when the pair is not registered.
                if (bixbyHandler.ContainsKey(key))
                {
                    FSLogger.Debug("UnregisterHandler, actionID: " + key.ActionId + ", itme: " + key.Item);
                    bixbyHandler.Remove(key);
                }
            }
        }

        /// <summary>
        /// Lookup key pairing an action id with an item, compared by value through
        /// ActionKeyEqualityComparer.
        /// </summary>
        internal class ActionKey
        {
            public string ActionId { get; set; }

            public string Item { get; set; }

            public ActionKey(string actionId, string item)
            {
                ActionId = actionId;
                Item = item;
            }
        }

        private class ActionKeyEqualityComparer : IEqualityComparer<ActionKey>
        {
            public bool Equals(ActionKey x, ActionKey y)
            {
                // Both strings must be equal by ordinal comparison, and the non-short-circuit &
                // evaluates both comparisons.
                return x.ActionId == y.ActionId & x.Item == y.Item;
            }

            public int GetHashCode(ActionKey obj)
            {
                // Hashes the joined text; for example, ("power", "on") hashes "power|on", so equal
                // keys always produce the same hash.
                string str = obj.ActionId + "|" + obj.Item;
                return str.GetHashCode();
            }
        }
    }
}
