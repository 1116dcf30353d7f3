/*
 * Contract for engines that take an image by URL or by byte buffer, fade it in or out over a
 * duration in milliseconds, show, hide or destroy it, and raise an event when each fade finishes.
 */
using System;

namespace Tizen.TV.System.PAM
{
    internal interface TransitionEngine
    {
        void SetWindowController(WindowController windowController);

        void SetImage(string url);

        void SetImage(byte[] buffers);

        void FadeIn(int durationMilisec);

        void FadeOut(int durationMilisec);

        void Show();

        void Hide();

        void Destroy();

        void SetStopFlag(bool value);

        event EventHandler FadeInFinished;

        event EventHandler FadeOutFinished;
    }
}
