/*
 * Builds a one-row strip of sixteen cells under the list area that pairs colored-key icons with
 * focusable text labels, each label standing for a list command. The constructor lays out the
 * cells, links the eight labels so Left and Right cycle through them in a ring, and hooks up key
 * and focus handlers. Focus entering the strip is handed to the first label. Pressing Return on a
 * label matches its text and forwards the matching command to the ListArea of the parent
 * PanelView. Focus changes turn the focused label red and the label left behind black.
 */
using NUI = Tizen.NUI;
using Log = Tizen.Log;
using System;

namespace AppInfoViewer
{
    class HelpAreaView:NUI.BaseComponents.TableView
    {
        /// <summary>
        /// Folder of the app's resource files; each icon path below is built by appending a file
        /// name to it.
        /// </summary>
        private readonly string ResourcePath = Tizen.Applications.Application.Current.DirectoryInfo.Resource;
        /// <summary>
        /// Created at field initialization, before the constructor body runs, so AddText and the
        /// focus links can use these labels directly.
        /// </summary>
        public NUI.BaseComponents.TextLabel TPKListText = new NUI.BaseComponents.TextLabel();
        public NUI.BaseComponents.TextLabel BIUListText = new NUI.BaseComponents.TextLabel();
        public NUI.BaseComponents.TextLabel BIUCandidateListText = new NUI.BaseComponents.TextLabel();
        public NUI.BaseComponents.TextLabel WASListText = new NUI.BaseComponents.TextLabel();
        public NUI.BaseComponents.TextLabel ExportLogText = new NUI.BaseComponents.TextLabel();
        public NUI.BaseComponents.TextLabel PageUpText = new NUI.BaseComponents.TextLabel();
        public NUI.BaseComponents.TextLabel PageDownText = new NUI.BaseComponents.TextLabel();
        public NUI.BaseComponents.TextLabel DownloadAppText = new NUI.BaseComponents.TextLabel();

        /// <summary>
        /// One row, sixteen columns: even column indices take icons and each odd one takes the
        /// label that follows its icon.
        /// </summary>
        public HelpAreaView():base(1,16)
        {
            // Sits 165 pixels below the combined title and list areas with a 20 pixel left margin;
            // the width minus 40 leaves the same margin on the right.
            Position2D = new NUI.Position2D(20, ComData.TITLEAREA_H + ComData.LISTAREA_H + 165);
            Size2D = new NUI.Size2D(ComData.INFOAREA_W - 40, 40);
            Focusable = true;
            HeightResizePolicy = NUI.ResizePolicyType.Fixed;
            WidthResizePolicy = NUI.ResizePolicyType.SizeRelativeToParent;
            // Column widths are fractions of the table width: every icon column gets 0.02 and each
            // label column a share sized to its text, e.g. 0.2 for the longest label in column 5.
            SetRelativeWidth(0, 0.02f);
            SetRelativeWidth(1, 0.05f);
            SetRelativeWidth(2, 0.02f);
            SetRelativeWidth(3, 0.145f);
            SetRelativeWidth(4, 0.02f);
            SetRelativeWidth(5, 0.2f);
            SetRelativeWidth(6, 0.02f);
            SetRelativeWidth(7, 0.05f);
            SetRelativeWidth(8, 0.02f);
            SetRelativeWidth(9, 0.08f);
            SetRelativeWidth(10, 0.02f);
            SetRelativeWidth(11, 0.06f);
            SetRelativeWidth(12, 0.02f);
            SetRelativeWidth(13, 0.08f);
            SetRelativeWidth(14, 0.02f);
            SetRelativeWidth(15, 0.18f);

            // Each icon goes in an even column and its label in the next odd one, so these index
            // pairs must match the widths set above.
            AddImage(ResourcePath + "/op_ic_a_red_f.png", 0);
            AddText(TPKListText, " TPK list", 1);
            AddImage(ResourcePath + "/op_ic_b_green_f.png", 2);
            AddText(BIUListText, " builtin downloadable list", 3);
            AddImage(ResourcePath + "/op_ic_c_yellow_f.png", 4);
            AddText(BIUCandidateListText, " downloadable UPGRADE CANDIDATE list", 5);
            AddImage(ResourcePath + "/op_ic_d_blue_f.png", 6);
            AddText(WASListText, " WAS list", 7);
            AddImage(ResourcePath + "/op_ic_record_f.png", 8);
            AddText(ExportLogText, " export logs", 9);
            AddImage(ResourcePath + "/op_icon_REW_n.png", 10);
            AddText(PageUpText, " page up", 11);
            AddImage(ResourcePath + "/op_icon_ff_n.png", 12);
            AddText(PageDownText, " page down", 13);
            AddImage(ResourcePath + "/op_icon_audiopause.png", 14);
            AddText(DownloadAppText, " download app", 15);

            // Focus landing on the table itself is redirected to the first label, and an Up press
            // on the table leaves the strip.
            this.FocusGained += ViewFocusGained;
            this.KeyEvent += ViewKeyEvent;
            // Left and Right links form a closed ring: Right from the last label returns to the
            // first, and Left from the first reaches the last.
            TPKListText.LeftFocusableView = DownloadAppText;
            TPKListText.RightFocusableView = BIUListText;
            BIUListText.LeftFocusableView = TPKListText;
            BIUListText.RightFocusableView = BIUCandidateListText;
            BIUCandidateListText.LeftFocusableView = BIUListText;
            BIUCandidateListText.RightFocusableView = WASListText;
            WASListText.LeftFocusableView = BIUCandidateListText;
            WASListText.RightFocusableView = ExportLogText;
            ExportLogText.LeftFocusableView = WASListText;
            ExportLogText.RightFocusableView = PageUpText;
            PageUpText.LeftFocusableView = ExportLogText;
            PageUpText.RightFocusableView = PageDownText;
            PageDownText.LeftFocusableView = PageUpText;
            PageDownText.RightFocusableView = DownloadAppText;
            DownloadAppText.LeftFocusableView = PageDownText;
            DownloadAppText.RightFocusableView = TPKListText;
        }

