/*
 * A non-virtual recent PIG layer control listens for BPI events while a "no_recent" flag file
 * exists in the data directory. On a STARTED event it deletes the flag, stops listening and queues
 * Load(1) at low priority. RecentVisibility wraps the flag-file checks.
 */
namespace Tizen.Tv.App.CoBA.Components.Home
{
	using global::System.IO;
	using Tizen.TV.Service.CoBA.BPI;
	using Tizen.TV.Service.CoBA.Common;
	using Tizen.TV.Service.CoBA.Core;

	/// <summary>
	/// class is recent PIGLayer control.
	/// </summary>
	public class CompRecentPIGLayerControl : ComponentControl, OnBPIListener
	{
		/// <summary>
		/// Records whether this control is registered, so Dispose unregisters only when needed;
		/// OnBPIEvent clears it after unregistering itself.
		/// </summary>
		private bool isRegisteredBPI = false;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="component">Relevant component</param>
		/// <param name="list">Relevant component cache</param>
		public CompRecentPIGLayerControl(Component component, ComponentCache list) : base(component, list)
		{
			// Virtual components never register, even when the flag file is present.
			if (RecentVisibility.ShouldNotShowRecent() && !m_component.IsVirtual)
			{
				isRegisteredBPI = true;
				BPIFactory.GetInstance().RegisterEvent(this);
			}
		}

		/// <summary>
		/// To dispose component control and remove relevant resource
		/// </summary>
		public void Dispose()
		{
			if (isRegisteredBPI)
			{
				BPIFactory.GetInstance().UnregisterEvent(this);
			}
		}

		/// <summary>
		/// To react for proper BPIEvent
		/// </summary>
		/// <param name="e">BPIEvent</param>
		public void OnBPIEvent(BPIEvent e)
		{
			FSLogger.DebugC($"{FSLogger.GetEnumName(e)}");
			if (e == BPIEvent.STARTED)
			{
				// The flag is removed before the validity check, so once a STARTED event arrives,
				// later controls no longer register.
				RecentVisibility.SetRecentVisible();
				BPIFactory.GetInstance().UnregisterEvent(this);
				isRegisteredBPI = false;
				if (!m_component.Valid)
				{
					FSLogger.ErrorC($"{m_component.ID} is invalid");
					return;
				}
				// The lambda ignores its argument and null is passed; the reload runs later at low
				// priority.
				FSEventManager.Send<FSEventManager.Object>(o =>
				{
					FSLogger.ErrorC($"{m_component.ID} ReloadChild (sync 1)");
					Load(1);
				}, null, FSEventManager.Priority.Low);
			}
		}
	}

	internal static class RecentVisibility
	{
		private static readonly string NO_RECENT_FLAG = "no_recent";
		private static readonly string NO_RECENT_FLAG_PATH = $"{DB.PATH_DATA}/{NO_RECENT_FLAG}";

		internal static void SetRecentVisible()
		{
			try
			{
				// File.Delete does not throw for a missing file, so this check only chooses the
				// log line. Any other IO or permission failure is logged and swallowed.
				if (IsNoRecentFlagExist())
				{
					File.Delete(NO_RECENT_FLAG_PATH);
				}
				else
				{
					FSLogger.DebugC($"{NO_RECENT_FLAG_PATH} is not exist.");
				}
			}
			catch (global::System.Exception e)
			{
				FSLogger.Error(e);
			}
		}

		internal static bool ShouldNotShowRecent()
		{
			return IsNoRecentFlagExist();
		}

		private static bool IsNoRecentFlagExist()
		{
			return File.Exists(NO_RECENT_FLAG_PATH);
		}
	}
}
