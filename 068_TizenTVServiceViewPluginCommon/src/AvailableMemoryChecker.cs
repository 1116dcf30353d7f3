/*
 * Keeps one shared available-memory level (High, Mid, Low or None) and reports changes to
 * subscribers through AvailableMemoryStateChanged. Reads return the stored field. The private
 * setter logs the change, stores the new level and then raises the event, but only when the level
 * actually differs, so writing the same level again does nothing.
 */
namespace Tizen.TV.Service.ViewPlugin.Common
{
    using global::System;
    using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
    /// <summary>
    /// Check Available Memory
    /// </summary>
    public class AvailableMemoryChecker : CoBA.Common.Singleton<AvailableMemoryChecker>
    {
        /// <summary>
        /// Memory State
        /// </summary>
        public enum AvailableMemoryState
        {
            High,
            Mid,
            Low,
            None,
        }

        /// <summary>
        /// Memory state changed
        /// </summary>
        public event Action<AvailableMemoryState> AvailableMemoryStateChanged = null;
        /// <summary>
        /// Starts at None, so no event is raised until a different level is first assigned.
        /// </summary>
        private AvailableMemoryState memoryState = AvailableMemoryState.None;

        /// <summary>
        /// Current memory state
        /// </summary>
        public AvailableMemoryState CurrentAvailableMemoryState
        {
            get
            {
                return memoryState;
            }

            private set
            {
                if (memoryState != value)
                {
                    FSLogger.InfoC("{0} to {1}", FSLogger.GetEnumName(memoryState), FSLogger.GetEnumName(value));
                    memoryState = value;
                    // Raised after the field is stored, so a handler that reads
                    // CurrentAvailableMemoryState sees the new level.
                    AvailableMemoryStateChanged?.Invoke(memoryState);
                }
            }
        }
    }
}
