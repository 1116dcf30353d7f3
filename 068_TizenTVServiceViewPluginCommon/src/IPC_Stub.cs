/*
 * Delivers IPC calls that arrive at a listening stub to listeners inside this process. Initialize
 * starts the stub on a background task. IPC_Service handlers then call Received, which passes each
 * call to every registered IReceived that is still alive.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;

namespace Tizen.TV.Service.ViewPlugin.Common
{
	internal static class Ext
	{
		/// <summary>
		/// Returns the target, or null once the referent has been collected.
		/// </summary>
		public static T Get<T>(this WeakReference<T> reference) where T : class
		{
			T target = default(T);

			if (reference.TryGetTarget(out target))
			{
				return target;
			}
			return null;
		}
	}

	public class IPC_Stub : Singleton<IPC_Stub>
	{
		internal static Stub stub;
		private string port = "DGP_STUB";
		/// <summary>
		/// Listeners are held weakly, so registering does not keep them alive, and collected
		/// entries are skipped during dispatch.
		/// </summary>
		private List<WeakReference<IReceived>> listeners = new List<WeakReference<IReceived>>();
		private Object listenerLock = new Object();

		public IPC_Stub()
		{

		}

		/// <summary>
		/// Returns early when the static stub is already listening. Otherwise the stub is created
		/// and Listen runs on a parallel task, so this call does not wait for them and any failure
		/// is only logged.
		/// </summary>
		public void Initialize()
		{
			if (stub != null && stub.IsListening())
				return;

			FSParallelThread.Task(delegate (object o)
			{
				FSLogger.DebugC();
				try
				{
					if (stub == null)
					{
						stub = new Stub(port);
					}

					stub.Listen(typeof(IPC_Service));
				}
				catch (Exception e)
				{
					FSLogger.Error(e);
				}
				return null;
			}, null, false, 5000);
		}

		public void RegisterListener(IReceived listener)
		{
			FSLogger.DebugC(listener.GetType().Name);

			lock (listenerLock)
			{
				listeners.Add(new WeakReference<IReceived>(listener));
			}
		}

		public void UnregisterListener(IReceived listener)
		{
			FSLogger.DebugC(listener.GetType().Name);

			lock (listenerLock)
			{
				listeners.RemoveAll(item => item.Get() == listener);
			}
		}

		internal void Received(string process, string funcName, Bundle data)
		{
			FSLogger.DebugC(process);

			List<IReceived> receivedList = new List<IReceived>();

			lock (listenerLock)
			{
				foreach (WeakReference<IReceived> listener in listeners)
				{
					IReceived target = null;
					listener.TryGetTarget(out target);
					if (target != null)
					{
						receivedList.Add(target);
					}
				}
			}

			// Listeners run on a snapshot after the lock is released, so a listener that registers
			// or unregisters inside its callback does not change the list being iterated.
			foreach (IReceived listener in receivedList)
			{
				listener.Received(process, funcName, data);
			}
		}

		~IPC_Stub()
		{
			FSLogger.DebugC("IPC_Stub finalize.. ");

			// The stub is static, so finalizing this instance disposes and clears the shared stub.
			stub?.Dispose(); stub = null;
		}
	}
}
