// FLUX core additions for part 029 (My Contents), branch plr14.
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public partial class ListOption
    {
        private readonly Dictionary<EventHandlerWithReturnType<object, View.KeyEventArgs, bool>, EventHandlerWithReturnType<object, View.KeyEventArgs, bool>> keyHandlers =
            new Dictionary<EventHandlerWithReturnType<object, View.KeyEventArgs, bool>, EventHandlerWithReturnType<object, View.KeyEventArgs, bool>>();

        /// <summary>The keys of an open option list: Up/Down move the focused item first; a key the list
        /// did not use (Back, OK, an arrow at either end) then reaches these handlers.</summary>
        public new event EventHandlerWithReturnType<object, View.KeyEventArgs, bool> KeyEvent
        {
            add
            {
                EventHandlerWithReturnType<object, View.KeyEventArgs, bool> handler = (s, e) =>
                    (e.Key.State == Key.StateType.Down && (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Down")
                        && MoveFocus(e.Key.KeyPressedName == "Down")) || value(s, e);
                keyHandlers[value] = handler;
                base.KeyEvent += handler;
            }
            remove
            {
                if (keyHandlers.Remove(value, out EventHandlerWithReturnType<object, View.KeyEventArgs, bool> handler))
                {
                    base.KeyEvent -= handler;
                }
            }
        }
    }

    public partial class PopupBase
    {
        /// <summary>The popup's buttons stand in one row, each to the right of the one before, so that
        /// Left/Right move the focus between them.</summary>
        public override void Add(View child)
        {
            base.Add(child);
            int index = child is TextBox button ? buttons.IndexOf(button) : -1;
            if (index > 0)
            {
                View before = buttons[index - 1];
                child.PositionX = before.PositionX + global::System.Math.Max(before.SizeWidth, 1f);
                child.PositionY = before.PositionY;
            }
        }
    }
}
