/*
 * Base for menu popups. SetAttributes supplies the settings and the parent layout; Show adds a
 * full-size touch overlay and a centred widget layout to that parent and arms a 60 s auto-hide
 * timer; Hide tears all of it down. A short primary tap on the overlay, or the timer firing,
 * dismisses the popup, through a view event for bottom popups and message boxes or by calling Hide
 * directly otherwise.
 */
using System;
using System.Timers;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using View = Tizen.NUI.BaseComponents.View;
using MouseButton = Tizen.NUI.MouseButton;
using PointStateType = Tizen.NUI.PointStateType;

namespace Tizen.TV.App.Menu
{
    internal class WidgetBase
    {
        /// <summary>
        /// Time of the last primary press, in the touch event's units; a release counts as a tap
        /// when the gap is below GUIConfig.longPressedTime.
        /// </summary>
        private uint PrimaryTouchDownTime = 0;
        /// <summary>
        /// Exists only while auto-hide is on, from CreateCommonUIElements until StopTimer.
        /// AutoReset keeps its default of true, so the timer fires every interval until it is
        /// stopped.
        /// </summary>
        private Timer timeoutTimer = null;
        private Layout parentLayout = null;
        protected Layout widgetLayout = null;
        protected PopupAttributes attributes;
        protected Component overComponent;
        protected string ttsText = "";

        public WidgetBase()
        {
        }

        /// <summary>
        /// Must run before Show or Hide, because both dereference attributes and parentLayout.
        /// </summary>
        public void SetAttributes(PopupAttributes popupAttributes, Layout parent)
        {
            attributes = popupAttributes;
            this.parentLayout = parent;
        }

        public virtual void Show()
        {
            CreateCommonUIElements();
        }

        /// <summary>
        /// The timer and the touch handler are detached before the layout and the overlay are
        /// disposed.
        /// </summary>
        public virtual void Hide()
        {
            StopTimer();
            if (overComponent != null)
            {
                overComponent.TouchEvent -= OnComponentTouchEvent;
            }

            EraseUtil.DisposeAndEraseLayout(ref widgetLayout);
            EraseUtil.DisposeAndEraseComponent(ref overComponent);
        }

        public void ReadVoiceGuide()
        {
            if (!string.IsNullOrEmpty(ttsText))
            {
                FSLogger.Debug("tts ReadVoiceGuide");
                if (CommonFlag.TTSSupportFlag && TTSWrapper.TTSOn)
                    TTSWrapper.Instance.Play(ttsText);
            }
        }

        /// <summary>
        /// The first call builds the overlay, skipped for MessageBoxPopup, and then the widget
        /// layout, which is added after it so it sits above. Later calls only raise the layout and
        /// lay out the parent again.
        /// </summary>
        public void CreateCommonUIElements()
        {
            if (widgetLayout == null)
            {
                if (!(this is MessageBoxPopup))
                {
                    overComponent = new Component();
                    overComponent.InputEnabler["Hover"] = true;
                    overComponent.InputEnabler["Touch"] = true;
                    overComponent.InputEnabler["Tap"] = true;
                    overComponent.TouchEvent += OnComponentTouchEvent;
                    overComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                    overComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                    parentLayout.Add(overComponent);
                }

                widgetLayout = new Layout(FLUX.Component.LayoutTypes.ABSOLUTE);
                widgetLayout.LayoutParam.Align = FLUX.Component.Aligns.CENTER;
                widgetLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                widgetLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                parentLayout.Add(widgetLayout);
            }
            widgetLayout.RaiseToTop();
            parentLayout.UpdateLayout();

            // The else branch also runs when auto-hide is on and the timer already exists.
            if (attributes.enableAutoHide && timeoutTimer == null)
            {
                FSLogger.InfoC("timeoutTimer == null");
                timeoutTimer = new Timer(60 * 1000);
                timeoutTimer.Elapsed += OnTimeout;
            }
            else
            {
                FSLogger.InfoC("enableAutoHide: " + attributes.enableAutoHide);
            }

            if (attributes.enableAutoHide)
            {
                timeoutTimer.Start();
                FSLogger.InfoC("timeoutTimer -->> Start!");
            }
        }

        /// <summary>
        /// Records the press time on a primary down. On a primary up, a gap below longPressedTime
        /// dismisses the popup; for example, down at 1000 and up at 1200 with a threshold above
        /// 200. Every path returns true, so all touches on the overlay are consumed.
        /// </summary>
        private bool OnComponentTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up)
                {
                    if ((e.Touch.GetTime() - PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                    {
                        if (this is SettingBottomPopupBase)
                        {
                            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
                        }
                        else
                        {
                            Hide();
                        }
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fires on a timer thread. The closing work is handed to FSEventManager.Send as a
        /// delegate: ClosePopup for bottom popups, CloseMessageBox for message and hot-key boxes,
        /// and Hide otherwise.
        /// </summary>
        protected virtual void OnTimeout(object source, ElapsedEventArgs e)
        {
            FSLogger.InfoC("OnTimeout! No operation for %d1 milliSec, hide popup and back", (int)timeoutTimer.Interval);

            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                FSLogger.Info("Hide");
                if (this is SettingBottomPopupBase)
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
                }
                else if (this is MessageBoxPopup || this is HotKeyMessageBoxPopup)
                {
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.CloseMessageBox);
                }
                else
                {
                    Hide();
                }
            });
        }

        /// <summary>
        /// If ResetTimeout is called with default 60 sec is will pop next screen after secs that is defined by 60 seconds
        /// </summary>
        protected void ResetTimeout(uint milliSec = 60000)
        {
            // Returns without effect when auto-hide is off or StopTimer has already cleared the
            // timer.
            if (!attributes.enableAutoHide || timeoutTimer == null)
            {
                FSLogger.InfoC("Error, enableAutoHide: " + attributes.enableAutoHide);
                return;
            }

            FSLogger.Info($"ResetTimeout timeoutTimer {milliSec}");
            // Stopping, changing Interval and then starting again makes the full milliSec
            // countdown begin now; ResetTimeout(5000) hides the popup after 5 s unless it is
            // called again.
            if (timeoutTimer.Enabled)
            {
                timeoutTimer.Stop();
            }

            timeoutTimer.Interval = milliSec;
            timeoutTimer.Start();
        }

        protected void StopTimer()
        {
            // This guard makes a second StopTimer, such as one from a repeated Hide, a logged
            // no-op.
            if (!attributes.enableAutoHide || timeoutTimer == null)
            {
                FSLogger.InfoC("Error, enableAutoHide: " + attributes.enableAutoHide);
                return;
            }

            FSLogger.Debug("StopTimer");
            timeoutTimer.Stop();
            // The timer is unhooked, disposed and nulled, so the next CreateCommonUIElements
            // builds a fresh one.
            timeoutTimer.Elapsed -= OnTimeout;
            timeoutTimer.Dispose();
            timeoutTimer = null;
        }
    }
}
