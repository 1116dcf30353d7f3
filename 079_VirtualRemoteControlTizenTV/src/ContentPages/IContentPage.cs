/*
 * Contract each content page implements so its owner can build and tear it down, prepare, show and
 * hide it, fetch its layout object, and pass on orientation and UI direction changes.
 */
using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.TizenTV.ContentPages
{
    public interface IContentPage
    {
        void Create();
        void Destroy();
        void ProcessShowRequest(ShowReason showReason, CallerKind caller, CategoryKind category, LayoutKind layout);
        void Show();
        void Hide();
        void OnWindowDidShow();
        object GetFluxLayout();
        void OnOrientationChanged(ContentPageOrientation orientation);
        void OnUIDirectionChanged();
    }
}
