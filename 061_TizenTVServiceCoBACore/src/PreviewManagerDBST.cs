using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The preview store behind PreviewManager: the coba.db cache of PreviewManagerDBCache plus
    /// change notification. A listener registered for an id hears OnUpdate when that id or an item
    /// under it changes (Set, SetChilds, Remove, Update, Notify).
    /// </summary>
    internal class PreviewManagerDBST : PreviewManagerDBCache
    {
        /// <summary>Whether the store follows the content database (PreviewManager.EnableSync/DisableSync).</summary>
        public static bool ContentDBSync = false;

        private readonly Dictionary<string, List<IContentStatusListener>> listeners = new Dictionary<string, List<IContentStatusListener>>();

        public void Create()
        {
            FSLogger.RegisterException(this);
            if (ContentDBSync)
            {
                StartListen();
            }
        }

        public void Destroy()
        {
            StopListen();
            SaveForce();
        }

        public void Finish()
        {
            SaveForce();
            lock (listeners)
            {
                listeners.Clear();
            }
        }

        public void StartListen()
        {
        }

        public void StopListen()
        {
        }

        public new void Set(string id, string values, bool save)
        {
            base.Set(id, values, save);
            Notify(id);
        }

        public new void Set(string id, string key, string value, bool save)
        {
            base.Set(id, key, value, save);
            Notify(id);
        }

        public new bool SetChilds(string id, List<string> childList, bool save)
        {
            bool result = base.SetChilds(id, childList, save);
            Notify(id);
            return result;
        }

        public new string[] Childs(string id)
        {
            return base.Childs(id).ToArray();
        }

        public void Remove(string id, bool save)
        {
            string parent = GetData(id)?.Parent;
            base.Remove(id, save);
            Notify(id);
            if (!string.IsNullOrEmpty(parent))
            {
                Notify(parent);
            }
        }

        public void SaveForce()
        {
            Save();
        }

        /// <summary>Asks the listeners of id to read it again.</summary>
        public void Update(string id)
        {
            Notify(id);
        }

        public void Clear()
        {
            ClearDB();
        }

        public void RemoveFromMemory(string id)
        {
            RemoveFromMemroy(id);
        }

        public void RegisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            if (handler == null || string.IsNullOrEmpty(monitor))
            {
                return;
            }

            lock (listeners)
            {
                if (!listeners.TryGetValue(monitor, out var list))
                {
                    list = new List<IContentStatusListener>();
                    listeners.Add(monitor, list);
                }

                if (!list.Contains(handler))
                {
                    list.Add(handler);
                }
            }
        }

        public void UnregisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            lock (listeners)
            {
                if (monitor != null && listeners.TryGetValue(monitor, out var list))
                {
                    list.Remove(handler);
                }
            }
        }

        /// <summary>Tells the listeners of id and of every item above it that id changed.</summary>
        public void Notify(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            var notifyList = new List<IContentStatusListener>();
            var visited = new HashSet<string>();
            string current = id;
            while (!string.IsNullOrEmpty(current) && visited.Add(current))
            {
                lock (listeners)
                {
                    if (listeners.TryGetValue(current, out var list))
                    {
                        notifyList.AddRange(list);
                    }
                }
                current = GetData(current)?.Parent;
            }

            foreach (var listener in notifyList)
            {
                listener.OnUpdate(id);
            }
        }

        /// <summary>Logs every top item with the items under it.</summary>
        public void PrintTree()
        {
            List<string> keys = Keys();
            if (keys == null)
            {
                return;
            }

            foreach (var key in keys)
            {
                PrintItem(key, 0);
            }
        }

        private void PrintItem(string id, int depth)
        {
            FSLogger.DebugC("%s1%s2 : %s3", new string(' ', depth * 2), id, Data(id));
            foreach (var child in base.Childs(id))
            {
                PrintItem(child, depth + 1);
            }
        }
    }
}
