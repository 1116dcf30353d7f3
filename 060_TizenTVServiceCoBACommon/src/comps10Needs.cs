using System;

// comps10: members the live TV components (010) call.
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
    }
}
