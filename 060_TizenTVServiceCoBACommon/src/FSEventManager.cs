/*
 * Runs callbacks on the SynchronizationContext that Initialize captures, so Initialize must run
 * before any Send. HighShortWork and High callbacks are posted straight to that context, and High
 * ones are wrapped in CheckTime and exception logging. Every other priority goes into one of two
 * shared queues. One posted drain pass empties them, Mid first, until the time budget or the break
 * handler stops it, then posts a new pass for what is left. The caller-info values are captured at
 * the outermost Send and passed unchanged down to CheckTime.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
	public partial class FSEventManager
	{
		public partial class Object
		{
			public Object(object ud, params object[] param)
			{
				FSPrivilegeUtil.PrivilegeChecker();
				this.userdata = ud;
				this.param = param;
			}
			~Object()
			{
			}
			public object userdata = null;
			public object[] param = null;
		}
		public enum Priority
		{
			High,
			Low,
			Mid,
			HighShortWork,
			// The names callers use: the urgent ones post at once like High, the ordinary ones queue
			// like Mid, the idle ones queue like Low.
			HIGH = High, kHigh = High, APP_HIGH = High, Emergency = High, FIRST = High, Event = High, Immediately = High, PRIORITY_1 = High,
			Normal = Mid, NORMAL = Mid, MID = Mid, MIDDLE = Mid, Middle = Mid, LazyUrgent = Mid,
			LOW = Low, Idle = Low, Duplicate = Low,
		}
		/// <summary>
		/// Holds the queued actions of every priority except Mid; its lock also guards
		/// delayedQueueMid.
		/// </summary>
		private static Queue<Action> delayedQueue = new Queue<Action>();
		private static Queue<Action> delayedQueueMid = new Queue<Action>();
		/// <summary>
		/// Time budget for one drain pass, in the units of FSLogger.CurrentTime;
		/// SetEventBreakHandler switches it between 10,000 and 1,000,000.
		/// </summary>
		private static long eventProcessTimeout = 10 * 1000;
		/// <summary>
		/// True while the pass is under budget and, when a break handler is set, that handler
		/// returns false; either condition ends the pass.
		/// </summary>
		private static bool CheckCountine(long starttime)
		{
			bool b = (FSLogger.CurrentTime() - starttime) < eventProcessTimeout;
			if (eventBreakHandler != null)
			{
				return eventBreakHandler() == false && b;
			}
			return b;
		}
		private static void CheckDelayedEvents()
		{
			long sTime = FSLogger.CurrentTime();
			int sCount = 0;
			// The check runs after each action, so a pass always runs at least one queued action
			// if one is waiting, even when the budget is already used up.
			do
			{
				Action action = null;
				bool select = false;
				lock (delayedQueue)
				{
					// Mid actions are taken first, so a Low action waits until the Mid queue is
					// empty.
					if (delayedQueueMid.Count > 0)
					{
						select = true;
						sCount++;
						action = delayedQueueMid.Dequeue();
					}
					else if (delayedQueue.Count > 0)
					{
						select = true;
						sCount++;
						action = delayedQueue.Dequeue();
					}
				}
				// The action runs outside the lock, so other threads can keep enqueuing while it
				// executes.
				if (select)
				{
					action();
				}
				else
				{
					break;
				}
			} while (CheckCountine(sTime));
			lock (delayedQueue)
			{
				FSLogger.DebugC(sCount + " events processed / " + delayedQueueMid.Count + " : " + delayedQueue.Count + " in queue / TIME: " + (FSLogger.CurrentTime() - sTime));
				// Work left after the budget ran out goes to a newly posted pass, so other work
				// posted to the context can run in between.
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
				// A total of one means both queues were empty before this call and no pass is
				// pending; otherwise a pending or running pass will reach this action.
				if (delayedQueue.Count + delayedQueueMid.Count == 1)
				{
					FSLogger.DebugC("SendCallback : uiSynchronizationContext.Post");
					SendCallback(o => CheckDelayedEvents(), null);
				}
			}
		}
		private static SynchronizationContext uiSynchronizationContext = null;

		/// <summary>
		/// Call this on the thread whose context should run the callbacks; if that thread has no
		/// context yet, a Tizen one is installed first.
		/// </summary>
		public static void Initialize()
		{
			FSPrivilegeUtil.Initialize();
			FSPrivilegeUtil.PrivilegeChecker();

			if (SynchronizationContext.Current == null)
			{
				TizenSynchronizationContext.Initialize();
			}
			uiSynchronizationContext = SynchronizationContext.Current;
		}


		private static EventBreakHandler eventBreakHandler = null;

		public delegate bool EventBreakHandler();
		/// <summary>
		/// A non-null handler can end drain passes early and raises the budget a hundredfold; null
		/// restores the 10,000 default.
		/// </summary>
		public static void SetEventBreakHandler(EventBreakHandler handler)
		{
			FSLogger.DebugC("SetEventBreakHandler : " + handler);
			eventBreakHandler = handler;
			if (handler != null)
			{
				eventProcessTimeout = 1000 * 1000;
			}
			else
			{
				eventProcessTimeout = 10 * 1000;
			}
		}
		private static void SendCallback(Action<object> func, object obj)
		{
			uiSynchronizationContext.Post(state => func(state), obj);
		}
		public delegate void FunctionCallback<in T>(T obj);
		/// <summary>The form callers use with an untyped callback and no or any object.</summary>
		public static void Send(FunctionCallback<object> callback, object obj = null, Priority priority = Priority.Low, [global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [global::System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
		{
			Send<object>(callback, obj, true, priority, memberName, sourceFilePath, sourceLineNumber);
		}
		/// <summary>
		///  이벤트핸들러를 호출한다. 이벤트 핸들러는 callback으로 전달하고 memberName, soruceFilePath, sourceLineNumber는 건드리지 말것
		/// </summary>
		/// <typeparam name="T">핸들러에 전달할 오브젝트 타입</typeparam>
		/// <param name="callback">호출할 핸들러</param>
		/// <param name="obj">핸들러에 전달할 오브젝트</param>
		/// <param name="priority">우선순위</param>
		public static void Send<T>(FunctionCallback<T> callback, T obj, Priority priority = Priority.Low, [global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [global::System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
		{
			Send(callback, obj, true, priority, memberName, sourceFilePath, sourceLineNumber);
		}
		/// <summary>
		///  이벤트핸들러를 호출한다. 이벤트 핸들러는 callback으로 전달하고 memberName, soruceFilePath, sourceLineNumber는 건드리지 말것
		/// </summary>
		/// <typeparam name="T">핸들러에 전달할 오브젝트 타입</typeparam>
		/// <param name="callback">호출할 핸들러</param>
		/// <param name="obj">핸들러에 전달할 오브젝트</param>
		/// <param name="checkdeadlock">데드락 체크 여부</param>
		/// <param name="priority">우선순위</param>
		public static void Send<T>(FunctionCallback<T> callback, T obj, bool checkdeadlock, Priority priority = Priority.Low, [global::System.Runtime.CompilerServices.CallerMemberName] string memberName = "", [global::System.Runtime.CompilerServices.CallerFilePath] string sourceFilePath = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int sourceLineNumber = 0)
		{
			var fileName = FSThreadWatchdog.GetFileName(sourceFilePath);
			// HighShortWork skips CheckTime and the try/catch, so an exception from its callback
			// is not logged here and escapes to the context.
			if (priority == Priority.HighShortWork)
			{
				SendCallback(o => callback(obj), null);
			}
			else if (priority == Priority.High)
			{
				SendCallback(o =>
				{
					try
					{
						using (var ct = new CheckTime("EVT:" + priority + " ", checkdeadlock, memberName, sourceFilePath, sourceLineNumber))
						{
							callback(obj);
						}
					}
					catch (Exception e)
					{
						FSLogger.Exception(e);
					}
				}, null);
			}
			else
			{
				// Every other priority, including Low, Mid and their aliases, is queued; only Mid
				// goes into delayedQueueMid.
				SendDelayedEvent(() =>
				{
					try
					{
						using (var ct = new CheckTime("EVT:" + priority + " ", checkdeadlock, memberName, sourceFilePath, sourceLineNumber))
						{
							callback(obj);
						}
					}
					catch (Exception e)
					{
						FSLogger.Exception(e);
					}
				}, priority);
			}
		}
	}
}
