/*
 * Keeps a shared, reference-counted table that maps each source ID to a selection status, with
 * every access guarded by a lock on the same dictionary. Subclasses call Add when a source comes
 * into use and Remove when it is released; an entry is dropped once its count falls below one.
 * Update changes the status of an entry that already exists. GetCount counts IDs by type-name
 * prefix, and GetCurrentSource reports an entry whose status is Selected or higher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class CurrentSourceInfo
    {
        protected static void Add(string sourceID)
        {
            lock (currentSource)
            {
                // A new ID starts with count 1 and status None, while a repeated Add only
                // increments the count, so each Add needs a matching Remove.
                if (!currentSource.ContainsKey(sourceID))
                    currentSource.Add(sourceID, new SourceInfoStatus(1, Status.None));
                else
                    currentSource[sourceID].refCount++;

                FSLogger.InfoC("[%s1] reference count : %d1", s1: sourceID, d1: currentSource[sourceID].refCount);
            }
        }

        protected static void Remove(string sourceID)
        {
            lock (currentSource)
            {
                if (currentSource.ContainsKey(sourceID))
                {
                    currentSource[sourceID].refCount--;
                    FSLogger.InfoC("[%s1] reference count : %d1", s1: sourceID, d1: currentSource[sourceID].refCount);
                    // For example, two Adds followed by two Removes take the count 2, 1, 0, and
                    // the second Remove deletes the entry together with its status.
                    if (currentSource[sourceID].refCount < 1)
                        currentSource.Remove(sourceID);
                }
                else
                    FSLogger.ErrorC("[%s1] this cannot be happen!!!", s1: sourceID);
            }
        }

        protected static void Update(string sourceID, Status status)
        {
            lock (currentSource)
            {
                // Update never creates an entry, so Add must come first; an unknown ID is only
                // logged.
                if (currentSource.ContainsKey(sourceID))
                    currentSource[sourceID].status = status;
                else
                    FSLogger.ErrorC("[%s1] this cannot be happen!!!", s1: sourceID);
            }
        }

        protected static int GetCount(SourceType sourceType)
        {
            lock (currentSource)
            {
                // Matching is by the enum name as a string prefix, so any ID that begins with that
                // name is counted.
                return currentSource.Where(item => item.Key.StartsWith(sourceType.ToString())).
                        Count();
            }
        }

        public static void GetCurrentSource(out string sourceID, out Status status)
        {
            lock (currentSource)
            {
                // Dictionary enumeration order is not specified, so when several entries are at
                // Selected or above, which one is returned is undefined. When none match, the
                // default pair gives a null sourceID and status None.
                var item = currentSource.Where(item => item.Value.status >= Status.Selected).FirstOrDefault();
                sourceID = item.Key;
                status = (item.Value == null) ? Status.None : item.Value.status; 
                FSLogger.DebugC("[%s1|%s2]", s1: sourceID, s2: FSLogger.GetEnumName(status));
            }
        }

        /// <summary>
        /// Several names share one value: none equals None (0), current equals Selected (1), and
        /// vc, TVPLUS and RingPlus equal Selected_TVPlus (2). The &gt;= test in GetCurrentSource
        /// compares these numeric values.
        /// </summary>
        public enum Status
        {
            None            = 0,
            Selected        = 1,    // 소스 선택 완료
            Selected_TVPlus = 2,    // TVPlus 소스 선택 완료
            none = None,
            current = Selected,
            vc = Selected_TVPlus,
            // The names the source components (013) use: TV Plus selected, and the tuner's states
            // while its tile waits for focus or for its thumbnail.
            TVPLUS = Selected_TVPlus,
            RingPlus = Selected_TVPlus,
            FocusMonitoring = 3,
            ReadyForThumbnail = 4,
        }
        public class SourceInfoStatus
        {
            public int refCount = 0;
            public Status status = Status.None;

            public SourceInfoStatus(int refCount, Status status)
            {
                this.refCount = refCount;
                this.status = status;
            }
        }

        /// <summary>
        /// This dictionary also serves as the lock object for every method.
        /// </summary>
        private static Dictionary<string, SourceInfoStatus> currentSource = new Dictionary<string, SourceInfoStatus>();
    }
}
