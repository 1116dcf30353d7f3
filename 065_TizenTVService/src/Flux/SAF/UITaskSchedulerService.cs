/*
 * Keeps one UI task scheduler and the UI thread, both captured by the static constructor on
 * whichever thread first touches the class. If no synchronization context exists there, the Tizen
 * one is installed first. If building the scheduler throws, the error is logged and
 * GetUITaskScheduler returns null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.Flux.SAF
{
    public class UITaskSchedulerService : IUITaskSchedulerService
    {
        static readonly UITaskSchedulerService InstanceField = new UITaskSchedulerService();
        static readonly TaskScheduler TaskSchedulerUI;
        static readonly Thread GuiThread;

        static UITaskSchedulerService()
        {
            if (SynchronizationContext.Current == null)
            {
                Applications.TizenSynchronizationContext.Initialize();
            }
            GuiThread = Thread.CurrentThread;
            try
            {
                TaskSchedulerUI = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (Exception e)
            {
                SAFLogger.Log("TaskScheduler.fromCurrentSynchronizationcontext = " + e.Message);
            }
        }

        public static UITaskSchedulerService Instance {
            get{
                return InstanceField;
            }
        }

        public TaskScheduler GetUITaskScheduler()
        {
            return TaskSchedulerUI;
        }

        public Thread GetUIThread()
        {
            return GuiThread;
        }

        /// <summary>
        /// True only on the thread that ran the static constructor.
        /// </summary>
        public bool IsOnUIThread()
        {
            return GuiThread == Thread.CurrentThread;
        }
    }
}
