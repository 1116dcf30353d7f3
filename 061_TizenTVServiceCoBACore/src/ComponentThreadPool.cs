/*
 * Runs one background worker thread that creates the sub-components of queued components, one at a
 * time. AddComponents records a component with its child ids in the dictionary, appends it to the
 * loading queue and releases the semaphore the worker waits on. Set replaces the queue, PriorityUp
 * reorders it and RemoveAll empties it. Once woken, the worker pops entries and passes each to
 * RunComponent, which removes the dictionary entry and asks the component to create its children.
 * Nothing is processed until Start has run; Stop and Finish raise the escape flag and release the
 * semaphore so the loop exits.
 */
using System;
using System.Threading;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.CoBA.Core
{

	class ComponentThreadPool : Singleton<ComponentThreadPool>
	{
		/// <summary>
		/// Milliseconds the worker sleeps after popping a null queue entry.
		/// </summary>
		static readonly int TIMER_DELAY = 2000;

		private bool enable = false;
		private bool escape = false;
		/// <summary>
		/// Starts with no count and holds at most 500 pending releases; each one lets the worker
		/// run one drain pass.
		/// </summary>
		private Semaphore semWakeupBGLoading = new Semaphore(0, 500);
		private List<Component> listBgLoading = new List<Component>();
		/// <summary>
		/// An entry lives from AddComponents until RunComponent takes it, so each registration runs
		/// at most once.
		/// </summary>
		private Dictionary<Component, ParallelComponent> hash = new Dictionary<Component, ParallelComponent>();
		Thread th = null;
		public ComponentThreadPool()
		{
		}
		public void Start()
		{
			if (FSSystemProperty.IsAndroidTV && FSSystemProperty.IsEdenProfile)
			{
				FSLogger.Error("Ignore");
			} else
			{
				FSLogger.Debug("Start %s", (th == null ? "T" : "F"));
				// Only one worker is ever created; a second Start while it exists does nothing.
				if (th == null)
				{
					th = new Thread(new ParameterizedThreadStart(x => m_Main()));
					escape = false;
					th.Start();
				}
			}
		}
		public void Stop()
		{
			FSLogger.Debug("Stop %s", (th == null ? "T" : "F"));
			if (th != null)
			{
				// The flag is set before the release so the woken worker sees it and breaks; Join
				// then blocks until the loop has ended.
				escape = true;
				semWakeupBGLoading.Release();
				th.Join();
				th = null;
			}
		}
		internal void Finish()
		{
			FSLogger.Debug("Finish %s", (escape ? "T" : "F"));
			// The guard releases the semaphore only once; there is no Join because the finalizer
			// also calls this.
			if (!escape)
			{
				escape = true;
				semWakeupBGLoading.Release();
				//no join.
			}
		}
		~ComponentThreadPool()
		{
			Finish();
		}
		void m_Main()
		{
			FSThread.SetName("PreloadPreview");
			FSLogger.Debug("Begin ComponentThreadPool");
			while (!escape)
			{
				semWakeupBGLoading.WaitOne();//for waiting
				if (escape)
				{	//exit thread
					FSLogger.Debug("PreloadingPreviewPage escape");
					break;
				}

				Component comp = null;
				do
				{
					lock (this)
					{   //remove duplicated events
						// With several entries queued, extra wakeups may be pending; taking one
						// without blocking avoids a later empty pass for work this pass already
						// drains.
						if (listBgLoading.Count > 1)
						{
							semWakeupBGLoading.WaitOne(0);
						}
						//new Component start
						if (listBgLoading.Count > 0)
						{
							comp = listBgLoading[0];
							listBgLoading.RemoveAt(0);
							string dump = "";
							foreach (Component c in listBgLoading)
							{
								if (c != null)
								{
									dump += ' ' + c.ID;
								}
							}
							FSLogger.Debug("BG Loading : %s", dump);
						} else
						{
							// An empty queue ends this pass and returns the worker to waiting on
							// the semaphore.
							break;
						}
					}
					if (comp == null)
					{
						Thread.Sleep(TIMER_DELAY);
					} else
					{
						ComponentThreadPool.GetInstance().RunComponent(comp, false);
						//MOD-20151214: when progressing Background Task, other action must be treated prior to Comp Object. To give time to application event, 100ms time sleep is added.
						int timeout = 100;
						// Idle value 0 lengthens the pause to 1000 ms; any other value keeps 100
						// ms.
						if (Vdb.GetInstance().Data(Vdb.IntegerKey.Idle) == 0)
						{
							timeout = 1000;//폴딩시간을 줄이기 위해 기존 200에서 1000으로 늘림
						}
						Thread.Sleep(timeout);
					}
				} while (true);
			}
			FSLogger.Debug("PreloadingPreviewPage Terminated");
		}
		public void PriorityUp(string id)
		{
			FSLogger.Debug("Preloading ID:%s", id);
			List<Component> list = new List<Component>();

			if (!AppListManager.GetInstance().GetComponents(id, ref list))
			{
				FSLogger.Debug("ID<%s> is not existed.", id);
				return;
			}

			lock (this)
			{
				foreach (Component comp in list)
				{
					int index = listBgLoading.FindIndex(it => it == comp);
					// Entries already at index 0 or absent (-1) stay put. Each match goes to the
					// front in turn, so queue [x,a,b] with list [a,b] becomes [a,x,b], then
					// [b,a,x].
					if (index > 0)
					{
						FSLogger.Debug("Change from %d(%s) to 0", index, comp.ID);
						listBgLoading.RemoveAt(index);

						listBgLoading.Insert(0, comp);
					}
				}
			}
		}
		public void Set(List<Component> list)
		{
			lock (this)
			{
				// The caller's list object becomes the queue itself; the dictionary is left
				// unchanged.
				listBgLoading = list;
				FSLogger.Debug(" ThreadPool : %d", listBgLoading.Count);
				WakeUpBGLoading();
			}
		}
		private void WakeUpBGLoading()
		{
			try
			{
				semWakeupBGLoading.Release();
			} catch (SemaphoreFullException)
			{
				//wakeup is already pending; the worker drains the whole list.
			}
		}
		public void RemoveAll()
		{
			lock (this)
			{
				listBgLoading.Clear();
			}
		}
		/// <summary>
		/// Returns the pool itself, the object every method here locks on, so callers can hold the
		/// same lock.
		/// </summary>
		public object AutoLock()
		{
			return this;
		}
		public void SetEnable(bool _enable)
		{
			if (FSSystemProperty.IsAndroidTV && FSSystemProperty.IsEdenProfile)
			{
				FSLogger.Error("Ignore");
				return;
			}
			lock (this)
			{
				FSLogger.Debug("SetEnable : %s", _enable ? "T" : "F");
				enable = _enable;
			}
		}
		public bool Enable()
		{
			return enable;
		}
		public bool AddComponents(Component comp, String[] ids)
		{
			if (comp == null)
			{
				return false;
			}

			lock (this)
			{
				// A repeat registration only replaces the ids; it neither requeues nor wakes the
				// worker.
				if (!hash.ContainsKey(comp))
				{
					ParallelComponent pc = new ParallelComponent(comp, ids);
					hash.Add(comp, pc);
					listBgLoading.Add(comp);
					WakeUpBGLoading();
				} else
				{
					FSLogger.Debug("Comp:%s is already existed in ThreadPool", comp.ID);
					//기존 정보를 덮어 쓴다.

					ParallelComponent pc = new ParallelComponent(comp, ids);
					hash[comp] = pc;
				}
			}
			return true;
		}
		public bool GetComponents(List<Component> comps)
		{
			lock (this)
			{
				foreach (KeyValuePair<Component, ParallelComponent> t in hash)
				{
					comps.Add(t.Key);
				}
				return true;
			}
		}
		/// <summary>Runs the component's queued children on the pool's threads.</summary>
		public bool RunComponent(Component comp) => RunComponent(comp, true);

		/// <summary>
		/// The ids are taken under the lock, but the children are requested outside it. Returns
		/// false when the component is unregistered or has already been run.
		/// </summary>
		public bool RunComponent(Component comp, bool useThread)
		{
			bool ret = false;
			string[] ids = null;
			lock (this)
			{
				if (hash.ContainsKey(comp))
				{
					ids = hash[comp].ids;
					hash.Remove(comp);
					ret = true;
				}
			}

			if (ret)
			{
				comp.RequestCreateSubComponents(ids, useThread);
			}
			FSLogger.Debug("%s ret: %s", comp.ID, (ret ? "T" : "F"));
			return ret;
		}

		class ParallelComponent
		{
			public Component comp;
			public string[] ids;

			public ParallelComponent(Component _comp, string[] _ids)
			{
				comp = _comp;
				ids = _ids;
			}
		}


	} //ThreadPool
}
