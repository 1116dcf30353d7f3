/*
 * Builds a bottom popup dialog on the shared popup parent as soon as an instance is constructed.
 * The constructor stores the parameters, adds a transparent full-size background layout to the
 * popup parent, and places a PopupBottom inside it, filled from the parameters. It then updates
 * the parent's layout and raises the parent to the top. ShowView only calls Show on the background
 * layout, while HideView disposes both the popup and the background layout rather than hiding
 * them.
 */
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Dialog for show messages on the OSD screen
    /// </summary>
    public class MCMessageBox
    {
        /// <summary>
        /// Stays null when the parameter object is null, because RenderMsgBoxView returns before
        /// creating the popup.
        /// </summary>
        public PopupBottom msgBoxPopup = null;
        public Layout bgLayout = null;
        private MessageBoxParam para = null;

        /// <summary>
        /// The numeric values equal the button count, since RenderMsgBoxView casts msgStyle
        /// straight to ButtonCount; for example, TwoButton gives 2.
        /// </summary>
        public enum MessageBoxStyle
        {
            OneButton = 1,            // one button type
            TwoButton = 2,            // two button type
            ThreeButton = 3,          // three button type
        }
        public enum FocusedButton
        {
            FirstButton = 0,				 // FirstButton
            SecondButton = 1,               // SecondButton
            ThirdButton = 2,				    // ThirdButton
        }

        public class MessageBoxParam
        {
            public MessageBoxStyle msgStyle;
            public string title;
            public string contentText;
            public string button1Text;
            public string button2Text;
            public string button3Text;
            public int defaultfocus;
            public object itemObj;
            /// <summary>
            /// Chooses the popup style: the cannot-copy-to-Art and storage-not-enough types get the
            /// basic bottom style, and every other type gets the small one.
            /// </summary>
            public MCCommonDefine.MsgBoxType boxType;   // messagebox type

            /// <summary>
            /// The defaults give a title and a first button text, and leave the second and third
            /// texts null so that RenderMsgBoxView skips those slots.
            /// </summary>
            public MessageBoxParam()
            {
                this.title = "Information";
                this.button1Text = "test";
                this.button2Text = null;
                this.button3Text = null;
            }

        }

        /// <summary>
        /// Dialog constructor
        /// </summary>
        public MCMessageBox(MessageBoxParam msgParam)
        {
            MCLogger.Log();
            para = msgParam;
            // Rendering runs inside the constructor, so the dialog is already attached to the
            // popup parent once the object exists.
            RenderMessageBox();
        }

        /// <summary>
        /// Render the dialog
        /// </summary>
        private void RenderMessageBox()
        {
            MCLogger.Log("this.contentText = [" + para?.contentText + "]");
            // The background must be built first, because RenderMsgBoxView adds the popup into
            // bgLayout.
            RenderBgView();
            RenderMsgBoxView();

            MCCommonFunction.UpdateLayout(MCLayoutControl.GetPopupParent());
            // Raising the shared parent keeps the dialog above other views on screen.
            MCLayoutControl.GetPopupParent().RaiseToTop();
            MCLogger.Log("end");
        }

        /// <summary>
        /// Show the upper layout
        /// </summary>
        public void ShowView()
        {
            if (bgLayout != null)
            {
                bgLayout.Show();
            }
        }

        /// <summary>
        /// hide the upper layout
        /// </summary>
        public void HideView()
        {
            MCLogger.Log();
            // The popup is disposed first, then the layout that contains it.
            MCUtility.GetInstance().ComponentDispose(msgBoxPopup);
            MCUtility.GetInstance().ComponentDispose(bgLayout);
        }

        /// <summary>
        /// create the messageBoxLayout
        /// </summary>
        private void RenderBgView()
        {
            MCLogger.Log();
            // Crate the background view
            //  ----
            // |   <----- messageBoxLayout
            //  ----
            bgLayout = new Layout(LayoutTypes.LinearLayout);
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.Align = Aligns.Center;
            bgLayout.Name = "messageBoxLayout";
            bgLayout.BackgroundColor = Tizen.NUI.Color.Transparent;
            MCLayoutControl.GetPopupParent().Add(bgLayout);
        }

        /// <summary>
        /// draw the message box view
        /// </summary>
        private void RenderMsgBoxView()
        {
            // With null parameters, only the empty transparent background layout is added.
            if (para == null)
            {
                MCLogger.E("null para, return");
                return;
            }

            // parse the parameters as the type of the message box
            if (para.boxType == MCCommonDefine.MsgBoxType.eMsgBoxTypeCannotCopyToArt ||
                para.boxType == MCCommonDefine.MsgBoxType.eMsgBoxTypeStorageIsNotEnough)
            {
                msgBoxPopup = new PopupBottom("P_PopupBasicBottom_01");
            }
            else
            {
                msgBoxPopup = new PopupBottom("P_PopupSmallBottom_01");
            }

            // Both popup styles get the same unit size.
            msgBoxPopup.UnitSize = new UnitSize(MCOSDDefines.POPUP_BASIC_BOTTOM_W,
                MCOSDDefines.POPUP_BASIC_BOTTOM_COMMON_H);
            msgBoxPopup.Name = "MessageBoxPopup";

            bgLayout.Add(msgBoxPopup);

            MCLogger.Log("this.para.title : [" + para.title + "]");

            msgBoxPopup.TitleText = para.title;
            msgBoxPopup.MessageText = para.contentText;
            // With OneButton this yields 1 button; texts set below for higher indexes do not add
            // buttons.
            msgBoxPopup.ButtonCount = (int)para.msgStyle;

            // Null or empty texts are skipped, so that slot keeps whatever text the popup already
            // has; slots 0, 1 and 2 take button1Text, button2Text and button3Text.
            if (this.para.button1Text != null && this.para.button1Text.Length > 0)
            {
                MCLogger.Log("button1Text:" + para.button1Text);
                msgBoxPopup.SetButtonText(0, this.para.button1Text);        // Yes or OK or some
            }

            if (this.para.button2Text != null && this.para.button2Text.Length > 0)
            {
                MCLogger.Log("button2Text:" + para.button2Text);
                msgBoxPopup.SetButtonText(1, this.para.button2Text);     // No or Cancel or some
            }

            if (this.para.button3Text != null && this.para.button3Text.Length > 0)
            {
                MCLogger.Log("button3Text:" + para.button3Text);
                msgBoxPopup.SetButtonText(2, this.para.button3Text);         // something else
            }

            // defaultfocus is written to the log here but is not passed to the popup in this
            // method.
            MCLogger.Log(" FocusedButtonIndex :" + para.defaultfocus.ToString());
        }
    };
}
