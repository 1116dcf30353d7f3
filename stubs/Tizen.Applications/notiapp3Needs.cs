// Stand-in addition for the notification app (031): the platform's low-memory level (Tizen.Applications
// LowMemoryStatus) carried by the low-memory event.
namespace Tizen.Applications
{
    /// <summary>How low the system's memory is.</summary>
    public enum LowMemoryStatus
    {
        None = 0x00,
        Normal = 0x01,
        SoftWarning = 0x02,
        HardWarning = 0x04,
    }

    public partial class LowMemoryEventArgs
    {
        public LowMemoryEventArgs() { }

        /// <summary>The memory level the event reports.</summary>
        public LowMemoryStatus LowMemoryStatus { get; }
    }
}
