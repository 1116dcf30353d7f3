/*
 * Wraps a NUI window and switches its window-skip auxiliary hint: Show sets it to "0", Hide to
 * "1", and RecoverState writes back the value stored by SaveState. The constructor adds the hints
 * and reads the hint ID, and an ID of 0 turns each other method except GetWindow into a no-op.
 */
using Tizen.NUI;

namespace Tizen.TV.System.PAM
{
    internal class WindowController
    {
        /// <summary>
        /// Null until SaveState runs with a non-zero hint ID; the constructor stores the value read
        /// just after adding the hint with "1".
        /// </summary>
        private string skipState;

        private readonly Tizen.NUI.Window window;

        private readonly uint winSkipHintId;

        public WindowController(Tizen.NUI.Window window)
        {
            this.window = window;
            window.AddAuxiliaryHint("wm.comp.win.always.selective.mode", "1");
            window.AddAuxiliaryHint("wm.hwc.window_skip", "1");
            winSkipHintId = window.GetAuxiliaryHintId("wm.hwc.window_skip");
            // An ID of 0 marks the hint unsupported; SaveState is skipped and skipState stays
            // null, and RecoverState's matching check keeps that null from being written.
            if (winSkipHintId == 0)
            {
                Log.Info(Define.LogTag, "win skip hint is not supported!");
            }
            else
            {
                Log.Info(Define.LogTag, "get win skip hint ID : " + winSkipHintId);
                SaveState();
            }
        }

        public Tizen.NUI.Window GetWindow()
        {
            return window;
        }

        public void Show()
        {
            if (winSkipHintId != 0)
            {
                window.SetAuxiliaryHintValue(winSkipHintId, "0");
                Log.Info(Define.LogTag, "set skip hint value to 0");
            }
        }

        public void Hide()
        {
            if (winSkipHintId != 0)
            {
                window.SetAuxiliaryHintValue(winSkipHintId, "1");
                Log.Info(Define.LogTag, "set skip hint value to 1");
            }
        }

        public void SaveState()
        {
            if (winSkipHintId != 0)
            {
                skipState = window.GetAuxiliaryHintValue(winSkipHintId);
                Log.Info(Define.LogTag, "save win skip state : " + skipState);
            }
        }

        /// <summary>
        /// Restores the last saved value, which is the constructor's reading unless SaveState was
        /// called again.
        /// </summary>
        public void RecoverState()
        {
            if (winSkipHintId != 0)
            {
                window.SetAuxiliaryHintValue(winSkipHintId, skipState);
                Log.Info(Define.LogTag, "recover skip hint value to " + skipState);
            }
        }
    }
}
