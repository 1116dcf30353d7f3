using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// One instance of T per process, made at the first GetInstance (T's parameterless constructor
    /// may be private). Also the base class of such types: class X : Singleton&lt;X&gt;.
    /// </summary>
    public class Singleton<T> where T : class
    {
        private static readonly object instanceLock = new object();
        private static T instance;

        protected Singleton()
        {
        }

        public static T GetInstance()
        {
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = (T)Activator.CreateInstance(typeof(T), nonPublic: true);
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Registry of objects made by the caller, found by the type they were registered under.
    /// Register refuses a second object for a type; Resolve answers null for a type never registered.
    /// </summary>
    public static class Singleton
    {
        private static readonly Dictionary<Type, object> map = new Dictionary<Type, object>();

        public static bool Register<T>(T obj) where T : class
        {
            lock (map)
            {
                if (map.ContainsKey(typeof(T)))
                {
                    FSLogger.DebugC("Type is Already Registered. Type = %s1", s1: typeof(T).Name);
                    return false;
                }
                map[typeof(T)] = obj;
                return true;
            }
        }

        public static T Resolve<T>() where T : class
        {
            lock (map)
            {
                return map.TryGetValue(typeof(T), out object obj) ? obj as T : null;
            }
        }
    }
}
