/*! \file */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Core
{
	///
	/// @brief This class provides loading methods for child component items
	/// @brief This calls the functions according to cache list
	///
	/// @ingroup Fiber_CoBAComponent
	///
	public partial class ComponentControl
	{
		/// <summary>
		/// Keeps one component's ordered child list (listComponent) in step with the ID list from a
		/// ComponentCache. Load reads the IDs, removes duplicates and expands "extrasection&amp;"
		/// entries into other components' cache lists. It then either creates every child, inline
		/// or through background allocation, or reconciles the existing list by removing, then
		/// adding, then moving children. Background results come back through the static queue in
		/// CbThreadAllocForMainThread, which runs one batch at a time. A batch is applied only
		/// while it still matches requestedSubCompListToThread and ticketToAddNewComponent has not
		/// moved. LoadAndUpdateAsync is a separate refresh path that yields with Task.Delay between
		/// children.
		/// </summary>
		private const string PREFIX_EXTRA_SECTIONS = "extrasection&";
		/// <summary>
		/// Ordered children of m_component. After a reconciling Load, its order matches the ID
		/// list. SortChild reaches it through m_component.m_control rather than through this
		/// instance.
		/// </summary>
		public List<Component> listComponent = new List<Component>();
		/// <summary>
		/// Incremented on every add, both in OrganizeAddComponents and AddNewComponent.
		/// ThreadAllocForMainThread compares it with the value from its own last add to detect that
		/// another load added children during its await.
		/// </summary>
		private uint ticketToAddNewComponent = 0;
		private ComponentCache m_list = null;
		private object m_parentNode = null;
		/// <summary>
		/// IDs most recently handed to background allocation. Load and LoadAndUpdateAsync clear it
		/// first, so an older allocation result that no longer matches is dropped in
		/// ThreadAllocForMainThread.
		/// </summary>
		private List<string> requestedSubCompListToThread = new List<string>();    // 사용한 Component를 관리.

		protected Component m_component = null;
		/// <summary>
		/// Snapshot filled only by CacheList(). FindChildPosition and SortChild read it, so
		/// CacheList() must have run before either of them.
		/// </summary>
		private List<string> cacheList = null;
		///
		/// Construct a object of the class @ref ComponentControl
		///
		/// @param component just allocated component
		/// @param list the list of its sub-components
		///
		public ComponentControl(Component component, ComponentCache list)
		{
			FSPrivilegeUtil.PrivilegeChecker();
			m_component = component;
			m_list = list;
			if (component.Parent != null)
			{
				m_parentNode = component.Parent.Node;
			}
		}

		///
		///Generate the item
		///
		public void GenerateItem()
		{
			m_component.AddItem();
		}

		///
		/// @brief Removing child component
		///
		/// @note Remove child components from m_component
		///
		public void RemoveChild(Component child)
		{
			// A component that is not a tracked child is ignored. A tracked child is dropped from
			// the list and told to clear its own children.
			if (listComponent.Contains(child))
			{
				listComponent.Remove(child);
				child.RemoveChildAll();
			}
		}

		///
		/// @brief Asyncronous loading for child component items
		///
		/// @note Asyncronous loading for child component items.
		///       However, start a new thread if it is called from the main thread.
		///
		public void RequestCreateSubComponents(string[] ids, bool useThread)
		{
			// Main Thread
			if ((Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID()) && Singleton<ComponentThreadPool>.GetInstance().Enable())
			{
				// Main thread with the pool enabled: the pool receives the IDs and useThread is
				// ignored.
				FSLogger.DebugC("CASE1:%s1", m_component.ID);
				Singleton<ComponentThreadPool>.GetInstance().AddComponents(m_component, ids);
				return;
			}

			if (useThread)
			{
				FSLogger.DebugC("CASE2:%s1", m_component.ID);
				// A dedicated thread runs ThreadAlloc with newThread set, so that thread gets a
				// name. Allocation itself is then passed to FSParallelThread because sync is
				// false.
				Thread th = new Thread((unused) => ThreadAlloc(ids, false, true));
				th.Start();
			}
			else
			{
				FSLogger.DebugC("CASE3:%s1", m_component.ID);
				// Sub-Thread
				if (Thread.CurrentThread.ManagedThreadId != BPIFactory.GetInstance().MainThreadID())
				{
					// Already on a worker thread, so allocation goes to a parallel task and the
					// result is posted back as an event.
					ThreadAlloc(ids);
				}
				else
				{
					// Main thread with the pool disabled: sync is true, so allocation and the
					// result callback both run inline on the calling thread.
					ThreadAlloc(ids, true);
				}

			}
		}

		///
		/// @brief Callback for adding component
		///
		/// @note the derived object can override the function
		public virtual void OnAddComponent(Component comp)
		{
		}

		///
		/// @brief Removing all child components
		///
		/// @note This function is called when ID has no item
		///
		private void RemoveAllChildComponents()
		{
			if (listComponent.Count() > 0)
			{
				FSLogger.DebugC("Remove All Component");

				// Removal goes through m_component.RemoveChild, and iterating a copy keeps the
				// loop independent of any change that call makes to listComponent.
				var removeList = new List<Component>();
				foreach (var element in listComponent)
				{
					removeList.Add(element);
				}

				foreach (var child in removeList)
				{
					FSLogger.DebugC("Remove Child:%s1", child.ID);
					m_component.RemoveChild(child);
				}

				// Cleared at the end, so the list is empty even for children that RemoveChild left
				// in it.
				listComponent.Clear();
			}
			else
			{
				FSLogger.DebugC("listComponent is 0. Request to clear child list (%s1)", m_component.ID);
				// With no tracked children, the request to clear is sent to the component itself.
				m_component.ClearChild();
			}
		}

		///
		/// @brief Replacing extra section
		///
		/// @note This function organize the list of ids. (Replace extra section)
		///
		private void ReplaceSection(ref string[] ids)
		{
			List<string> virtualCacheList = new List<string>();

			foreach (string id in ids)
			{
				// For example, "extrasection&abc" gives uuid "abc". The uuid is looked up through
				// AppListManager first, then ComponentManager. If neither finds it, the entry is
				// dropped with an error log.
				if (id.StartsWith(PREFIX_EXTRA_SECTIONS))
				{
					string uuid = id.Remove(0, PREFIX_EXTRA_SECTIONS.Length);
					Component component = null;

					var list = new List<Component>();
					AppListManager.GetInstance().GetComponents(uuid, ref list);
					component = list.FirstOrDefault();

					if (component == null)
					{
						component = Singleton<ComponentManager>.GetInstance().Instance(uuid, m_component.Parent);
						if (component == null)
						{
							FSLogger.ErrorC("%s1 not found", uuid);
							continue;
						}
					}

					// The section's cache list is inlined at the position of the entry. With ids
					// ["a","extrasection&x","b"] and x's list ["p","q"], the result is
					// ["a","p","q","b"]. A section with no cache list contributes nothing.
					List<string> l = component.CacheList();
					if (l != null)
					{
						foreach (var sectionElement in l)
						{
							virtualCacheList.Add(sectionElement);
							FSLogger.DebugC("  Extra Section : [%s1] ==>> [%s2]", uuid, sectionElement);
						}
					}
					else
					{
						FSLogger.ErrorC("  [%s1] has No CacheList!", uuid);
					}
				}
				else
				{
					virtualCacheList.Add(id);
				}
			}

			// The expanded array replaces the caller's array through ref.
			ids = virtualCacheList.ToArray();
		}

		///
		/// @brief Removing the component which is not in the new list
		///
		/// @note Removing invalided component
		///
		private void OrganizeRemovedComponents(ref string[] ids)
		{
			// Stale children are collected first and removed afterwards, so listComponent is not
			// changed while it is being enumerated.
			List<Component> removeComponentList = new List<Component>();
			foreach (var item in listComponent)
			{
				bool check = false;
				foreach (var idElement in ids)
				{
					if (item.ID.Equals(idElement))
					{
						check = true;
						break;
					}
				}

				if (check == false)
				{
					removeComponentList.Add(item);
				}
			}

			try
			{
				for (int i = removeComponentList.Count - 1; i >= 0; i--)
				{
					FSLogger.DebugC("REMOVE:%s1", removeComponentList[i].ID);
					m_component.RemoveChild(removeComponentList[i]);
				}

				removeComponentList.Clear();
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
				throw e;
			}

			// This loop only logs: ID for the first of a run of equal ClassID, InstanceID for the
			// repeats. It changes no state.
			Component prevComponent = null;
			foreach (var component in listComponent)
			{
				if (prevComponent == null || prevComponent?.ClassID != component.ClassID)
				{
					FSLogger.DebugC("QQQQQ1:%s1", component.ID);
				}
				else
				{
					FSLogger.DebugC("QQQQQ1:%s1", component.InstanceID);
				}

				prevComponent = component;
			}
		}

		///
		/// @brief Adding new component
		///
		/// @note Adding new components which are not in the existing list
		///
		private List<string> OrganizeAddComponents(ref string[] ids)
		{
			List<string> addedList = new List<string>();

			// Each missing ID is inserted right after its predecessor in ids. With listComponent
			// [a,c] and ids [a,b,c], b (i=1) finds a at index 0 and goes to index 1, giving
			// [a,b,c]. If i is 0 or the predecessor is absent (preIdx -1), it goes to index 0.
			for (int i = 0; i < ids.Count(); i++)
			{
				string id = ids[i];
				int idx = listComponent.FindIndex(item => item.ID.Equals(id));
				if (idx < 0)
				{
					Component component = Alloc(id, m_component);

					string prevId = null;
					int preIdx = -1;
					if (i > 0)
					{
						prevId = ids[i - 1];
						preIdx = listComponent.FindIndex(item => item.ID.Equals(prevId));
						listComponent.Insert(preIdx + 1, component);
					}
					else
					{
						listComponent.Insert(0, component);
					}

					// The bump tells any pending background batch that the list changed under it.
					ticketToAddNewComponent++;

					OnAddComponent(component);

					Component prevComponent = null;
					// After inserting at preIdx+1, index preIdx still holds the predecessor. Run
					// receives it, or null when there is none.
					if (preIdx >= 0)
					{
						prevComponent = listComponent[preIdx];
					}

					addedList.Add(id);

					component.Run(prevComponent);
				}
			}

			return addedList;
		}

		///
		/// @brief reorganizing child components
		///
		private void OrganizeMovedComponents(ref string[] ids, bool reloadAll, List<string> addedList)
		{
			//Moving existing component for the order of ids
			for (int i = 0; i < ids.Count();)
			{
				string id = ids[i];
				int idx = listComponent.FindIndex(item => item.ID.Equals(id));
				// Already in place: only an existing child is reloaded, and only when reloadAll is
				// set. Children added in this pass are skipped.
				if (idx == i)
				{
					if (reloadAll && !addedList.Contains(id))
					{
						Component c = listComponent[idx];
						c.ReloadChild();
					}
				}
				else if (idx < 0)
				{
					// ID not present: the list is dumped to the log, an exception is logged and
					// the loop moves on without moving anything.
					int count = 0;
					foreach (var item in listComponent)
					{
						FSLogger.DebugC("[%d1] %s1 ", count++, item.ID);
					}
					FSLogger.Exception(new Exception($"{id} not found in listComponent {(ids.Count())} vs {listComponent.Count()}"));
				}
				else
				{
					// preIdx is the target index in ids of the child that currently sits at i. The
					// code moves whichever child travels the shorter distance. For list [c,a,b]
					// and ids [a,b,c] at i=0: idx=1, preIdx=2, and |0-1| is not greater than
					// |2-0|, so c moves to index 2, giving [a,b,c].
					int preIdx = -1;
					for (int j = 0; j < ids.Length; j++)
					{
						if (ids[j] == listComponent[i].ID)
						{
							preIdx = j;
							break;
						}
					}

					FSLogger.DebugC("i:%d1, idx:%d2, preIdx:%d3 [%s1]", i, idx, preIdx, id);
					Component movedComponent = null;
					object prevId = null;
					if (Math.Abs(i - idx) > Math.Abs(preIdx - i))
					{
						movedComponent = listComponent[idx];
						listComponent.RemoveAt(idx);
						listComponent.Insert(i, movedComponent);

						if (i > 0)
						{
							// The moved child's new predecessor node, or null at the front, is
							// passed to MoveItem together with the parent node. Virtual components
							// skip the platform move.
							prevId = listComponent[i - 1].Node;
						}
					}
					else
					{
						movedComponent = listComponent[i];
						listComponent.RemoveAt(i);
						try
						{
							listComponent.Insert(preIdx, movedComponent);
						}
						catch (Exception e)
						{
							FSLogger.DebugC("idx: %d1, preIdx: %d2, i: %d3, count: %d4", idx, preIdx, i, listComponent.Count);
							FSLogger.Exception(e);
						}
						if (preIdx > 0)
						{
							prevId = listComponent[preIdx - 1].Node;
						}
					}

					if (movedComponent.IsVirtual == false)
					{
						BPIFactory.GetInstance().MoveItem(movedComponent.Parent.Node, prevId, movedComponent.Node);
					}

					if (reloadAll && !addedList.Contains(id))
					{
						movedComponent.ReloadChild();
					}

					// Cancels the i++ below so index i is checked again with its new occupant.
					i--;
				}

				i++;
			}

		}

		///
		/// @brief Checking whether there are same values in the list
		///
		/// @note Check whether there are same values in the list
		///
		private void CheckVarification(ref string[] ids)
		{
			if (ids.Length != listComponent.Count)
			{
				foreach (var id in ids)
				{
					FSLogger.DebugC("  ID1:%s1", id);
				}

				foreach (var c in listComponent)
				{
					FSLogger.DebugC("  ID2:%s1", c.ID);
				}

				if (ids.Length < listComponent.Count)
				{
					List<Component> removeList = new List<Component>();
					foreach (var item in listComponent)
					{
						removeList.Add(item);
					}

					foreach (var idElement in ids)
					{
						int index = removeList.FindIndex(item => item.ID == idElement);
						if (index >= 0)
						{
							removeList.RemoveAt(index);
						}
					}

					foreach (var removeElement in removeList)
					{
						FSLogger.DebugC(" RemoveComponent:%s1", removeElement.ID);
						m_component.RemoveChild(removeElement);
					}
				}
				else if (ids.Length == listComponent.Count)
				{
					FSLogger.ErrorC("If you look at this log, please check which component has been removed.");
				}
				else
				{
					var e = new Exception($"Mismatch {ids.Length} vs. {listComponent.Count}");
					FSLogger.Exception(e);
				}
			}
		}

		///
		/// @brief Loading and updating a component
		///
		public async void LoadAndUpdateAsync()
		{
			using (new CheckTime($"LoadAndUpdateAsync ID:{m_component.ID} Count:{listComponent.Count}"))
			{
				int delayCount = 0;
				string[] ids;

				// Clearing here causes any background allocation still pending to fail its match
				// and be dropped.
				requestedSubCompListToThread.Clear();
				if (m_list.GetItems(out ids) == false || ids == null || ids.Length == 0)
				{
					FSLogger.DebugC("no item");
					// No IDs, or a failed read: every child is removed.
					RemoveAllChildComponents();
					return;
				}

				FSLogger.DebugC("GetItem:ids:%s1, %d1", ids.Length, m_component.ID);

				// remove all non-existing child components.
				if (listComponent.Count > 0)
				{
					// Stale children are removed before any adds, in reverse order, the same way
					// as in OrganizeRemovedComponents.
					List<Component> removeComponentList = new List<Component>();
					foreach (var comp in listComponent)
					{
						bool exist = false;
						foreach (var id in ids)
						{
							if (comp.ID.Equals(id))
							{
								exist = true;
								break;
							}
						}

						if (exist == false)
						{
							FSLogger.DebugC("          remove");
							removeComponentList.Add(comp);
						}
					}

					try
					{
						for (int i = removeComponentList.Count - 1; i >= 0; i--)
						{
							FSLogger.DebugC("          remove -> List idx :%d1", i);
							m_component.RemoveChild(removeComponentList[i]);
						}
						removeComponentList.Clear();
					}
					catch (Exception e)
					{
						FSLogger.Exception(e);
						throw e;
					}

					// Organize again
					int prevcount = listComponent.Count();
					// Start of a time slice used to throttle the add/reload loop below.
					long startTime = FSLogger.CurrentTime();

					foreach (var id in ids)
					{
						var comp = listComponent.Find(item => item.ID.Equals(id));
						if (comp == null)
						{
							// A new child is appended at the end of the list. The order is fixed
							// after the loop.
							comp = Alloc(id, m_component);
							if (comp == null)
							{
								FSLogger.ErrorC("            > Can not alloc id : %s1", id);
								continue;
							}

							var result = AddNewComponent(comp, new List<string>(ids), true);
							if (!result.Item1)
							{
								FSLogger.ErrorC("            > Can not add id : %s1", id);
								continue;
							}
							FSLogger.DebugC("                  new : %s1", id);
						}
						else
						{
							FSLogger.DebugC("               ReloadChild : %s1", id);
							// An existing child refreshes its own children recursively. The call
							// is async void and is not awaited, so it runs only up to its own
							// first await.
							comp.m_control?.LoadAndUpdateAsync();
						}

						comp.UpdateElements();
						comp.UpdateItem();

						long currentTime = FSLogger.CurrentTime();

						FSLogger.DebugC("[%s1] currentTime: %d1, startTime: %d2 [%s2] ", m_component.ID, currentTime, startTime, id);

						// Time budget in FSLogger.CurrentTime units. The first slice gets 100*1000
						// and every slice after a delay gets 50*1000. When a slice is exceeded,
						// the loop yields for 500 ms and starts a new slice.
						long allocPeriod = 50 * 1000;
						if (delayCount == 0)
						{
							allocPeriod = 100 * 1000;
						}

						if (currentTime - startTime >= allocPeriod)
						{
							FSLogger.DebugC("Execute await Task.Delay(500) - [%s1|%s2]", m_component.ID, id);
							delayCount++;
							await Task.Delay(500);
							startTime = FSLogger.CurrentTime();
						}
					}

					// prevcount is taken after the removals, so reordering is skipped when removal
					// left nothing from before.
					if (prevcount > 0)
					{
						// OrderBy is a stable sort by position in ids, so appended new children
						// take their place among the existing ones.
						listComponent = listComponent.OrderBy(component => Array.FindIndex(ids, id => component.ID.Equals(id))).ToList();

						for (int i = 0; i < listComponent.Count - 1; i++)
						{
							// Each adjacent pair is passed to MoveItem as (parent, predecessor
							// node, node), which rebuilds the platform order from front to back.
							BPIFactory.GetInstance().MoveItem(listComponent[i].Parent.Node, listComponent[i].Node, listComponent[i + 1].Node);
						}
					}
				}
				else
				{
					// No existing children: every ID is appended in order.
					foreach (var id in ids)
					{
						var comp = Alloc(id, m_component);

						if (comp == null)
						{
							FSLogger.ErrorC("            > Can not alloc id : %s1", id);
							continue;
						}

						var result = AddNewComponent(comp, new List<string>(ids), true);
						if (!result.Item1)
						{
							FSLogger.ErrorC("            > Can not add id : %s1", id);
							continue;
						}

						FSLogger.DebugC("                  new : %s1", id);
					}
				}
			}
		}

		///
		/// @brief Loading child components
		///
		/// ComponentScrollControl should override this function.
		///
		/// @param syncCount sync count
		/// @return true if success
		///
		public virtual bool Load(int syncCount = 0)
		{
			// The public entry point always reconciles with reloadAll set.
			return Load(true, syncCount);
		}

		///
		/// @brief Loading child components
		///
		/// @note loading child component items according to cache list
		///
		/// @return true if success
		///
		internal bool Load(bool reloadAll, int syncCount = 0)
		{
			if (CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_2)
			{
				// For backward compatibility(CoBA 2.0)
				m_component.ReloadChild();
				return true;
			}

			if (m_list == null)
			{
				return false;
			}

			// A LoadDepth of 0 stops recursion at this level unless ForceFullLoad is set. Alloc
			// gives each child its parent's depth minus one.
			if (m_component.LoadDepth == 0 && !m_component.ForceFullLoad)
			{
				FSLogger.DebugC("Load Depth is 0. Do not load child components.");
				return true;
			}

			using (new CheckTime($"sync:{syncCount}, listComp:{listComponent.Count}, depth:{m_component.LoadDepth}, reload:{reloadAll}, ID:{m_component.ID}"))
			{
				requestedSubCompListToThread.Clear();

				string[] ids;
				// No IDs: existing children are removed and false is returned.
				if (m_list.GetItems(out ids) == false || ids == null || ids.Length == 0)
				{
					RemoveAllChildComponents();
					return false;
				}

				// Distinct keeps the first occurrence, in order. ["a","b","a"] becomes ["a","b"],
				// with an error log and, in debug mode, a logged exception.
				var idsList = ids.Distinct().ToList();
				if (ids.Length != idsList.Count)
				{
					FSLogger.ErrorC("%s1", m_component.ID);
					foreach (string id in ids)
					{
						FSLogger.ErrorC("   - %s1", id);
					}

					if (FSSystemProperty.IsDebugMode)
					{
						FSLogger.Exception(new Exception("Add Same Child"));
					}
					ids = idsList.ToArray();
				}

				// Extra sections are expanded after de-duplication, so IDs taken from a section's
				// cache list are de-duplicated again once expanded.
				ReplaceSection(ref ids);
				ids = ids.Distinct().ToArray();

				if (listComponent.Count == 0)
				{
					// With no sync budget, the request is recorded first so
					// ThreadAllocForMainThread can match the result, then allocation goes to the
					// background.
					if (syncCount <= 0)
					{
						requestedSubCompListToThread = new List<string>(ids);
						RequestCreateSubComponents(ids, false);
					}
					else
					{
						foreach (var id in ids)
						{
							FSLogger.DebugC("#Load# [Parent]%s1 -> [Comp]%s2 -> [Child]%s3", m_component.Parent != null ? m_component.Parent.ID : "NULL", m_component.ID, id);
							Component comp = Alloc(id, m_component);
							if (comp == null)
							{
								FSLogger.ErrorC("            > Can not alloc id : %s1", id);
								continue;
							}

							// Inline creation passes syncCount-1 to each child, so syncCount 1
							// makes the children Run with 0.
							var result = AddNewComponent(comp, new List<string>(ids), true, syncCount - 1);
							if (!result.Item1)
							{
								FSLogger.ErrorC("            > Can not add id : %s1", id);
								continue;
							}
						}

						BPIFactory.GetExtInstance()?.SyncChildList(m_component.Node);
					}
				}
				else
				{
					// The order matters. Adds look up predecessors that survived removal, and
					// moves assume listComponent holds exactly the IDs in ids.
					OrganizeRemovedComponents(ref ids);
					List<string> addedList = OrganizeAddComponents(ref ids);
					OrganizeMovedComponents(ref ids, reloadAll, addedList);

					BPIFactory.GetExtInstance()?.SyncChildList(m_component.Node);
				}
			}
			return true;
		}

		///
		/// @brief Find Child Position on cache list
		///
		/// @note Find Child Position on cache list
		///
		internal int FindChildPosition(string id)
		{
			if (cacheList == null)
			{
				FSLogger.ErrorC("%s1 doesn't have cacheList", m_component.ID);
				return -1;
			}

			// Returns the index in listComponent where id belongs. It counts leading children
			// whose cache position comes before id's and stops at the first that does not. For
			// cacheList [a,b,c,d], children [a,c,d] and id b: a (0) counts, c (2) stops, so the
			// result is 1.
			var idx = cacheList.IndexOf(id);
			if (idx == -1)
			{
				FSLogger.ErrorC("%s1 not belong to %s1", m_component.ID, id);
				return -1;
			}

			int count = 0;
			for (int i = 0; i < listComponent.Count; i++)
			{
				var preIdx = cacheList.IndexOf(listComponent[i].ID);

				if (idx > preIdx)
				{
					count++;
				}
				else
				{
					break;
				}
			}

			FSLogger.DebugC("Find !!! id: %s1, index: %d1, Find index: %d2", id, idx, count);

			return count;
		}

		///
		/// @brief Sorting Child by cache list
		///
		/// @note Sorting Child by cache list
		///
		internal void SortChild()
		{
			// Orders by position in cacheList. An ID absent from cacheList gets -1 and sorts
			// first.
			m_component.m_control.listComponent.Sort((Component a, Component b) =>
			{
				if (cacheList.IndexOf(a.ID) < cacheList.IndexOf(b.ID))
				{
					return -1;
				}

				if (cacheList.IndexOf(a.ID) > cacheList.IndexOf(b.ID))
				{
					return 1;
				}
				return 0;
			});
		}

		///
		/// @brief Allocation method
		///
		/// @note allocate the component referring the component manager
		///
		/// @param id the ID of the component
		/// @param parent the parent of the component
		///
		protected virtual Component Alloc(string id, Component parent)
		{
			// This implementation never returns null. An ID that ComponentManager cannot create
			// gets a CompDummy, whose type and subType come from Component.SeperateComponentID.
			Component component = Singleton<ComponentManager>.GetInstance().Instance(id, parent);
			if (component == null)
			{
				FSLogger.InfoC("Create Dummy Component for %s1", id);
				Component.SeperateComponentID(id, out var type, out var subType);
				component = new CompDummy(m_component, type, subType);

				if (FSSystemProperty.IsSidebarMode && id.Equals("d/media.category"))
				{
					// In sidebar mode a dummy for this ID is reported as an exception, but the
					// dummy is still returned.
					FSLogger.Exception(new Exception("Dummy Component for d/media.category"));
				}
			}

			// Define the loaded depth for the recursive loading
			if (component.Parent != null)
			{
				// Depth decreases by one per level and is left as is when the parent's depth is 0.
				// A parent depth of 2 gives children 1 and grandchildren 0, at which point Load
				// stops.
				if (component.Parent.LoadDepth > 0)
				{
					component.LoadDepth = component.Parent.LoadDepth - 1;
				}
			}

			return component;
		}

		///
		/// @brief Return the fetched cache list
		///
		/// @note return the fetched cache list
		///
		internal List<string> CacheList()
		{
			if (m_list == null)
			{
				FSLogger.DebugC("m_list is null");
				return null;
			}

			// Returns null when there is no cache or the read fails. A successful read also
			// refreshes the cacheList snapshot, but a null result keeps the previous snapshot.
			if (!m_list.GetItems(out var ids))
			{
				FSLogger.DebugC("GetItems return false");
				return null;
			}

			if (ids != null)
			{
				cacheList = new List<string>(ids);
			}

			return ids?.ToList();
		}

		///
		/// @brief Allocate the components
		///
		/// @note allocate the components referring the component manager
		///
		/// @param list the list of the new allocated components
		///
		private void Alloc(string[] ids, List<Component> list)
		{
			using (new CheckTime("ThreadAlloc Child Component:" + m_component.ID))
			{
				// IDs that fail to allocate are skipped, so list can end up shorter than ids. That
				// makes the later match in ThreadAllocForMainThread fail.
				foreach (var id in ids)
				{
					FSLogger.DebugC("Alloc %s1 (%s2 -> %s3 -> %s4)", id, m_component.Parent != null ? m_component.Parent.ID : "NULL", m_component.ID, id);
					Component comp = null;
					comp = Alloc(id, m_component);

					if (comp == null)
					{
						FSLogger.ErrorC("            > Can not alloc id : %s1", id);
					}
					else
					{
						list.Add(comp);
					}
				}
			}
		}

		///
		/// @brief Allocate the components in thread
		///
		/// @note allocate the components in thread
		///
		/// @param sync
		///
		private async void ThreadAlloc(string[] ids, bool sync = false, bool newThread = false)
		{
			if (newThread)
			{
				FSThread.SetName("ThAlloc." + m_component.ID);
			}

			var list = new List<Component>();

			using (new CheckTime($"ThreadAlloc {m_component.ID}, sync:{sync}"))
			{
				// Thread for allocating child components parallerly.
				if (!sync)
				{
					// The parallel task allocates, then posts the result to
					// CbThreadAllocForMainThread. It uses Emergency priority for PriorityLoad
					// components and High otherwise. Exceptions are logged and not rethrown.
					FSParallelThread.Task((object o) =>
					{
						try
						{
							Alloc(ids, list);
							FSEventManager.Priority priority = FSEventManager.Priority.High;

							if (m_component.PriorityLoad)
							{
								priority = FSEventManager.Priority.Emergency;
							}

							FSEventManager.Send<FSEventManager.Object>(CbThreadAllocForMainThread, new FSEventManager.Object(this, new object[] { list }), priority);
						}
						catch (Exception e)
						{
							FSLogger.Exception(e);
						}
						return null;
					}, null, false, 5000);
				}
				else
				{
					// Synchronous mode runs the callback directly on the calling thread instead of
					// posting it.
					Alloc(ids, list);
					CbThreadAllocForMainThread(new FSEventManager.Object(this, new object[] { list }));
				}
			}
		}

		private class AllocComponent
		{
			public Component comp = null;

			private Component parent = null;
			private string id;
			private void MAlloc()
			{
				FSThread.SetName("MAlloc." + id);
				using (new CheckTime("m_Alloc " + id))
				{
					comp = Singleton<ComponentManager>.GetInstance().Instance(id, parent);
					if (comp == null)
					{
						FSLogger.ErrorC("            > Can not alloc id : %s1", id);
					}
				}
			}

			private Thread th = null;
			public AllocComponent(string id, Component parent)
			{
				this.id = id;
				this.parent = parent;

				if (parent == null)
				{
					throw new Exception("Component is null");
				}

				FSLogger.DebugC("Before Wait : %s1", id);
				th = new Thread((unused) => MAlloc());
				th.Start();
			}

			public void Wait()
			{
				if (parent == null)
				{
					return;
				}

				th.Join();
				FSLogger.DebugC("After Wait : %s1", comp?.ID);
			}
		}

		private async void ThreadAllocForMainThread(List<Component> list, FSEventManager.Object obj)
		{
			FSLogger.DebugC("Start ThreadAllocForMainThread");

			long startTime = FSLogger.CurrentTime();
			// Time budget in FSLogger.CurrentTime units: 100*1000, or 50*1000 on Tizen Lite. Once
			// a slice is exceeded, Task.Delay(1) yields before the next add.
			long allocPeriod = 100 * 1000;

			if (FSSystemProperty.IsTizenLite)
			{
				allocPeriod = 50 * 1000;
			}

			if (!m_component.Valid)
			{
				FSLogger.InfoC("%s1 is not valid any more", m_component.ID);
			}
			else
			{
				using (new CheckTime($"{m_component.ID}, cur_cnt:{listComponent.Count}, new_cnt:{list.Count}"))
				{
					// Check if list is valid
					string[] threadAllocatedList = list.Select(comp => comp.ID).ToArray();  // 새로 할당한 리스트
					string[] lastRequestedList = requestedSubCompListToThread.ToArray();    // 가장 마지막으로 요청된 리스트

					// The batch is applied only if its IDs equal the last requested list, element
					// by element and in order. A dropped allocation, or a Load that changed or
					// cleared that list, discards the whole batch.
					if (threadAllocatedList.SequenceEqual(lastRequestedList))
					{
						// If children already exist, another path has filled the list and the
						// batch is ignored.
						if (listComponent.Count == 0)
						{
							uint checkTicket = 0;
							FSLogger.DebugC("list COUNT:%d1", list.Count);
							foreach (var comp in list)
							{
								var ret = AddNewComponent(comp, new List<string>(threadAllocatedList), true);
								checkTicket = ret.Item2;

								if (!ret.Item1)
								{
									FSLogger.ErrorC("Fail to add component (%s1, %s2)", comp.ID, m_component.ID);
								}
								else
								{
									long currentTime = FSLogger.CurrentTime();

									FSLogger.DebugC("[%s1] currentTime: %d1, startTime: %d2, endTime : %d3", comp.ID, currentTime, startTime, startTime + allocPeriod);

									if (currentTime - startTime >= allocPeriod)
									{
										FSLogger.DebugC("Delay [%s1|%s2]", m_component.ID, comp.ID);
										await Task.Delay(1);
										startTime = FSLogger.CurrentTime();
									}

									// The ticket from this add is compared with the current one. A
									// Load that added children during the await changes the ticket
									// and stops this batch.
									if (checkTicket != ticketToAddNewComponent)
									{
										FSLogger.ErrorC("Ticket was chagned by Load(%s1)... [%d1:%d2]", m_component.ID, checkTicket, ticketToAddNewComponent);
										break;
									}
									else if (listComponent.Count == 0)
									{
										FSLogger.DebugC("list COUNT:%d1", listComponent.Count);
										break;
									}
								}
							}

							BPIFactory.GetExtInstance()?.SyncChildList(m_component.Node);
						}
						else
						{
							FSLogger.DebugC("[%s1] listComponent is not 0", m_component.ID);
						}
					}
					else
					{
						FSLogger.DebugC("[%s1] allocated items list != requested items list", m_component.ID);
					}
				}
			}

			FSLogger.DebugC("End ThreadAllocForMainThread");

			// This batch leaves the head of the queue only now. A null event is then posted to
			// start the next queued batch.
			listObj.Remove(obj);

			FSEventManager.Send<FSEventManager.Object>((o) =>
			{
				CbThreadAllocForMainThread(null);
			}, null, FSEventManager.Priority.High);
		}
		private static List<FSEventManager.Object> listObj = new List<FSEventManager.Object>();
		/// <summary>
		/// Static FIFO shared by every ComponentControl. A non-null event runs at once only when
		/// the queue is empty, and otherwise waits. A null event runs the head without removing it,
		/// because ThreadAllocForMainThread removes it when done. As a result, batches are applied
		/// one after another even across awaits.
		/// </summary>
		private static void CbThreadAllocForMainThread(FSEventManager.Object obj)
		{
			if (obj != null)
			{
				if (listObj.Count() == 0)
				{
					listObj.Add(obj);
					var cd = (ComponentControl)obj.userdata;
					using (new CheckTime(cd.m_component.ID ?? ""))
					{
						var list = (List<Component>)((object[])obj.param)[0];
						cd.ThreadAllocForMainThread(list, obj);
					}
				}
				else
				{
					listObj.Add(obj);
				}
			}
			else
			{
				if (listObj.Count() > 0)
				{
					obj = listObj[0];
					var cd = (ComponentControl)obj.userdata;
					using (new CheckTime("CbThreadAllocForMainThread:" + cd.m_component.ID))
					{
						var list = (List<Component>)((object[])obj.param)[0];
						cd.ThreadAllocForMainThread(list, obj);
					}
				}
				else
				{
					FSLogger.DebugC("listObj is empty");
				}
			}
		}

		private Tuple<bool, uint> AddNewComponent(Component comp, List<string> childList, bool notify = false, int syncCount = 0)
		{
			uint checkTicket = 0;

			try
			{
				// A duplicate ID throws InvalidOperationException. The local catch turns it into a
				// logged failure result.
				if (listComponent.FindIndex(child => child.ID.Equals(comp.ID)) >= 0)
				{
					throw new InvalidOperationException("Already exist in listComponent");
				}

				listComponent.Add(comp);
				// Pre-increment returns the new value: with the ticket at 4, this add returns 5,
				// which the caller compares later.
				checkTicket = ++ticketToAddNewComponent;

				if (notify)
				{
					OnAddComponent(comp);
				}

				comp.Run(syncCount);

				return new Tuple<bool, uint>(true, checkTicket);
			}
			catch (InvalidOperationException e)
			{
				FSLogger.ErrorC("[%s1] getItems list (comp: %s2)", m_component.ID, comp.ID);
				foreach (var child in childList)
				{
					FSLogger.ErrorC("   %s1", child);
				}
				if (FSSystemProperty.IsDevelopMode)
				{
					FSLogger.Exception(e);
				}
				else
				{
					FSLogger.ErrorC("[Exception] %s1", e.Message);
				}
			}

			// Failure is reported as (false, 0) after logging the ID list. The full exception is
			// logged only in develop mode.
			return new Tuple<bool, uint>(false, 0);
		}
	}
}
