/*
 * Keeps a lock-guarded list of queued cancel requests. AddCancel queues one, and CheckCancel, for
 * non-sync calls, finds the first request matching both id and parent, removes it and returns
 * true, so each queued cancel is consumed by one check. Sync calls always return false without
 * touching the list.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA2.Core
{
    abstract internal class Request
    {
        public RequestType type;
        public string id;
        public Component parent;
    }

    internal class CancelManager
    {
        readonly object cancelLock = new object();
        /// <summary>
        /// Accessed only under cancelLock; duplicate requests stay as separate entries, each
        /// consumed by its own CheckCancel.
        /// </summary>
        List<Request> cancelList = new List<Request>();

        public void AddCancel(Request req)
        {
            lock (cancelLock)
            {
                FSLogger.DebugC("Add cancel item [%s1, count: %d1]", cancelList.Count, s1: req.id);
                cancelList.Add(req);
            }
        }

        public bool CheckCancel(string id, Component parent, bool sync)
        {
            if (sync)
            {
                FSLogger.DebugC("Return CheckCancel: %s1 - %s2 is sync", s1: id, s2: parent?.ID);
                return false;
            }
            else
            {
                FSLogger.DebugC("CheckCancel: %s1 - %s2", s1: id, s2: parent?.ID);
                lock (cancelLock)
                {
                    Request scancel=null;
                    foreach (Request cancel in cancelList)
                    {
                        // Only the first match is taken, so two identical requests need two checks
                        // to clear.
                        if (cancel.id == id && cancel.parent == parent)
                        {
                            scancel = cancel;
                            break;
                        }
                    }
                    if (scancel != null)
                    {
                        cancelList.Remove(scancel);
                            FSLogger.DebugC("2. cancel item [%s1, count: %d1]", cancelList.Count, s1: id);
                            return true;
                    }
                }
                return false;
            }
        }
    }
}
