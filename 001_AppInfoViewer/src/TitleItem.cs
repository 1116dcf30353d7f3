using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace AppInfoViewer
{
    /// <summary>
    /// One column header: its title, the comparers that sort the list by the column, and the
    /// direction it sorted last. It tells the title row when it gets the focus.
    /// </summary>
    class TitleItem : TextLabel
    {
        public TitleItem(string title, IComparer<DotNetApp> comparerAscending, IComparer<DotNetApp> comparerDescending)
        {
            Title = title;
            Text = title;
            ComparerAscending = comparerAscending;
            ComparerDescending = comparerDescending;
            Name = title;
            PointSize = 12;
            SizeHeight = 40;
            VerticalAlignment = VerticalAlignment.Center;
            TextColor = new Color(0.0f, 0.0f, 0.0f, 0.9f);
            Focusable = true;
            FocusGained += OnFocusGained;
        }

        public string Title { get; }

        public IComparer<DotNetApp> ComparerAscending { get; }

        public IComparer<DotNetApp> ComparerDescending { get; }

        /// <summary>False until the column first sorts the list; then the direction of the last sort.</summary>
        public bool IsSortedAscending { get; set; }

        private void OnFocusGained(object sender, EventArgs e)
        {
            (GetParent() as TitleAreaView)?.SetCurrentFocusedItem(this);
        }
    }
}
