using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.Core.Infrastructures
{
    /// <summary>
    /// Publishes which pad is shown, for other programs to read.
    /// </summary>
    public interface IVConfSaver
    {
        void SetVirtualRemoteState(CategoryKind category, LayoutKind layout, bool visible);
    }
}
