using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList
    {
        /// <summary>Whether the items are made to be kept up with fast (held-key) scrolling.</summary>
        public bool IsItemForFastScroll { get; set; }

        private EventHandlerWithReturnType<object, View.KeyEventArgs, bool> appKeyHandlers;

        /// <summary>
        /// The app's key handlers on the list. A pressed arrow key moves the list's focus first and then
        /// reaches these handlers, so a handler that marks the arrow handled (to play a sound on press and
        /// speak the newly focused item on release) still sees the list move. Other keys reach the
        /// handlers first, as on any view.
        /// </summary>
        public new event EventHandlerWithReturnType<object, View.KeyEventArgs, bool> KeyEvent
        {
            add
            {
                if (appKeyHandlers == null)
                {
                    base.KeyEvent += OnListKeyEvent;
                }
                appKeyHandlers += value;
            }
            remove
            {
                appKeyHandlers -= value;
                if (appKeyHandlers == null)
                {
                    base.KeyEvent -= OnListKeyEvent;
                }
            }
        }

        private bool OnListKeyEvent(object source, View.KeyEventArgs e)
        {
            bool moved = false;
            string name = e.Key.KeyPressedName;
            if (e.Key.State == Key.StateType.Down && (name == "Left" || name == "Right" || name == "Up" || name == "Down"))
            {
                moved = OnKey(e.Key);
            }
            bool handled = false;
            foreach (EventHandlerWithReturnType<object, View.KeyEventArgs, bool> handler in appKeyHandlers?.GetInvocationList() ?? new global::System.Delegate[0])
            {
                handled |= handler(source, e);
            }
            return handled || moved;
        }
    }
}
