/*
 * Moves callbacks onto one SynchronizationContext, which Initialize captures from the calling
 * thread and which every later dispatch depends on. Immediate callbacks run synchronously through
 * Send, High ones are posted straight away, and Low and Mid ones wait in two queues.
 * CheckDelayedEvents drains those queues in time-limited batches and posts itself again while work
 * remains. Idle actions are grouped by id and flushed together by one queued pass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class EventManager
    {
        public class Object
        {
            public object userdata;
            public object [] param;

            public Object(object ud, params object[] param)
            {
                this.userdata = ud;
                this.param = param;
            }

            ~Object()
            {
            }
        };

        /// <summary>
        /// The numeric values do not give the run order: Mid is 3 but its queue is drained before
        /// the Low queue.
        /// </summary>
        public enum Priority
        {
            Immediate = 0,
            High = 1,
            Low = 2,
            Mid = 3,
        }

        public delegate void FunctionCallback<in T>(T obj);
        public delegate bool EventBreakHandler();

        /// <summary>
        /// The lock on delayedQueue guards both queues, so every read or write of either one
        /// happens under this single lock.
        /// </summary>
        private static Queue<Action> delayedQueue = new Queue<Action>();
        private static Queue<Action> delayedQueueMid = new Queue<Action>();
        /// <summary>
        /// Batch budget in nanoseconds: 10 * 1000 * 1000 is 10,000,000 ns, which is 10 ms per drain
        /// pass.
        /// </summary>
        private static ulong eventProcessTimeout = 10 * 1000 * 1000UL;
        /// <summary>
        /// Stays null until Initialize runs, so any send made before that would call Post or Send
        /// on null.
        /// </summary>
        private static SynchronizationContext uiSynchronizationContext = null;

        private static EventBreakHandler eventBreakHandler = null;

        /// <summary>
        /// Returns true only while the batch is under its time budget and the break handler, if one
        /// is set, has not asked to stop. Both checks run after every single action.
        /// </summary>
        private static bool CheckCountine(ulong starttime)
        {

            bool pass = (SteadyClock.GetNanoseconds() - starttime) < eventProcessTimeout;

            if (eventBreakHandler != null)
            {
                return !eventBreakHandler() && pass;
            }
            else
            {
                return pass;
            }

        }

        /// <summary>
        /// Takes one action per iteration under the lock and runs it after releasing the lock, so
        /// other threads can enqueue while it runs. Because this is a do-while, at least one action
        /// is tried before the budget is first checked.
        /// </summary>
        private static void CheckDelayedEvents()
        {

            FluxExLogger.DebugP("CheckDelayedEvent");

            ulong startTime = SteadyClock.GetNanoseconds();
            int processCount = 0;

            do
            {
                Action action = null;
                bool actionRun = false;
                lock (delayedQueue)
                {
                    // Mid actions always go first, and Low actions run only once the Mid queue is
                    // empty.
                    if (delayedQueueMid.Count > 0)
                    {
                        actionRun = true;
                        processCount++;
                        action = delayedQueueMid.Dequeue();
                    }
                    else if (delayedQueue.Count > 0)
                    {
                        actionRun = true;
                        processCount++;
                        action = delayedQueue.Dequeue();
                    }
                }

                if (actionRun)
                {
                    action();
                }
                else
                {
                    break;
                }

            } while (CheckCountine(startTime));

            // Elapsed time in whole milliseconds; for example, 12,500,000 ns becomes 12.
            var timeout = (long)(SteadyClock.GetNanoseconds() - startTime) / 1000000;

            lock (delayedQueue)
            {
                FluxExLogger.DebugP("%d1 events processed / %d2 : %d3 in queue / TIME: %d4", processCount, delayedQueueMid.Count, delayedQueue.Count, timeout);

                // Posts another pass for whatever the budget left behind. SendDelayedEvent posts
                // only when the queues were empty, so this repost is what keeps a backlog moving.
                if (delayedQueue.Count + delayedQueueMid.Count > 0)
                {
                    SendCallback(o => CheckDelayedEvents(), null);
                }
            }
        }

        private static void SendDelayedEvent(Action action, Priority priority)
        {
            lock (delayedQueue)
            {
                if (priority == Priority.Mid)
                {
                    delayedQueueMid.Enqueue(action);
                }
                else
                {
                    delayedQueue.Enqueue(action);
                }

                // A combined count of 1 means the queues were empty before this item. At any other
                // time a pass that is already posted or running will reach the item.
                if (delayedQueue.Count + delayedQueueMid.Count == 1)
                {
                    FluxExLogger.DebugP("SendCallback : uiSynchronizationContext.Post");
                    SendCallback(o => CheckDelayedEvents(), null);
                }
            }
        }

        /// <summary>
        /// Call this on the thread that should run the callbacks. If that thread has no context, a
        /// Tizen one is installed first, and the thread's context is then captured for every later
        /// dispatch.
        /// </summary>
        public static void Initialize()
        {
            if (SynchronizationContext.Current == null)
            {
                TizenSynchronizationContext.Initialize();
            }

            uiSynchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// A null handler returns early, so an existing handler and its budget cannot be cleared
        /// here. A non-null handler raises the budget to 1 * 1000 * 1000 * 1000 ns, which is one
        /// second per drain pass.
        /// </summary>
        public static void SetEventBreakHandler(EventBreakHandler handler)
        {
            if (handler == null)
                return;

            FluxExLogger.DebugP("SetEventBreakHandler : %s1", handler.ToString());

            eventBreakHandler = handler;

            if (handler != null)
            {
                eventProcessTimeout = 1 * 1000 * 1000 * 1000U;
            }
            else
            {
                eventProcessTimeout = 10 * 1000 * 1000U;
            }
        }

        /// <summary>
        /// Calls a callback of the application's main thread.
        /// </summary>
        /// <param name="func">Callback method</param>
        /// <param name="obj">Callback user data</param>
        private static void SendCallback(Action<object> func, object obj)
        {
            // Post returns at once; the callback runs later on the captured context.
            uiSynchronizationContext.Post(state => func(state), obj);
        }

        /// <summary>
        /// Calls a callback of the application's main thread.
        /// </summary>
        /// <param name="func">Callback method</param>
        /// <param name="obj">Callback user data</param>
        private static void SendCallbackSync(Action<object> func, object obj)
        {
            // Send blocks the caller until the callback has finished on the captured context.
            uiSynchronizationContext.Send(state => func(state), obj);
        }

        public static void Send<T>(FunctionCallback<T> callback, T obj, Priority priority = Priority.Low, [CallerMemberName] string memberName = "",
                               [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Send(callback, obj, true, priority, memberName, sourceFilePath, sourceLineNumber);
        }

        public static void Send<T>(FunctionCallback<T> callback, T obj, bool checkdeadlock, Priority priority = Priority.Low, [CallerMemberName] string memberName = "",
                               [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // High and Immediate skip the queues, so they do not wait behind queued Low or Mid
            // work. Every other priority is handed to SendDelayedEvent.
            if (priority == Priority.High)
            {
                SendCallback(o => callback(obj), null);
            }
            else if (priority == Priority.Immediate)
            {
                SendCallbackSync(o => callback(obj), null);
            }
            else
            {
                SendDelayedEvent(() => callback(obj), priority);
            }
        }

        /// <summary>
        /// Pending idle actions keyed by id. The dictionary is created on first use and is not
        /// locked.
        /// </summary>
        private static Dictionary<uint, List<Action>> registeredIdleEvents;

        /// <summary>
        /// Adds the action to its id's list and queues one Low-priority flush. Each call queues its
        /// own flush, but the first flush to run empties every list, so later flushes find nothing
        /// unless more actions were added in between.
        /// </summary>
        public static void SendIdleEvent(uint id, Action action)
        {
            if (registeredIdleEvents == null)
            {
                registeredIdleEvents = new Dictionary<uint, List<Action>>();
            }

            if (!registeredIdleEvents.ContainsKey(id))
            {
                registeredIdleEvents[id] = new List<Action>();
            }

            registeredIdleEvents[id].Add(action);

            Send(o => ProcessIdleEventList(), id);
        }

        /// <summary>
        /// Empties the pending list for the id but keeps the key. An unknown id, or a call made
        /// before any idle event exists, does nothing.
        /// </summary>
        public static void ClearIdleEvents(uint id)
        {
            if (registeredIdleEvents?.ContainsKey(id) == true)
            {
                registeredIdleEvents[id].Clear();
            }
        }

        /// <summary>
        /// Runs the lists of every id, not only the id whose send triggered this pass, and clears
        /// each list after running it.
        /// </summary>
        private static void ProcessIdleEventList()
        {
            if (registeredIdleEvents == null)
                return;

            foreach (var idleEvent in registeredIdleEvents.Values)
            {
                if (idleEvent == null)
                    continue;

                foreach (var handler in idleEvent)
                {
                    handler?.Invoke();
                }

                idleEvent.Clear();
            }
        }
    }
}