        /// <summary>
        /// Places a fixed 40 by 40 icon, vertically centered, in row 0 at column idx.
        /// </summary>
        private void AddImage(string resourceUrl, uint idx)
        {
            NUI.BaseComponents.ImageView imageIcon = new NUI.BaseComponents.ImageView()
            {
                ResourceUrl = resourceUrl,
                Size2D = new NUI.Size2D(40, 40),
                CellVerticalAlignment = NUI.VerticalAlignmentType.Center
            };
            this.AddChild(imageIcon, new NUI.BaseComponents.TableView.CellPosition(0, idx));
        }
        /// <summary>
        /// Sizes a label to the 40 pixel row height, sets its text, makes it focusable, attaches
        /// the shared key and focus handlers and puts it in row 0 at column idx; the text given
        /// here is what TextKeyEvent compares against, so both must change together.
        /// </summary>
        private void AddText(NUI.BaseComponents.TextLabel label, string text, uint idx)
        {
            label.PointSize = 20;
            label.SizeHeight = 40;
            label.VerticalAlignment = NUI.VerticalAlignment.Center;
            label.Text = text;
            label.Focusable = true;
            Style.SetFontStyle(label, FontStyle.R_BLACKTEXT_INFO_MINI);
            label.KeyEvent += TextKeyEvent;
            label.FocusGained += TextFocusGained;
            label.FocusLost += TextFocusLost;
            this.AddChild(label, new NUI.BaseComponents.TableView.CellPosition(0, idx));
        }
        /// <summary>
        /// Runs when the table itself gains focus and moves focus straight to the first label so
        /// key presses reach the label handlers.
        /// </summary>
        void ViewFocusGained(object sender, EventArgs e)
        {
            Log.Info("AppInfoViewer", "ViewFocusGained");
            NUI.FocusManager.Instance.SetCurrentFocusView(TPKListText);

        }

