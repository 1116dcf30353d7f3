/*
 * Adds group title views to NlistVBridge for grouped search results. Each group gets a
 * SearchResultGroupTitleComp bound to its group tile's title. In the SearchResult view type, the
 * title also shows that group's item count. Destroying a title unbinds and disposes its children
 * before disposing the component itself. The nested component builds a horizontal layout holding
 * one styled text box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Network.Bluetooth;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Bnr;
using Tizen.TV.App.Menu;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.App.Menu
{
    // SearchResultBridge
    class SearchResultBridge : NlistVBridge
    {
        /// <summary>
        /// The group tiles become groupDatas and the per-group item lists become mDatas, both read
        /// when titles are bound.
        /// </summary>
        public SearchResultBridge(List<NSTileViewModel> groups, List<List<NSTileViewModel>> items) : base(groups, items)
        {
        }

        public override Component OnCreateGroupTitle(string titleType)
        {
            return new SearchResultGroupTitleComp();
        }

        public override void OnBindGroupTitle(Component titleView, int groupIndex)
        {
            // The title needs both groupDatas and mDatas at this index, so it bails out unless the
            // index exists in both.
            if (groupIndex < 0)
            {
                return;
            }

            if (groupIndex >= groupDatas.Count)
            {
                return;
            }

            if (groupIndex >= mDatas.Count)
            {
                return;
            }

            SearchResultGroupTitleComp comp = titleView as SearchResultGroupTitleComp;
            if (comp != null)
            {
                // With title "Apps" and 4 items in SearchResult view this shows "Apps (4) ",
                // trailing space included. In any other view type it shows just "Apps".
                comp.BindData(groupDatas[groupIndex].Tile.title + (Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.SearchResult ? " (" + mDatas[groupIndex].Count.ToString() + ") " : ""));
                comp.UpdateLayout();
            }
        }

        public override void OnDestroyGroupTitle(Component titleView)
        {
            SearchResultGroupTitleComp comp = titleView as SearchResultGroupTitleComp;
            if (comp != null)
            {
                FSLogger.Info("OnDestroyGroupTitle");
                // Children are disposed by UnBind before the component itself is erased.
                comp.UnBind();
                EraseUtil.DisposeAndEraseComponent(ref comp);
            }
        }

        public override int ExpectedTitleUnitHeight(int groupIndex)
        {
            // Five units, matching the height given to SearchResultGroupTitleComp.
            return 5;
        }

        public class SearchResultGroupTitleComp : Component
        {
            private Layout compLayout;
            private SettingTextBox text;
            public SearchResultGroupTitleComp()
            {
                // The 59-unit width holds the 52-unit text plus the layout's 2-unit item gap.
                UnitSize = new UnitSize(59, 5);
                compLayout = new Layout(LayoutTypes.HORIZONTAL_LAYOUT_LEFT)
                {
                    UnitSize = new UnitSize(59, 5),
                };
                compLayout.LayoutParam.ItemGap = 2;

                Add(compLayout);

                text = new SettingTextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(52, 5),
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    PointSize = Constant.T20,
                    TextWeight = "QuavilorOneUI_600",
                    MatchSystemLanguageDirection = false,
                };

                // Text colour comes from a theme chip, so it follows the theme rather than a fixed
                // colour.
                text.ThemeColor["TextColor"].ColorChip = "CC_Basic190";

                compLayout.Add(text);
            }

            public void BindData(string name)
            {
                text.Text = name;
            }

            public void UnBind()
            {
                EraseUtil.DisposeAndEraseComponent(ref text);
                EraseUtil.DisposeAndEraseLayout(ref compLayout);
            }

            public override void UpdateLayout()
            {
                // Children are laid out first, then the component itself through the base call.
                text?.UpdateLayout();
                compLayout?.UpdateLayout();
                base.UpdateLayout();
            }
        }
    }
}
