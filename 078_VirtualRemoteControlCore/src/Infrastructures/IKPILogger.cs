using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.Core.Infrastructures
{
    /// <summary>
    /// Usage statistics of the pads: a show event (EV001) and a hide event (EV002) with the layout,
    /// the show reason, the source on screen and the hide reason.
    /// </summary>
    public interface IKPILogger
    {
        SourceKind Source { get; set; }
        void SetLayoutShowType(CategoryKind category, LayoutKind layout, ShowReason showReason);
        void SetHideReason(HideReason hideReason, bool isDone = false, int durationInSeconds = 0, MenuItemId menuItemId = MenuItemId.kUnknown);
        void SendEV001Show();
        void SendEV002Hide();
        void ClearKpiLogger();
    }
}
