using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Shows and hides the menu window for Program.SetWindowVisible. bySelf tells whether the menu itself asked
    /// (a key or a launch) or the system did (pause); both show or hide the window. Dispose stops hiding it.
    /// </summary>
    internal class WindowHider : IDisposable
    {
        private global::Tizen.NUI.Window window;
        private readonly Program program;

        public WindowHider(global::Tizen.NUI.Window window, Program program)
        {
            this.window = window;
            this.program = program;
        }

        public void Show(bool bySelf)
        {
            FSLogger.InfoC("WindowHider Show, bySelf: %s1", bySelf.ToString());
            window?.Show();
        }

        public void Hide(bool bySelf)
        {
            FSLogger.InfoC("WindowHider Hide, bySelf: %s1", bySelf.ToString());
            window?.Hide();
        }

        public void Dispose()
        {
            window = null;
        }
    }
}