        /// <summary>
        /// Moves focus to the view set as UpFocusableView on a key-down Up; it returns false in
        /// every case, so the press is never marked as consumed.
        /// </summary>
        private bool ViewKeyEvent(object source, NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.Info("AppInfoViewer", "ViewKeyEvent " + e.Key.KeyPressedName);

            if (e.Key.State == NUI.Key.StateType.Down && e.Key.KeyPressedName == "Up")
            {
                NUI.FocusManager.Instance.SetCurrentFocusView(this.UpFocusableView);
            }
            return false;
        }

        /// <summary>
        /// Colors the view the focus manager reports as current, not the sender; if that view is
        /// not a TextLabel nothing changes.
        /// </summary>
        private void TextFocusGained(object sender, EventArgs e)
        {
            Log.Info("AppInfoViewer", "TextFocusGained");
            var current = NUI.FocusManager.Instance.GetCurrentFocusView() as NUI.BaseComponents.TextLabel;

            if (current == null)
            {
                return;
            }
            current.TextColor = NUI.Color.Red;
            Log.Info("AppInfoViewer", "current " + current.Text);
        }

        /// <summary>
        /// Restores black on the label that lost focus, undoing the red set when it gained focus.
        /// </summary>
        private void TextFocusLost(object sender, EventArgs e)
        {
            Log.Info("AppInfoViewer", "TextFocusLost");
            var senderLabel = sender as NUI.BaseComponents.TextLabel;
            if (senderLabel == null)
            {
                Log.Info("AppInfoViewer", "null senderLable");
                return;
            }
            senderLabel.TextColor = NUI.Color.Black;
            Log.Info("AppInfoViewer", "sender " + senderLabel.Text);
        }
        /// <summary>
        /// Handles key presses on any label: only a key-down Return runs a command, other key-down
        /// events return false, and key-up events return true.
        /// </summary>
        public bool TextKeyEvent(object sender, NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.Info("AppInfoViewer", "KeyEvent00 ");
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    // The command targets live in the parent's ListArea, so without a PanelView
                    // parent the press is swallowed and nothing runs.
                    var parent = this.GetParent() as PanelView;
                    if (parent == null)
                    {
                        Log.Info("AppInfoViewer", "null PanelView");
                        return true;
                    }

                    var senderLabel = sender as NUI.BaseComponents.TextLabel;
                    if (senderLabel == null)
                    {
                        Log.Info("AppInfoViewer", "null senderLable");
                        return true;
                    }
                    Log.Info("AppInfoViewer", senderLabel.Text);
                    // The label text picks the command by exact match, leading space included; the
                    // four list labels pass a color key name as a string, e.g. " TPK list" asks
                    // for the XF86Red list.
                    if (" TPK list" == senderLabel.Text)
                    {
                        parent.ListArea.CreateNewList(KeyName.XF86Red.ToString());
                    }
                    else if (" builtin downloadable list" == senderLabel.Text)
                    {
                        parent.ListArea.CreateNewList(KeyName.XF86Green.ToString());
                    }
                    else if (" downloadable UPGRADE CANDIDATE list" == senderLabel.Text)
                    {
                        parent.ListArea.CreateNewList(KeyName.XF86Yellow.ToString());
                    }
                    else if (" WAS list" == senderLabel.Text)
                    {
                        parent.ListArea.CreateNewList(KeyName.XF86Blue.ToString());
                    }
                    else if (" export logs" == senderLabel.Text)
                    {
                        parent.ListArea.ExportLog();
                    }
                    else if (" page up" == senderLabel.Text)
                    {
                        parent.ListArea.PageUp();
                    }
                    else if (" page down" == senderLabel.Text)
                    {
                        parent.ListArea.PageDown();
                    }
                    else if (" download app" == senderLabel.Text)
                    {
                        parent.ListArea.InstallAppRegardlessModelAndCountry();
                    }
                    // Every command except download app puts focus back on the pressed label after
                    // the ListArea call, keeping the strip active.
                    if (" download app" != senderLabel.Text)
                    {
                        NUI.FocusManager.Instance.SetCurrentFocusView(senderLabel);
                    }
                }
                // After any key-down, Return or not, false is returned, leaving the event
                // unconsumed.
                return false;
            }
            return true;
        }
    }
}
