/*
 * Builds a row of text buttons under an info end-depth page from a list that each subclass
 * supplies. CreateViews asks the subclass to fill buttonsInfo, then creates one ButtonBasicText
 * per entry whose Name holds its list index, and refreshes the page layout. Activation by Execute
 * or by a Return key-down parses that Name back into an index and invokes the matching entry's
 * Handler. Focus for the page and for the other area goes to the first button, focus gain reads a
 * voice guide when TTS is on, and OnDestroy detaches all three handlers before disposing each
 * button.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal abstract class EndDepthViewInfo_01 : EndDepthViewInfo_Base
    {
        /// <summary>
        /// Subclasses fill buttonsInfo here; it runs before the buttons are created, so entries
        /// added later get no button.
        /// </summary>
        protected abstract void SetButtonsInfo();

        /// <summary>
        /// Order matters: a button's position here is the index stored in its Name and used to find
        /// its Handler.
        /// </summary>
        protected List<Button> buttonsInfo = new List<Button>();

        public EndDepthViewInfo_01(SettingListViewModel vm)
            : base(vm)
        {
        }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);

            // SetButtonsInfo must run before CreateButtonArea, which sizes the button array from
            // buttonsInfo.Count.
            SetButtonsInfo();
            CreateButtonArea();

            // Layout is recalculated after the buttons are added so the button area is measured.
            pageLayout.UpdateLayout();
        }

        public override void OnDestroy()
        {
            // Each of the three handlers attached in CreateButtonArea is removed before the button
            // is disposed and its array slot erased.
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].KeyEvent -= OnButtonKeyEvent;
                buttons[i].Execute -= OnButtonExecute;
                buttons[i].FocusGained -= OnButtonFocusGained;

                EraseUtil.DisposeAndEraseComponent(ref buttons[i]);
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Ignores all arguments and always puts focus on the first button.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem = false)
        {
            FocusManager.Instance.SetCurrentFocusView(buttons[0]);
            return true;
        }

        private void CreateButtonArea()
        {
            otherArea.LayoutParam.ItemGap = 1;
            otherArea.LayoutParam.Padding.Top = 3;
            otherArea.LayoutParam.Padding.Bottom = 4;

            buttons = new ButtonBasicText[buttonsInfo.Count];

            for (int i = 0; i < buttonsInfo.Count; i++)
            {
                // The index string stored in Name is what OnButtonExecute and OnButtonKeyEvent
                // parse back to pick the handler.
                var button = new ButtonBasicText("C_ButtonBasicText_01")
                {
                    Name = i.ToString(),
                    Text = buttonsInfo[i].Text,
                    UnitSize = new UnitSize(40, 7)
                };

                FontUtil.SetProperty(button, FontUtil.FontType.BottomButtonTextTile);

                var buttonLabel = button.GetElement("ButtonLabel") as TextBox;
                if (buttonLabel != null)
                {
                    buttonLabel.TextEnlargeEnabled = false;
                }

                button.KeyEvent += OnButtonKeyEvent;
                button.Execute += OnButtonExecute;
                button.FocusGained += OnButtonFocusGained;
                otherArea.Add(button);
                buttons[i] = button;
            }
        }

        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            // Spoken text is the view's guide, then the button text, a comma, and the localized
            // "button" word.
            if (CommonFlag.TTSOn)
            {
                string tts = GetViewVoiceGuide();

                if (sender is ButtonBasicText button)
                {
                    tts += button.Text;
                    tts += ",";
                    tts += TextResourceHelper.GetText(TextType.Button);
                }

                FSLogger.Info($"ReadFocusedItemAgain {TTSWrapper.ReadFocusedItemAgain}  tts {tts}");

                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, new object[1] { tts });
            }
        }

        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            if (sender is ButtonBasicText button)
            {
                int index = int.Parse(button.Name, CultureInfo.InvariantCulture);
                OnButtonSelected(index);
            }
        }

        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only the key-down of Return is handled and consumed; every other key or state
            // returns false and passes on.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                if (source is ButtonBasicText button)
                {
                    int index = int.Parse(button.Name, CultureInfo.InvariantCulture);
                    OnButtonSelected(index);
                }
                return true;
            }
            return false;
        }

        private void OnButtonSelected(int index)
        {
            FSLogger.InfoC("Index %d1", index);

            // Guards against an index outside buttonsInfo; a null Handler is also skipped.
            if (index < 0 || index >= buttonsInfo.Count)
            {
                FSLogger.InfoC("Error Index");
                return;
            }

            buttonsInfo[index].Handler?.Invoke();
        }

        /// <summary>
        /// The first button is what the base treats as the first focusable view of the other area.
        /// </summary>
        protected override View GetOtherAreaFirstFocusableView()
        {
            return buttons[0];
        }

        private ButtonBasicText[] buttons;
    }
}
