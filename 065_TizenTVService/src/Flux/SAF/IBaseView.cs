namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// How a navigated view stands to the one below it: DEFAULT replaces it on screen (the view
    /// below is hidden); the others are shown over it (the view below stays shown, only paused).
    /// </summary>
    public enum ViewType
    {
        DEFAULT,
        ViewModal,
        Popup,
        Card,
        eDialogView,
    }

    /// <summary>
    /// A navigation request: the state of the view being left (currentViewInfo: its focus, given
    /// back to it in ResumeView when the new view is left) and the options of the view navigated
    /// to (navigateViewInfo).
    /// </summary>
    public class ViewInfo
    {
        public CurrentViewInfo currentViewInfo = new CurrentViewInfo();
        public NavigateViewInfo navigateViewInfo = new NavigateViewInfo();
    }

    /// <summary>
    /// A view managed by RouterController.
    /// </summary>
    public interface IBaseView
    {
        void RenderView(ViewInfo viewInfo = null);

        void ShowView(ViewInfo viewInfo = null);

        void HideView(ViewInfo viewInfo = null);

        void ResumeView(ViewInfo viewInfo = null);

        void PauseView(ViewInfo viewInfo = null);

        void DestroyView(ViewInfo viewInfo = null);
    }
}
