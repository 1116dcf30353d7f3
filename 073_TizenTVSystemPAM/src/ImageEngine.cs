/*
 * Contract for engines that take an image URL, show or hide it on a window supplied through
 * SetWindowController, and report show completion, hide completion and state changes through
 * events.
 */
using System;

namespace Tizen.TV.System.PAM
{
    internal interface ImageEngine : DisplayEngine
    {
        void Prepare(string url);

        void Show();

        void Hide();

        void Destroy();

        void SetWindowController(WindowController windowController);

        event EventHandler OnShowFinished;

        event EventHandler OnHideFinished;

        event EventHandler OnStateChanged;
    }
}
