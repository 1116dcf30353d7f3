using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// Remote images not yet downloaded, with the entities that show them: when a download is done, each
    /// entity waiting for that URL is handed to the update callback (its tile is drawn again).
    /// </summary>
    public class ImageUpdateManager
    {
        private readonly Action<Entity> onUpdate;
        private readonly Dictionary<string, List<Entity>> waiting = new Dictionary<string, List<Entity>>();

        public ImageUpdateManager(Action<Entity> onUpdate)
        {
            this.onUpdate = onUpdate;
        }

        public void RegisterUrls(Entity entity, List<string> urls)
        {
            if (entity == null || urls == null)
            {
                return;
            }
            lock (waiting)
            {
                foreach (string url in urls)
                {
                    if (!waiting.TryGetValue(url, out List<Entity> entities))
                    {
                        waiting[url] = entities = new List<Entity>();
                    }
                    if (!entities.Contains(entity))
                    {
                        entities.Add(entity);
                    }
                }
            }
        }

        /// <summary>The download of url is done: every entity waiting for it is updated once.</summary>
        public void NotifyUrlUpdate(string url)
        {
            List<Entity> entities;
            lock (waiting)
            {
                if (url == null || !waiting.Remove(url, out entities))
                {
                    return;
                }
            }
            foreach (Entity entity in entities)
            {
                onUpdate?.Invoke(entity);
            }
        }

        /// <summary>The entity's tile is gone: it waits for no image any more.</summary>
        public void Remove(Entity entity)
        {
            lock (waiting)
            {
                foreach (List<Entity> entities in waiting.Values)
                {
                    entities.Remove(entity);
                }
            }
        }
    }
}
