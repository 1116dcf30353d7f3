/*
 * Holds a popup's title, message and ordered buttons, each pairing a label with an optional click
 * callback. AddButton creates the list lazily and Clear drops it. ButtonCount and GetButton treat
 * a missing list as empty.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.NotificationApp.Models
{
    public class PopupViewModel
    {
        private string title;
        public string Title { get => title; set => title = value; }

        private string message;
        public string Message { get => message; set => message = value; }

        public List<Button> buttons;

        /// <summary>
        /// Also sets the list to null, so the next AddButton starts a new one.
        /// </summary>
        public void Clear()
        {
            title = null;
            message = null;
            buttons?.Clear();
            buttons = null;
        }

        public int ButtonCount => buttons?.Count ?? 0;

        public void AddButton(string buttonText, Action clickedAction = null)
        {
            if (buttons == null)
            {
                buttons = new List<Button>();
            }
            var buttonInfo = new Button(buttonText, clickedAction);
            buttons.Add(buttonInfo);
        }

        /// <summary>
        /// Returns null for a missing list or an index at or past the end. A negative index also
        /// gives null, because the indexer's exception is caught.
        /// </summary>
        public Button GetButton(int index)
        {
            if (buttons == null)
            {
                return null;
            }

            if (index >= buttons.Count)
            {
                return null;
            }

            try
            {
                return buttons[index];
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Button

        public class Button
        {
            public string Text { get; }
            public Action ClickAction { get; }

            public Button(string text, Action clickAction)
            {
                this.Text = text;
                this.ClickAction = clickAction;
            }
        }

        #endregion
    }
}
