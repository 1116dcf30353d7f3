using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The one search input field of the menu, moved between the search tiles that host it. While its input
    /// panel (IME) is shown, typed characters go into the text; every text change, the panel's visibility and its
    /// keys (Select, Cancel, XF86Back, Return, Down) are reported to the SearchController.
    /// </summary>
    internal class SearchInputField : InputFieldWide
    {
        private static SearchInputField instance;

        private bool imeShown;

        private object parentTile;

        private SearchInputField() : base("C_InputFieldW_01")
        {
            Name = "SearchInputField";
            KeyEvent += OnInputKey;
        }

        public static SearchInputField Instance => instance ??= new SearchInputField();

        /// <summary>Sizes the field for the hosting tile and sets its hint text, icon and focus scale.</summary>
        public void Update(UnitSize unitSize, string hintText, string iconResourcePath, float focusScale)
        {
            UnitSize = unitSize;
            HintText = hintText;
            IconResourceURL = iconResourcePath;
            UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(focusScale, focusScale, 1.0f));
        }

        /// <summary>The tile now hosting the field.</summary>
        public void SetParent(object tile) => parentTile = tile;

        public void InputBoxSetFocus() => SetFocus();

        public void ShowIME()
        {
            if (imeShown)
            {
                return;
            }
            imeShown = true;
            FSLogger.Info("show IME");
            Singleton<SearchController>.GetInstance().InputPanelVisibilityChanged(this, true);
        }

        public void HideIME()
        {
            if (!imeShown)
            {
                return;
            }
            imeShown = false;
            FSLogger.Info("hide IME");
            Singleton<SearchController>.GetInstance().InputPanelVisibilityChanged(this, false);
        }

        /// <summary>Sets the text as if typed (the search runs on the change).</summary>
        public void SetSearchText(string keyword) => SetText(keyword);

        public void ClearSearchText() => SetText(string.Empty);

        private void SetText(string text)
        {
            if (Text != text)
            {
                Text = text;
                Singleton<SearchController>.GetInstance().OnInputPanelTextChanged(this, text);
            }
        }

        /// <summary>With the input panel shown: a letter, digit or space is typed, BackSpace deletes; the panel's own
        /// keys go to the controller. Without it, Return opens the panel.</summary>
        private bool OnInputKey(object sender, KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            string name = e.Key.KeyPressedName;
            if (!imeShown)
            {
                if (name == "Return")
                {
                    Singleton<SearchController>.GetInstance().OnInputPanelKey(this, name);
                    return true;
                }
                return false;
            }
            if (name == "BackSpace")
            {
                string text = Text ?? string.Empty;
                SetText(text.Length > 0 ? text.Substring(0, text.Length - 1) : text);
                return true;
            }
            if (name == "space")
            {
                SetText((Text ?? string.Empty) + " ");
                return true;
            }
            if (name.Length == 1 && char.IsLetterOrDigit(name[0]))
            {
                SetText((Text ?? string.Empty) + name);
                return true;
            }
            if (name == "Select" || name == "Cancel" || name == "XF86Back" || name == "Return" || name == "Down")
            {
                Singleton<SearchController>.GetInstance().OnInputPanelKey(this, name);
                return true;
            }
            return false;
        }
    }
}
