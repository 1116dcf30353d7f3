/*
 * Shows a full-screen loading screen with an animated logo, two centred text lines, a progress bar
 * and a percentage label, and polls HomeUpgradeLoadingUtil once a second to advance it.
 * ShowLoading builds everything through CreateView when no template exists; otherwise it only
 * raises the root layout and replays the logo. The tick handler finishes in two steps: the first
 * tick at 100 hides the bar and puts wait text in front of the label, and the next shows a
 * home-key prompt, calls UpdateHomeVersion and stops the timer. HideLoading disposes the template,
 * layouts, components and timer, so the following ShowLoading rebuilds everything.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System.Config;
using FLUXComponent = Tizen.TV.FLUX.Component;
using ResourceText = Tizen.Tv.App.HomeUpdateView.ResourceHomeUpdateView.ResourceHomeUpdateView;

namespace Tizen.Tv.App.HomeUpdateView
{
    internal class HomeUpgradeLoadingView
    {
        private FLUXComponent.Template template = null;
        private FLUXComponent.Layout textLayout = null;
        private FLUXComponent.Layout progressBarLayout = null;
        private FLUXComponent.FrameImageBox mainLogoFrameImagebox = null;
        private FLUXComponent.TextBox mainTextBox = null;
        private FLUXComponent.TextBox progressBarData = null;
        private FLUXComponent.TextBox descriptionTextBox = null;
        private FLUXComponent.ProgressBarWide progressbar = null;
        private FLUXComponent.Component dummyComponent = null;
        private Timer progressbarTimer = null;
        private HomeUpgradeLoadingUtil homeUtil = null;

        /// <summary>
        /// Set by the first tick that sees progress at 100 and cleared by StartView; while it is
        /// true, the next tick at 100 completes the sequence.
        /// </summary>
        public bool checkUpdateFinish = false;
        internal void ShowLoading()
        {
            // The template is nulled only in HideLayouts, so null here means either first use or a
            // previous HideLoading, and both need a full rebuild.
            if (template == null)
            {
                CreateView();
            }
            else
            {
                StartView();
            }
        }

        internal void HideLoading()
        {
            HideLayouts();
            HideUIobjects();
        }

        internal bool GetTimeOut()
        {
            // homeUtil is created in CreateView, so before the first ShowLoading this reports no
            // timeout.
            if (homeUtil != null)
                return homeUtil.GetisTimeout();
            else
                return false;
        }

        private void CreateView()
        {
            if (template == null)
            {
                template = new FLUXComponent.Template(Window.Instance.GetDefaultLayer(), "BigImage2");

                // Any failure loading the colour table is swallowed; the root background then
                // falls back to CC_Basic2100 whenever the splash chip is not found.
                try
                {
                    string colorTablePath = Globals.SHARED_LIB_PATH + "HomeCustom_ColorTable.json";
                    FSLogger.InfoC("Register ColorChipTable : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, colorTablePath);
                    ColorChipTable.Instance.UpdateColorChipTable(colorTablePath);
                }
                catch (Exception)
                {
                }

                if (template.GetAreaLayout("RootLayout") is FLUXComponent.RootLayout rootLayout)
                {
                    rootLayout.Focusable = true;
                    rootLayout.LayoutParam.ItemGap = 0;
                    rootLayout.BackgroundEnabled = false;
                    rootLayout.ThemeBackgroundColorChip = ColorChipTable.Instance.ExistColorChip("CC_Home_BG_Splash") ?
                        "CC_Home_BG_Splash" : "CC_Basic2100";
                    rootLayout.Name = "HomeUpgradeLoadingTemplate";
                }
            }

            // Layouts must exist before the UI objects, which are added into textLayout and
            // progressBarLayout, and the dummy needs the template's root layout to attach to.
            CreateLayouts();
            CreateUIobjects();
            CreateDummyObject();

            progressbarTimer = new Timer(1000);
            progressbarTimer.Tick += OnProgressTimerTick;

            template.Update();
            // The timer is started only after homeUtil exists, because every tick reads progress
            // from it.
            homeUtil = new HomeUpgradeLoadingUtil();
            progressbarTimer.Stop();
            progressbarTimer.Start();
            StartView();
        }

        private void StartView()
        {
            // Clearing the flag lets the two-step finish in CheckProgressBarState run again
            // whenever the view is shown.
            checkUpdateFinish = false;

            FLUXComponent.RootLayout rootLayout = template.GetAreaLayout("RootLayout") as FLUXComponent.RootLayout;
            if (rootLayout != null)
            {
                rootLayout.RaiseToTop();
                rootLayout.UpdateLayout();
            }
            mainLogoFrameImagebox.Play();
        }

        /// <summary>
        /// Pauses and replays the logo, then moves focus to the hidden dummy, whose handler
        /// consumes key-down events.
        /// </summary>
        public void SetFocus()
        {
            if (mainLogoFrameImagebox != null)
            {
                mainLogoFrameImagebox.Pause();
                mainLogoFrameImagebox.Play();
            }
            FocusManager.Instance.SetCurrentFocusView(dummyComponent);
        }

        private bool OnProgressTimerTick(object o, Timer.TickEventArgs args)
        {
            // A NUI Timer keeps running while its tick handler returns true, so the timer stops on
            // the tick where CheckProgressBarState reports completion.
            if (CheckProgressBarState())
            {
                return false;
            }
            return true;
        }

        private bool CheckProgressBarState()
        {
            // Example: a value of 40 sets the bar to 40 and the label to "40%" and returns false.
            // The first 100 sets the label to "100%", then HideProgressBar puts the wait text in
            // front of it and sets the flag, still returning false. The next 100 changes nothing
            // in UpdateProgressBar, replaces the label with the home-key prompt, runs
            // UpdateHomeVersion and returns true.
            int progressValue = homeUtil.GetProgressValue();
            UpdateProgressBar(progressValue);

            if (progressValue >= 100)
            {
                if (!checkUpdateFinish)
                {
                    HideProgressBar();
                    checkUpdateFinish = true;
                }
                else
                {
                    ShowHomeKeyPressText();
                    homeUtil.UpdateHomeVersion();
                    return true;
                }
            }
            return false;
        }

        private void UpdateProgressBar(int progressBarValue)
        {
            // Writing only when the value changes keeps a later tick with the same value from
            // overwriting the text composed by HideProgressBar.
            if (progressbar.CurrentValue != progressBarValue)
            {
                progressbar.CurrentValue = progressBarValue;
                progressBarData.Text = progressBarValue.ToString() + "%";
            }
        }

        private void HideProgressBar()
        {
            progressbar.Hide();
            // The label is widened from 10 to 50 units so the wait text plus the percentage fit in
            // the row where the bar was.
            progressBarData.UnitSizeWidth = 50;
            progressBarData.ThemeColor["TextColor"].ColorChip = "CC_Point1100";
            string text = ResourceText.Text(ResourceText.TextType.Home_PleaseWaitUpgrade) + progressBarData.Text;
            progressBarData.Text = text;
            progressBarData.UpdateLayout();
            progressBarLayout.UpdateLayout();
        }

        private void ShowHomeKeyPressText()
        {
            // Hiding textLayout removes both upper text lines, leaving only the prompt in the
            // progress row.
            textLayout.Hide();
            textLayout.UpdateLayout();
            string text = "Press Home Key to go Home";
            progressBarData.Text = text;
            progressBarData.UpdateLayout();
            progressBarLayout.UpdateLayout();
            template.UpdateLayout();
        }
        private void CreateLayouts()
        {
            CreateTextLayout();
            CreateProgressBarLayout();
        }

        private void CreateUIobjects()
        {
            CreateMainLogoFrameImagebox();
            CreateMainText();
            CreateDescriptionText();
            CreateProgressBar();
            CreateProgressBarDataText();
        }

        private void CreateDummyObject()
        {
            // The dummy is created only when absent, so repeated calls never add a second one to
            // the root layout.
            if (dummyComponent == null)
            {
                // A focusable, hidden 1x1 component serves as the focus target that SetFocus
                // selects.
                dummyComponent = new FLUXComponent.Component()
                {
                    Focusable = true,
                    UnitSize = new UnitSize(1, 1)
                };
                dummyComponent.Hide();

                if (template.GetAreaLayout("RootLayout") is FLUXComponent.RootLayout rootLayout)
                {
                    rootLayout.Add(dummyComponent);
                }
                dummyComponent.KeyEvent += OnDummyKeyEvent;
                dummyComponent.UpdateLayout();
            }
        }

        private bool OnDummyKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Key-down events are reported as handled, and key-up events return false and continue
            // to other handlers.
            if (e.Key.State == Key.StateType.Down)
            {
                return true;
            }
            return false;
        }

        private void CreateMainText()
        {
            mainTextBox = new FLUXComponent.TextBox("C_TextBoxSingleLine_01")
            {
                Name = "descriptionTextBox",
                UnitSize = new UnitSize(180, 6),
                PointSize = FLUXComponent.Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                Text = ResourceText.Text(ResourceText.TextType.Home_PleaseWaitUpgrade)
            };

            mainTextBox.LayoutParam.WidthResizePolicy = FLUXComponent.ResizePolicyTypes.FillToParent;
            mainTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            textLayout.Add(mainTextBox);
        }

        private void CreateDescriptionText()
        {
            // The flag picks the device word inserted into the localized format string: the
            // localized smart-monitor name when set, otherwise "TV".
            bool smartMonitorFlag = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            descriptionTextBox = new FLUXComponent.TextBox("C_TextBoxSingleLine_01")
            {
                Name = "descriptionTextBox",
                UnitSize = new UnitSize(180, 6),
                PointSize = FLUXComponent.Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                Text = string.Format(ResourceText.Text(ResourceText.TextType.Home_DontDisconnect_POWER_For_N_Info), 
                        smartMonitorFlag ? ResourceText.Text(ResourceText.TextType.SMART_MONITOR) : "TV")
            };

            descriptionTextBox.LayoutParam.WidthResizePolicy = FLUXComponent.ResizePolicyTypes.FillToParent;
            descriptionTextBox.ThemeColor["TextColor"].ColorChip = "CC_Basic180";

            textLayout.Add(descriptionTextBox);
            textLayout.UpdateLayout();
        }

        private void CreateMainLogoFrameImagebox()
        {
            mainLogoFrameImagebox = new FLUXComponent.FrameImageBox()
            {
                Name = "mainLogo",
                UnitSize = new UnitSize(60, 40),
                JsonFilePath = Globals.SHARED_LIB_PATH + "home_loading.json",
                LoopCount = -1,
                LiteAnimationOff = false
            };

            // The BODY area is aligned to bottom centre with a bottom padding of 7, so the logo
            // sits at the lower edge of that area.
            template.AddItem("BODY", mainLogoFrameImagebox);
            FLUXComponent.Layout layout = template.GetAreaLayout("BODY");
            if (layout != null)
            {
                layout.LayoutParam.Align = FLUXComponent.Aligns.BottomCenter;
                layout.LayoutParam.Padding.Bottom = 7;
                layout.UpdateLayout();
            }
        }

        private void CreateProgressBar()
        {
            progressbar = new FLUXComponent.ProgressBarWide("C_ProgressBarWide_01")
            {
                UnitSize = new UnitSize(36, 6),
                MinValue = 0,
                MaxValue = 100,
                CurrentValue = 0,
            };

            progressBarLayout.Add(progressbar);
        }

        private void CreateProgressBarDataText()
        {
            progressBarData = new FLUXComponent.TextBox("C_TextBoxSingleLine_01")
            {
                Name = "progressBarData",
                UnitSize = new UnitSize(10, 6),
                PointSize = FLUXComponent.Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                Text = "0%"
            };

            progressBarData.ThemeColor["TextColor"].ColorChip = "CC_Basic1100";
            progressBarLayout.Add(progressBarData);
            progressBarLayout.UpdateLayout();
        }

        private void CreateProgressBarLayout()
        {
            progressBarLayout = new FLUXComponent.Layout(FLUXComponent.LayoutTypes.LinearHorizontal)
            {
                Name = "mainTextLayout",
                UnitSize = new UnitSize(48, 8),
            };

            progressBarLayout.LayoutParam.WidthResizePolicy = FLUXComponent.ResizePolicyTypes.FillToParent;
            progressBarLayout.LayoutParam.HeightResizePolicy = FLUXComponent.ResizePolicyTypes.FixToContent;
            progressBarLayout.LayoutParam.Align = FLUXComponent.Aligns.BottomCenter;
            progressBarLayout.LayoutParam.ItemGap = 2;
            progressBarLayout.UpdateLayout();

            // The progress row is added to FOOT after the text layout from CreateTextLayout, and
            // the FOOT area itself is then aligned bottom-left.
            template.AddItem("FOOT", progressBarLayout);
            FLUXComponent.Layout layout = template.GetAreaLayout("FOOT");
            if (layout != null)
            {
                layout.LayoutParam.Align = FLUXComponent.Aligns.BottomLeft;
                layout.UpdateLayout();
            }
        }

        private void CreateTextLayout()
        {
            textLayout = new FLUXComponent.Layout(FLUXComponent.LayoutTypes.LinearVertical)
            {
                Name = "mainTextLayout",
                UnitSize = new UnitSize(60, 6),
            };

            textLayout.LayoutParam.WidthResizePolicy = FLUXComponent.ResizePolicyTypes.FillToParent;
            textLayout.LayoutParam.HeightResizePolicy = FLUXComponent.ResizePolicyTypes.FixToContent;
            textLayout.LayoutParam.Align = FLUXComponent.Aligns.MiddleCenter;
            textLayout.LayoutParam.ItemGap = 0;
            textLayout.UpdateLayout();

            // CreateLayouts calls this before CreateProgressBarLayout, so the text lines are added
            // to FOOT ahead of the progress row.
            template.AddItem("FOOT", textLayout);
        }

        private void HideLayouts()
        {
            // Nulling the template is what makes the next ShowLoading call CreateView again
            // instead of StartView.
            template.Dispose();
            template = null;
            EraseUtil.DisposeAndEraseLayout(ref progressBarLayout);
            EraseUtil.DisposeAndEraseLayout(ref textLayout);
        }

        private void HideUIobjects()
        {
            // Handlers are detached before the dummy and the timer are disposed, so neither keeps
            // a reference back to this view.
            if (dummyComponent != null)
            {
                dummyComponent.KeyEvent -= OnDummyKeyEvent;
            }

            if (progressbarTimer != null)
            {
                progressbarTimer.Tick -= OnProgressTimerTick;
            }

            EraseUtil.DisposeAndEraseComponent(ref dummyComponent);
            EraseUtil.DisposeAndEraseTimer(ref progressbarTimer);
            EraseUtil.DisposeAndEraseComponent(ref progressBarData);
            EraseUtil.DisposeAndEraseComponent(ref progressbar);
            EraseUtil.DisposeAndEraseComponent(ref mainLogoFrameImagebox);
            EraseUtil.DisposeAndEraseComponent(ref descriptionTextBox);
            EraseUtil.DisposeAndEraseComponent(ref mainTextBox);
        }
    }
}
