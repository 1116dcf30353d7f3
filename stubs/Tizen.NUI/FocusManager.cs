// Stand-in for the toolkit's keyboard focus manager (Tizen.NUI.FocusManager): keeps the focused view,
// raises FocusGained/FocusLost and FocusChanged, and moves focus on arrow keys that no view consumed:
// the view's own Left/Right/Up/DownFocusableView first, else the custom algorithm, else the
// PreFocusChange handler (null: the default), else the nearest focusable shown view in that direction on the window.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class FocusManager : BaseHandle
    {
        private static readonly FocusManager instance = new FocusManager();
        private View focused;
        private ICustomFocusAlgorithm customAlgorithm;

        public static FocusManager Instance => instance;

        public event EventHandlerWithReturnType<object, PreFocusChangeEventArgs, View> PreFocusChange;
        public event EventHandler<FocusChangedEventArgs> FocusChanged;
        public event EventHandler<FocusGroupChangedEventArgs> FocusGroupChanged;
        public event EventHandler<FocusedViewActivatedEventArgs> FocusedViewActivated;
        public event EventHandler<FocusedViewActivatedEventArgs> FocusedViewEnterKeyPressed;

        public bool EnableDefaultAlgorithm { get; set; } = true;

        public bool SetCurrentFocusView(View view)
        {
            if (view == null || view.Disposed || !view.Focusable)
            {
                return false;
            }
            if (view == focused)
            {
                return true;
            }
            View previous = focused;
            // A view that hands focus to its own descendant keeps its focused state (a list and its
            // rows); it loses focus when focus moves to a view outside its subtree (not on a clear).
            // As in the toolkit, the views losing focus are told before the new view is focused, so a
            // focus-lost handler that kills focus on the new view does not take it away.
            focused = null;
            LoseFocusOutside(previous, view);
            focused = view;
            view.EmitFocusGained();
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { CurrentView = previous, NextView = view, Previous = previous, Current = view });
            return true;
        }

        private readonly List<View> holding = new List<View>();

        private void LoseFocusOutside(View previous, View next)
        {
            var lost = new List<View>();
            foreach (var v in holding)
            {
                if (next != null && !IsWithin(next, v))
                {
                    lost.Add(v);
                }
            }
            holding.RemoveAll(lost.Contains);
            if (previous != null && IsWithin(next, previous) && next != previous)
            {
                holding.Add(previous);
            }
            else if (previous != null)
            {
                previous.EmitFocusLost();
            }
            for (int i = lost.Count - 1; i >= 0; i--)
            {
                if (!lost[i].Disposed)
                {
                    lost[i].EmitFocusLost();
                }
            }
        }

        private static bool IsWithin(View view, View ancestor)
        {
            for (View v = view; v != null; v = v.GetParent() as View)
            {
                if (v == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        public View GetCurrentFocusView()
        {
            if (focused != null && focused.Disposed)
            {
                focused = null;
            }
            return focused;
        }

        public void ClearFocus()
        {
            View previous = focused;
            focused = null;
            if (previous != null)
            {
                LoseFocusOutside(previous, null);
                FocusChanged?.Invoke(this, new FocusChangedEventArgs { CurrentView = previous, NextView = null, Previous = previous, Current = null });
            }
        }

        public void SetCustomAlgorithm(ICustomFocusAlgorithm arg0) => customAlgorithm = arg0;

        public bool IsFocusGroup(View view) => view != null && groups.TryGetValue(view, out bool g) && g;

        private readonly Dictionary<View, bool> groups = new Dictionary<View, bool>();

        public View GetFocusGroup(View view)
        {
            for (View v = view; v != null; v = v.Parent)
            {
                if (IsFocusGroup(v))
                {
                    return v;
                }
            }
            return null;
        }

        /// <summary>Moves focus one step; true when another view took focus.</summary>
        public bool MoveFocus(View.FocusDirection direction)
        {
            View current = GetCurrentFocusView();
            View proposed = null;
            if (current != null)
            {
                switch (direction)
                {
                    case View.FocusDirection.Left: proposed = current.LeftFocusableView; break;
                    case View.FocusDirection.Right: proposed = current.RightFocusableView; break;
                    case View.FocusDirection.Up: proposed = current.UpFocusableView; break;
                    case View.FocusDirection.Down: proposed = current.DownFocusableView; break;
                    case View.FocusDirection.Clockwise: proposed = current.ClockwiseFocusableView; break;
                    case View.FocusDirection.CounterClockwise: proposed = current.CounterClockwiseFocusableView; break;
                }
            }
            if (proposed == null)
            {
                View nearest = EnableDefaultAlgorithm ? Nearest(current, direction) : null;
                if (customAlgorithm != null)
                {
                    proposed = customAlgorithm.GetNextFocusableView(current, nearest, direction);
                }
                else if (PreFocusChange != null)
                {
                    // A handler that proposes no view leaves the move to the default algorithm.
                    proposed = PreFocusChange(this, new PreFocusChangeEventArgs { CurrentView = current, ProposedView = nearest, Direction = direction }) ?? nearest;
                }
                else
                {
                    proposed = nearest;
                }
            }
            if (proposed == null || proposed == current)
            {
                return false;
            }
            View group = GetFocusGroup(current);
            bool moved = SetCurrentFocusView(proposed);
            if (moved && group != null && GetFocusGroup(proposed) != group)
            {
                FocusGroupChanged?.Invoke(this, new FocusGroupChangedEventArgs { CurrentView = current, ForwardDirection = direction != View.FocusDirection.Backward });
            }
            return moved;
        }

        /// <summary>Handles a key no view consumed: arrows move focus, Return activates the focused view.</summary>
        internal bool HandleKey(Key key)
        {
            if (key.State != Key.StateType.Down)
            {
                return false;
            }
            switch (key.KeyPressedName)
            {
                case "Left": return MoveFocus(View.FocusDirection.Left);
                case "Right": return MoveFocus(View.FocusDirection.Right);
                case "Up": return MoveFocus(View.FocusDirection.Up);
                case "Down": return MoveFocus(View.FocusDirection.Down);
                case "Prior": return MoveFocus(View.FocusDirection.PageUp);
                case "Next": return MoveFocus(View.FocusDirection.PageDown);
                case "Tab": return MoveFocus(View.FocusDirection.Forward);
                case "Return":
                case "KP_Enter":
                    if (focused != null && (FocusedViewActivated != null || FocusedViewEnterKeyPressed != null))
                    {
                        var args = new FocusedViewActivatedEventArgs { View = focused };
                        FocusedViewActivated?.Invoke(this, args);
                        FocusedViewEnterKeyPressed?.Invoke(this, args);
                    }
                    return false;
            }
            return false;
        }

        /// <summary>
        /// The closest focusable shown view whose centre lies in the direction; when every candidate sits
        /// at the same place (no layout has positioned them), the next or previous one in tree order.
        /// </summary>
        private static View Nearest(View current, View.FocusDirection direction)
        {
            Window window = current?.OwnerWindow ?? Window.Instance;
            var candidates = new List<View>();
            foreach (var v in window.ShownViews())
            {
                if (v.Focusable && v.Sensitive && !v.Disposed)
                {
                    candidates.Add(v);
                }
            }
            if (candidates.Count == 0)
            {
                return null;
            }
            if (current == null || !candidates.Contains(current))
            {
                return candidates[0];
            }
            bool forward = direction == View.FocusDirection.Right || direction == View.FocusDirection.Down
                || direction == View.FocusDirection.Forward || direction == View.FocusDirection.PageDown;
            Vector2 from = Centre(current);
            View best = null;
            float bestScore = float.MaxValue;
            bool allSame = true;
            foreach (var v in candidates)
            {
                if (v == current)
                {
                    continue;
                }
                Vector2 to = Centre(v);
                float dx = to.X - from.X, dy = to.Y - from.Y;
                if (dx != 0 || dy != 0)
                {
                    allSame = false;
                }
                float main, side;
                switch (direction)
                {
                    case View.FocusDirection.Left: main = -dx; side = Math.Abs(dy); break;
                    case View.FocusDirection.Right: main = dx; side = Math.Abs(dy); break;
                    case View.FocusDirection.Up: main = -dy; side = Math.Abs(dx); break;
                    case View.FocusDirection.Down: main = dy; side = Math.Abs(dx); break;
                    default: continue;
                }
                if (main <= 0 || !IsCandidate(current, v, direction))
                {
                    continue;
                }
                float score = main + 2 * side;
                if (score < bestScore)
                {
                    bestScore = score;
                    best = v;
                }
            }
            if (best == null && allSame)
            {
                int i = candidates.IndexOf(current) + (forward ? 1 : -1);
                return i >= 0 && i < candidates.Count ? candidates[i] : null;
            }
            return best;
        }

        /// <summary>As the toolkit's focus finder: a view lies in the direction when its rectangle moves past
        /// the current one's that way (a view that covers the current one, such as a full-screen layer, does not).</summary>
        private static bool IsCandidate(View current, View v, View.FocusDirection direction)
        {
            var s = current.ScreenPosition;
            var d = v.ScreenPosition;
            float sl = s.X, st = s.Y, sr = s.X + current.SizeWidth, sb = s.Y + current.SizeHeight;
            float dl = d.X, dt = d.Y, dr = d.X + v.SizeWidth, db = d.Y + v.SizeHeight;
            switch (direction)
            {
                case View.FocusDirection.Left: return (sr > dr || sl >= dr) && sl > dl;
                case View.FocusDirection.Right: return (sl < dl || sr <= dl) && sr < dr;
                case View.FocusDirection.Up: return (sb > db || st >= db) && st > dt;
                case View.FocusDirection.Down: return (st < dt || sb <= dt) && sb < db;
            }
            return false;
        }

        private static Vector2 Centre(View v)
        {
            var p = v.ScreenPosition;
            return new Vector2(p.X + v.SizeWidth / 2, p.Y + v.SizeHeight / 2);
        }

        public interface ICustomFocusAlgorithm
        {
            View GetNextFocusableView(View current, View proposed, View.FocusDirection direction);
        }

        public class PreFocusChangeEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public View ProposedView { get; set; }
            public View.FocusDirection Direction { get; set; }
        }

        public class FocusChangedEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public View NextView { get; set; }
            public View Previous { get; set; }
            public View Current { get; set; }
        }

        public class FocusGroupChangedEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public bool ForwardDirection { get; set; }
        }

        public class FocusedViewActivatedEventArgs : EventArgs
        {
            public View View { get; set; }
        }
    }
}
