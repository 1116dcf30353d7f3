/*
 * Shows a bottom popup whose progress bar and percentage text follow a reset operation reported
 * through a registered service command, then calls a restart handler. Show registers the command,
 * builds the popup, custom area and views, grabs all remote keys and starts the auto-hide timeout,
 * and Hide undoes this. Progress commands, the timeout and the delay timer all push their UI work
 * through FSEventManager.Send. Reaching 100% or timing out starts a one-second delay timer, and
 * the delayRebooting flag then makes later progress commands and delay starts return early.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.Service.Settings;
using Timer = System.Timers.Timer;

namespace Tizen.TV.App.Menu
{
	class ResetProgressPopup : SettingBottomPopupBase, IHandleService
	{
		private Layout customLayout = null;
		private Layout messageLayout = null;
		private Layout progressLayout = null;
		private ProgressBarWide progressBar = null;
		private TextBox progressValue = null;
		/// <summary>
		/// Set by StartDelayReboot; while true, OnCommand drops every command and StartDelayReboot
		/// does nothing.
		/// </summary>
		private bool delayRebooting = false;
		private Timer delayRebootTimer = null;
		/// <summary>
		/// 1000 ms gives a one-second pause between reaching 100% and calling the restart handler.
		/// </summary>
		private readonly int delayRebootTime = 1000; // miliseconds
		/// <summary>
		/// Handle returned by RegisterCommand; Hide passes it to UnregisterCommand and then clears
		/// it.
		/// </summary>
		private object updateCommand = null;

		public override void Show()
		{
			FSLogger.InfoC("ResetProgressPopup Show");
			// Popup Setting
			updateCommand = ServiceManager.GetInstance().RegisterCommand(CommonCommand.ResetProgressPopupUpdate, null, this);
			// Order matters: CreateCustomArea adds into popup, so CreatePopup must run first, and
			// CreateCustomView adds into the customLayout that CreateCustomArea creates.
			base.Show();
			CreatePopup();
			CreateCustomArea();
			CreateCustomView();
			// Focuses the popup so that its KeyEvent, which BlockRemoteKeyEvents hooks, can
			// receive key presses.
			FocusManager.Instance.SetCurrentFocusView(popup);
			
			// Grab remote key events
			CurrentState.SetAutoHideEnable(false);
			BlockRemoteKeyEvents();
			// When this countdown expires, OnTimeout does not hide the popup; it forces 100% and
			// starts the reboot delay.
			ResetTimeout(attributes.autoHideTime);
		}

		public override void Hide()
		{
			FSLogger.InfoC("ResetProgressPopup Hide");
			CurrentState.SetAutoHideEnable(true);
			// Detaching and disposing the delay timer here keeps OnDelayReboot from running after
			// the popup is torn down.
			if (delayRebootTimer != null)
			{
				delayRebootTimer.Elapsed -= OnDelayReboot;
				delayRebootTimer.Dispose();
				delayRebootTimer = null;
			}
			ServiceManager.GetInstance().UnregisterServiceReady(CommonCommand.ResetProgressPopupUpdate, this);
			ServiceManager.GetInstance().UnregisterCommand(updateCommand);
			updateCommand = null;
			// Ungrab remote key events
			UnBlockRemoteKeyEvents();
			// Add for clearing the memory map
			EraseUtil.DisposeAndEraseComponent(ref progressBar);
			EraseUtil.DisposeAndEraseLayout(ref messageLayout);
			EraseUtil.DisposeAndEraseLayout(ref customLayout);
			// End
			base.Hide();
		}

		public void CreatePopup()
		{
			// The popup is built only once and reused on later Show calls; only the layout update
			// below runs each time.
			if (popup == null)
			{
				popup = new SettingPopupBottom("P_PopupSmallBottom_01")
				{
					UnitSize = new UnitSize(attributes.Width, 35),
					Focusable = true,
				};
				// Starting height only; CreateCustomView replaces it with the measured height of
				// customLayout.
				popup.CustomHeight = 25;
				popup.ThemeCustomAreaColorChip = "CC_BG200";
				popup.MessageText = attributes.Contents;
				popup.MessagePropertyMap = new Dictionary<string, object>()
				{
					{ "TextWeight" , "QuavilorOneUI_500" },
					{ "PointSize" , Constant.T24 },
					{ "ThemeTextColorChip" , "CC_Basic180" },
					{ "ThemeTextColorPreset", null },
				};

				Layout root = popup.GetElement("RootLayout") as Layout;
				if (root != null)
				{
					FSLogger.InfoC("popup RootLayout");
					root.UnitSizeWidth = attributes.Width;
					root.UnitSizeHeight = 35;
					root.MinimumUnitSize = new UnitSize(attributes.Width, 35);
					// The root may grow from 35 up to 60 units high while its width stays fixed.
					root.MaximumUnitSize = new UnitSize(attributes.Width, 60);
				}
				popupLayout.Add(popup);
			}

			// Update all Layout
			popup.UpdateLayout();
			popupLayout.UpdateLayout();
		}

		private void CreateCustomArea()
		{
			if (customLayout == null)
			{
				customLayout = new Layout(LayoutTypes.VBOX)
				{
					UnitSizeWidth = 55
				};
				customLayout.LayoutParam.ItemGap = 0;
				customLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
				popup.AddToCustom(customLayout);
			}
		}

		private void CreateCustomView()
		{
			messageLayout = new Layout(LayoutTypes.VBOX)
			{
				UnitSizeWidth = 55
			};
			messageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
			customLayout.Add(messageLayout);

			// Row width 55 holds the 42-unit bar, a 3-unit gap and the 10-unit percentage text: 42
			// + 3 + 10 = 55.
			progressLayout = new Layout(LayoutTypes.HBOX)
			{
				UnitSize = new UnitSize(55, 6),
			};
			progressLayout.LayoutParam.Align = Aligns.Bottom;
			progressLayout.LayoutParam.ItemGap = 3;
			customLayout.Add(progressLayout);

			progressBar = new ProgressBarWide("C_ProgressBarWide_01")
			{
				UIDirection = CurrentState.CurrentUIDirection,
				UnitSize = new UnitSize(42, 6),
				MinValue = 0,
				MaxValue = 100,
				CurrentValue = 0,
			};
			progressBar.ThemeColor["IndicatorColorInternal"].ColorChip = "CC_Point3100";
			progressLayout.Add(progressBar);

			progressValue = new TextBox("C_TextBoxSingleLine_01")
			{
				UnitSize = new UnitSize(10, 6),
				TextEnlargeEnabled = false,
				Text = "0%",
				PointSize = Constant.T28,
				TextWeight = "QuavilorOneUI_600",
				VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
				HorizontalAlign = Tizen.NUI.HorizontalAlignment.End,
			};
			progressValue.ThemeColor["TextColor"].ColorChip = "CC_Basic190";
			progressLayout.Add(progressValue);

			progressBar.UpdateLayout();
			customLayout.UpdateLayout();
			// customLayout fits its children, so its height is known only after UpdateLayout, and
			// it is copied back to size the popup.
			popup.CustomHeight = customLayout.UnitSizeHeight;
			popup.UpdateLayout();
		}

		public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
		{
			if (delayRebooting)
			{
				FSLogger.InfoC("Waiting reboot");
				return;
			}

			if (command == CommonCommand.ResetProgressPopupUpdate)
			{
				FSEventManager.Send(o =>
				{
					if (progressBar != null)
					{
						if (values.ContainsKey("progress"))
						{
							FSLogger.InfoC("progress: %s1", values["progress"]);
							// Parsed as a double with the current culture and then cast, so the
							// fraction is dropped: a value parsed as 57.9 shows 57%.
							int progress = (int)double.Parse(values["progress"], CurrentState.CurrentCultureInfo);
							FSLogger.InfoC("progress: %d1", progress);
							progressBar.CurrentValue = progress;
							progressValue.Text = progress.ToString() + "%";
							// Each progress update restarts the countdown, so the timeout fires
							// only if updates stop arriving.
							ResetTimeout(attributes.autoHideTime);
							// Needs exactly 100 after the cast, so 99.9 does not start the reboot
							// delay.
							if (progress == 100)
							{
								StartDelayReboot();
							}
						}
					}
				});
			}
		}

		protected override void OnTimeout(global::System.Object source, ElapsedEventArgs e)
		{
			FSLogger.InfoC("OnTimeout");
			FSEventManager.Send(o =>
			{
				StopTimer();
				// Expiry counts as completion: the bar and text are set to 100% before the same
				// delay path that OnCommand uses.
				progressBar.CurrentValue = 100;
				progressValue.Text = 100.ToString() + "%";
				StartDelayReboot();
			});
		}

		private void StartDelayReboot()
		{
			// The timeout and a 100% update can both get here, and this guard lets only the first
			// one start the timer.
			if (delayRebooting)
			{
				return;
			}

			delayRebooting = true;
			if (delayRebootTimer == null)
			{
				// The timer is created lazily and reused; OnDelayReboot stops it after the first
				// Elapsed.
				delayRebootTimer = new Timer(delayRebootTime);
				delayRebootTimer.Elapsed += OnDelayReboot;
			}
			delayRebootTimer.Start();
		}

		private void OnDelayReboot(global::System.Object sender, ElapsedEventArgs e)
		{
			FSLogger.InfoC("OnDelayReboot");
			FSEventManager.Send(o =>
			{
				FSLogger.InfoC("Close popup and reboot Device");
				delayRebootTimer.Stop();
				// If no restart handler was supplied, the popup simply stays up after the delay.
				if (attributes.ListHandlers.ContainsKey(PopupHandlerType.ShowTurnOffRestartPopup))
				{
					attributes.ListHandlers[PopupHandlerType.ShowTurnOffRestartPopup]();
				}
			});
		}

		private void BlockRemoteKeyEvents()
		{
			FSLogger.InfoC("BlocKRemoteKeyEvents");
			if (popup != null)
			{
				try
				{
					popup.KeyEvent += Popup_KeyEvent;
					CurrentState.GrabKey(GrabKeyTypes.All);
				}
				catch (Exception e)
				{
					FSLogger.ErrorC(e.Message);
				}
			}
			else
			{
				FSLogger.ErrorC("popup is null");
			}
		}

		private void UnBlockRemoteKeyEvents()
		{
			FSLogger.InfoC("UnBlocKRemoteKeyEvents");
			if (popup != null)
			{
				try
				{
					popup.KeyEvent -= Popup_KeyEvent;
					CurrentState.UnGrabKey(GrabKeyTypes.All);
				}
				catch (Exception e)
				{
					FSLogger.ErrorC(e.Message);
				}
			}
			else
			{
				FSLogger.ErrorC("popup is null");
			}
		}

		private bool Popup_KeyEvent(object source, View.KeyEventArgs e)
		{
			if(e.Key == null)
			{
				FSLogger.ErrorC("key is null");
				return false;
			}
			// Key-down events restart the timeout and are consumed. Other key states return false.
			if (e.Key.State == Key.StateType.Down)
			{
				ResetTimeout(attributes.autoHideTime);
				return true;
			}
			return false;
		}
	}
}
