using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA2.BPI
{
    /// <summary>The presentation asks Core to create (or drop) the component "id" under parent.</summary>
    public delegate void RequestHandler(RequestType type, string id, object parent, bool sync = false);

    /// <summary>The presentation asks a component's focus priority.</summary>
    public delegate int PriorityHandler(object obj);

    /// <summary>
    /// The CoBA 2 presentation: it pulls the tree. It asks Core for children through the request
    /// handler, and Core answers with AddItem/UpdateItem/UpdateChild.
    /// </summary>
    public interface BPIBase2
    {
        void SetRequestHandler(RequestHandler handler);

        void SetPriorityHandler(PriorityHandler handler);

        void AddItem(object parent, object entity, List<string> childIds, bool force);

        void UpdateItem(object old, object replace);

        void UpdateChild(object entity, List<string> childIds);

        void RequestMove(object entity, bool timeout);

        void SetResourceRootDir(string dir);

        void Create();

        void Start();

        void Stop();

        void RunApplication(string[] args);
    }
}
