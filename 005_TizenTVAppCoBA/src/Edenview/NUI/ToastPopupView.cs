/*
 * Shows short on-screen toast messages in three forms: a bottom text toast handed to
 * ShowLauncherToastEvent subscribers, a text popup on a layer this class owns, and an image toast
 * with icon, background and text. Show records the requested position in currentPosition, clears
 * any earlier text popup, builds the matching view and starts one shared timer. The tick, the
 * window-resize handler and the hide methods all read currentPosition to decide what to remove or
 * move. The layer and the image toast are kept between calls and reused. Dispose tears everything
 * down, including the resize subscription.
 */
using System;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using NUI = Tizen.NUI;

    internal class ToastPopupView : IDisposable
    {
        private static ToastPopupView instance;
        /// <summary>
        /// Single shared instance, created on first access and reused afterwards.
        /// </summary>
        public static ToastPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastPopupView();
                }
                return instance;
            }
        }

        /// <summary>
        /// One timer serves every toast. Show sets its Interval before each Start, so the 3000 ms
        /// given here is only an initial value.
        /// </summary>
        private NUI.Timer timer = null;
        private NUI.Layer layer = null;
        /// <summary>
        /// Holds either the bottom toast, which this class never parents, or the popup toast, which
        /// sits inside rect. Only one exists at a time because Show destroys the old one first.
        /// </summary>
        private PopupToast toast = null;
        private Component rect = null;
        /// <summary>
        /// Survives DestroyPopup, so a later image toast updates this view in place instead of
        /// building a new one.
        /// </summary>
        private ImageToastPopup imageToast = null;

        /// <summary>
        /// Position of the most recent Show. The timer tick and AngleChanged both act on it.
        /// </summary>
        private ToastPopup.Position currentPosition = ToastPopup.Position.PositionTextDefault;

        /// <summary>
        /// Receives the bottom text toast. This class sets its anchors and text but leaves adding
        /// it to the scene to the subscriber.
        /// </summary>
        internal event Action<PopupToast> ShowLauncherToastEvent = null;

        private ToastPopupView()
        {
            if (timer == null)
            {
                timer = new NUI.Timer(3000u);
                timer.Tick += OnToastPopupTimerTick;
            }
        }

        public void Show(ToastPopup toastPopup)
        {
            FSLogger.InfoC("%s1", s1: FSLogger.GetEnumName(toastPopup.ToastPosition()));

            currentPosition = toastPopup.ToastPosition();

            // An empty ID stands in when no tile is focused, so the comparison below still works.
            // On the home screen, image toasts are dropped unless the settings tile has focus.
            var focusedTileID = CurrentState.FocusedTile?.ID ?? "";
            if (CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.HomeScreen
                && IsImageToastPopupCase() && focusedTileID != GUIDef.SETTING_TILE_ID)
            {
                FSLogger.ErrorC("ignore home&%s1", s1: FSLogger.GetEnumName(currentPosition));
                return;
            }

            // Removes the previous text toast and stops the timer. The image toast is not touched
            // here.
            DestroyPopup();

            if (currentPosition == ToastPopup.Position.PositionTextBottom)
            {
                FSLogger.DebugC("message=%s1", s1: toastPopup.Message());

                // Passing false gives bottom anchors, which the next lines then override. The top
                // centre of the toast is pinned to its parent's bottom centre.
                CreateToast(GetLineCount(toastPopup.Message()), false);
                toast.MessageText = toastPopup.Message();
                toast.PivotPoint = NUI.PivotPoint.TopCenter;
                toast.ParentOrigin = NUI.ParentOrigin.BottomCenter;
                toast.UpdateLayout();
                ShowLauncherToastEvent?.Invoke(toast);

                TtsPlayer.Play(toastPopup.Message(), TtsPlayer.ContentPosition.ContentPositionTop);
                // Returns before the timer starts, so the bottom toast stays until the next Show
                // or HideToastPopup destroys it.
                return;
            }

            // The layer and its resize subscription are created together, once, and Dispose undoes
            // both together.
            if (layer == null)
            {
                layer = new NUI.Layer();
                NUI.Window.Instance.AddLayer(layer);
                NUI.Window.Instance.Resized += AngleChanged;
            }

            // Raising the layer keeps the toast above any layer added since it was created.
            layer.RaiseToTop();

            if (IsImageToastPopupCase())
            {
                FSLogger.InfoC("%s1 / %s2", s1: toastPopup.ImageUrl(), s2: toastPopup.BGImageUrl());

                if (!string.IsNullOrEmpty(toastPopup.ImageUrl()) && !string.IsNullOrEmpty(toastPopup.BGImageUrl()))
                {
                    // A new image toast starts at opacity 0. It only fades in once its icon
                    // reports a successful load.
                    if (imageToast == null)
                    {
                        imageToast = new ImageToastPopup(toastPopup.Message(), toastPopup.ImageUrl(), toastPopup.BGImageUrl(), toastPopup.ToastPosition());
                        layer.Add(imageToast);
                        imageToast.UpdateLayout();
                    }
                    else
                    {
                        // True means the icon URL changed and a reload is under way, so
                        // ResourceReady will show the toast. False means no reload event will
                        // come, so it is resized and shown here.
                        if (imageToast.UpdateInfo(toastPopup.Message(), toastPopup.ImageUrl(), toastPopup.BGImageUrl()) == false)
                        {
                            imageToast.UpdateSize();
                            imageToast.ShowImageToast();
                        }
                    }
                }
                else
                {
                    // With an image URL or background URL missing, PositionImage stops here with
                    // no speech and no timer. PositionTextImageBottom carries on to speech and the
                    // timer.
                    if (currentPosition == ToastPopup.Position.PositionImage)
                    {
                        return;
                    }
                }
            }
            else
            {
                var lines = GetLineCount(toastPopup.Message());
                // The line count picks the single-line or multi-line template. Only
                // PositionTextDefault is centred in the full window.
                CreatePopup(lines, toastPopup.ToastPosition() == ToastPopup.Position.PositionTextDefault);
                toast.MessageText = toastPopup.Message();

                toast.UpdateLayout();
                toast.Show();
            }

            FSLogger.DebugC("IsWait = %s1, message=%s2", s1: MessageBoxView.Instance.IsWaitToastPopup ? "T" : "F", s2: toastPopup.Message());

            // Speech position depends on whether MessageBoxView is waiting for a toast.
            TtsPlayer.Play(toastPopup.Message(), MessageBoxView.Instance.IsWaitToastPopup ? TtsPlayer.ContentPosition.ContentPositionTop : TtsPlayer.ContentPosition.ContentPositionBottom);
            timer.Interval = GetInterval(toastPopup.ToastPosition(), toastPopup.Timeout());
            timer.Start();
        }

        /// <summary>
        /// True only for the two positions that use ImageToastPopup.
        /// </summary>
        private bool IsImageToastPopupCase()
        {
            return (currentPosition == ToastPopup.Position.PositionTextImageBottom || currentPosition == ToastPopup.Position.PositionImage);
        }

        /// <summary>
        /// Rebuilds rect with the same geometry rules as CreatePopup. Default is the full window.
        /// Otherwise it is a strip beside the folded sidebar: x is SIDEBAR_FOLDED_WIDTH in
        /// left-to-right layouts and 0 in right-to-left, and the height is 70 in portrait or 84
        /// otherwise.
        /// </summary>
        private void AngleChanged(object sender, NUI.Window.ResizedEventArgs e)
        {
            if (rect != null && toast != null)
            {
                rect.UnitPosition = currentPosition == ToastPopup.Position.PositionTextDefault ? new UnitPosition(0, 0) : new UnitPosition(SystemProperty.Instance.UIDirection == UIDirection.RTL ? 0 : GUIDef.SIDEBAR_FOLDED_WIDTH, 0);
                rect.UnitSize = currentPosition == ToastPopup.Position.PositionTextDefault ? new UnitSize(GUIDef.WINDOW_WIDTH, GUIDef.WINDOW_HEIGHT) : new UnitSize(GUIDef.WINDOW_WIDTH - GUIDef.SIDEBAR_FOLDED_WIDTH, CurrentState.PortraitMode ? 70 : 84);
                rect.UpdateLayout();
            }

            if (imageToast != null)
            {
                imageToast.UpdateSize();
            }
        }

        /// <summary>
        /// Only fades the image toast out. The view stays alive for reuse.
        /// </summary>
        public void HideImageToastPopup()
        {
            imageToast?.HideImageToast();
        }

        public void HideToastPopup()
        {
            DestroyPopup();
        }

        /// <summary>
        /// Recomputes the image toast's position from the current window metrics.
        /// </summary>
        public void UpdateImageToastPopup(bool isPartial)
        {
            if (imageToast != null)
            {
                imageToast.UpdateSize();
            }
        }

        /// <summary>
        /// Measures wrapping with a throwaway text box 104 units wide, using the same point size
        /// and weight as the toast text. The box is disposed straight after reading LineCount.
        /// </summary>
        private int GetLineCount(string message)
        {
            TextBox box = new("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(104, 10),
                MultiLine = true,
                PointSize = Constant.T28,
                HorizontalAlign = NUI.HorizontalAlignment.Begin,
                Text = message,
                TextWeight = "QuavilorOneUI_500"
            };
            int lineCount = box.LineCount;
            box.Dispose();

            return lineCount;
        }

        /// <summary>
        /// Both rect and toast are built only when null. Because Show calls DestroyPopup first,
        /// each text popup is built fresh and placed as toast inside rect inside layer.
        /// </summary>
        private void CreatePopup(int lineCount, bool center = true)
        {
            if (rect == null)
            {
                rect = new Component
                {
                    UnitPosition = center ? new UnitPosition(0, 0) : new UnitPosition(SystemProperty.Instance.UIDirection == UIDirection.RTL ? 0 : GUIDef.SIDEBAR_FOLDED_WIDTH, 0),
                    UnitSize = center ? new UnitSize(GUIDef.WINDOW_WIDTH, GUIDef.WINDOW_HEIGHT) : new UnitSize(GUIDef.WINDOW_WIDTH - GUIDef.SIDEBAR_FOLDED_WIDTH, CurrentState.PortraitMode ? 70 : 84)
                };
                layer.Add(rect);
            }

            if (toast == null)
            {
                CreateToast(lineCount, center);
                rect.Add(toast);
            }
        }

        private void CreateToast(int lineCount, bool center = true)
        {
            if (toast == null)
            {
                // Any message that wraps to more than one line gets the multi-line template.
                if (lineCount > 1)
                {
                    toast = new PopupToast("P_PopupToast_03");
                }
                else
                {
                    toast = new PopupToast("P_PopupToast_01");
                }

                toast.Name = "EdenToast";
                toast.UnitSize = new UnitSize(110, 10);
                // Non-focusable, so showing the toast does not move key focus.
                toast.Focusable = false;
                // PositionUsesPivotPoint makes the ParentOrigin and PivotPoint pair decide
                // placement. For example, centre to centre places the toast in the middle of rect.
                toast.PositionUsesPivotPoint = true;
                toast.ParentOrigin = center ? NUI.ParentOrigin.Center : NUI.ParentOrigin.BottomCenter;
                toast.PivotPoint = center ? NUI.PivotPoint.Center : NUI.PivotPoint.BottomCenter;
            }
        }

        /// <summary>
        /// The toast is unparented before disposal, whether its parent is rect or a subscriber's
        /// view. rect is then detached from the layer.
        /// </summary>
        private void DestroyPopup()
        {
            FSLogger.InfoC("destroy");

            if (toast != null)
            {
                toast.Unparent();
                toast.Dispose();
                toast = null;
            }
            if (rect != null)
            {
                layer?.Remove(rect);
                rect.Dispose();
                rect = null;
            }

            // Stopping the timer keeps a stale tick from firing against a newer toast.
            timer?.Stop();
        }


        public void Dispose()
        {
            DestroyPopup();

            // The resize handler is unsubscribed before the layer goes, so AngleChanged is not
            // called during teardown.
            if (layer != null)
            {
                NUI.Window.Instance.Resized -= AngleChanged;
                NUI.Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }

            if (imageToast != null)
            {
                layer?.Remove(imageToast);
                imageToast.Dispose();
                imageToast = null;
            }

            // The Tick handler is detached before disposing the timer.
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning true keeps the NUI timer running. For PositionImage the tick does nothing, and
        /// the timer keeps ticking until DestroyPopup stops it. For the other positions,
        /// DestroyPopup removes the text toast and stops the timer. The bottom image toast is faded
        /// out first.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, NUI.Timer.TickEventArgs args)
        {
            if (currentPosition == ToastPopup.Position.PositionImage)
            {
                return true;
            }

            if (currentPosition == ToastPopup.Position.PositionTextImageBottom)
            {
                HideImageToastPopup();
            }
            DestroyPopup();

            return true;
        }

        /// <summary>
        /// Base times are 5000 ms for text bottom, 10000 ms for text-image bottom and 3000 ms
        /// otherwise. A non-zero timeout replaces the base, and enabled TTS triples the result. For
        /// example, text-image bottom with timeout 0 and TTS on gives 30000 ms, while a 4000 ms
        /// timeout with TTS off gives 4000 ms.
        /// </summary>
        private uint GetInterval(ToastPopup.Position position, uint timeout)
        {
            uint time = 0;

            switch (position)
            {
                case ToastPopup.Position.PositionTextBottom: time = 5000u; break;
                case ToastPopup.Position.PositionTextImageBottom: time = 10000u; break;
                default: time = 3000u; break;
            }

            if (timeout != 0)
            {
                time = timeout;
            }

            if (TtsPlayer.FlagEnable())
            {
                time *= 3;
            }

            return time;
        }

        /// <summary>
        /// Absolute layout holding a 62×20 background that contains an icon area and a text area.
        /// Its Opacity is driven by the fade animations.
        /// </summary>
        private class ImageToastPopup : Layout
        {
            private Layout layoutBG;
            private Layout layoutIcon;
            private Layout layoutText;
            private ImageBox imgBox;
            private TextBox txtBox;

            private string urlIcon;
            private string urlBG;
            private string text;

            private readonly UnitSize defaultSize = new(62, 20);

            /// <summary>
            /// Shared by the fade-in and the fade-out. Its constructor duration is fixed by
            /// whichever of the two runs first.
            /// </summary>
            private FluxAnimation imageAnimation;

            public ImageToastPopup(string text, string urlIcon, string urlBG, ToastPopup.Position position) : base(LayoutTypes.Absolute)
            {
                Opacity = 0;

                this.text = text;
                this.urlIcon = urlIcon;
                this.urlBG = urlBG;

                // Text-image bottom fills the window with 6-unit padding and right alignment.
                // PositionImage takes the background's own size.
                if (position == ToastPopup.Position.PositionTextImageBottom)
                {
                    UnitSize = new UnitSize(GUIDef.WINDOW_WIDTH, GUIDef.WINDOW_HEIGHT);
                    UnitPosition = new UnitPosition(0, 0);

                    LayoutParam.Padding.Top = 6;
                    LayoutParam.Padding.Left = 6;
                    LayoutParam.Padding.Right = 6;
                    IsScalable = false;
                    LayoutParam.Align = Aligns.RIGHT;
                }
                else if (position == ToastPopup.Position.PositionImage)
                {
                    UnitSize = defaultSize;
                }
                else
                {
                    IsScalable = false;
                }

                layoutBG = new(LayoutTypes.Linear)
                {
                    UnitSize = defaultSize,
                    BackgroundImage = urlBG
                };
                // Only PositionImage lets the background scale on its own. That choice also
                // changes the ratio GetUnitPosition computes.
                if (position == ToastPopup.Position.PositionImage)
                {
                    layoutBG.InheritIsScalable = false;
                    layoutBG.IsScalable = true;

                    UnitPosition = GetUnitPosition();
                }
                else
                {
                    layoutBG.IsScalable = false;
                }
                layoutBG.LayoutParam.ItemGap = 0;
                Add(layoutBG);

                layoutIcon = new()
                {
                    UnitSize = new UnitSize(17, 20)
                };
                layoutIcon.LayoutParam.Padding.Left = 4;
                layoutIcon.LayoutParam.Padding.Top = 3;
                layoutBG.Add(layoutIcon);

                imgBox = new(urlIcon)
                {
                    UnitSize = new UnitSize(13, 13)
                };
                layoutIcon.Add(imgBox);
                imgBox.ResourceReady += ImageBox_ResourceReady;

                layoutText = new()
                {
                    UnitSize = new UnitSize(45, 20)
                };
                layoutText.LayoutParam.Padding.Top = 2;
                layoutText.LayoutParam.Padding.Left = 3;
                layoutBG.Add(layoutText);

                // Multi-line text that shrinks to fit the 41×15 box instead of overflowing.
                txtBox = new("C_TextBoxMultiLine_01")
                {
                    UnitSize = new UnitSize(41, 15),
                    MultiLine = true,
                    PointSize = Constant.T24,
                    HorizontalAlign = NUI.HorizontalAlignment.Begin,
                    VerticalAlign = NUI.VerticalAlignment.Center,
                    OverflowOption = TextBox.OverflowOptionType.Shrink,
                    TextWeight = "QuavilorOneUI_400",
                    Text = text
                };
                txtBox.ThemeColor["TextColor"].ColorPreset = "CP_Info1100";
                layoutText.Add(txtBox);

                // Sets the final position from GetUnitPosition for every position type.
                UpdateSize();
            }

            public void HideImageToast()
            {
                if (imageAnimation == null)
                {
                    imageAnimation = new(300);
                }
                // Clear drops any running fade so the two fades never animate Opacity at once.
                imageAnimation.Clear();
                imageAnimation.AnimateTo(this, "Opacity", 0, 0, 200, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                imageAnimation.Play();
            }

            public void ShowImageToast()
            {
                if (imageAnimation == null)
                {
                    imageAnimation = new(600);
                }
                imageAnimation.Clear();
                imageAnimation.AnimateTo(this, "Opacity", 1, 300, 600, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                imageAnimation.Play();
            }

            /// <summary>
            /// Only a successful load fades the toast in. A failed icon leaves it at opacity 0.
            /// </summary>
            private void ImageBox_ResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
            {
                if (imgBox.LoadingStatus == ImageBox.LoadingStatusTypes.LoadingSucceeded)
                {
                    ShowImageToast();
                }
            }

            /// <summary>
            /// Text and background are changed only when they differ. A changed icon returns true
            /// straight away to signal that a reload, and a later ResourceReady, is pending.
            /// </summary>
            public bool UpdateInfo(string text, string urlIcon, string urlBG)
            {
                if (string.Compare(txtBox.Text, text, StringComparison.InvariantCulture) != 0)
                {
                    txtBox.Text = text;
                }
                if (string.Compare(imgBox.ResourceUrl, urlIcon, StringComparison.InvariantCulture) != 0)
                {
                    imgBox.ResourceUrl = urlIcon;
                    return true;
                }
                if (string.Compare(layoutBG.BackgroundImage, urlBG, StringComparison.InvariantCulture) != 0)
                {
                    layoutBG.BackgroundImage = urlBG;
                }

                return false;
            }

            public void UpdateSize()
            {
                UnitPosition = GetUnitPosition();
                layoutBG.UpdateLayout();
            }

            private UnitPosition GetUnitPosition()
            {
                int xPos, yPos;
                int leftMargin;
                int rightMargin;
                int topMargin;

                try
                {
                    // Compares the window width converted without scaling against the width
                    // converted with layoutBG's scaling. Larger ratios pick larger margins.
                    float windowMaxPosition = (float)DisplayMetrics.Instance.PixelToUnit(NUI.Window.Instance.WindowSize.Width) / DisplayMetrics.Instance.PixelToUnit(NUI.Window.Instance.WindowSize.Width, layoutBG.IsScalable);
                    if (windowMaxPosition > 0.76)
                    {
                        leftMargin = 62;
                        rightMargin = 3;
                        topMargin = 16;
                    }
                    else if (windowMaxPosition > 0.626)
                    {
                        leftMargin = 49;
                        rightMargin = 2;
                        topMargin = 10;
                    }
                    else
                    {
                        leftMargin = 42;
                        rightMargin = 2;
                        topMargin = 8;
                    }
                }
                catch (Exception)
                {
                    leftMargin = 62;
                    rightMargin = 3;
                    topMargin = 16;
                }

                // Example: a ratio of 0.8 gives margins 62, 3 and 16. In left-to-right layouts x
                // is 65; in right-to-left it is WINDOW_WIDTH − 62 − 62 − 3. In both, y is
                // WINDOW_HEIGHT − 16 − 20. If the measurement throws, the largest margins are
                // used.
                if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    xPos = GUIDef.WINDOW_WIDTH - defaultSize.Width - leftMargin - rightMargin;
                }
                else
                {
                    xPos = leftMargin + rightMargin;
                }
                yPos = GUIDef.WINDOW_HEIGHT - topMargin - defaultSize.Height;

                return new UnitPosition(xPos, yPos);
            }

            /// <summary>
            /// Children are released only on explicit disposal, and the Disposed guard makes a
            /// second call a no-op. The ResourceReady handler is detached before the image box is
            /// disposed.
            /// </summary>
            protected override void Dispose(NUI.DisposeTypes type)
            {
                if (Disposed)
                {
                    return;
                }

                if (type == NUI.DisposeTypes.Explicit)
                {
                    EraseUtil.DisposeAndErase(ref txtBox);
                    EraseUtil.DisposeAndErase(ref layoutText);

                    if (imgBox != null)
                    {
                        imgBox.ResourceReady -= ImageBox_ResourceReady;
                    }
                    EraseUtil.DisposeAndErase(ref imgBox);

                    EraseUtil.DisposeAndErase(ref layoutIcon);
                    EraseUtil.DisposeAndErase(ref layoutBG);
                    EraseUtil.DisposeAndErase(ref txtBox);

                    EraseUtil.DisposeAndEraseAni(ref imageAnimation);
                }
                base.Dispose(type);
            }
        }
    }
}
