/*
 * Builds and runs the view tree for one settings menu page. A transparent absolute root frame
 * holds a linear page column, which stacks an optional title area above a content area; subclasses
 * fill the content area's inner custom layout. CreateViews must run before OnShow, OnHide or
 * OnDestroy, because those use frameLayout directly. A focus request that arrives before the show
 * animation ends is stored in focusParameters, and OnPageShowAnimationFinished replays it. When
 * the UI JSON enables it, a "previous" icon sits in its own overlay layout and is joined to focus
 * navigation through the TopFocusableView, LeftFocusableView and RightFocusableView setters;
 * selecting that icon or pressing Back sends SwitchToParentPage.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Constant;

namespace Tizen.TV.App.Menu
{
    internal class MenuViewBase : SettingPageViewBase
    {
        /// <summary>
        /// Assigned only once, by the first CreateViews call whose parent is a Layout; later calls
        /// keep the first parent.
        /// </summary>
        protected Layout parentLayout = null;

        protected Layout frameLayout = null;

        /// <summary>
        /// The preview icon and its two layouts exist only when the UI JSON supports the top area
        /// and has PreviousIconEnable set; otherwise they stay null.
        /// </summary>
        private Layout previewIconLayout = null;
        private Layout previewIconAlignLayout = null;
        protected ComponentWrapper previewIcon = null;

        protected Layout pageLayout = null;
        protected Layout titleArea = null;
        protected SettingTextBox title = null;

        protected Layout contentArea = null;

        protected Layout customArea = null;

        /// <summary>
        /// Set by CalculatePageViewSize before any layout is built, because the frame, page and
        /// content layouts all size themselves from it.
        /// </summary>
        protected UnitSize pageViewSize = null;

        /// <summary>
        /// Refreshed by CreateViews and OnUpdate. It is null when the view model's JSON is not a
        /// MenuPageUIJsonBase, and then every top-area step is skipped.
        /// </summary>
        protected MenuPageUIJsonBase UIJson = null;

        /// <summary>
        /// When false, pressing Down on the preview icon plays no navigation sound; subclasses may
        /// turn it off.
        /// </summary>
        protected bool previewDownPlayAudio = true;

        protected bool isPageShowFlag = false;
        /// <summary>
        /// Reset by OnHide so that focus requests are deferred again on the next show, until the
        /// animation finishes.
        /// </summary>
        protected bool isPageShowAnimationFinished = false;

        /// <summary>
        /// Holds the latest focus request made during the show animation; each new deferred request
        /// overwrites the previous one.
        /// </summary>
        protected FocusParameters focusParameters = new FocusParameters();

        private View topFocusableView = null;
        private View leftFocusableView = null;
        private View rightFocusableView = null;

        public MenuViewBase(SettingListViewModel vm) : base(vm)
        {

        }

        public override void Start()
        {
            FSLogger.InfoC("View Start Start!");
            // Registers this view for view-model notifications, which reach OnNotify.
            viewModel.AddObserver(this);
            FSLogger.InfoC("View Start End!");
        }

        public override void Stop(bool keepVM)
        {
            FSLogger.InfoC("View Stop Start!");
            // With keepVM true the observer stays registered, so notifications keep arriving while
            // the view is stopped; OnDestroy removes it anyway.
            if (!keepVM)
            {
                viewModel.RemoveObserver(this);
            }
            FSLogger.InfoC("View Stop End!");
        }

        public override void CreateViews(object parent)
        {
            FSLogger.InfoC("View CreateViews Start!");
            UIJson = viewModel.GetUIJson() as MenuPageUIJsonBase;
            if (parentLayout == null)
            {
                parentLayout = parent as Layout;
            }

            // Must come before any layout is created, since the layouts read pageViewSize.
            CalculatePageViewSize();

            frameLayout = new Layout(LayoutTypes.Absolute)
            {
                UnitSize = pageViewSize,
                BackgroundColor = Color.Transparent,
                Name = "PageRootView",
            };
            // Unsubscribed in OnDestroy before frameLayout is disposed.
            frameLayout.KeyEvent += OnPageLayoutKeyEvent;
            // If parent is not a Layout and none was stored earlier, the frame is built but never
            // attached.
            parentLayout?.Add(frameLayout);

            pageLayout = new Layout(LayoutTypes.Linear)
            {
                UnitSize = pageViewSize,
                BackgroundColor = Color.Transparent,
                Name = "PageView",
            };
            // Zero gap makes the title area and the content area stack flush in the linear page
            // column.
            pageLayout.LayoutParam.ItemGap = 0;
            frameLayout.Add(pageLayout);

            // Called after pageLayout exists and before contentArea is added, so the title comes
            // first in the linear order.
            CreateTopArea();

            // With a top area the content takes ContentAreaHeight; without one it takes the full
            // StandardPanelHeight.
            contentArea = new Layout(LayoutTypes.Absolute)
            {
                Name = "ContentView",
                UnitSize = new UnitSize(pageViewSize.Width,
                    (UIJson != null && UIJson.supportTopArea) ? CommonUIData.ContentAreaHeight : CommonUIData.StandardPanelHeight),
            };
            pageLayout.Add(contentArea);
            customArea = new Layout(LayoutTypes.Linear);
            customArea.Name = "CustomView";
            customArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            customArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            contentArea.Add(customArea);
            FSLogger.InfoC("View CreateViews End!");
        }

        public override bool TrySetFocus(bool defaultFocus, NSTile curr = null, bool selectFocusItem = false)
        {
            FSLogger.InfoC($"TrySetFocus, PageShowAnimationFinished: {isPageShowAnimationFinished}");
            // While the show animation runs, focus is not set. The request is recorded and false
            // is returned to the caller.
            if (!isPageShowAnimationFinished)
            {
                // SetPosition lets subclasses place content for the target tile now. ClearFocus
                // keeps any other view from holding focus during the animation.
                SetPosition(defaultFocus, curr);
                focusParameters.SetParameters(defaultFocus, curr, selectFocusItem);
                FocusManager.Instance.ClearFocus();
                return false;
            }
            return base.TrySetFocus(defaultFocus, curr, selectFocusItem);
        }

        /// <summary>
        /// Always returns false here without moving focus; subclasses override it to do the
        /// focusing.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
        {
            return false;
        }

        public virtual void SetPosition(bool defaultFocus, NSTile curr)
        {
            FSLogger.InfoC($"[{viewModel.GetRoot().MenuID}] SetPosition");
        }

        public override void OnDestroy()
        {
            FSLogger.InfoC($"OnDestroy {viewModel.GetRoot().MenuID}");
            // Removed here as well, because Stop with keepVM true leaves the observer registered.
            viewModel.RemoveObserver(this);
            // Runs while UIJson is still set, since DestroyTopArea decides what to dispose from
            // its flags.
            DestroyTopArea();
            frameLayout.KeyEvent -= OnPageLayoutKeyEvent;
            // Layouts are disposed from the innermost out: custom, content, page, then frame.
            EraseUtil.DisposeAndEraseLayout(ref customArea);
            EraseUtil.DisposeAndEraseLayout(ref contentArea);

            EraseUtil.DisposeAndEraseLayout(ref pageLayout);
            EraseUtil.DisposeAndEraseLayout(ref frameLayout);
            base.OnDestroy();
        }

        public override void OnShow(bool withAni)
        {
            FSLogger.InfoC($"View OnShow! [{viewModel.GetRoot().MenuID}]");
            frameLayout.Show();
            // Only flags that the page is visible; isPageShowAnimationFinished is set separately,
            // by OnPageShowAnimationFinished.
            isPageShowFlag = true;
            frameLayout.UpdateLayout();
        }

        public override void OnHide()
        {
            FSLogger.InfoC($"View OnHide! [{viewModel.GetRoot().MenuID}]");
            frameLayout.Hide();
            isPageShowFlag = false;
            isPageShowAnimationFinished = false;
            base.OnHide();
            return;
        }

        /// <summary>
        /// Only refreshes parts that already exist. A top area that was not built at creation is
        /// not built here.
        /// </summary>
        public override void OnUpdate()
        {
            FSLogger.InfoC("View OnUpdate Start!");

            UIJson = viewModel.GetUIJson() as MenuPageUIJsonBase;

            UpdateTopArea();

            FSLogger.InfoC("View OnUpdate End!");
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.InfoC($"Type: {FSLogger.GetEnumName(args?.Type)}, PageMenuID: {viewModel.GetRoot().MenuID}, " +
                $"UpdateMenuID: {args?.Parent?.MenuID}, GroupIndex: {args?.GroupIndex ?? -1}, ItemIndex: {args?.ItemIndex ?? -1}");
            // Only a UI JSON change causes a refresh; every other event type is just logged.
            if (args?.Type == PageEventArgs.PageEventType.ViewModelUIJsonChange)
            {
                OnUpdate();
            }
        }

        /// <summary>
        /// Opacity is animated on the root frame, so the overlay icon fades together with the page.
        /// </summary>
        public Layout GetAnimationOpacityLayout()
        {
            return frameLayout;
        }

        /// <summary>
        /// Position is animated on pageLayout only; the preview icon overlay is a sibling of it in
        /// the frame and does not move with it.
        /// </summary>
        public Layout GetAnimationPositionLayout()
        {
            return pageLayout;
        }

        public UnitSize GetPageViewSize()
        {
            return pageViewSize;
        }

        public SettingListViewModel GetPageViewModel()
        {
            return viewModel;
        }

        protected virtual void CalculatePageViewSize()
        {
            FSLogger.InfoC("CalculatePageViewSize Start!");
            pageViewSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.StandardPanelHeight);
            FSLogger.InfoC("CalculatePageViewSize End!");
        }

        protected virtual bool OnPageLayoutKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.InfoC("OnPageLayoutKeyEvent Start!");
            FSLogger.InfoC($"KeyState: {FSLogger.GetEnumName(e.Key.State)}, KeyName: {e.Key.KeyPressedName}");
            // Only the key-down of the Back key is handled; key-up and other keys return false and
            // propagate.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                // On the root menu page Back is left unhandled, so something further up can deal
                // with it.
                if (viewModel?.GetRoot().MenuID == CommonData.RootMenuID)
                {
                    FSLogger.InfoC("Already focus at RootMenu Page, not handle return key!");
                    return false;
                }

                // Already handle onlaunch key in menuview
                if (CommonFlag.LaunchedNoActionFlag)
                {
                    return false;
                }
                //hide page, return to parent page
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchToParentPage);
                // Returning true consumes the key after asking the handler to go back to the
                // parent page.
                return true;
            }
            FSLogger.InfoC("OnPageLayoutKeyEvent End!");
            return false;
        }

        public virtual void OnPageHideAnimationStarted()
        {
        }

        public virtual void OnPageShowAnimationFinished()
        {
            // Set first, so the replayed TrySetFocus passes the animation check and reaches the
            // base implementation instead of being deferred again.
            isPageShowAnimationFinished = true;
            if (focusParameters.IsValid)
            {
                TrySetFocus(focusParameters.DefaultFocus, focusParameters.FocusTile, focusParameters.SelectFocusItem);
                // Cleared after replay so a later animation end does not repeat the same focus
                // request.
                focusParameters.ClearParameters();
            }
        }

        private void CreateTopArea()
        {
            FSLogger.InfoC("[MENU PERF]View CreateTopArea Start!");

            if (UIJson == null)
            {
                FSLogger.ErrorC("UIJson is null");
                return;
            }

            if (!UIJson.supportTopArea)
            {
                FSLogger.InfoC($"{viewModel.GetRoot().MenuID} Not Support Top Area");
                return;
            }

            titleArea = new Layout(LayoutTypes.Flex)
            {
                Name = "TitleArea",
                UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.TopAreaHeight)
            };
            // The left padding depends on whether the previous icon is shown: 9 with it, 4 without
            // it.
            titleArea.LayoutParam.Padding.Left = UIJson.PreviousIconEnable ? 9 : 4;
            titleArea.LayoutParam.Align = Aligns.VerticalCenter;
            pageLayout.Add(titleArea);

            FSLogger.InfoC("[MENU PERF]View CreateTextBox Start!");

            // The title is given the narrower TopTitleWidthWithOneIcon when the previous icon is
            // shown.
            title = new SettingTextBox("C_TextBoxSingleLine_01")
            {
                Name = "PageTitle",
                UnitSize = new UnitSize(UIJson.PreviousIconEnable ? CommonUIData.TopTitleWidthWithOneIcon : CommonUIData.TopTitleWidth, CommonUIData.TopTitleHeight),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = UIJson?.Title,
                OverflowOption = (int)TextOverflowType.Ellipsis,
            };
            // Applies the title font settings to the text box before it is added to the title
            // area.
            FontUtil.SetProperty(title, FontUtil.FontType.TitleTextTile, "Title", true);
            titleArea.Add(title);

            if (UIJson.PreviousIconEnable)
            {
                // The icon lives in its own page-sized layout added to the absolute frame, not
                // inside titleArea, so it is kept apart from pageLayout's linear stacking.
                previewIconLayout = new Layout(LayoutTypes.Linear)
                {
                    Name = "PreviewIconArea",
                    UnitSize = pageViewSize,
                    BackgroundColor = Color.Transparent,
                };
                frameLayout.Add(previewIconLayout);

                // Matches titleArea's width and height and uses vertical centering, so the icon
                // lines up with the title row.
                previewIconAlignLayout = new Layout(LayoutTypes.Flex)
                {
                    UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, CommonUIData.TopAreaHeight)
                };
                previewIconAlignLayout.LayoutParam.Padding.Left = 2;
                previewIconAlignLayout.LayoutParam.Align = Aligns.VerticalCenter;
                previewIconLayout.Add(previewIconAlignLayout);

                previewIcon = new ComponentWrapper();
                previewIcon.Name = "PreviewIcon";
                previewIconAlignLayout.Add(previewIcon);
                // The icon is drawn from the icon JSON nested in the page JSON; UpdateTopArea
                // rebinds it the same way.
                previewIcon.BindData(new NSTileViewModel() { UIJson = UIJson.PreviousIconUIJson });
                previewIcon.FocusGained += PreviousIconFocusGained;
                previewIcon.FocusLost += PreviewIconFocusLost;
                previewIcon.HoverEvent += PreviewIconHoverEvent;
                previewIcon.KeyEvent += PreviewIconKeyEvent;
                // Selection is delivered through this callback and not through an event
                // subscription.
                previewIcon.ProcessOnSelectedOutWrapper = PreviousIconOnSelected;
            }

            FSLogger.InfoC("[MENU PERF]View CreateTopArea End!");
        }

        private void UpdateTopArea()
        {
            if (UIJson == null)
            {
                FSLogger.ErrorC("UIJson is null");
                return;
            }
            // Nothing is refreshed when the current JSON no longer supports the top area, even if
            // the parts were built earlier.
            if (!UIJson.supportTopArea)
            {
                FSLogger.InfoC($"{viewModel.GetRoot().MenuID} Not Support Top Area");
                return;
            }
            if (title != null)
            {
                // Setting the text needs UpdateLayout so the ellipsis and sizing are worked out
                // again.
                title.Text = UIJson?.Title;
                title.UpdateLayout();
            }

            if (UIJson.PreviousIconEnable && previewIcon != null)
            {
                previewIcon.BindData(new NSTileViewModel() { UIJson = UIJson.PreviousIconUIJson });
            }
        }

        /// <summary>
        /// The checks use the current UIJson flags. Parts built under earlier flags are disposed
        /// only if those flags still hold.
        /// </summary>
        private void DestroyTopArea()
        {
            if (UIJson == null)
            {
                FSLogger.ErrorC("UIJson is null");
                return;
            }

            if (!UIJson.supportTopArea)
            {
                FSLogger.InfoC($"{viewModel.GetRoot().MenuID} Not Support Top Area");
                return;
            }

            EraseUtil.DisposeAndEraseComponent(ref title);
            EraseUtil.DisposeAndEraseLayout(ref titleArea);

            if (UIJson.PreviousIconEnable && previewIcon != null)
            {
                previewIcon.FocusGained -= PreviousIconFocusGained;
                previewIcon.FocusLost -= PreviewIconFocusLost;
                previewIcon.HoverEvent -= PreviewIconHoverEvent;
                previewIcon.KeyEvent -= PreviewIconKeyEvent;
                // Focus links are broken on both sides before disposal, so the neighbour view does
                // not keep pointing at a disposed icon.
                if (TopFocusableView != null)
                {
                    TopFocusableView.UpFocusableView = null;
                }
                previewIcon.DownFocusableView = null;
                previewIcon.UnBindData();
                EraseUtil.DisposeAndEraseComponent(ref previewIcon);

                EraseUtil.DisposeAndEraseLayout(ref previewIconAlignLayout);
                EraseUtil.DisposeAndEraseLayout(ref previewIconLayout);
            }

        }

        /// <summary>
        /// While the icon has focus the title overflow switches to Auto, and screen-reader users
        /// hear the two translated strings joined by a comma.
        /// </summary>
        private void PreviousIconFocusGained(object sender, EventArgs e)
        {
            if (title != null)
            {
                title.OverflowOption = (int)TextOverflowType.Auto;
            }
            if (TTSWrapper.TTSOn)
            {
                String feedBackStr = Singleton<DataProvider>.GetInstance().GetTranslationStr("COM_SID_PREVIOUS");
                feedBackStr += ", ";
                feedBackStr += Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_BUTTON");
                TTSWrapper.Instance.Play(feedBackStr);
            }
        }

        /// <summary>
        /// Restores the ellipsis that CreateTopArea set at creation.
        /// </summary>
        private void PreviewIconFocusLost(object sender, EventArgs e)
        {
            if (title != null)
            {
                title.OverflowOption = (int)TextOverflowType.Ellipsis;
            }
        }

        private bool PreviewIconHoverEvent(object source, View.HoverEventArgs e)
        {
            if (title != null)
            {
                // Reads only the first touch point. Start of hover expands the title and leave
                // collapses it; other states change nothing.
                if (e.Hover.GetState(0) == PointStateType.Started)
                {
                    title.OverflowOption = (int)TextOverflowType.Auto;
                }
                else if (e.Hover.GetState(0) == PointStateType.Leave)
                {
                    title.OverflowOption = (int)TextOverflowType.Ellipsis;
                }
            }
            return false;
        }

        private bool PreviewIconKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Down")
            {
                if (previewDownPlayAudio)
                {
                    AudioFeedbackUtil.PlaySoundForNavigation();
                }
            }

            // Always returns false, so the Down key still moves focus after the sound.
            return false;
        }

        /// <summary>
        /// With LaunchedNoActionFlag set, selecting the icon hides the window instead of going back
        /// a page, and plays no select sound.
        /// </summary>
        protected virtual void PreviousIconOnSelected(ComponentWrapper sender)
        {
            // Already handle onlaunch key in menuview
            if (CommonFlag.LaunchedNoActionFlag)
            {
                CurrentState.SetWindowVisible.Invoke(false, true);
                return;
            }
            AudioFeedbackUtil.PlaySoundForSelect();
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchToParentPage);
        }

        /// <summary>
        /// The setter links both ways: the view's up neighbour becomes the icon and the icon's down
        /// neighbour becomes the view. Without an icon it does nothing and the backing field stays
        /// null.
        /// </summary>
        protected View TopFocusableView
        {
            get
            {
                return topFocusableView;
            }
            set
            {
                if (previewIcon == null)
                {
                    return;
                }
                value.UpFocusableView = previewIcon;
                previewIcon.DownFocusableView = value;
                topFocusableView = value;
            }
        }

        /// <summary>
        /// The assigned view gets the icon as its left neighbour and the icon gets the view as its
        /// right neighbour, so the view sits to the right of the icon.
        /// </summary>
        protected View LeftFocusableView
        {
            get
            {
                return leftFocusableView;
            }
            set
            {
                if (previewIcon == null)
                {
                    return;
                }
                value.LeftFocusableView = previewIcon;
                previewIcon.RightFocusableView = value;
                leftFocusableView = value;
            }
        }

        /// <summary>
        /// The mirror of LeftFocusableView: the assigned view sits to the left of the icon.
        /// DestroyTopArea does not clear this link or the left one.
        /// </summary>
        protected View RightFocusableView
        {
            get
            {
                return rightFocusableView;
            }
            set
            {
                if (previewIcon == null)
                {
                    return;
                }
                value.RightFocusableView = previewIcon;
                previewIcon.LeftFocusableView = value;
                rightFocusableView = value;
            }
        }
    }
}
