/*
 * Counts Start calls and queues one low-priority event per call that records its number; IsFinish
 * holds once the newest one has run.
 */
using System;

namespace Tizen.TV.Service.CoBA.Common
{
	public class FSEntryMain
	{
		private int count = 0;
		private int maincount = 0;
		public void Start()
		{
			FSPrivilegeUtil.PrivilegeChecker();
			int current = ++count;
			FSEventManager.Send<FSEventManager.Object>(o =>
			{
				maincount = current;
			}, null);
		}
		public bool IsFinish()
		{
			FSPrivilegeUtil.PrivilegeChecker();
			return count == maincount;
		}
	}
}
