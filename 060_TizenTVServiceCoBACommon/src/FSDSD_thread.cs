/*
 * Two job delegates that take an object: one returns nothing, the other returns an object.
 */
using System.Collections.Concurrent;

namespace Tizen.TV.Service.CoBA.Common
{
    public delegate void DelegateJob(object obj);

    public delegate object WorkerTask(object obj);
}
