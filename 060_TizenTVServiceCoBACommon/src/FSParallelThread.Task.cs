using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class FSParallelThread
    {
        /// <summary>Runs the job on the worker threads after delayTimeMs milliseconds (not waited for).</summary>
        public static object Task(WorkerTask job, Object obj, bool syncflag, int delayTimeMs, int waitMs = 5000)
        {
            global::System.Threading.Tasks.Task.Delay(Math.Max(0, delayTimeMs)).ContinueWith(_ => Task(job, obj, syncflag, waitMs));
            return null;
        }

        /// <summary>
        /// Queues an asynchronous job (009's tab cache writer). abortable says whether the job may be left unrun when
        /// the pool finishes; this pool runs every job a worker has taken and leaves the rest either way.
        /// The parameter is a nullable bool so that a plain Task(job, obj, true) keeps meaning syncflag.
        /// </summary>
        public static object Task(WorkerTask job, object obj, bool? abortable)
        {
            return Task(job, obj);
        }
    }
}
