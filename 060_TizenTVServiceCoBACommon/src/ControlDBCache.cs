/*
 * Keeps an in-memory copy of table rows of type T keyed by their UID, so callers can look rows up
 * and filter them without querying the database. The add, update and delete methods keep the
 * dictionary in step with changes made elsewhere. The list getters build a new list on each call,
 * so adding to or removing from a returned list does not change the cache. The dictionary belongs
 * to one instance and has no locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class ControlDBCache<T> where T : TableBase,new()
    {
        private static readonly ThreadLocal<Dictionary<int, T>> tlValue = new ThreadLocal<Dictionary<int, T>>(() => new Dictionary<int, T>());
        private Dictionary<int, T> cache =
            new Dictionary<int, T>();

        public ControlDBCache()
        {
            FSLogger.Debug("%s1", typeof(T).Name);
        }

        #region For Cache Item

        internal void AddCache(T cacheItem)
        {
            // A duplicate UID is only logged, and the assignment below still replaces the stored
            // item with the new one.
            if (cache.ContainsKey(cacheItem.UID))
            {
                FSLogger.Error("[Exception] The cache key of UID(%d1) already exist to add", cacheItem.UID);
                FSLogger.Exception(new Exception("The cache key of UID already exist to add"));
            }
            cache[cacheItem.UID] = cacheItem;
        }

        internal void AddCaches(List<T> cacheItems)
        {
            FSLogger.Debug("[ControlDBCache Debug] [T(%s1)] AddCaches: Cache Count (%d1)", typeof(T).Name, cacheItems.Count);

            foreach (var cacheItem_ in cacheItems)
            {
                AddCache(cacheItem_);
            }
        }

        internal void UpdateCache(T cacheItem)
        {
            // A missing UID is only logged, so updating an unknown UID ends up inserting it.
            if (cache.ContainsKey(cacheItem.UID) == false)
            {
                FSLogger.Error("[Exception] There is no cache key of UID (%d1) to update", cacheItem.UID);
                FSLogger.Exception(new Exception("There is no cache key of UID to update"));
            }
            cache[cacheItem.UID] = cacheItem;
        }

        internal void UpdateCaches(List<T> cacheItems)
        {
            FSLogger.Debug("[ControlDBCache Debug] [T(%s1)] UpdateCaches: Cache Count (%d1)", typeof(T).Name, cacheItems.Count);

            foreach (var cacheItem_ in cacheItems)
            {
                UpdateCache(cacheItem_);
            }
        }

        internal void DeleteCache(int cacheItemKey)
        {
            // An absent key is logged, and the Remove call then does nothing.
            if (cache.ContainsKey(cacheItemKey) == false)
            {
                FSLogger.Error("[Exception] There is no cache key of UID (%d1) to delete", cacheItemKey);
                FSLogger.Exception(new Exception("There is no cache key of UID to delete"));
            }

            cache.Remove(cacheItemKey);
        }

        internal void DeleteCache(string cacheItemKey)
        {
            // Convert.ToInt32 throws for non-numeric text, and a null string converts to 0.
            int uid = Convert.ToInt32(cacheItemKey);
            DeleteCache(uid);
        }

        internal void DeleteCaches(List<T> cacheItems)
        {
            FSLogger.Debug("[ControlDBCache Debug] [T(%s1)] DeleteCaches: Cache Count (%d1)", typeof(T).Name, cacheItems.Count);

            foreach (var cacheItem_ in cacheItems)
            {
                DeleteCache(cacheItem_.UID);
            }
        }

        internal void ClearCache()
        {
            FSLogger.Debug("[ControlDBCache Debug] [T(%s1)] Clear All Caches", typeof(T).Name);
            cache.Clear();
        }

        internal T GetCache(int uid)
        {
            // An unknown UID returns default(T) instead of throwing.
            if (cache.ContainsKey(uid)) return cache[uid];
            else return default(T);
        }

        internal List<T> GetCacheList()
        {
            return cache.Values.ToList<T>();
        }

        internal List<T> GetCacheList(string key, string value)
        {
            // A null or empty key means no filter, so every cached item is returned.
            if (string.IsNullOrEmpty(key))
            {
                return GetCacheList();
            }

            // The key must name a public property of T and is looked up by reflection once per
            // call; each item's value is compared as a string, so GetCacheList("UID", 7) becomes
            // "7" and keeps items whose UID is 7.
            var keyValue = typeof(T).GetProperty(key);
            return cache.Values.Where(x => keyValue.GetValue(x).ToString() == value).ToList<T>();
        }

        internal List<T> GetCacheList(string key, int value)
        {
            return GetCacheList(key, value.ToString());
        }

        internal List<T> GetCacheListByList(string key, string[] valueList)
        {
            var keyValue = typeof(T).GetProperty(key);
            // An item is kept when the string form of its property equals any entry of valueList.
            return cache.Values.Where(x => valueList.Contains(keyValue.GetValue(x).ToString())).ToList<T>();
        }

        #endregion
    }
}
