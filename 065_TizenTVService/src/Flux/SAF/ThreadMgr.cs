/*
 * Helpers that start work on a new thread or on the default task scheduler and optionally chain a
 * continuation. They choose whether that continuation runs on the UI scheduler from
 * UITaskSchedulerService.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.Flux.SAF
{
    public static class ThreadMgr
    {
        public static Thread ThreadStart(ThreadStart tm)
        {
            Thread thread = new Thread(tm);
            thread.Start();
            return thread;
        }
        public static Thread ThreadStart(ParameterizedThreadStart tm, object o)
        {
            Thread thread = new Thread(tm);
            thread.Start(o);
            return thread;
        }
        /// <summary>
        /// The continuation runs whether the task completes, faults or is cancelled.
        /// continuationAction must not be null, because ContinueWith rejects it. The continuation
        /// task is not returned.
        /// </summary>
        public static void StartNewTask(Action action, Action<Task> continuationAction, bool processInUITaskScheduler = false)
        {
            Task task = Task.Factory.StartNew(action);
            if (processInUITaskScheduler)
            {
                task.ContinueWith(continuationAction, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            else
            {
                task.ContinueWith(continuationAction);
            }
        }

        public static Task StartNewTask(Action action)
        {
            return Task.Factory.StartNew(action);
        }

        /// <summary>
        /// A null continuation skips chaining, and a non-null one always runs on the UI scheduler.
        /// The returned task is the work itself, not the continuation.
        /// </summary>
        public static Task<TResult> StartNewTask<TResult>(Func<TResult> function, Action<Task<TResult>> continuationAction)
        {
            Task<TResult> task = Task.Factory.StartNew(function);
            if (continuationAction != null)
            {
                task.ContinueWith(continuationAction, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            return task;
        }

        public static Task<TResult> StartNewTask<TResult>(Func<TResult> function)
        {
            return Task.Factory.StartNew(function);
        }
    }
}
