using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace AppInfoViewer
{
    /// <summary>
    /// The area under the list: the "Update All" progress of the upgrade candidates (shown on the
    /// candidate page while the web-app service updates them) and the last package state change.
    /// </summary>
    class InfoAreaView : View
    {
        /// <summary>Whether a popup of this area holds the focus (none is opened here).</summary>
        public bool bPopup = false;
        public View popupCtr = null;
        /// <summary>The progress view; hidden while another list is shown.</summary>
        public View viewWhite;
        public bool viewWhiteHide = false;
        private ProgressBar progressBar;
        private TextLabel progressText;
        private readonly TextLabel statusText;

        public InfoAreaView()
        {
            Name = "InfoArea View";
            Position2D = new Position2D(20, ComData.TITLEAREA_H + ComData.LISTAREA_H + 5);
            Size2D = new Size2D(ComData.INFOAREA_W - 40, 150);
            statusText = new TextLabel() { Name = "package status", Text = "", PointSize = 12, SizeHeight = 30, Position2D = new Position2D(0, 110) };
            Add(statusText);
        }

        public bool IsProgressBarCreated => viewWhite != null;

        private ListAreaView ListArea => (GetParent() as PanelView)?.ListArea;

        public void CreateProgressBar()
        {
            if (IsProgressBarCreated)
            {
                return;
            }
            viewWhite = new View() { Name = "update progress", BackgroundColor = Color.White, Size2D = new Size2D(ComData.INFOAREA_W - 40, 100) };
            progressBar = new ProgressBar() { Size2D = new Size2D(ComData.INFOAREA_W - 80, 20), Position2D = new Position2D(20, 60), MinValue = 0, MaxValue = 100 };
            progressText = new TextLabel() { PointSize = 15, SizeHeight = 40, Position2D = new Position2D(20, 10) };
            viewWhite.Add(progressText);
            viewWhite.Add(progressBar);
            Add(viewWhite);
            viewWhiteHide = false;
            RefreshProgress();
        }

        /// <summary>Updated apps out of all candidates counted at load: those no longer listed as candidates.</summary>
        public void RefreshProgress()
        {
            ListAreaView listArea = ListArea;
            if (!IsProgressBarCreated || listArea == null)
            {
                return;
            }
            int total = Math.Max(listArea.AllAppUpdateCount, 0);
            int done = Math.Max(total - listArea.CurrentList.Count, 0);
            progressBar.CurrentValue = (uint)(total == 0 ? 100 : done * 100 / total);
            progressText.Text = "Update All: " + done + " / " + total;
        }

        public void ShowResultOnProgressBar()
        {
            if (!IsProgressBarCreated)
            {
                return;
            }
            RefreshProgress();
            progressText.Text += " - finished";
        }

        public void UpdatePackageInfo(string packageId, InstallStates installState)
        {
            statusText.Text = packageId + ": " + installState;
        }
    }
}
