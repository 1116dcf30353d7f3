/*
 * Builds and drives the on-screen frame of a setup wizard on the NUI default window. The
 * constructor configures the window, then builds nested layouts on the default layer. Those
 * layouts hold a step indicator with left/right arrow texts, a divider, an optional projector line
 * image and an optional GL background. A separate effect layer carries a dimming panel and a
 * lazily built developer-info label. Callers change the frame through Show, Hide, step-number and
 * text setters, all working on the shared stepIndicator. Taps on the indicator's side elements are
 * forwarded to the current page's OnWizardObjectClick, chosen by the text the right side shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.Service.Wizard.Text;
using Tizen.TV.FLUX.Extension;
using Tizen.TV.Application;
using System.IO;
using Window = Tizen.NUI.Window;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Owns every view it creates and frees them again in its finalizer; callers reach the layout
    /// tree through the public Rootlayout, Fulllayout, Contentlayer and ContentToplayout
    /// properties.
    /// </summary>
    internal class WizardView
    {
        /// <summary>
        /// Stays null until UpdateDeveloperInfo first runs; Show(DeveloperInfo) relies on it being
        /// built by then.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout devInfoLayout = null;
        /// <summary>
        /// Holds the config for glEffectView; it is filled only on the path that builds the GL
        /// background view.
        /// </summary>
        private GLEffectView.Config glEffectViewConfig;
        public RootLayout Rootlayout { get; private set; } = null;
        public Layout Fulllayout { get; private set; } = null;
        public Layer Contentlayer { get; private set; } = null;
        public Layout ContentToplayout { get; private set; } = null;

        /// <summary>
        /// Theme colour chip that UnsetCustomColorPreset puts back on Rootlayout after a custom
        /// preset.
        /// </summary>
        private readonly string defaultBGPreset = "CC_BG5100";
        public GLEffectView glEffectView { get; set; } = null;
        public DynamicBG bgObj { get; set; } = null;

        private StepIndicator stepIndicator = null;
        /// <summary>
        /// Holds the indicator's TextR and ArrowR elements, gathered once in CreateStepIndicator,
        /// so tap handlers can be attached to both together.
        /// </summary>
        private List<Component> stepIndicatorRight = new List<Component>();
        /// <summary>
        /// Left-side counterpart holding TextL and ArrowL, wired to StepIndicatorLeftEventHandler.
        /// </summary>
        private List<Component> stepIndicatorLeft = new List<Component>();
        private Layout stepIndicatorLayout = null;
        private Layout dividerLayout = null;
        private Divider divider = null;
        private Layout bgLineLayout = null;
        private ImageBox bgLine = null;
        private TextBox devInfoLabel = null;
        /// <summary>
        /// Window layer added after Contentlayer; it hosts effectlayerRootlayout, which holds the
        /// dim panel and the developer-info layout.
        /// </summary>
        private Layer effectlayer { get; set; } = null;
        private RootLayout effectlayerRootlayout { get; set; } = null;


        /// <summary>
        /// Tells UpdateStepNumber and UpdateStepStatus which way the wizard moved; only StepGoSkip
        /// changes UpdateStepStatus, and StepGoSkip makes UpdateStepNumber only log.
        /// </summary>
        public enum StepMovingTypes
        {
            StepGoNext = 0,
            StepGoPrevious = 1,
            StepGoSkip = 2
        }

        private Tizen.TV.FLUX.Component.Layout dimlayout = null;

        /// <summary>
        /// The order matters: CreateLayout must build Rootlayout and Fulllayout before the
        /// background, indicator and divider are added to them. AddSideIndicatorEvent must come
        /// after CreateStepIndicator has filled the side lists.
        /// </summary>
        public WizardView()
        {
            InitializeWindow();
            CreateLayout();

            CreateBackground();
            CreateStepIndicator();
            CreateDivider();

            // One layout pass after all children are added, so the first frame shows the finished
            // tree.
            Rootlayout.UpdateLayout();

            AddSideIndicatorEvent();
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object. It tears down the GL view on
        /// the feature-gated path, then the divider, line image, indicator and dev info, then
        /// detaches event handlers.
        /// </summary>
        ~WizardView()
        {
            if (WizardFeatureUtil.isBallie())
            {
                DisposeLCCView();
            }
            // DisposeBackground and DisposeDeveloperInfoLayout return early when their views were
            // never built. DisposeDivider and DisposeStepIndicator expect their layouts to exist.
            DisposeDivider();
            DisposeBackground();
            DisposeStepIndicator();
            DisposeDeveloperInfoLayout();
            // DisposeStepIndicator has already set both side lists to null, so the null checks in
            // DeleteStepIndicatorEvent make this call pass over them.
            DeleteSideIndicatorEvent();
            RemoveRootLayoutEventHandler();
        }

        #region LifeCycle

        /// <summary>
        /// Sets the window type, events, hints, size and orientations, then sets the app priority
        /// now or once the context manager is ready.
        /// </summary>
        private void InitializeWindow()
        {
            FSLogger.Info("InitializeWindow");

            // A WinPriority of "top" from the shared WizardContext turns the window into a
            // high-level notification window; any other value keeps the default type.
            if (Singleton<WizardContext>.GetInstance().WinPriority == "top")
            {
                FSLogger.Error("top noti win");
                Window.Instance.Type = WindowType.Notification;
                Window.Instance.SetNotificationLevel(NotificationLevel.High);
            }

            Window.Instance.FocusChanged += OnWindowFocusChanged;
            Window.Instance.VisibilityChanged += OnWindowVisibilityChanged;
            Window.Instance.AddAuxiliaryHint("wm.video.follow.visibility", "0");
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.policy.win.accept.dim", "1");

            // Resizing happens before the orientations are registered; on non-fullscreen
            // configurations the window becomes a centred 16:9 area.
            ResizeWindow();
            // All four orientations are accepted; Rootlayout's portrait and landscape handlers
            // adjust margins when the orientation changes.
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Landscape);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Portrait);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);

            // SetAppPriority runs at once when the ready marker file exists; otherwise a 500 ms
            // timer polls for it.
            if (File.Exists("/run/context-mgr_ready"))
            {
                SetAppPriority();
            }
            else
            {
                FSLogger.Info("/run/context-mgr_ready is not ready");
                CtxMgrTimer = new Timer(500);
                // Returning true keeps the NUI timer ticking, so the check repeats every 500 ms
                // until the file appears. Returning false after SetAppPriority stops it, so
                // priority is set once.
                CtxMgrTimer.Tick += (source, e) =>
                {
                    if (!File.Exists("/run/context-mgr_ready"))
                    {
                        return true;
                    }
                    else
                    {
                        SetAppPriority();
                        return false;
                    }
                };
                CtxMgrTimer.Start();
            }
        }

        /// <summary>
        /// Fits a 16:9 area to the current window height and centres it horizontally; fullscreen
        /// resolution leaves the window untouched.
        /// </summary>
        private void ResizeWindow()
        {
            if (WizardConfigUtil.GetResolution() != Resolution.FULLSCREEN)
            {
                Window.Instance.AddAuxiliaryHint("wm.policy.win.user.geometry", "1");
                FSLogger.Error($"current Window Size  ({Window.Instance.WindowSize.Width},{Window.Instance.WindowSize.Height})");

                // Integer arithmetic: height 1080 gives (1080 / 9) * 16 = 1920, while height 1000
                // gives 111 * 16 = 1776 because the division truncates first.
                var newWidth = (Window.Instance.WindowSize.Height / 9) * 16;
                var newSize = new Size2D(newWidth, Window.Instance.WindowSize.Height);

                // Half the leftover width becomes the left offset; a 2560-wide window with a
                // 1920-wide area gives (2560 - 1920) / 2 = 320.
                var newpos = (Window.Instance.WindowSize.Width - newSize.Width) / 2;
                FSLogger.Error($"resize the window ({newSize.Width},{newSize.Height})");
                FSLogger.Error($"set position of window ({newpos})");
                Window.Instance.WindowSize = newSize;
                Window.Instance.WindowPosition = new Position2D(newpos, 0);
            }
        }

        /// <summary>
        /// Kept in a field so the polling timer started in InitializeWindow stays referenced while
        /// it runs.
        /// </summary>
        private Timer CtxMgrTimer = null;

        /// <summary>
        /// Initial, OsuTerms and SmartHub setups get Monopoly priority and every other wizard type
        /// gets Preemptable; a failure is logged and not rethrown.
        /// </summary>
        private void SetAppPriority()
        {
            try
            {
                if (Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.Initial || Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.OsuTerms || Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.Initial || Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.SmartHub)
                {
                    AppContextExtension.SetPriority(Priority.Monopoly);
                    FSLogger.Info("monopoly");
                }
                else
                {
                    AppContextExtension.SetPriority(Priority.Preemptable);
                    FSLogger.Info("normal");
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error("failed to SetPriority. message:" + exception.Message);
            }
        }

        private void OnWindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            if (e.FocusGained)
            {
            }
            else
            {
            }
        }

        /// <summary>
        /// Only logs the new visibility; the visible branch performs no action.
        /// </summary>
        private void OnWindowVisibilityChanged(object sender, Window.VisibilityChangedEventArgs e)
        {
            FSLogger.Error($"OnWindowVisibilityChanged Visibility:{e.Visibility}");

            if (e.Visibility)
            {

            }
        }

        #endregion

        #region CreateLayout

        /// <summary>
        /// Rootlayout must exist before Fulllayout is added to it, and effectlayer before
        /// effectlayerRootlayout, which in turn must exist before CreateDimlayout adds the dim
        /// panel.
        /// </summary>
        private void CreateLayout()
        {
            FSLogger.Info("CreateLayout");
            CreateRootlayout();
            CreateFulllayout();
            CreateContentlayer();
            CreateContentToplayout();
            CreateEffectlayer();
            CreateEffectlayerRootlayout();

            CreateDimlayout();

            if (WizardFeatureUtil.isBallie())
            {
                CreateLCCView();
            }
        }

        /// <summary>
        /// Clears Rootlayout's background reference before disposing the GL view and the DynamicBG
        /// object it draws.
        /// </summary>
        private void DisposeLCCView()
        {
            Rootlayout.CustomBackgroundView = null;

            bgObj?.Dispose();
            glEffectView?.Dispose();
        }

        /// <summary>
        /// Builds a 1920x1080 GL view that renders only when marked dirty, with a warm-gray
        /// DynamicBG drawn inside it, and installs it as Rootlayout's custom background.
        /// </summary>
        private void CreateLCCView()
        {
            FSLogger.Error("Create LCC View");
            glEffectViewConfig = new GLEffectView.Config()
            {
                DataSavePath = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/Data",
                BGColor = new Color(0.0f, 0.0f, 0.0f, 1.0f),
            };
            glEffectView = new GLEffectView(glEffectViewConfig, 1920, 1080)
            {
                UnitPositionX = 0,
                UnitPositionY = 0,
                RenderingMode = GLSurfaceView.RenderMode.RenderWhenDirty,
                GLContentResizingMode = GLSurfaceView.GLContentResizeMode.MakeHighQualityView
            };

            bgObj = new DynamicBG("")
            {
                Position = new Position(0.0f, 0.0f, 0.0f),
                Size = new Size(1920.0f, 1080.0f, 1.0f),
                FilterScale = 0.4f,
                CanvasScale = 0.4f,

                Show = true,
                ZoomScale = 0.0f,
                OvalMaskScale = 1.0f,
                NoiseAmount = 0.05f,
                NoiseMovement = 0.05f,
                BGColorPow = 1.0f,
                BGColorScale = 0.9f,
                BGColorTheme = DynamicBG.ColorTheme.WarmGray,
                BGStyleType = DynamicBG.StyleType.Original
            };

            // The DynamicBG has to be added to the GL view before that view becomes the
            // background, so it is drawn from the first frame.
            glEffectView.AddObj(bgObj);
            Rootlayout.CustomBackgroundView = glEffectView;
            this.bgObj.Show = true;
        }

        /// <summary>
        /// Builds a full-size panel of black at 40% alpha on the effect layer and leaves it hidden
        /// until Show(DimmingBG).
        /// </summary>
        private void CreateDimlayout()
        {
            FSLogger.Info("CreateDimlayout");

            this.dimlayout = new Layout()
            {
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.Fill,
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                },
                UnitSize = new UnitSize(240, 135),
                MinimumUnitSize = new UnitSize(135, 135),
                MaximumUnitSize = new UnitSize(240, 240),
                BackgroundColor = new Tizen.NUI.Color(0f, 0f, 0f, 0.4f)
            };

            effectlayerRootlayout.Add(dimlayout);
            dimlayout.Hide();
        }

        /// <summary>
        /// Wraps effectlayer in its own RootLayout, so the dim panel and dev info are laid out
        /// apart from the main tree.
        /// </summary>
        private void CreateEffectlayerRootlayout()
        {
            FSLogger.Info("CreateEffectlayerRootlayout");

            this.effectlayerRootlayout = new RootLayout(effectlayer)
            {
                MinimumUnitSize = new UnitSize(135, 135),
                MaximumUnitSize = new UnitSize(240, 240),
                Name = "effectlayerRootlayout"
            };
        }

        private void CreateEffectlayer()
        {
            FSLogger.Info("CreateEffectlayer");

            this.effectlayer = new Layer();
            Window.Instance.AddLayer(this.effectlayer);
        }

        private void CreateContentlayer()
        {
            FSLogger.Info("CreateContentlayer");
            this.Contentlayer = new Layer();
            Window.Instance.AddLayer(this.Contentlayer);
        }

        /// <summary>
        /// Builds a vertical, full-size layout that starts hidden; callers reach it through the
        /// ContentToplayout property.
        /// </summary>
        private void CreateContentToplayout()
        {
            FSLogger.Info("Create Top Layout");
            this.ContentToplayout = new Layout(LayoutTypes.VBox)
            {
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.Fill,
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    Align = Aligns.Vertical,
                    ItemGap = 0,
                },
                Name = "ContentTopLayout",
                MinimumUnitSize = new UnitSize(135, 135),
                MaximumUnitSize = new UnitSize(240, 240),
            };
            this.ContentToplayout.Hide();
        }

        /// <summary>
        /// Layer-type layout that stacks the line image, step indicator and divider over each other
        /// inside Rootlayout, widened to the full UI area.
        /// </summary>
        private void CreateFulllayout()
        {
            FSLogger.Info("CreateFullLayout");
            this.Fulllayout = new Layout(LayoutTypes.Layer)
            {
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.Fill,
                    WidthResizePolicy = ResizePolicyTypes.Fill,
                    Align = Aligns.Center,
                    ItemGap = 0,
                },
                Name = "FullLayout",
                MinimumUnitSize = new UnitSize(135, 135),
                MaximumUnitSize = new UnitSize(240, 240),
            };
            this.Fulllayout.LayoutParam.ExpandWidthToUIArea = true;
            this.Rootlayout.Add(this.Fulllayout);
        }

        /// <summary>
        /// Root of the main tree on the window's default layer; its orientation events drive the
        /// margin handlers below.
        /// </summary>
        private void CreateRootlayout()
        {
            FSLogger.Info("CreateRootlayout");
            this.Rootlayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.VBox, true)
            {
                MinimumUnitSize = new UnitSize(135, 135),
                MaximumUnitSize = new UnitSize(240, 240),
                Name = "RootLayout"
            };

            this.Rootlayout.PortraitHandler += this.OnChangetoPortrait;
            this.Rootlayout.LandscapeHandler += this.OnChangetoLandscape;

            Window.Instance.GetDefaultLayer().Add(this.Rootlayout);
        }

        /// <summary>
        /// Detaches the two orientation handlers attached in CreateRootlayout.
        /// </summary>
        private void RemoveRootLayoutEventHandler()
        {
            this.Rootlayout.PortraitHandler -= this.OnChangetoPortrait;
            this.Rootlayout.LandscapeHandler -= this.OnChangetoLandscape;
        }

        /// <summary>
        /// Portrait gives Rootlayout top and bottom margins of 17; landscape sets both back to 0.
        /// </summary>
        private void OnChangetoPortrait(object sender, EventArgs e)
        {
            FSLogger.Info("Portrait mode");
            this.Rootlayout.LayoutParam.Margin.TopMargin = 17;
            this.Rootlayout.LayoutParam.Margin.BottomMargin = 17;

        }

        private void OnChangetoLandscape(object sender, EventArgs e)
        {
            FSLogger.Info("Landscape mode");
            this.Rootlayout.LayoutParam.Margin.TopMargin = 0;
            this.Rootlayout.LayoutParam.Margin.BottomMargin = 0;
        }


        #endregion

        /// <summary>
        /// Makes one wizard element visible by raising opacities, toggling layouts or launching the
        /// pillar box, then relayouts Rootlayout.
        /// </summary>
        public void Show(Components widget)
        {
            FSLogger.Info($"show widget type [{widget}] Real Step:{stepIndicator.CurrentStep}");

            // A current step of -1 is logged as the total step count; the number is used here only
            // in log messages.
            int currentStepNumber = Singleton<WizardContext>.GetInstance().CurrentStepNum;
            if (currentStepNumber == -1)
            {
                currentStepNumber = Singleton<WizardContext>.GetInstance().TotalStepCount;
            }

            try
            {
                switch (widget)
                {
                    // Restores every indicator part to full opacity. Passing IndicatorAll matches
                    // none of UnSetIndicatorCustomText's branches, so the side texts stay as they
                    // are.
                    case Components.IndicatorAll:
                        FSLogger.Info("show indicator all.");
                        stepIndicator.Show();
                        stepIndicator.GetElement("ComponentArea").Opacity = 1.0f;
                        stepIndicator.GetElement("ArrowR").Opacity = 1.0f;
                        stepIndicator.GetElement("TextR").Opacity = 1.0f;
                        stepIndicator.GetElement("ArrowL").Opacity = 1.0f;
                        stepIndicator.GetElement("TextL").Opacity = 1.0f;
                        UnSetIndicatorCustomText(widget);
                        break;
                    case Components.StepIndicator:
                        FSLogger.Info("show step indicator.");
                        stepIndicator.Show();
                        stepIndicator.GetElement("ComponentArea").Opacity = 1.0f;
                        break;
                    // Skip and Next share the right-hand slot. Each writes its own label into
                    // NextText, and StepIndicatorRightEventHandler reads that label to pick the
                    // click it forwards.
                    case Components.SkipText:
                        FSLogger.Info($"show skip button:step({currentStepNumber})");
                        stepIndicator.Show();
                        stepIndicator.GetElement("ArrowR").Opacity = 1.0f;
                        stepIndicator.GetElement("TextR").Opacity = 1.0f;
                        SetIndicatorCustomText(widget, TextResource.Resources.COM_SID_SKIP);
                        break;
                    case Components.PreviousButton:
                        FSLogger.Info($"show previous button:step({currentStepNumber})");
                        stepIndicator.Show();
                        stepIndicator.GetElement("ArrowL").Opacity = 1.0f;
                        stepIndicator.GetElement("TextL").Opacity = 1.0f;
                        SetIndicatorCustomText(widget, TextResource.Resources.COM_SID_PREVIOUS);
                        break;
                    case Components.NextButton:
                        FSLogger.Info($"show next button:step({currentStepNumber})");
                        stepIndicator.Show();
                        stepIndicator.GetElement("ArrowR").Opacity = 1.0f;
                        stepIndicator.GetElement("TextR").Opacity = 1.0f;
                        SetIndicatorCustomText(widget, TextResource.Resources.COM_SID_NEXT);
                        break;
                    case Components.DimmingBG:
                        FSLogger.Info("show dim");
                        ShowDimScreen();
                        break;
                    // devInfoLayout exists only after UpdateDeveloperInfo; before that this case
                    // throws and the catch below logs it.
                    case Components.DeveloperInfo:
                        FSLogger.Info("show dev info");
                        devInfoLayout.RaiseToTop();
                        devInfoLayout.Show();
                        break;
                    case Components.BGImage:
                        FSLogger.Error("show bg image");
                        Rootlayout.BackgroundEnabled = true;
                        break;
                    case Components.PillarboxImage:
                        FSLogger.Error("show bg pillar box");
                        // The second argument is true only for the Initial wizard type.
                        WizardLauncherUtil.LaunchPillarBox(true, Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.Initial);
                        break;
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }

            Rootlayout.UpdateLayout();
        }

        /// <summary>
        /// Mirrors Show by zeroing the matching opacities or reversing the toggle; only
        /// IndicatorAll also calls Hide on the indicator itself.
        /// </summary>
        public void Hide(Components widget)
        {
            FSLogger.Info($"hide widget type [{widget}]");

            int currentStepNumber = Singleton<WizardContext>.GetInstance().CurrentStepNum;
            if (currentStepNumber == -1)
            {
                currentStepNumber = Singleton<WizardContext>.GetInstance().TotalStepCount;
            }

            try
            {
                switch (widget)
                {
                    // ComponentArea keeps its opacity here; Show(IndicatorAll) later sets every
                    // part back to 1.
                    case Components.IndicatorAll:
                        FSLogger.Info("hide indicator all.");
                        stepIndicator.Hide();
                        stepIndicator.GetElement("ArrowR").Opacity = 0;
                        stepIndicator.GetElement("TextR").Opacity = 0;
                        stepIndicator.GetElement("ArrowL").Opacity = 0;
                        stepIndicator.GetElement("TextL").Opacity = 0;
                        break;
                    case Components.StepIndicator:
                        FSLogger.Info("hide step indicator.");
                        stepIndicator.GetElement("ComponentArea").Opacity = 0;
                        break;
                    case Components.SkipText:
                        FSLogger.Info($"hide skip button:step({currentStepNumber})");
                        stepIndicator.GetElement("ArrowR").Opacity = 0;
                        stepIndicator.GetElement("TextR").Opacity = 0;
                        break;
                    case Components.PreviousButton:
                        FSLogger.Info($"!!!!!!!!hide previous button:step({currentStepNumber})");
                        stepIndicator.GetElement("ArrowL").Opacity = 0;
                        stepIndicator.GetElement("TextL").Opacity = 0;
                        break;
                    case Components.NextButton:
                        FSLogger.Info($"hide next button:step({currentStepNumber})");
                        stepIndicator.GetElement("ArrowR").Opacity = 0;
                        stepIndicator.GetElement("TextR").Opacity = 0;
                        break;
                    case Components.DimmingBG:
                        FSLogger.Info("hide dim bg");
                        HideDimScreen();
                        break;
                    case Components.DeveloperInfo:
                        FSLogger.Info("hide dev info");
                        // Unlike Show, the null-conditional call makes hiding dev info a no-op
                        // when the layout was never built.
                        devInfoLayout?.Hide();
                        break;
                    case Components.BGImage:
                        FSLogger.Info("hide bg image");
                        Rootlayout.BackgroundEnabled = false;
                        break;
                    case Components.PillarboxImage:
                        FSLogger.Info("hide bg pillar box");
                        WizardLauncherUtil.LaunchPillarBox(false, Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.Initial);
                        break;
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }

            Rootlayout.UpdateLayout();
        }

        /// <summary>
        /// Every exception is caught and logged, so a failed assignment does not reach the caller.
        /// </summary>
        public void SetTotalStepCount(int totalStepCnt)
        {
            FSLogger.Info($"TotalStepCount {totalStepCnt}");

            try
            {
                stepIndicator.TotalStep = totalStepCnt;
            }
            catch (Exception e)
            {
                FSLogger.Error($"[SetTotalStepCount]{e}");
            }
        }

        /// <summary>
        /// An empty title leaves the text unchanged. SkipText and NextButton both write NextText,
        /// PreviousButton writes PreviousText, and other widgets are ignored.
        /// </summary>
        public void SetIndicatorCustomText(Components widget, String title)
        {
            FSLogger.Info("title : " + title);

            try
            {
                if (title != "")
                {
                    if (widget == Components.SkipText)
                    {
                        stepIndicator.NextText = title;
                    }
                    else if (widget == Components.PreviousButton)
                    {
                        stepIndicator.PreviousText = title;
                    }
                    else if (widget == Components.NextButton)
                    {
                        stepIndicator.NextText = title;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        /// <summary>
        /// Puts the default Skip, Previous or Next resource string back into the matching indicator
        /// text; other widget values change nothing.
        /// </summary>
        public void UnSetIndicatorCustomText(Components widget)
        {
            try
            {
                if (widget == Components.SkipText)
                {
                    stepIndicator.NextText = TextResource.Resources.COM_SID_SKIP;
                }
                else if (widget == Components.PreviousButton)
                {
                    stepIndicator.PreviousText = TextResource.Resources.COM_SID_PREVIOUS;
                }
                else if (widget == Components.NextButton)
                {
                    stepIndicator.NextText = TextResource.Resources.COM_SID_NEXT;
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        /// <summary>
        /// Only BGImage is handled: the colour chip name is applied to Rootlayout's theme
        /// background, and other widgets are only logged.
        /// </summary>
        public void SetCustomColorPreset(Components widget, String color)
        {
            FSLogger.Info($"color preset {color}, widget = {widget}");
            if (widget == Components.BGImage)
            {
                Rootlayout.ThemeBackgroundColorChip = color;
            }
        }

        public void UnsetCustomColorPreset(Components widget)
        {
            FSLogger.Info($"widget = {widget}");
            if (widget == Components.BGImage)
            {
                Rootlayout.ThemeBackgroundColorChip = defaultBGPreset;
            }
        }

        /// <summary>
        /// Next and Previous set the indicator to step - 1, so step 1 maps to 0, the value set when
        /// the indicator is built, and step 3 maps to 2.
        /// </summary>
        public void UpdateStepNumber(StepMovingTypes type, int step)
        {
            FSLogger.Info($"type : {type} , step: {step}");

            try
            {
                if ((type == StepMovingTypes.StepGoNext) || (type == StepMovingTypes.StepGoPrevious))
                {
                    stepIndicator.CurrentStep = step - 1;
                }
                else if (type == StepMovingTypes.StepGoSkip)
                {
                    FSLogger.Info("nothing");
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        /// <summary>
        /// Only a skip changes the indicator: step 4 calls SkipSteps(3, 1), using the same step - 1
        /// offset as UpdateStepNumber.
        /// </summary>
        public void UpdateStepStatus(StepMovingTypes type, int step)
        {
            FSLogger.Info($"type : {type} , step: {step}");

            if (type == StepMovingTypes.StepGoSkip)
            {
                if (stepIndicator != null)
                {
                    stepIndicator.SkipSteps(step - 1, 1);
                }
            }
        }

        public void ShowEmptyBG()
        {
            FSLogger.Info("ShowEmptyBG");
            Rootlayout.Show();
        }

        /// <summary>
        /// Raising the dim panel to the top of effectlayerRootlayout puts it above the dev info
        /// layout that shares that parent.
        /// </summary>
        private void ShowDimScreen()
        {
            FSLogger.Info("");
            if (effectlayerRootlayout != null && dimlayout != null)
            {
                FSLogger.Info("show dim screen");
                dimlayout.RaiseToTop();
                dimlayout.Show();
            }
        }

        private void HideDimScreen()
        {
            FSLogger.Info("");
            dimlayout.Hide();
        }

        /// <summary>
        /// Builds the label on first use and overwrites its text on every call.
        /// </summary>
        public void UpdateDeveloperInfo(string info)
        {
            FSLogger.Info("UpdateDeveloperInfo: " + info);
            CreateDeveloperInfoLayout();
            devInfoLabel.Text = info;
        }

        /// <summary>
        /// Builds the dev info layout and its label only once, guarded by the null check. It then
        /// relayouts effectlayerRootlayout so the new label is placed at once.
        /// </summary>
        private void CreateDeveloperInfoLayout()
        {
            FSLogger.Info("");

            if (devInfoLayout == null)
            {
                devInfoLayout = new Layout(LayoutTypes.VBox)
                {
                    Name = "devInfoLayout",
                    LayoutParam =
                    {
                        Align = Aligns.RightBottom,
                        ItemGap = 0,
                        HeightResizePolicy = ResizePolicyTypes.Fill,
                        WidthResizePolicy = ResizePolicyTypes.Fill
                    },
                    MinimumUnitSize = new UnitSize(135, 135),
                    MaximumUnitSize = new UnitSize(240, 240)
                };
                this.effectlayerRootlayout.Add(this.devInfoLayout);

                this.devInfoLabel = new TextBox("C_TextBoxSingleLine_01")
                {
                    LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    },
                    PointSize = Constant.T20,
                    OverflowOption = 2,
                    TextWeight = "QuavilorOneUI_400",
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    ThemeTextColorChip = "CC_Basic1100",
                    BackgroundColor = new Color(1.0f, 0.0f, 0.0f, 0.6f),
                    UnitSize = new UnitSize(80, 6),
                    MinimumUnitSize = new UnitSize(44, 6)
                };
                // The label fills its parent inside a right-bottom aligned layout, drawn as
                // centred text on a translucent red box.
                this.devInfoLayout?.Add(this.devInfoLabel);

                this.effectlayerRootlayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Returns early when dev info was never built; otherwise detaches the label, disposes both
        /// views and clears the fields so a later UpdateDeveloperInfo rebuilds them.
        /// </summary>
        private void DisposeDeveloperInfoLayout()
        {
            FSLogger.Info("");
            if (devInfoLayout == null) return;
            devInfoLayout.Remove(devInfoLabel);
            Window.Instance.GetDefaultLayer().Remove(devInfoLayout);
            devInfoLabel.Dispose();
            devInfoLabel = null;
            devInfoLayout.Dispose();
            devInfoLayout = null;
        }

        #region CreateLayoutCommon

        /// <summary>
        /// Launches the pillar box at start-up, and on projector models also adds a full-size line
        /// image to Fulllayout.
        /// </summary>
        private void CreateBackground()
        {
            FSLogger.Info("CreateBackground");

            // The flag here is true for Initial or OsuTerms, while Show and Hide of PillarboxImage
            // pass true only for Initial.
            WizardLauncherUtil.LaunchPillarBox(true, Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.Initial || Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.OsuTerms);

            // The bgLineLayout null check keeps the line image from being added twice.
            if (WizardFeatureUtil.IsProjectorSupported() && bgLineLayout == null)
            {
                FSLogger.Info("create line layout");
                this.bgLineLayout = new Layout(LayoutTypes.VBox)
                {
                    Name = "LineLayout",
                    LayoutParam =
                    {
                        Align = Aligns.Center,
                        ItemGap = 0,
                        HeightResizePolicy = ResizePolicyTypes.Fill,
                        WidthResizePolicy = ResizePolicyTypes.Fill,
                    },
                    UnitSize = new UnitSize(240, 135),
                    MinimumUnitSize = new UnitSize(135, 135),
                    MaximumUnitSize = new UnitSize(240, 240),
                };
                this.Fulllayout?.Add(this.bgLineLayout);

                // Create Line
                FSLogger.Info("create line");
                this.bgLine = new ImageBox()
                {
                    LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.Fill,
                        WidthResizePolicy = ResizePolicyTypes.Fill,
                    },
                    UnitSize = new UnitSize(240, 135),
                    MinimumUnitSize = new UnitSize(135, 135),
                    MaximumUnitSize = new UnitSize(240, 240),
                    ResourceUrl = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/wizard-api/freestyle_oobe_line.svg"
                };
                this.bgLineLayout?.Add(this.bgLine);
                this.Fulllayout?.Show();
            }
        }

        private void DisposeBackground()
        {
            FSLogger.Info("");

            // CreateBackground builds the line objects only on projector models, so nothing is
            // disposed elsewhere.
            if (bgLineLayout == null) return;
            bgLineLayout.Remove(bgLine);
            Fulllayout.Remove(bgLineLayout);

            bgLine.Dispose();
            bgLine = null;
            bgLineLayout.Dispose();
            bgLineLayout = null;
        }

        /// <summary>
        /// Builds the step indicator inside its own layout in Fulllayout and collects its side
        /// elements for tap wiring; the indicator starts hidden at step 0.
        /// </summary>
        private void CreateStepIndicator()
        {
            FSLogger.Info("CreateStepIndicator");
            try
            {
                //step indicator
                this.stepIndicatorLayout = new Layout(LayoutTypes.VBox)
                {
                    Name = "WizardIndicatorLayout",
                    LayoutParam =
                    {
                        Align = Aligns.Center,
                        ItemGap = 0,
                        HeightResizePolicy = ResizePolicyTypes.Fill,
                        WidthResizePolicy = ResizePolicyTypes.Fill,
                    },
                };
                this.Fulllayout?.Add(this.stepIndicatorLayout);

                this.stepIndicator = new StepIndicator("C_StepIndicator_01")
                {
                    Name = "WizardIndicator",
                    UnitSizeHeight = 13,
                    UnitSizeWidth = 229,
                    MinimumUnitSize = new UnitSize(119, 13),
                    MaximumUnitSize = new UnitSize(240, 13),
                    Focusable = false,

                    PreviousText = TextResource.Resources.COM_SID_PREVIOUS,
                    NextText = TextResource.Resources.COM_SID_NEXT
                };
                stepIndicator.CurrentStep = 0;
                // The indicator does not advance by itself; the step changes only through
                // UpdateStepNumber and UpdateStepStatus.
                stepIndicator.AutoStepEnabled = false;
                // These lists are filled before AddSideIndicatorEvent runs, so they must be built
                // here for the tap handlers to attach.
                stepIndicatorRight.Add(stepIndicator.GetElement("TextR") as Component);
                stepIndicatorRight.Add(stepIndicator.GetElement("ArrowR") as Component);
                stepIndicatorLeft.Add(stepIndicator.GetElement("TextL") as Component);
                stepIndicatorLeft.Add(stepIndicator.GetElement("ArrowL") as Component);
                this.stepIndicatorLayout.Add(stepIndicator);
                stepIndicator.Hide();

                // Show later toggles only the indicator itself, so when StepVisible is false its
                // layout stays hidden for the whole run.
                if (!Singleton<WizardContext>.GetInstance().StepVisible)
                {
                    this.stepIndicatorLayout.Hide();
                }

                stepIndicator.UpdateLayout();
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"variable is null. {e}");
            }
        }

        /// <summary>
        /// Detaches the indicator from its layout and the layout from Fulllayout before disposing,
        /// and drops the side-element lists.
        /// </summary>
        private void DisposeStepIndicator()
        {
            FSLogger.Info("");

            stepIndicatorLayout.Remove(stepIndicator);
            Fulllayout.Remove(stepIndicatorLayout);

            stepIndicatorRight = null;
            stepIndicatorLeft = null;

            stepIndicator?.Dispose();
            stepIndicator = null;

            stepIndicatorLayout.Dispose();
            stepIndicatorLayout = null;
        }

        /// <summary>
        /// Builds a one-unit-high horizontal divider with side and top padding inside a layout
        /// added to Fulllayout; both start hidden or follow StepVisible.
        /// </summary>
        private void CreateDivider()
        {
            try
            {
                this.dividerLayout = new Layout()
                {
                    LayoutParam =
                    {
                        Align = Aligns.Center,
                        HeightResizePolicy = ResizePolicyTypes.AllocatedByParent,
                        WidthResizePolicy = ResizePolicyTypes.Fill,
                        Padding = { Left = 5, Right = 5, Top = 13 },
                        ItemGap = 0,
                    },
                    UnitSizeHeight = 240,
                    UnitSizeWidth = 229,
                    MinimumUnitSize = new UnitSize(119, 122),
                    MaximumUnitSize = new UnitSize(229, 240),
                };
                this.Fulllayout?.Add(this.dividerLayout);

                this.divider = new Divider("DividerH")
                {
                    UnitSizeHeight = 1,
                    UnitSizeWidth = 229,
                    MinimumUnitSize = new UnitSize(119, 1),
                    Focusable = false
                };
                this.divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                this.divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                this.dividerLayout?.Add(this.divider);
                this.divider.Hide();

                if (!Singleton<WizardContext>.GetInstance().StepVisible)
                {
                    this.dividerLayout.Hide();
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"divider is null. {e}");
            }
        }

        /// <summary>
        /// Detaches the divider from its layout and the layout from Fulllayout, then disposes both
        /// and clears the fields.
        /// </summary>
        private void DisposeDivider()
        {
            FSLogger.Info("");

            dividerLayout.Remove(divider);
            Fulllayout.Remove(dividerLayout);

            divider.Dispose();
            divider = null;

            dividerLayout.Dispose();
            dividerLayout = null;
        }

        private void SetHighContrast()
        {
            FSLogger.Info("elm_flux_bg supported");
        }

        private void RestoreHighContrast()
        {
            FSLogger.Info("elm_flux_bg supported");
        }

        #endregion


        #region SideStepIndicator

        /// <summary>
        /// Turns on touch and tap input for each element and attaches the handler to its Execute
        /// event; a null list is skipped.
        /// </summary>
        private void AddStepIndicatorEvent(List<Component> components, EventHandler<Component.ExecuteEventArgs> eventHandler)
        {
            if (components != null)
            {
                components.ForEach(c =>
                {
                    c.InputEnabler["Touch"] = true;
                    c.InputEnabler["Tap"] = true;
                    c.Execute += eventHandler;
                });
            }
        }

        /// <summary>
        /// Removes the handler from each element's Execute event; a null list is skipped.
        /// </summary>
        private void DeleteStepIndicatorEvent(List<Component> components, EventHandler<Component.ExecuteEventArgs> eventHandler)
        {
            if (components != null)
            {
                components.ForEach(c => { c.Execute -= eventHandler; });
            }
        }

        /// <summary>
        /// Right elements (TextR, ArrowR) go to the right handler and left elements (TextL, ArrowL)
        /// to the left handler.
        /// </summary>
        private void AddSideIndicatorEvent()
        {
            AddStepIndicatorEvent(stepIndicatorRight, StepIndicatorRightEventHandler);
            AddStepIndicatorEvent(stepIndicatorLeft, StepIndicatorLeftEventHandler);
        }

        private void DeleteSideIndicatorEvent()
        {
            DeleteStepIndicatorEvent(stepIndicatorRight, StepIndicatorRightEventHandler);
            DeleteStepIndicatorEvent(stepIndicatorLeft, StepIndicatorLeftEventHandler);
        }

        /// <summary>
        /// Finds the page whose key equals the current page name. It then forwards SkipText or
        /// NextButton by comparing NextText with the two resource strings, and any other text
        /// forwards nothing.
        /// </summary>
        private void StepIndicatorRightEventHandler(object sender, Component.ExecuteEventArgs e)
        {
            FSLogger.Info($"StepIndicatorRightEventHandler:{e}");
            // First() throws InvalidOperationException when no page key matches CurrentPageName.
            var step = Singleton<WizardPageManager>.GetInstance().GetPageList()
                .Where(p => p.Key == Singleton<WizardContext>.GetInstance().CurrentPageName).First().Value;

            if (stepIndicator.NextText == TextResource.Resources.COM_SID_SKIP)
            {
                step.OnWizardObjectClick(Components.SkipText);
            }
            else if (stepIndicator.NextText == TextResource.Resources.COM_SID_NEXT)
            {
                step.OnWizardObjectClick(Components.NextButton);
            }
        }

        /// <summary>
        /// Always forwards PreviousButton to the current page, looked up the same way as in the
        /// right handler.
        /// </summary>
        private void StepIndicatorLeftEventHandler(object sender, Component.ExecuteEventArgs e)
        {
            FSLogger.Info($"StepIndicatorLeftEventHandler:{e}");
            var step = Singleton<WizardPageManager>.GetInstance().GetPageList()
                .Where(p => p.Key == Singleton<WizardContext>.GetInstance().CurrentPageName).First().Value;
            step.OnWizardObjectClick(Components.PreviousButton);
        }

        #endregion
    }
}
