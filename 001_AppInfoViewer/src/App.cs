using Tizen.NUI;

namespace AppInfoViewer
{
    /// <summary>
    /// The app info viewer: loads the store server's built-in app list, then shows the panel with
    /// the installed apps and gives the list the focus.
    /// </summary>
    class App : NUIApplication
    {
        private PanelView panel;

        protected override async void OnCreate()
        {
            base.OnCreate();
            await ServerAdapter.Instance.LoadAppListAsync();
            panel = new PanelView();
            Window.Instance.GetDefaultLayer().Add(panel);
            FocusManager.Instance.SetCurrentFocusView(panel.ListArea);
        }

        static void Main(string[] args)
        {
            new App().Run(args);
        }
    }
}
