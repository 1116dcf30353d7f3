/*
 * Builds a full-screen calibration page, reached as one shared instance through Instance.
 * CreateViews attaches an empty, focusable vertical root to the parent layout and starts a
 * one-shot one-second timer. When the timer fires, the title, middle and bottom areas are filled
 * from the page's UI JSON, and their text is sent as a voice guide. OnShow switches the app to
 * full-screen opaque mode and focuses the root, while Resume and Pause show and hide it. Back,
 * Home or Exit leads to OnDestroy, which restores normal mode and disposes every child before the
 * root.
 */
using System.Timers;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Timer = System.Timers.Timer;

using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.TV.App.Menu
{
    class CalibrationView
    {
        /// <summary>
        /// Instance creates this on first access with no locking, and nothing here resets it to
        /// null.
        /// </summary>
        public static CalibrationView viewInstance; //singleton

        /// <summary>
        /// Set by Resume and cleared by Pause and OnDestroy; Pause hides MatLayout only while this
        /// is true.
        /// </summary>
        public bool bCalibrationViewShowing;

        //layout
        private Layout parentLayout = null;
        /// <summary>
        /// Root of the page; it stays null until CreateViews runs and is erased again by OnDestroy,
        /// which is why Resume checks it.
        /// </summary>
        private Layout MatLayout = null;

        //title area
        private Layout TitleArea = null;
        private TextBox ScreenTitle = null;
        //middle area
        private Layout MiddleArea = null;
        private TextBox contentTextBox = null;
        //bottom area
        private Layout BottomArea = null;
        private ImageBox imageone = null;
        private TextBox rightText = null;

        private Layout leftLayout = null;
        private Layout rightLayout = null;

        /// <summary>
        /// Tile passed to CreateViews; GeneratePageUIJson looks up this page's UI JSON with it.
        /// </summary>
        private NSTile root;
        /// <summary>
        /// Read through "as CalibrationUIJson", so if the JSON is of another type every title, text
        /// and image path comes out null instead of throwing.
        /// </summary>
        private PageUIJsonBase UIJson;
        /// <summary>
        /// One-shot timer that delays content creation; it is null again once StopTime has run.
        /// </summary>
        private Timer delayTimer;

        public static CalibrationView Instance
        {
            get
            {
                if (viewInstance == null)
                {
                    viewInstance = new CalibrationView();
                }
                return viewInstance;
            }
        }

        public void Resume()
        {

            FSLogger.InfoC("CalibrationView Resume");
            // Calling Resume before CreateViews or after OnDestroy only logs and leaves the
            // current view unchanged.
            if (MatLayout == null)
            {
                FSLogger.ErrorC("layout is null!!!");
                return;
            }
            CurrentState.CurrentView = AppView.View_Calibration;
            MatLayout.Show();

            bCalibrationViewShowing = true;
        }

        public void Pause()
        {
            FSLogger.InfoC("CalibrationView Pause");

            if (bCalibrationViewShowing)
            {
                MatLayout.Hide();
                bCalibrationViewShowing = false;
            }
        }

        public void OnShow()
        {
            FSLogger.Info("Calibration Show");

            CurrentState.CurrentView = AppView.View_Calibration;
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideFullView);
            AppContextExtension.SetUIType(UIType.Fullscreen);
            Window.Instance.SetOpaqueState(true);
            FocusManager.Instance.SetCurrentFocusView(MatLayout);
        }

        /// <summary>
        /// The parent must be a Layout for MatLayout to be attached; otherwise the root is still
        /// built but added nowhere.
        /// </summary>
        public void CreateViews(object parent, NSTile tile)
        {
            FSLogger.InfoC("CalibrationView CreateViews Start");


            root = tile;

            // Only the first call adopts the parent, so later calls keep adding new roots to that
            // same layout.
            if(parentLayout==null)
            {
                parentLayout = parent as Layout;
                if (parentLayout != null)
                {
                    parentLayout.Name = "";
                }
            }

            UIJson = GeneratePageUIJson();

            // The three areas added later share this root's height with weights 21, 22 and 57,
            // which add up to 100.
            MatLayout = new Layout(LayoutTypes.VERTICAL)
            {
                Focusable = true,
                BackgroundImage = (UIJson as CalibrationUIJson)?.BackgroundImagePath,
                IsScalable = false,
                InheritIsScalable = false
            };
            MatLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            MatLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            MatLayout.LayoutParam.Align = Aligns.Center;
            MatLayout.LayoutParam.ItemGap = 0;

            MatLayout.KeyEvent += OnCalibrationLayoutKeyEvent;
            MatLayout.TouchEvent += OnCalibrationLayoutTouched;

            // In high-contrast mode the root also gets an explicit background color on top of the
            // background image.
            if (CommonFlag.HighContrastFlag)
            {
                MatLayout.BackgroundColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(0x00000000, 1f);
            }

            this.parentLayout?.Add(MatLayout);

            // With AutoReset false, Elapsed fires once, one second after CreateViews, and only
            // then are the areas and texts created.
            delayTimer = new Timer(1000) { AutoReset = false };
            delayTimer.Elapsed += OnTimeout;

            delayTimer.Start();

            MatLayout?.UpdateLayout();
            parentLayout?.UpdateLayout();
            FSLogger.InfoC("CalibrationView CreateViews End");
        }

        /// <summary>
        /// With no SynchronizingObject set, Elapsed runs on a thread-pool thread, so the view work
        /// is handed to FSEventManager.Send instead of being done here.
        /// </summary>
        private void OnTimeout(object source, ElapsedEventArgs e)
        {
            FSLogger.InfoC("OnTimeout");

            FSEventManager.Send(o =>
            {
                // Skips building when OnDestroy has already erased MatLayout before this callback
                // ran.
                if (MatLayout != null)
                {
                    CreateTitleArea();
                    CreateMiddleArea();
                    CreateBottomArea();
                    CalibrationReadVoiceGuide();
                }
                MatLayout?.UpdateLayout();
                // Disposing and nulling the timer here means a later OnDestroy finds no timer and
                // does not stop it twice.
                StopTime();
            }, null);
        }


        /// <summary>
        /// Expects delayTimer to be non-null; it is called only from the timeout callback and from
        /// OnDestroy while the timer is still enabled.
        /// </summary>
        private void StopTime()
        {
            FSLogger.InfoC("StopTime");
            delayTimer.Stop();
            delayTimer.Elapsed -= OnTimeout;
            delayTimer.Dispose();
            delayTimer = null;
        }

        private void CreateTitleArea()
        {
            TitleArea = new Layout(LayoutTypes.LayoutFrame);
            TitleArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            TitleArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            TitleArea.LayoutParam.Weight = 21;
            TitleArea.LayoutParam.Align = Aligns.Bottom;
            TitleArea.LayoutParam.Padding.Left = 8;
            TitleArea.LayoutParam.Padding.Right = 8;

            MatLayout.Add(TitleArea);

            // Single-line title centered in the frame; its text comes from the JSON Title and may
            // be null.
            ScreenTitle = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(189, 18),
                PointSize = Constant.T56,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                Text = (UIJson as CalibrationUIJson)?.Title
            };

            ScreenTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            ScreenTitle.LayoutParam.ItemAlign = Aligns.Center;
            TitleArea.Add(ScreenTitle);
        }

        private void CreateMiddleArea()
        {
            MiddleArea = new Layout(LayoutTypes.LayoutFrame);
            MiddleArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            MiddleArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            MiddleArea.LayoutParam.Weight = 22;
            MiddleArea.LayoutParam.Align = Aligns.Top;
            MiddleArea.LayoutParam.Padding.Left = 8;
            MiddleArea.LayoutParam.Padding.Right = 8;

            MatLayout.Add(MiddleArea);

            contentTextBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(189, 30),
                PointSize = Constant.T32,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                Text = (UIJson as CalibrationUIJson)?.ContentText
            };

            contentTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            MiddleArea.Add(contentTextBox);
        }

        private void CreateBottomArea()
        {
            BottomArea = new Layout(LayoutTypes.LayoutLinear);
            BottomArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            BottomArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            BottomArea.LayoutParam.Weight = 57;
            BottomArea.LayoutParam.Align = Aligns.Top;
            BottomArea.LayoutParam.Padding.Left = 8;
            BottomArea.LayoutParam.Padding.Right = 8;
            BottomArea.LayoutParam.ItemGap = 0;

            MatLayout.Add(BottomArea);

            // The fixed-width left box holds the 51 by 51 image, and the right box wraps its text,
            // growing from 48 up to 107 units wide.
            leftLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                UnitSize = new UnitSize(71, 51)
            };

            leftLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            leftLayout.LayoutParam.Align = Aligns.Center;
            BottomArea.Add(leftLayout);

            imageone = new ImageBox
            {
                UnitSize = new UnitSize(51, 51),
                ResourceUrl = (UIJson as CalibrationUIJson)?.ImagePath,
                BackgroundColor = Color.White
            };
            leftLayout.Add(imageone);

            rightLayout = new Layout(LayoutTypes.LayoutLinear)
            {
                UnitSize = new UnitSize(48, 51),
                MaximumUnitSize = new UnitSize(107, 51)
            };

            rightLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContent;
            rightLayout.LayoutParam.Align = Aligns.TopLeft;
            BottomArea.Add(rightLayout);

            rightText = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(48, 30),
                Text = (UIJson as CalibrationUIJson)?.DeviceNameText,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Begin
            };

            rightText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            rightLayout.Add(rightText);
        }

        /// <summary>
        /// Handles only key-down of Back, Home or Exit, tearing the page down first. Back then
        /// returns focus to the page, while Home and Exit hide the whole page. Returning false lets
        /// every other key pass on.
        /// </summary>
        private bool OnCalibrationLayoutKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.InfoC("OnCalibrationLayoutKeyEvent");

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    OnDestroy();
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.FocusToPage);
                    return true;
                }
                else if (e.Key.KeyPressedName == "XF86Home" || e.Key.KeyPressedName == "XF86Exit")
                {
                    OnDestroy();
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HidePage);
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Consumes every touch so that none reaches the views under this full-screen page.
        /// </summary>
        private bool OnCalibrationLayoutTouched(object source, View.TouchEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Returns null when the JSON is not a MenuPageUIJsonBase, which leaves every value taken
        /// from UIJson null.
        /// </summary>
        private MenuPageUIJsonBase GeneratePageUIJson()
        {
            FSLogger.InfoC("CalibrationView GeneratePageUIJson");
            PageUIJsonBase pageJson = Singleton<ResourceManager>.GetInstance().GetPageUIJson(root);

            return pageJson as MenuPageUIJsonBase;
        }

        /// <summary>
        /// Unhooks the root's events, then restores the full view, the normal UI type and a
        /// non-opaque window, then disposes the leaves before their containers and MatLayout last.
        /// CreateViews must run again before Resume can show anything.
        /// </summary>
        public void OnDestroy()
        {
            FSLogger.Info("OnDestroy");
            // Only a timer that has not yet fired is stopped here.
            if (delayTimer?.Enabled == true)
            {
                StopTime();
            }
            if (MatLayout != null)
            {
                MatLayout.KeyEvent -= OnCalibrationLayoutKeyEvent;
                MatLayout.TouchEvent -= OnCalibrationLayoutTouched;
            }
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowFullView);
            AppContextExtension.SetUIType(UIType.Normal);
            Window.Instance.SetOpaqueState(false);

            EraseUtil.DisposeAndEraseComponent(ref contentTextBox);
            EraseUtil.DisposeAndEraseComponent(ref imageone);
            EraseUtil.DisposeAndEraseComponent(ref rightText);
            EraseUtil.DisposeAndEraseComponent(ref ScreenTitle);
            EraseUtil.DisposeAndEraseLayout(ref leftLayout);
            EraseUtil.DisposeAndEraseLayout(ref rightLayout);
            EraseUtil.DisposeAndEraseLayout(ref TitleArea);
            EraseUtil.DisposeAndEraseLayout(ref MiddleArea);
            EraseUtil.DisposeAndEraseLayout(ref BottomArea);
            EraseUtil.DisposeAndEraseLayout(ref MatLayout);
            bCalibrationViewShowing = false;
        }

        /// <summary>
        /// Reads ScreenTitle, contentTextBox and rightText, so it must follow the three Create
        /// methods. For example, the texts "A", "B" and "C" give "A, B, C, " with a separator after
        /// each. Nothing is sent while TTS is off.
        /// </summary>
        public void CalibrationReadVoiceGuide()
        {
            FSLogger.Info("ReadVoiceGuide");

            if (CommonFlag.TTSOn == false)
            {
                return;
            }

            string str = ScreenTitle.Text;
            str += ", ";
            str += contentTextBox.Text;
            str += ", ";
            str += rightText.Text;
            str += ", ";

            FSLogger.Info("tts ReadVoiceGuide " + str);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, str);
        }
    }
}
