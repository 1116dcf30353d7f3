/*
 * Holds one section's recommended tiles with their display windows and decides which are live at a
 * given UTC time. UpdateCache parses the section's children from a PreviewManager, keeps those
 * whose status is not None, and sets preUpdated when any is Now. GetComponentIDList calls
 * UpdateCache only when preUpdated is false, re-checks every cached entry and returns instance IDs
 * of the Now ones. CheckNewTiles reports whether a ToBeNow entry has entered its window.
 * cachedListLock guards the cached list.
 */
namespace Tizen.Tv.App.CoBA.Components.Home
{
	using global::System.Collections.Generic;
	using global::System.Linq;
	using Tizen.TV.Service.CoBA.Common;
	using Tizen.TV.Service.CoBA.Core;

		/// <summary>
		/// This is a structure used to save the recommended program.
		/// </summary>
	public partial class RecommendedData
	{
		/// <summary>
		/// expire time
		/// </summary>
		internal enum ExpireTime
		{
			None = 0,
			Expired,
			Now,
			ToBeNow
		}

		internal class Recommended
		{
			public string tileID = "";
			public string title = "";
			public ExpireTime status = ExpireTime.None;
			public long utcFrom = 0;
			public long utcUntil = 0;

			public string GetInstanceID()
			{
				return Component.ComponentID("s/livetv.recommended_pig", this.tileID ?? "");
			}

			/// <summary>
			/// Only ToBeNow entries are re-checked. It returns true when that entry has just become
			/// Now, and the re-check also stores the new status.
			/// </summary>
			public bool UpdateToNow(long currentTime)
			{
				if (status == ExpireTime.ToBeNow)
				{
					if (CheckExpireTimeIsNow(currentTime))
					{
						return true;
					}
				}

				return false;
			}

			public bool CheckExpireTimeIsNow(long currentTime)
			{
				ExpireTime updatedStatus = ExpireTime.None;
				// With utcFrom 100 and utcUntil 200: time 50 gives ToBeNow, 150 gives Now and 250
				// gives Expired. utcUntil 0 counts as open-ended, so time 50 gives Now. utcFrom
				// 200 with utcUntil 100 at time 150 matches no branch and gives None.
				if (currentTime < this.utcFrom && currentTime < this.utcUntil)
				{
					updatedStatus = ExpireTime.ToBeNow;
				}
				else if ((this.utcFrom <= currentTime &&
				         currentTime <= this.utcUntil) ||
				        this.utcUntil == (long)0)
				{
					updatedStatus = ExpireTime.Now;
				}
				else if (this.utcFrom < currentTime && this.utcUntil < currentTime)
				{
					updatedStatus = ExpireTime.Expired;
				}
				else
				{
					updatedStatus = ExpireTime.None;
				}

				if (this.status != updatedStatus)
				{
					FSLogger.InfoC($"    [Updated {this.status} -> {updatedStatus}] {this.tileID} (title: {this.title}" +
						$",  display_from: {this.utcFrom}, display_until: {this.utcUntil}, currentTime: {currentTime})");
					this.status = updatedStatus;
				}
				// The status is stored on the entry, so later UpdateToNow calls see the updated
				// state.
				return this.status == ExpireTime.Now;
			}
		}

		private string sectionID = "";
		private string categoryID = "";
		private List<string> backup = new List<string>();
		private object cachedListLock = new object();
		private List<Recommended> recommendedCacheList = new List<Recommended>();
		/// <summary>
		/// True only after UpdateCache found a Now entry. A cache with no Now entry forces a
		/// refetch on every GetComponentIDList call.
		/// </summary>
		private bool preUpdated = false;

		public RecommendedData(string sectionID, string categoryID)
		{
			this.sectionID = sectionID;
			this.categoryID = categoryID;
		}

		public string[] GetComponentIDList()
		{
			var curUTCTime = LiveTVUtil.GetCurrentTimeStamp(true);
			FSLogger.InfoC($"currentTime: {curUTCTime}, preUpdated: {(this.preUpdated ? "T" : "F")}");

			if (!this.preUpdated)
			{
				UpdateCache(curUTCTime);
			}

			var tileIDs = new List<string>();
			lock (this.cachedListLock)
			{
				if (this.recommendedCacheList.Count > 0)
				{
					foreach (var recommended in this.recommendedCacheList)
					{
						// This call also refreshes each entry's stored status, including Expired
						// ones, which stay cached but are never returned.
						if (recommended.CheckExpireTimeIsNow(curUTCTime))
						{
							FSLogger.InfoC($"    [Add  Child] {recommended.tileID} (title: {recommended.title}, " +
								$"display_from: {recommended.utcFrom}, display_until: {recommended.utcUntil}, " +
								$"remain: {recommended.utcUntil - curUTCTime})");
							tileIDs.Add(recommended.GetInstanceID());
						}
					}
				}
			}
			if (tileIDs.Count > 0)
			{
				FSLogger.InfoC($"[Add Children] {tileIDs.Count} of {this.sectionID}");
			}
			else
			{
				tileIDs.Clear();
				FSLogger.ErrorC($"[No Children] All Content Expired for {this.sectionID}");
			}

			// Returns null, not an empty array, when nothing is live.
			return tileIDs.Count > 0 ? tileIDs.ToArray() : null;
		}

		public void UpdateCache(long curUTCTime = -1)
		{
			var list = new List<Recommended>();
			// Cleared first, so an early return leaves it false and the next GetComponentIDList
			// refetches.
			this.preUpdated = false;
			// -1 means read the clock now.
			curUTCTime = curUTCTime == -1 ? LiveTVUtil.GetCurrentTimeStamp(true) : curUTCTime;

			FSLogger.InfoC($"[Check children by Time] Current UTC Time : {curUTCTime}");
			// A time of 0 means no usable clock, so the cache is emptied and no tile is shown.
			if (curUTCTime == 0)
			{
				FSLogger.InfoC($"[Skip] Timeutil & Network time 0");
				lock (this.cachedListLock)
				{
					this.recommendedCacheList.Clear();
				}
				return;
			}

			PreviewManager previewManager = new PreviewManager();
			var ids = previewManager.Childs(this.sectionID);
			FSLogger.DebugC($"# of children on {this.sectionID}: {ids?.Length ?? -1}");
			if (ids != null)
			{
				foreach (var id in ids)
				{
					var recommended = ParseRecommendedData(id, curUTCTime);
					// Entries that parse to None are dropped; Expired and ToBeNow entries are
					// kept.
					if (recommended.status != ExpireTime.None)
					{
						list.Add(recommended);
					}
				}
			}

			// Update the information of the cached program list; delete the program that is outdated from now
			lock (this.cachedListLock)
			{
				if (list.Count > 0 && list.Where(item => item.status == ExpireTime.Now).FirstOrDefault() != null)
				{
					this.preUpdated = true;
				}
				// The cached list is replaced, not modified in place.
				this.recommendedCacheList = new List<Recommended>(list);
				FSLogger.DebugC($"[Cache] Cached recommended on {this.sectionID}: {this.recommendedCacheList.FindAll(item => item.status == ExpireTime.Now).Count}/{this.recommendedCacheList.Count}");
			}
		}

		public bool CheckNewTiles(long currentUCTime)
		{
			lock (this.cachedListLock)
			{
				// Returns at the first entry that became Now, so the statuses of later ToBeNow
				// entries are not refreshed on that call.
				foreach (var recommended in this.recommendedCacheList)
				{
					if (recommended.UpdateToNow(currentUCTime))
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
