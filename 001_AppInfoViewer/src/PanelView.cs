using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace AppInfoViewer
{
    /// <summary>
    /// The viewer's screen: the title row (sort headers), the app list, the info area and the help
    /// row, with focus moving between them; the colour keys switch the list and Record exports the logs.
    /// </summary>
    class PanelView : View
    {
        public TitleAreaView TitleArea { get; }
        public ListAreaView ListArea { get; }
        public InfoAreaView InfoArea { get; }
        public HelpAreaView HelpArea { get; }

        public PanelView()
        {
            Name = "Panel View";
            Size2D = new Size2D(ComData.TITLEAREA_W, ComData.TITLEAREA_H + ComData.LISTAREA_H + 230);
            BackgroundColor = new Color(0.85f, 0.85f, 0.85f, 1.0f);

            TitleArea = new TitleAreaView();
            ListArea = new ListAreaView();
            InfoArea = new InfoAreaView();
            HelpArea = new HelpAreaView();
            Add(TitleArea);
            Add(ListArea);
            Add(InfoArea);
            Add(HelpArea);

            TitleArea.DownFocusableView = ListArea;
            ListArea.UpFocusableView = TitleArea;
            ListArea.DownFocusableView = HelpArea;
            ListArea.LeftFocusableView = ListArea;
            ListArea.RightFocusableView = ListArea;
            HelpArea.UpFocusableView = ListArea;

            KeyEvent += OnKeyEvent;
        }

        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case nameof(KeyName.XF86Red):
                case nameof(KeyName.XF86Green):
                case nameof(KeyName.XF86Yellow):
                case nameof(KeyName.XF86Blue):
                    ListArea.CreateNewList(e.Key.KeyPressedName);
                    return true;
                case nameof(KeyName.XF86AudioRecord):
                    ListArea.ExportLog();
                    return true;
            }
            return false;
        }
    }
}
