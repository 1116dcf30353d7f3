using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>A child slot of an entity as the presentation announced it (its ID, and the entity once loaded).</summary>
    public class Node
    {
        public Node(string id)
        {
            Id = id;
        }

        public string Id { get; set; }

        public Entity Entity { get; set; }
    }

    /// <summary>
    /// The child lists (nodes) of the CoBA 2 page model, and its requests to Core: each request names one child
    /// (type, child id, parent entity, sync) for Core's request handler, which only a CoBA 2 presentation would hand over (none is in the repo).
    /// </summary>
    public partial class RequestManager
    {
        private static readonly RequestManager instance = new RequestManager();

        private readonly Dictionary<Entity, List<Node>> nodeMap = new Dictionary<Entity, List<Node>>();

        private RequestHandler requestHandler;

        public static RequestManager GetInstance()
        {
            return instance;
        }

        /// <summary>The child nodes of entity, null when none were announced.</summary>
        public List<Node> GetNodes(Entity entity)
        {
            lock (nodeMap)
            {
                return entity != null && nodeMap.TryGetValue(entity, out var nodes) ? nodes : null;
            }
        }

        /// <summary>Asks Core for the children of entity (type GET: all of them).</summary>
        public void RequestChild(Entity entity, RequestType type = RequestType.GET, bool sync = false)
        {
            RequestChild(entity, type, 0, 0, sync);
        }

        /// <summary>Asks Core for count children of entity from offset (count 0: to the end), one request per child.</summary>
        public void RequestChild(Entity entity, RequestType type, int offset, int count, bool sync = false)
        {
            var nodes = GetNodes(entity);
            if (nodes == null)
            {
                return;
            }

            int end = count > 0 ? global::System.Math.Min(nodes.Count, offset + count) : nodes.Count;
            for (int i = offset; i < end; i++)
            {
                RequestNode(entity, type, nodes[i], sync);
            }
        }

        /// <summary>Asks Core about one child node of parent; a DEL request also drops the node from the list.</summary>
        public void RequestNode(Entity parent, RequestType type, Node node, bool sync = false)
        {
            if (node == null)
            {
                return;
            }

            FSLogger.DebugC("%s1 %s2 under %s3", FSLogger.GetEnumName(type), node.Id, parent?.ID);
            requestHandler?.Invoke(type, node.Id, parent, sync);
            if (type == RequestType.DEL)
            {
                GetNodes(parent)?.Remove(node);
            }
        }

        /// <summary>
        /// Records entity as the loaded child of parent. False when parent does not list it and force is not set;
        /// a forced child not listed is added at the end. The root (no parent) is always taken.
        /// </summary>
        public bool UpdateNode(Entity parent, Entity entity, bool force)
        {
            if (parent == null)
            {
                return true;
            }

            lock (nodeMap)
            {
                if (!nodeMap.TryGetValue(parent, out var nodes))
                {
                    if (!force)
                    {
                        return false;
                    }
                    nodes = nodeMap[parent] = new List<Node>();
                }

                var node = nodes.Find(n => n.Id == entity.ID);
                if (node == null)
                {
                    if (!force)
                    {
                        return false;
                    }
                    node = new Node(entity.ID);
                    nodes.Add(node);
                }
                node.Entity = entity;
            }
            return true;
        }

        /// <summary>Sets the child nodes of entity to childList (known nodes are kept); removed gets the nodes no longer listed.</summary>
        public void UpdateChildMap(Entity entity, List<string> childList, out List<Node> removed)
        {
            removed = new List<Node>();
            if (entity == null)
            {
                return;
            }

            lock (nodeMap)
            {
                nodeMap.TryGetValue(entity, out var old);
                var nodes = new List<Node>();
                foreach (var id in childList ?? new List<string>())
                {
                    nodes.Add(old?.Find(n => n.Id == id) ?? new Node(id));
                }
                if (old != null)
                {
                    removed = old.FindAll(n => !nodes.Contains(n));
                }
                nodeMap[entity] = nodes;
            }
        }

        /// <summary>
        /// Where child goes in the loaded list of parent's children so that the list keeps the node order;
        /// -1 when parent does not list child or it is loaded already.
        /// </summary>
        public int FindChildPosition(Entity parent, List<Entity> loaded, Entity child)
        {
            var nodes = GetNodes(parent);
            int order = nodes?.FindIndex(n => n.Id == child.ID) ?? -1;
            if (order < 0 || loaded.Contains(child))
            {
                return -1;
            }

            int pos = 0;
            foreach (var e in loaded)
            {
                if (nodes.FindIndex(n => n.Id == e.ID) < order)
                {
                    pos++;
                }
            }
            return pos;
        }

        /// <summary>Drops the child nodes of entity.</summary>
        public void DeleteMap(Entity entity)
        {
            lock (nodeMap)
            {
                if (entity != null)
                {
                    nodeMap.Remove(entity);
                }
            }
        }

        /// <summary>Moves parent's child node from one index to another.</summary>
        public void MoveItem(Entity parent, int from, int to)
        {
            var nodes = GetNodes(parent);
            if (nodes == null || from < 0 || from >= nodes.Count || to < 0 || to >= nodes.Count)
            {
                return;
            }

            var node = nodes[from];
            nodes.RemoveAt(from);
            nodes.Insert(to, node);
        }

        /// <summary>The entity is replaced: its node under parent and its own child nodes pass to replace.</summary>
        public void UpdateItem(Entity parent, Entity entity, Entity replace)
        {
            lock (nodeMap)
            {
                var node = parent != null && nodeMap.TryGetValue(parent, out var nodes) ? nodes.Find(n => n.Id == entity.ID) : null;
                if (node != null)
                {
                    node.Id = replace.ID;
                    node.Entity = replace;
                }

                if (nodeMap.TryGetValue(entity, out var children))
                {
                    nodeMap.Remove(entity);
                    nodeMap[replace] = children;
                }
            }
        }

        /// <summary>A child of parent changed its ID.</summary>
        public void UpdateId(Entity parent, string oldId, string newId)
        {
            var node = GetNodes(parent)?.Find(n => n.Id == oldId);
            if (node != null)
            {
                node.Id = newId;
            }
        }

        /// <summary>Asks Core to create the entity id (a root such as "s/firstscreen", no parent).</summary>
        public void RequestCreate(string id)
        {
            requestHandler?.Invoke(RequestType.Add, id, null, false);
        }
    }
}
