/*
 * Sets up and tears down a NUI-based TV component library through one static entry point. A
 * one-time preload registers named templates, component presets and color presets. An optional
 * pre-initialization, run inline or on a thread-pool task, also applies custom color tables and
 * turns on virtual-screen auto-fit. Initialize waits for any pending pre-initialization, requires
 * an installed window, and then wires scale, gesture, broken-image, focus, key-repeat,
 * accessibility and input-device settings; CleanUp undoes most of that wiring. Static flags shared
 * by these paths keep preload and pre-initialization to a single run, and keep Initialize from
 * repeating until CleanUp clears its flag.
 */
namespace Tizen.TV.FLUX.Component
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Reflection;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using Tizen.NUI;
    using Tizen.TV.Application.Window;
    using Tizen.TV.UIFW.UIConfig;

    /// <summary>
    /// Component Entry. Serve as composite and initialize member
    /// </summary>
    public static class ComponentEntry
    {
        /// <summary>
        /// InitializeScaleFactor compares this with the display scale by exact float equality. 2.0
        /// is exact in binary, so only a display reporting exactly 2.0 selects the high-dimension,
        /// 1920 resolution branch; 1.99 would not.
        /// </summary>
        private const float ScaleFactorFor4K = 2.0f;
        /// <summary>
        /// Also matched by exact equality. 0.625 is five eighths and exact in binary, so only a
        /// reported scale of exactly 0.625 selects the 1280 resolution branch.
        /// </summary>
        private const float ScaleFactorFor720P = 0.625f;

        /// <summary>
        /// Holds the managed thread ID of the last thread that ran ComponentEntryPreLoad or
        /// finished Initialize. With PreInitializeAsync, the preload writes a thread-pool ID here
        /// first. Initialize then overwrites it with its own thread's ID at its very end, so after
        /// a successful Initialize it names the initializing thread.
        /// </summary>
        internal static int WorkingThreadID = 1;

        /// <summary>
        /// Gets or sets a minimum version of designer asset resource responsive rules. <br />
        /// It can be used if components defined by the developer.
        /// </summary>
        /// <example>1.0</example>
        public static string ResponsiveRuleMinimumVersion
        {
            // The text is formatted with the invariant culture (a point as the decimal separator),
            // as the setter parses it, so it round-trips to the value that was set.
            get => PolicyManager.Instance.Version.ToString(CultureInfo.InvariantCulture);
            set
            {
                // The text is parsed with the invariant culture, so "1.0" parses also in a locale
                // that uses a comma as the decimal separator. Text that cannot be parsed leaves
                // the version unchanged, with no error.
                if (Single.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float ver))
                {
                    // Stored on the shared PolicyManager singleton, so every reader of
                    // PolicyManager.Instance.Version sees the change; the getter above reads this
                    // same property back.
                    PolicyManager.Instance.Version = ver;
                }
            }
        }

        /// <summary>
        /// Initialize the FLUX Componnets.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public static void Initialize()
        {
            // Delegates with a factor of 1.0 and no color path, so custom color tables are applied
            // only if an earlier PreInitializeAsync call was given a path.
            Initialize(1.0f);
        }

        /// <summary>
        /// Initialize the FLUX Componnets.<br />
        /// </summary>
        /// <param name="appScaleFactor">Current application scale factor</param>
        /// <since_tizen> 6 </since_tizen>
        public static void Initialize(float appScaleFactor)
        {
            // No color path is passed, so PreInitialize, if this call ends up running it, skips
            // both color table files.
            Initialize(appScaleFactor, null);
        }

        /// <summary>
        /// Initialize the FLUX Componnets.
        /// </summary>
        /// <param name="customColorPath">Color chip file path. You can change color setting of FLUX Components</param>
        /// <since_tizen> 6 </since_tizen>
        public static void Initialize(string customColorPath)
        {
            // The path only takes effect when pre-initialization has not run yet. After
            // PreInitializeAsync, or after an earlier Initialize followed by CleanUp, it is
            // ignored because the private overload skips PreInitialize in those cases.
            Initialize(1.0f, customColorPath);
        }

        /// <summary>
        /// PreInitialize FLUX component asynchronously. <br />
        /// Recommend to be called in latest step of Application splashing
        /// Once PreInitialized, This function should not be called again.
        /// </summary>
        /// <param name="customColorPath">Color chip file path. You can change color setting of FLUX Components</param>
        /// <since_tizen> 6 </since_tizen>
        public static void PreInitializeAsync(string customColorPath = null)
        {
            // PreInitialize raises preInitialized itself, whether it ran on a task or inline from
            // Initialize, so calling this after Initialize only logs an error and returns.
            if (preInitialized)
            {
                FluxLogger.ErrorP("Already PreInitialized");
                return;
            }

            // Runs PreInitialize on a thread-pool thread with the async flag set, which adds the
            // FluxApplication.Preinitialize step. The task is kept so Initialize can block on it.
            // An exception thrown inside the task is not seen here; it is rethrown, wrapped in an
            // AggregateException, when Initialize calls Wait.
            preInitializeTask = Task.Run(() => PreInitialize(customColorPath, true));
        }

        /// <summary>
        /// Preload components.
        /// Recommend to be called in latest step of Application splashing
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Preload()
        {
            // Logs the current theme, then runs the once-only registration. If PreInitialize
            // already ran it, ComponentEntryPreLoad only records the thread ID and logs a skip.
            FluxLogger.InfoP("Preload " + ThemeHelper.Instance.CurrentTheme);
            ComponentEntryPreLoad();
            StateController.Preload();
            MotionSpec.Preload();
            // These locals are never read. Reading each Instance property makes the singletons'
            // getters run now, during splash, instead of at first use.
            var algo = AutoFocusAlgorithm.Instance;
            var policy = PolicyManager.Instance;
            var progressBarUtil = ProgressBarCommonUtility.Instance;
            var inputDeviceManager = InputDeviceManager.Instance;
            var tts = TtsService.Instance;
            FluxLogger.InfoP("Preload E");
        }

        /// <summary>
        /// Clean up UI resources root as cache or mackup resource
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public static void CleanUp()
        {
            // Logged at error level, like the other lifecycle markers in this class, whatever the
            // outcome.
            FluxLogger.ErrorP("CleanUp");

            // Only Initialize raises this flag, so CleanUp before Initialize, or a second CleanUp
            // in a row, does nothing beyond logging.
            if (!componentEntryInitialized)
            {
                FluxLogger.ErrorP("skip CleanUp");
                return;
            }

            // Cleared first so a later Initialize call runs its full setup again. preLoaded and
            // preInitialized stay set, so that later Initialize skips preload, registrations and
            // color tables, which remain from the first run.
            componentEntryInitialized = false;

            // The guard means Instance is read and disposed only when IsInitialized reports that
            // the arrow was set up.
            if (MouseArrow.IsInitialized)
            {
                MouseArrow.Instance.Dispose();
            }

            RepeatKeyManager.Instance.CleanUp();

            UIScaleManager.Instance.CleanUp();

            // Reverses the flag that both PreInitialize and Initialize set. Initialize sets it
            // again on its own, because a re-initialization skips PreInitialize.
            ResourceUtility.IsFlux = false;

            // Removes the same handler that Initialize added, so repeated Initialize and CleanUp
            // cycles keep at most one subscription.
            AccessibilityManager.Instance.PreHighContrastChanged -= OnHighContrastChanged;

            // The TTS service is terminated only when FeatureManager reports no screen reader
            // support; otherwise it is left running.
            if (!FeatureManager.IsSupportScreenReader)
            {
                TtsService.Instance.Terminate();
            }

            // Passing null clears the AutoFocusAlgorithm that Initialize installed.
            FocusManager.Instance.SetCustomAlgorithm(null);

            GestureDetector.Instance.Dispose();

            // Removes the resize callback whatever VirtualScreenAutoFitEnabled holds; the backing
            // field itself is not changed here.
            VirtualScreenLinker.Instance().RemoveVirtualScreenFluxResizeCallback(VirtualScreenWindowChanged);

            AudioFeedback.Instance.Dispose();

            // Goes through the property setter, which calls InputDeviceManager.CleanUp only if
            // input devices were enabled.
            DeviceChangeUtilEnable = false;
        }

        /// <summary>
        /// [NOT SUPPORTED] Gets or sets virtualscreen autofit function.<br />
        /// When screen size is changed or virtualscreen is changed, all windows will be changed to fit virtualscreen.
        /// </summary>
        /// <since_tizen> 9.0 </since_tizen>
        public static bool VirtualScreenAutoFitEnabled
        {
            get
            {
                return virtualScreenAutoFitEnabled;
            }
            // Each assignment adds or removes the resize callback without comparing against the
            // old value, so setting true twice calls SetVirtualScreenFluxResizeCallback twice.
            // PreInitialize assigns true here, which is how the callback is first registered.
            set
            {
                virtualScreenAutoFitEnabled = value;
                // The log format takes an integer, so the bool is passed as 1 or 0.
                FluxLogger.InfoP("virtualScreenAutoFitEnabled:[%d1]", virtualScreenAutoFitEnabled ? 1 : 0);
                if (virtualScreenAutoFitEnabled)
                {
                    VirtualScreenLinker.Instance().SetVirtualScreenFluxResizeCallback(VirtualScreenWindowChanged);
                }
                else
                {
                    VirtualScreenLinker.Instance().RemoveVirtualScreenFluxResizeCallback(VirtualScreenWindowChanged);
                }
            }
        }

        /// <summary>
        /// True from the start of Initialize until CleanUp. Initialize returns early while it is
        /// set, and CleanUp does nothing while it is clear.
        /// </summary>
        private static bool componentEntryInitialized = false;

        /// <summary>
        /// Holds the task started by PreInitializeAsync until Initialize waits on it and sets the
        /// field back to null.
        /// </summary>
        private static Task preInitializeTask = null;

        /// <summary>
        /// Set at the entry of PreInitialize and never cleared in this class, so pre-initialization
        /// happens once per process, through whichever path reaches it first.
        /// </summary>
        private static bool preInitialized = false;

        /// <summary>
        /// Backs DeviceChangeUtilEnable and records whether this class currently has
        /// InputDeviceManager initialized.
        /// </summary>
        private static bool newTouchEnabled = false;

        /// <summary>
        /// Set before the registration calls in ComponentEntryPreLoad and never cleared, so
        /// templates, presets and color presets are registered only once, even across CleanUp and
        /// re-initialization.
        /// </summary>
        private static bool preLoaded = false;

        /// <summary>
        /// Starts true. PreInitialize also assigns true through the property, and that assignment
        /// registers the resize callback.
        /// </summary>
        private static bool virtualScreenAutoFitEnabled = true;

        /// <summary>
        /// Does the work for the three public overloads. Order matters here: pre-initialization
        /// finishes before the window check and scale setup, and the thread ID is recorded last.
        /// </summary>
        private static void Initialize(float scaleFactor, string customColorPath = null)
        {
            FluxLogger.ErrorP("ComponentEntry:Initialize:S");

            // A repeated call returns before doing anything, so its color path is not applied.
            if (componentEntryInitialized)
            {
                return;
            }

            // Set before the rest runs. If a later step throws, such as the window check, the flag
            // stays set and further Initialize calls return at once; only CleanUp clears it.
            componentEntryInitialized = true;

            NUIAnalyzer.Initialize();

            // Registers the assembly that defines Layout with NUIApplication.
            NUIApplication.RegisterAssembly(typeof(Layout).GetTypeInfo().Assembly);

            // Three cases apply. With no PreInitializeAsync call, both fields are clear and
            // PreInitialize runs here inline, without FluxApplication.Preinitialize. With a
            // pending task, this step is skipped and the task is awaited below. After CleanUp and
            // a new Initialize, the task is null and preInitialized is true, so neither branch
            // runs.
            if (preInitializeTask == null && preInitialized == false)
            {
                PreInitialize(customColorPath);
            }

            if (preInitializeTask != null)
            {
                // Blocks the calling thread until the pool thread finishes, so registrations and
                // color tables are complete before the rest of Initialize runs. The field is then
                // cleared so the finished task is not held.
                preInitializeTask.Wait();
                preInitializeTask = null;
            }

            // Checked after pre-initialization, so a failure here still leaves the preload and
            // color work done. The message includes the current thread's managed ID.
            if (!Window.IsInstalled())
            {
                throw new Exception($"Window is not installed or ComponentEntry is called in {Thread.CurrentThread.ManagedThreadId})");
            }

            // Sets UIConfig.ScaleFactor and the ResourceUtility resolution flags from the
            // display's scale factor.
            InitializeScaleFactor();

            /* set Threshold of global gesture
             * value : ms
            */
            GestureOptions.Instance.SetDoubleTapTimeout(Constant.DOUBLETAP_TIMEOUT);
            GestureOptions.Instance.SetLongPressMinimumHoldingTime(Constant.MINIMUM_LONGPRESS_HOLDTIME);

            // Set again here, not only in PreInitialize, because CleanUp clears it and a
            // re-initialization skips PreInitialize.
            ResourceUtility.IsFlux = true;

            /* Setup default broken images */
            StyleManager.SetBrokenImage(
                StyleManager.BrokenImageType.Small,
                ResourceUtility.GetCommonResourcePath("i_img_sw_error/i_img_sw_error_s.9.webp"));
            // Small, Normal and Large each get their own image from the same common resource
            // folder, told apart by the _s, _m and _l suffixes.
            StyleManager.SetBrokenImage(
                StyleManager.BrokenImageType.Normal,
                ResourceUtility.GetCommonResourcePath("i_img_sw_error/i_img_sw_error_m.9.webp"));
            StyleManager.SetBrokenImage(
                StyleManager.BrokenImageType.Large,
                ResourceUtility.GetCommonResourcePath("i_img_sw_error/i_img_sw_error_l.9.webp"));
            FluxLogger.InfoP("Set default broken image");

            // Installs AutoFocusAlgorithm as the focus manager's custom algorithm; CleanUp
            // restores null.
            FocusManager.Instance.SetCustomAlgorithm(AutoFocusAlgorithm.Instance);

            RepeatKeyManager.Instance.Initialize();

            // Subscribing before reading the current value means a change that lands between the
            // two steps still reaches the handler. Reading the value now covers the case where no
            // change event ever fires.
            AccessibilityManager.Instance.PreHighContrastChanged += OnHighContrastChanged;
            ResourceUtility.IsHighContrast = SystemProperty.Instance.HighContrast;

            // Paired with UIScaleManager.CleanUp in CleanUp.
            UIScaleManager.Instance.Initialize();

            // The hint is sent only to Window.Instance; other windows of the application get no
            // hint here.
            Window.Instance.AddAuxiliaryHint("wm.virtualscreen.flux.resize", "enable");
            // Goes through the property, so InputDeviceManager.Initialize is called only if input
            // devices are not already enabled.
            DeviceChangeUtilEnable = true;
            // Overwrites any ID recorded by a preload that ran on a pool thread, so the final
            // value names the thread that called Initialize.
            WorkingThreadID = Thread.CurrentThread.ManagedThreadId;
            FluxLogger.ErrorP("ComponentEntry:Initialize:E, Final WorkingThreadID:{%d1}", WorkingThreadID);
        }

        /// <summary>
        /// Copies the display scale into UIConfig and derives resource flags from it. A scale of
        /// 2.0 gives IsHighDimension true and Resolution1920. A scale of 0.625 gives
        /// IsHighDimension false and Resolution1280. A scale of 1.0 matches neither branch, so
        /// IsHighDimension is false and Resolution keeps whatever value it already had.
        /// </summary>
        private static void InitializeScaleFactor()
        {
            UIConfig.ScaleFactor = DisplayMetrics.Instance.ScaleFactor;

            // Reset first so that a later run on a display not at 2.0 does not keep a true value
            // from an earlier run.
            ResourceUtility.IsHighDimension = false;

            if (UIConfig.ScaleFactor == ScaleFactorFor4K)
            {
                ResourceUtility.IsHighDimension = true;
                ResourceUtility.Resolution = ResourceUtility.Resolutions.Resolution1920;
            }
            else if (UIConfig.ScaleFactor == ScaleFactorFor720P)
            {
                ResourceUtility.Resolution = ResourceUtility.Resolutions.Resolution1280;
            }
        }

        /// <summary>
        /// Wraps newTouchEnabled so that each change of state calls InputDeviceManager.Initialize
        /// or CleanUp exactly once.
        /// </summary>
        private static bool DeviceChangeUtilEnable
        {
            get
            {
                return newTouchEnabled;
            }
            set
            {
                // Assigning the current value does nothing, so this setter never runs
                // InputDeviceManager's Initialize or CleanUp twice in a row.
                if (newTouchEnabled == value)
                {
                    return;
                }

                newTouchEnabled = value;

                if (newTouchEnabled)
                {
                    InputDeviceManager.Instance.Initialize();
                }
                else
                {
                    InputDeviceManager.Instance.CleanUp();
                }
            }
        }

        /// <summary>
        /// Called when high-contrast mode if changed.
        /// </summary>
        /// <param name="sender">Not using</param>
        /// <param name="e">Not using</param>
        private static void OnHighContrastChanged(object sender, EventArgs e)
        {
            // Ignores the event arguments and rereads the system property, so the flag takes the
            // setting's value at the time of the event.
            ResourceUtility.IsHighContrast = SystemProperty.Instance.HighContrast;
        }

        /// <summary>
        /// Runs at most once per process: inline from Initialize, or on a pool thread from
        /// PreInitializeAsync, where async is true.
        /// </summary>
        private static void PreInitialize(string customColorPath = null, bool async = false)
        {
            // Raised at entry, before any step that could throw, so a failure part-way through
            // still blocks a second pre-initialization.
            preInitialized = true;
            FluxLogger.ErrorP("Preinitialize:S async : %d1,", async ? 1 : 0);

            if (async)
            {
                FluxLogger.InfoP("FluxApplication-Preinitialize:S");
                // Called only on the async path; the inline path from Initialize does not run it.
                FluxApplication.Preinitialize();
            }

            // Performs the registrations once. If Preload already ran them, this call only records
            // the thread ID.
            ComponentEntryPreLoad();

            ResourceUtility.IsFlux = true;
            // Read here so the flag holds the system value before Initialize runs; Initialize
            // reads it again after subscribing to changes.
            ResourceUtility.IsHighContrast = SystemProperty.Instance.HighContrast;

            // A null path skips both tables. Otherwise each file name is appended after a slash:
            // for "colors", the files checked are "colors/principle_colortable.json" and then
            // "colors/app_custom_colortable.json".
            if (customColorPath != null)
            {
                // A missing file is logged and skipped without an exception, and the second file
                // is still checked.
                if (File.Exists(customColorPath + "/principle_colortable.json"))
                {
                    ColorChipTable.Instance.UpdateColorChipTable(customColorPath + "/principle_colortable.json");
                }
                else
                {
                    FluxLogger.ErrorP("principle_colortable.json doesn't exist");
                }

                if (File.Exists(customColorPath + "/app_custom_colortable.json"))
                {
                    // Applied after the principle table, so both updates reach the same
                    // ColorChipTable singleton in that order.
                    ColorChipTable.Instance.UpdateColorChipTable(customColorPath + "/app_custom_colortable.json");
                }
                else
                {
                    FluxLogger.ErrorP("app_custom_colortable.json doesn't exist");
                }
            }

            // Assigning through the property registers the virtual-screen resize callback; on the
            // async path this happens on the pool thread.
            VirtualScreenAutoFitEnabled = true;

            FluxLogger.ErrorP("Preinitialize:E");
        }

        /// <summary>
        /// Guarded by preLoaded, so Preload, PreInitialize or both can call it.
        /// </summary>
        private static void ComponentEntryPreLoad()
        {
            // Recorded before the preLoaded check, so even a skipped call updates WorkingThreadID
            // to the caller's thread.
            WorkingThreadID = Thread.CurrentThread.ManagedThreadId;
            FluxLogger.InfoP("Start in WorkingThreadID :%d1, preloaded: %d2", WorkingThreadID, preLoaded ? 1 : 0);
            if (preLoaded)
            {
                FluxLogger.InfoP("Preloaded Skip");
            }
            else
            {
                // Set before the registration calls, so a throw inside them still marks the
                // preload as done and it is not retried.
                preLoaded = true;
                // FeatureManager is initialized ahead of the registrations, which then run in this
                // order: templates, component presets, color presets.
                FeatureManager.Initialize();
                RegisterTemplate();
                RegisterPreset();
                RegisterColorPreset();
            }
        }

        /// <summary>
        /// Resize callback handed to VirtualScreenLinker. It receives the new virtual-screen width,
        /// height and a follow-ratio flag, and recomputes geometry for each window in the
        /// application's current window list.
        /// </summary>
        private static void VirtualScreenWindowChanged(int width, int height, bool followRatio)
        {
            List<Window> windowList = Application.GetWindowList();
            foreach (var window in windowList)
            {
                var result = WindowGeometryManager.VirtualScreen.Instance.CalculateWindowGeometry(window, width, height, followRatio);
                // A window whose geometry cannot be calculated is logged and the loop moves on, so
                // one failure does not stop the remaining windows.
                if (result == false)
                {
                    FluxLogger.ErrorP("Failed to calculate virtual screen window geometry");
                    continue;
                }
            }
        }

        /// <summary>
        /// Maps each name to a component preset type in PresetManager. Types are passed here rather
        /// than instances, unlike the color presets.
        /// </summary>
        private static void RegisterPreset()
        {
            FluxLogger.ErrorP("RegisterPreset");
            PresetManager.RegisterPreset("I_UIPlate", typeof(UIPlateRect));
            PresetManager.RegisterPreset("I_UIPlateRoundRect", typeof(UIPlateRoundRect));
            PresetManager.RegisterPreset("I_UIPlateRound", typeof(UIPlateRound));
            PresetManager.RegisterPreset("C_ButtonBasicText_01", typeof(CButtonBasicText01));
            PresetManager.RegisterPreset("C_ButtonBasicText_02", typeof(CButtonBasicText02));
            PresetManager.RegisterPreset("C_ButtonBasicText_03", typeof(CButtonBasicText03));
            PresetManager.RegisterPreset("C_ButtonBasicIcon_01", typeof(CButtonBasicIcon01));
            PresetManager.RegisterPreset("C_ButtonBasicIcon_02", typeof(CButtonBasicIcon02));
            PresetManager.RegisterPreset("C_ButtonDropdown_01", typeof(CButtonDropdown01));
            PresetManager.RegisterPreset("C_ButtonToggleText_01", typeof(CButtonBasicText01));
            PresetManager.RegisterPreset("C_ButtonToggleIcon_01", typeof(CButtonToggleIcon01));
            PresetManager.RegisterPreset("C_ButtonToggleIcon_02", typeof(CButtonToggleIcon02));
            PresetManager.RegisterPreset("C_ButtonToggleIcon_03", typeof(CButtonToggleIcon03));
            PresetManager.RegisterPreset("C_TextBoxSingleLine_01", typeof(CTextBoxSingleLine01));
            PresetManager.RegisterPreset("C_TextBoxMultiLine_01", typeof(CTextBoxMultiLine01));
            PresetManager.RegisterPreset("C_TextArea_01", typeof(CTextArea01));
            PresetManager.RegisterPreset("C_TextArea_02", typeof(CTextArea02));
            PresetManager.RegisterPreset("C_ImageTileBasic_01", typeof(CImageTileBasic01));
            PresetManager.RegisterPreset("C_ImageTileBasic_02", typeof(CImageTileBasic02));
            PresetManager.RegisterPreset("C_ImageTileBasic_03", typeof(CImageTileBasic03));
            PresetManager.RegisterPreset("C_ImageTileOverlay_01", typeof(CImageTileOverlay01));
            PresetManager.RegisterPreset("C_ImageTileOverlay_02", typeof(CImageTileOverlay02));
            PresetManager.RegisterPreset("C_ImageTileOverlay_03", typeof(CImageTileOverlay03));
            PresetManager.RegisterPreset("C_ImageTileBottom_01", typeof(CImageTileBottom01));
            PresetManager.RegisterPreset("C_ImageTileBottom_02", typeof(CImageTileBottom02));
            PresetManager.RegisterPreset("C_ImageTileBottom_03", typeof(CImageTileBottom03));
            PresetManager.RegisterPreset("C_ImageTileBottom_04", typeof(CImageTileBottom04));
            PresetManager.RegisterPreset("C_ImageTileBottom_05", typeof(CImageTileBottom05));
            PresetManager.RegisterPreset("C_ImageTileBottom_06", typeof(CImageTileBottom06));
            PresetManager.RegisterPreset("C_InputFieldW_01", typeof(CInputFieldWide));
            PresetManager.RegisterPreset("C_InputFieldS_01", typeof(CInputFieldStack));
            PresetManager.RegisterPreset("C_InputFieldM_01", typeof(CInputFieldMultiLine));
            PresetManager.RegisterPreset("C_PIN1Line_01", typeof(CPin1Line));
            PresetManager.RegisterPreset("C_PIN2Line_01", typeof(CPin2Line));
            PresetManager.RegisterPreset("C_InfoTray_01", typeof(CInfoTray01));
            PresetManager.RegisterPreset("C_TextTileSingleLine_01", typeof(CTextTileSingleLine01));
            PresetManager.RegisterPreset("C_TextTileSingleLine_02", typeof(CTextTileSingleLine02));
            PresetManager.RegisterPreset("C_TextTileSingleLine_03", typeof(CTextTileSingleLine03));
            PresetManager.RegisterPreset("C_TextTileSingleLine_04", typeof(CTextTileSingleLine04));
            PresetManager.RegisterPreset("C_TextTileDoubleLine_01", typeof(CTextTileDoubleLine01));
            PresetManager.RegisterPreset("C_TextTileDoubleLine_02", typeof(CTextTileDoubleLine02));
            PresetManager.RegisterPreset("C_TextTileDoubleLine_03", typeof(CTextTileDoubleLine03));
            PresetManager.RegisterPreset("C_TextTileDoubleLine_04", typeof(CTextTileDoubleLine04));
            PresetManager.RegisterPreset("C_TextTileComplex_01", typeof(CTextTileComplex01));
            PresetManager.RegisterPreset("C_TextTileComplex_02", typeof(CTextTileComplex02));
            PresetManager.RegisterPreset("C_TextTileComplex_03", typeof(CTextTileComplex03));
            PresetManager.RegisterPreset("C_TextTileComplex_04", typeof(CTextTileComplex04));
            PresetManager.RegisterPreset("C_TextTileComplex_05", typeof(CTextTileComplex05));
            PresetManager.RegisterPreset("C_TextTileTripleLine_01", typeof(CTextTileTripleLine01));
            PresetManager.RegisterPreset("C_TextTileTripleLine_02", typeof(CTextTileTripleLine02));
            PresetManager.RegisterPreset("C_TooltipSingleLine_01", typeof(CTooltipSingleLine01));
            PresetManager.RegisterPreset("C_TooltipSingleLine_02", typeof(CTooltipSingleLine02));
            PresetManager.RegisterPreset("C_TooltipMultiLine_01", typeof(CTooltipMultiLine01));
            PresetManager.RegisterPreset("C_TooltipMultiLine_02", typeof(CTooltipMultiLine02));
            PresetManager.RegisterPreset("C_TooltipDoubleLine_01", typeof(CTooltipDoubleLine01));
            PresetManager.RegisterPreset("C_TooltipDoubleLine_02", typeof(CTooltipDoubleLine02));
            PresetManager.RegisterPreset("C_ScrollBarH_01", typeof(CScrollBarH01));
            PresetManager.RegisterPreset("C_ScrollBarTouchH_01", typeof(CScrollBarTouchH01));
            PresetManager.RegisterPreset("C_ScrollBarV_01", typeof(CScrollBarV01));
            PresetManager.RegisterPreset("C_ScrollBarTouchV_01", typeof(CScrollBarTouchV01));
            PresetManager.RegisterPreset("C_CheckBox_01", typeof(CCheckBox01));
            PresetManager.RegisterPreset("C_RadioButton_01", typeof(CRadioButton01));
            PresetManager.RegisterPreset("C_Switch_01", typeof(CSwitch01));
            PresetManager.RegisterPreset("C_StepIndicator_01", typeof(CStepIndicator01));
            PresetManager.RegisterPreset("C_Header_01", typeof(CHeader01));
            PresetManager.RegisterPreset("C_Header_02", typeof(CHeader02));
            PresetManager.RegisterPreset("C_Header_03", typeof(CHeader03));
            PresetManager.RegisterPreset("C_BasicSliderH_01", typeof(CBasicSliderH01));
            PresetManager.RegisterPreset("C_BasicSliderH_02", typeof(CBasicSliderH02));
            PresetManager.RegisterPreset("C_BasicSliderV_01", typeof(CBasicSliderV01));
            PresetManager.RegisterPreset("C_LevelSliderH_01", typeof(CLevelSliderH01));
            PresetManager.RegisterPreset("C_PlaybackSlider_01", typeof(CPlaybackSlider01));
            PresetManager.RegisterPreset("C_StepIndicator_02", typeof(CStepIndicator02));
            PresetManager.RegisterPreset("C_StepIndicator_01_ComponentArea", typeof(CStepIndicator01ComponentArea));
            PresetManager.RegisterPreset("C_Pagination_01", typeof(CPagination01));
            PresetManager.RegisterPreset("C_TimelinePagination_01", typeof(CTimelinePagination01));
            PresetManager.RegisterPreset("C_SpinControlH_01", typeof(CSpinControlH01));
            PresetManager.RegisterPreset("C_SpinControlV_01", typeof(CSpinControlV01));
            PresetManager.RegisterPreset("P_DatePicker_01", typeof(PDatePicker01));
            PresetManager.RegisterPreset("P_TimePicker_01", typeof(PTimePicker01));
            PresetManager.RegisterPreset("P_BasicPicker_01", typeof(PBasicPicker01));
            PresetManager.RegisterPreset("P_ListH_01", typeof(PListH01));
            PresetManager.RegisterPreset("P_ListH_02", typeof(PListH02));
            PresetManager.RegisterPreset("P_ListV_01", typeof(PListV01));
            PresetManager.RegisterPreset("P_GridH_01", typeof(PGridH01));
            PresetManager.RegisterPreset("P_GridV_01", typeof(PGridV01));
            PresetManager.RegisterPreset("P_ListOption_01", typeof(PListOption01));
            PresetManager.RegisterPreset("P_ListOption_02", typeof(PListOption02));
            PresetManager.RegisterPreset("C_ScrollViewH_01", typeof(CScrollViewH01));
            PresetManager.RegisterPreset("C_ScrollViewV_01", typeof(CScrollViewV01));
            PresetManager.RegisterPreset("C_ScrollViewV_02", typeof(CScrollViewV02));
            PresetManager.RegisterPreset("C_Loading_01", typeof(CLoading01));
            PresetManager.RegisterPreset("C_ProgressBarWide_01", typeof(CProgressBarWide01));
            PresetManager.RegisterPreset("C_ProgressBarWide_02", typeof(CProgressBarWide02));
            PresetManager.RegisterPreset("C_ProgressBarStack_01", typeof(CProgressBarStack01));
            PresetManager.RegisterPreset("C_ProgressCircle_01", typeof(CProgressCircle01));
            PresetManager.RegisterPreset("C_ProgressCircle_02", typeof(CProgressCircle02));
            PresetManager.RegisterPreset("P_PopupToast_01", typeof(PPopupToast01));
            PresetManager.RegisterPreset("P_PopupToast_02", typeof(PPopupToast02));
            PresetManager.RegisterPreset("P_PopupToast_03", typeof(PPopupToast03));
            PresetManager.RegisterPreset("P_PopupBasicBottom_01", typeof(PPopupBasicBottom01));
            PresetManager.RegisterPreset("P_PopupBasicBottom_02", typeof(PPopupBasicBottom02));
            PresetManager.RegisterPreset("P_PopupLargeBottom_01", typeof(PPopupLargeBottom01));
            PresetManager.RegisterPreset("P_PopupLargeBottom_02", typeof(PPopupLargeBottom02));
            PresetManager.RegisterPreset("P_PopupBasicRight_01", typeof(PPopupBasicRight01));
            PresetManager.RegisterPreset("P_PopupBasicRight_02", typeof(PPopupBasicRight02));
            PresetManager.RegisterPreset("P_PopupLargeRight_01", typeof(PPopupLargeRight01));
            PresetManager.RegisterPreset("P_PopupLargeRight_02", typeof(PPopupLargeRight02));
            PresetManager.RegisterPreset("P_PopupSmallBottom_01", typeof(PPopupSmallBottom01));
            PresetManager.RegisterPreset("P_PopupExLargeBottom_01", typeof(PPopupExLargeBottom01));
            PresetManager.RegisterPreset("P_PopupExLargeBottom_02", typeof(PPopupExLargeBottom02));
            PresetManager.RegisterPreset("P_PopupExLargeRight_01", typeof(PPopupExLargeRight01));
            PresetManager.RegisterPreset("P_PopupExLargeRight_02", typeof(PPopupExLargeRight02));
            PresetManager.RegisterPreset("P_TabH_01", typeof(PTabH01));
            PresetManager.RegisterPreset("P_TabV_01", typeof(PTabV01));
            PresetManager.RegisterPreset("P_TabH_02", typeof(PTabH02));
            PresetManager.RegisterPreset("P_TabH_03", typeof(PTabH03));
            PresetManager.RegisterPreset("P_TabH_04", typeof(PTabH04));
            PresetManager.RegisterPreset("P_Banner_01", typeof(PBanner));
            PresetManager.RegisterPreset("P_BannerBase", typeof(PBannerBase));
            PresetManager.RegisterPreset("P_ButtonBanner_01", typeof(PButtonBanner01));
            PresetManager.RegisterPreset("P_FullBanner_01", typeof(PFullBanner01));
            PresetManager.RegisterPreset("P_GalleryBanner_01", typeof(PGalleryBanner01));
            PresetManager.RegisterPreset("I_BarV_BG", typeof(BarVBackground));
            PresetManager.RegisterPreset("I_BarV_Current", typeof(BarVCurrent));
            PresetManager.RegisterPreset("I_BarV_Progress", typeof(BarVProgress));
            PresetManager.RegisterPreset("I_BarV_Preloading", typeof(BarVPreloading));
            PresetManager.RegisterPreset("I_BarV_Recording", typeof(BarVRecording));
            PresetManager.RegisterPreset("I_BarV_Scroll", typeof(BarVScroll));
            PresetManager.RegisterPreset("I_BarH_BG", typeof(BarHBackground));
            PresetManager.RegisterPreset("I_BarH_Current", typeof(BarHCurrent));
            PresetManager.RegisterPreset("I_BarH_Progress", typeof(BarHProgress));
            PresetManager.RegisterPreset("I_BarH_Preloading", typeof(BarHPreloading));
            PresetManager.RegisterPreset("I_BarH_Recording", typeof(BarHRecording));
            PresetManager.RegisterPreset("I_BarH_Scroll", typeof(BarHScroll));
            PresetManager.RegisterPreset("I_BarVTouch_BG", typeof(BarVTouchBackground));
            PresetManager.RegisterPreset("I_BarVTouch_Scroll", typeof(BarVTouchScroll));
            PresetManager.RegisterPreset("I_BarHTouch_BG", typeof(BarHTouchBackground));
            PresetManager.RegisterPreset("I_BarHTouch_Scroll", typeof(BarHTouchScroll));
            PresetManager.RegisterPreset("C_VirtualScreenComponent_01", typeof(VirtualScreenComponentPreset));
            PresetManager.RegisterPreset("C_Media_01", typeof(CMedia01));
            PresetManager.RegisterPreset("C_OpenView_01", typeof(COpenView01));
            PresetManager.RegisterPreset("C_OpenView_02", typeof(COpenView02));
            PresetManager.RegisterPreset("P_WindowFooter_01", typeof(PWindowFooterPreset));
            PresetManager.RegisterPreset("P_WindowHeader_01", typeof(PWindowHeaderPreset));
            PresetManager.RegisterPreset("I_Icon_Arrow_XS", typeof(IIconArrowXS));
            PresetManager.RegisterPreset("I_Icon_Arrow_S", typeof(IIconArrowS));
            PresetManager.RegisterPreset("I_Icon_Arrow_M", typeof(IIconArrowM));
            PresetManager.RegisterPreset("I_Icon_Arrow_L", typeof(IIconArrowL));
            PresetManager.RegisterPreset("I_ButtonArrow_Right", typeof(IButtonArrowRight));
            PresetManager.RegisterPreset("I_ButtonArrow_Down", typeof(IButtonArrowDown));
            PresetManager.RegisterPreset("I_ButtonArrow_Left", typeof(IButtonArrowLeft));
            PresetManager.RegisterPreset("I_ButtonArrow_Up", typeof(IButtonArrowUp));
        }

        /// <summary>
        /// Unlike the other two registration methods, this creates one instance per name at
        /// registration time and hands that object to ColorPresetManager.
        /// </summary>
        private static void RegisterColorPreset()
        {
            FluxLogger.ErrorP("RegisterColorPreset");
            ColorPresetManager.RegisterColorPreset("CP_Info1100", new CPInfo1100());
            ColorPresetManager.RegisterColorPreset("CP_Info190", new CPInfo190());
            ColorPresetManager.RegisterColorPreset("CP_Info180", new CPInfo180());
            ColorPresetManager.RegisterColorPreset("CP_Info170", new CPInfo170());
            ColorPresetManager.RegisterColorPreset("CP_Info160", new CPInfo160());
            ColorPresetManager.RegisterColorPreset("CP_Info150", new CPInfo150());
            ColorPresetManager.RegisterColorPreset("CP_Info2100", new CPInfo2100());
            ColorPresetManager.RegisterColorPreset("CP_Info1100A", new CPInfo1100A());
            ColorPresetManager.RegisterColorPreset("CP_Info180A", new CPInfo180A());
            ColorPresetManager.RegisterColorPreset("CP_Info3100", new CPInfo3100());
            ColorPresetManager.RegisterColorPreset("CP_Plane220", new CPPlane220());
            ColorPresetManager.RegisterColorPreset("CP_Plane200", new CPPlane200());
            ColorPresetManager.RegisterColorPreset("CP_Plane200_Tile_FS", new CPPlane200TileFS());
            ColorPresetManager.RegisterColorPreset("CP_Plane220_Tile_FS", new CPPlane220TileFS());
            ColorPresetManager.RegisterColorPreset("CP_Plane230", new CPPlane230());
            ColorPresetManager.RegisterColorPreset("CP_Plane270", new CPPlane270());
            ColorPresetManager.RegisterColorPreset("CP_Plane270_BTN_FS", new CPPlane270BtnFS());
            ColorPresetManager.RegisterColorPreset("CP_Plane_BTN_FS", new CPPlaneBtnFS());
            ColorPresetManager.RegisterColorPreset("CP_Plane_PopupBTN_FS", new CPPlanePopupBtnFS());
            ColorPresetManager.RegisterColorPreset("CP_Plane280", new CPPlane280());
            ColorPresetManager.RegisterColorPreset("CP_Plane200A", new CPPlane200A());
            ColorPresetManager.RegisterColorPreset("CP_Plane2100", new CPPlane2100());
            ColorPresetManager.RegisterColorPreset("CP_Plane110", new CPPlane110());
            ColorPresetManager.RegisterColorPreset("CP_PlaneInputfield", new CPPlaneInputfield());
            ColorPresetManager.RegisterColorPreset("CP_PlaneDropdown", new CPPlaneDropdown());
            ColorPresetManager.RegisterColorPreset("CP_PlaneDropdown_BTN_FS", new CPPlaneDropdownBtnFS());
            ColorPresetManager.RegisterColorPreset("CP_PlaneMouseArrowItem", new CPPlaneMouseArrowItem());
            ColorPresetManager.RegisterColorPreset("CP_Point1100", new CPPoint1100());
            ColorPresetManager.RegisterColorPreset("CP_Point3100", new CPPoint3100());
            ColorPresetManager.RegisterColorPreset("CP_Point5100", new CPPoint5100());
            ColorPresetManager.RegisterColorPreset("CP_Point6100", new CPPoint6100());
            ColorPresetManager.RegisterColorPreset("CP_Line120", new CPLine120());
            ColorPresetManager.RegisterColorPreset("CP_Line105", new CPLine105());
            ColorPresetManager.RegisterColorPreset("CP_Stroke210", new CPStroke210());
            ColorPresetManager.RegisterColorPreset("CP_PlaneItem_On", new CPPlaneItemOn());
            ColorPresetManager.RegisterColorPreset("CP_PlaneItem_Off", new CPPlaneItemOff());
            ColorPresetManager.RegisterColorPreset("CP_InfoMouseArrowIcon", new CPInfoMouseArrowIcon());
            ColorPresetManager.RegisterColorPreset("CP_Internal_ImageTileCommonBG", new CPImageTileCommonBG());
            ColorPresetManager.RegisterColorPreset("CP_Internal_ImageTileTransparentBG", new CPImageTileTransparentBG());
            ColorPresetManager.RegisterColorPreset("CP_Internal_UIPlateStroke", new CPUIPlateStroke());
            ColorPresetManager.RegisterColorPreset("CP_Line110", new CPLine110());
        }

        /// <summary>
        /// Registers template names with TemplateManager, passing types. It runs first of the three
        /// registration methods in ComponentEntryPreLoad.
        /// </summary>
        private static void RegisterTemplate()
        {
            FluxLogger.ErrorP("RegisterTemplate");
            TemplateManager.RegisterPreset("BigImage1", typeof(BigImage1Preset));
            TemplateManager.RegisterPreset("BigImage2", typeof(BigImage2Preset));
            TemplateManager.RegisterPreset("Details1", typeof(Details1Preset));
            TemplateManager.RegisterPreset("Details2", typeof(Details2Preset));
            TemplateManager.RegisterPreset("StackUp1", typeof(StackUp1Preset));
            TemplateManager.RegisterPreset("StackUp2", typeof(StackUp2Preset));
            TemplateManager.RegisterPreset("StackUp3", typeof(StackUp3Preset));
            TemplateManager.RegisterPreset("Studio", typeof(StudioPreset));
            TemplateManager.RegisterPreset("Terrace", typeof(TerracePreset));
            TemplateManager.RegisterPreset("TType1", typeof(TType1Preset));
            TemplateManager.RegisterPreset("TType2", typeof(TType2Preset));
            TemplateManager.RegisterPreset("VTab", typeof(VTabPreset));
            TemplateManager.RegisterPreset("Window", typeof(WindowPreset));
            TemplateManager.RegisterPreset("Sheet", typeof(SheetPreset));
        }
    }
}
