using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace AppInfoViewer
{
    /// <summary>
    /// The list's data: DotNetApp rows, each shown as one line with the columns of the title row
    /// (separated by " | "); a row being installed shows its state and progress in the State column.
    /// </summary>
    class DotnetAppListBridge : ListBridge
    {
        private const float RowHeight = 40f;

        public DotnetAppListBridge(List<object> dataList) : base(dataList)
        {
        }

        public DotNetApp GetApp(int index) => GetData(index) as DotNetApp;

        public override View GetItemView(int index)
        {
            var row = new TextLabel()
            {
                SizeHeight = RowHeight,
                SizeWidth = ComData.LISTAREA_W - 40,
                PointSize = 10,
                VerticalAlignment = VerticalAlignment.Center,
            };
            Style.SetFontStyle(row, FontStyle.R_BLACKTEXT_INFO);
            return row;
        }

        public override void UpdateItem(int index, View view)
        {
            DotNetApp app = GetApp(index);
            if (app == null || !(view is TextLabel row))
            {
                return;
            }
            string state = app.InstallState.ToString() + (string.IsNullOrEmpty(app.InstallProgress) ? "" : "(" + app.InstallProgress + ")");
            string version = app.AppVersion + (string.IsNullOrEmpty(app.ServerVersion) ? "" : " (server " + app.ServerVersion + ")");
            string last = ComUtils.IsAOTProduct() ? app.ApkVersion : app.Description;
            row.Text = string.Join(" | ", app.AppID, app.Title, app.RunTitle, version, app.InfoLinkVersion, app.ApiVersion, state,
                app.InstallArea?.Trim(), app.AppType?.Trim(), app.AOTType, app.AppDRM, app.AppSize, app.DataSize, last);
        }

        /// <summary>The focused row is drawn on white, an update candidate in blue.</summary>
        public override void FocusChange(int index, View view, bool focused)
        {
            DotNetApp app = GetApp(index);
            view.BackgroundColor = focused ? Color.White : Color.Transparent;
            if (view is TextLabel row && app != null)
            {
                row.TextColor = app.IsUpdateCandidate ? new Color(0.04f, 0.27f, 0.48f, 1.0f) : Color.Black;
            }
        }
    }
}
