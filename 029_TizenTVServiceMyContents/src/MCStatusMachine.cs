/*
 * Models the app's top-level status with the state pattern. Each status is a singleton subclass of
 * IStatusMachine, and MCStatusMachine keeps the current one, starting at InitialStatus. Callers
 * pass an action to MCStatusMachine.ChangeStatus, which calls the matching method on the current
 * status. That method either does nothing or calls SetCurrentStatus with the next singleton, so
 * the transition rules are spread across the status classes rather than held in one table.
 * GetCurrentStatus lets other code, such as the preload timers, gate work on the current status.
 */
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
	/// <summary>
	/// Every status must answer every action. Adding an action means adding a method here, a case
	/// in ChangeStatus and an override in each status class.
	/// </summary>
	public abstract class IStatusMachine
	{
		/// <summary>
		/// Supplies the enum value returned by GetCurrentStatus and printed in the transition logs.
		/// </summary>
		public abstract StatusMachine_Status getStatusType();

		public abstract void LaunchBrowser();

		public abstract void Pause();

		public abstract void Resume();

		public abstract void BrowserSelectMusic();

		/// <summary>
		/// One method serves three actions, so every status treats the return key, the stop key and
		/// music-play-finish alike.
		/// </summary>
		public abstract void ReturnKeyStopKeyMusicPlayFinish();

		public abstract void DisconnectCurrentBrowserDevice();

		public abstract void DMRRequestLaunch();

		public abstract void DMRRequestStop();

		public abstract void DMRRequestPlayNext();

		public abstract void USBLauncherPlayMusic();

		public abstract void DisconnectCurrentPlayDevice();
	}

	/// <summary>
	/// Starting status. Only LaunchBrowser, DMRRequestLaunch and USBLauncherPlayMusic move on from
	/// here; all other actions are ignored.
	/// </summary>
	public class InitialStatus : IStatusMachine
	{
		/// <summary>
		/// Each status class keeps one shared instance. The status classes hold no fields, so the
		/// one instance carries no per-use data.
		/// </summary>
		public static readonly InitialStatus instance = new InitialStatus();

		public InitialStatus()
		{
		}

		public static InitialStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.INITIAL;
		}

		/// <summary>
		/// Example: INITIAL plus LAUNCH_BROWSER gives BROWSER_ACITVE, the status the preload
		/// callbacks require before predecoding.
		/// </summary>
		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());

		}

		public override void DMRRequestLaunch()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
		}

		public override void USBLauncherPlayMusic()
		{
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
		}

		public override void Pause()
		{
			//noaction
		}

		public override void Resume()
		{
			//no action
		}

		public override void BrowserSelectMusic()
		{

		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{

		}

		public override void DisconnectCurrentBrowserDevice()
		{
			//Browser has not launched
		}

		public override void DMRRequestStop()
		{
			//no action
		}

		public override void DMRRequestPlayNext()
		{
			//no action
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//no action
		}
	}


	/// <summary>
	/// Browser in the foreground. Pause moves to BrowserDeactiveStatus, BrowserSelectMusic moves to
	/// ContentMusicPlayerActiveStatus, and DMR or launcher music moves to the with-active-browser
	/// variants.
	/// </summary>
	public class BrowserActiveStatus : IStatusMachine
	{
		public static readonly BrowserActiveStatus instance = new BrowserActiveStatus();

		public BrowserActiveStatus()
		{
		}

		public static BrowserActiveStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.BROWSER_ACITVE;
		}

		public override void LaunchBrowser()
		{
			//no action
		}

		/// <summary>
		/// Going to the with-active-browser DMR status lets a later DMR stop or the return key come
		/// back to this status.
		/// </summary>
		public override void DMRRequestLaunch()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithActiveBrowserStatus.GetInstance());
		}

		public override void USBLauncherPlayMusic()
		{
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserActiveStatus.GetInstance());
		}

		public override void Pause()
		{
			MCStatusMachine.SetCurrentStatus(BrowserDeactiveStatus.GetInstance());
		}

		public override void Resume()
		{
			//no action
		}

		public override void BrowserSelectMusic()
		{
			MCStatusMachine.SetCurrentStatus(ContentMusicPlayerActiveStatus.GetInstance());
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			//No action
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());     //terminate MyContents
		}

		public override void DMRRequestStop()
		{
			//Do Nothing
		}

		public override void DMRRequestPlayNext()
		{
			//Do Nothing	
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//no action
		}

	}


	/// <summary>
	/// Browser in the background. Resume and LaunchBrowser bring it back to BrowserActiveStatus.
	/// DMR or launcher music goes to the with-deactive-browser variants, which keep the paused
	/// browser. BrowserSelectMusic is ignored.
	/// </summary>
	public class BrowserDeactiveStatus : IStatusMachine
	{
		public static readonly BrowserDeactiveStatus instance = new BrowserDeactiveStatus();

		public BrowserDeactiveStatus()
		{
		}

		public static BrowserDeactiveStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.BROWSER_DEACITVE;
		}

		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void DMRRequestLaunch()
		{
			//this is because dmr scenario launch myconents application type background and it is not showing on display
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());
		}

		public override void USBLauncherPlayMusic()
		{
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserActiveStatus.GetInstance());
		}

		public override void Pause()
		{
			//noaction
		}

		public override void Resume()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void BrowserSelectMusic()
		{
			//Do Nothing
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			//No action
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());     //terminate MyContents
		}

		public override void DMRRequestStop()
		{
			//Do Nothing
		}

		public override void DMRRequestPlayNext()
		{
			//Do Nothing	
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//noaction
		}

	}


	/// <summary>
	/// Music picked in the browser is playing in the foreground. Return, stop or play-finish goes
	/// back to BrowserActiveStatus, and Pause moves to ContentMusicPlayerDeactiveStatus.
	/// </summary>
	public class ContentMusicPlayerActiveStatus : IStatusMachine
	{
		public static readonly ContentMusicPlayerActiveStatus instance = new ContentMusicPlayerActiveStatus();

		public ContentMusicPlayerActiveStatus()
		{

		}

		public static ContentMusicPlayerActiveStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.CONTENT_MUSICPLAYER_ACITVE;
		}

		public override void Pause()
		{
			MCStatusMachine.SetCurrentStatus(ContentMusicPlayerDeactiveStatus.GetInstance());
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());     //terminate MyContents
		}

		/// <summary>
		/// Same target as ReturnKeyStopKeyMusicPlayFinish, so relaunching the browser also leaves
		/// the music status.
		/// </summary>
		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void DMRRequestLaunch()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithActiveBrowserStatus.GetInstance());
		}

		public override void USBLauncherPlayMusic()
		{
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserActiveStatus.GetInstance());
		}

		public override void Resume()
		{
			//no action
		}

		public override void BrowserSelectMusic()
		{
			//Do Nothing
		}

		public override void DMRRequestStop()
		{
			//Do Nothing
		}

		public override void DMRRequestPlayNext()
		{
			//Do Nothing
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//noaction
		}
	}

	/// <summary>
	/// Paused counterpart of ContentMusicPlayerActiveStatus. Resume restores it, while return,
	/// stop, play-finish or LaunchBrowser go straight to BrowserActiveStatus, not to the paused
	/// browser.
	/// </summary>
	public class ContentMusicPlayerDeactiveStatus : IStatusMachine
	{
		public static readonly ContentMusicPlayerDeactiveStatus instance = new ContentMusicPlayerDeactiveStatus();

		public ContentMusicPlayerDeactiveStatus()
		{

		}

		public static ContentMusicPlayerDeactiveStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.CONTENT_MUSICPLAYER_DEACITVE;
		}

		public override void Resume()
		{
			MCStatusMachine.SetCurrentStatus(ContentMusicPlayerActiveStatus.GetInstance());
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());     //terminate MyContents
		}

		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		/// <summary>
		/// A DMR launch while paused goes to the deactive-browser DMR status, keeping the paused
		/// state.
		/// </summary>
		public override void DMRRequestLaunch()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());
		}

		public override void USBLauncherPlayMusic()
		{
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserActiveStatus.GetInstance());
		}

		public override void BrowserSelectMusic()
		{
		}

		/// <summary>
		/// Already paused, so a second Pause is ignored.
		/// </summary>
		public override void Pause()
		{
		}

		public override void DMRRequestStop()
		{
			//Do Nothing
		}

		public override void DMRRequestPlayNext()
		{
			//Do Nothing	
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//noaction
		}

	}

	/// <summary>
	/// DMR playback with no browser behind it. Pause, return, stop, play-finish and DMRRequestStop
	/// all end the app, as there is no browser status to fall back to. LaunchBrowser brings the
	/// browser up.
	/// </summary>
	public class DMRMusicActiveWithoutBrowserStatus : IStatusMachine
	{
		public static readonly DMRMusicActiveWithoutBrowserStatus instance = new DMRMusicActiveWithoutBrowserStatus();

		public DMRMusicActiveWithoutBrowserStatus()
		{

		}

		public static DMRMusicActiveWithoutBrowserStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.DMR_MUSIC_ACTIVE_WITHOUT_BROWSER;
		}

		public override void Pause()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
		}

		public override void DMRRequestStop()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
		}

		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void USBLauncherPlayMusic()
		{
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			//NoAction had been handled by the browser
		}

		public override void Resume()
		{
			//no ction
		}

		/// <summary>
		/// A repeated DMR launch keeps the current status.
		/// </summary>
		public override void DMRRequestLaunch()
		{
		
		}

		public override void BrowserSelectMusic()
		{
			//Do Nothing
		}

		public override void DMRRequestPlayNext()
		{
			//Do Nothing
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//no action
		}
	}

	/// <summary>
	/// Holds the app's current status (a state singleton) and hands each action to it; the state
	/// decides the next status.
	/// </summary>
	public static class MCStatusMachine
	{
		/// <summary>
		/// Set at type initialization to the InitialStatus singleton, so GetCurrentStatus returns
		/// INITIAL before any action.
		/// </summary>
		private static IStatusMachine currentStatus = InitialStatus.GetInstance();

		/// <summary>
		/// Logs the old and new status before assigning. A null status throws while logging,
		/// leaving the current status unchanged.
		/// </summary>
		public static void SetCurrentStatus(IStatusMachine status)
		{
			MCLogger.E("status: [" + currentStatus.getStatusType() + "] -> [" + status.getStatusType() + "]");
			currentStatus = status;
		}

		public static StatusMachine_Status GetCurrentStatus()
		{
			return currentStatus.getStatusType();
		}

		/// <summary>
		/// Example: at BROWSER_ACITVE, PAUSE calls BrowserActiveStatus.Pause, which sets
		/// BrowserDeactiveStatus; a following RESUME calls that status's Resume and returns to
		/// BROWSER_ACITVE. An action with no case here is logged and otherwise ignored.
		/// </summary>
		public static void ChangeStatus(StatusMachine_Action action)
		{
			MCLogger.E("action: [" + action + "] at [" + currentStatus.getStatusType() + "]");
			switch (action)
			{
				case StatusMachine_Action.LAUNCH_BROWSER: currentStatus.LaunchBrowser(); break;
				case StatusMachine_Action.PAUSE: currentStatus.Pause(); break;
				case StatusMachine_Action.RESUME: currentStatus.Resume(); break;
				case StatusMachine_Action.BROWSER_SELECT_MUSIC: currentStatus.BrowserSelectMusic(); break;
				case StatusMachine_Action.RETURN_KEY:
				case StatusMachine_Action.STOP_KEY:
				case StatusMachine_Action.MUSIC_PLAY_FINISH: currentStatus.ReturnKeyStopKeyMusicPlayFinish(); break;
				case StatusMachine_Action.DISCONNECT_CURRENT_BROWSER_DEVICE: currentStatus.DisconnectCurrentBrowserDevice(); break;
				case StatusMachine_Action.DMR_REQUEST_LAUNCH: currentStatus.DMRRequestLaunch(); break;
				case StatusMachine_Action.DMR_REQUEST_STOP: currentStatus.DMRRequestStop(); break;
				case StatusMachine_Action.DMR_REQUEST_PLAY_NEXT: currentStatus.DMRRequestPlayNext(); break;
				case StatusMachine_Action.USB_LAUNCHER_PLAY_MUSIC: currentStatus.USBLauncherPlayMusic(); break;
				case StatusMachine_Action.DISCONNECT_CURRENT_PLAY_DEVICE: currentStatus.DisconnectCurrentPlayDevice(); break;
			}
		}
	}

	/// <summary>
	/// DMR music over an active browser: leaving the music goes back to the browser.
	/// </summary>
	public class DMRMusicActiveWithActiveBrowserStatus : IStatusMachine
	{
		public static readonly DMRMusicActiveWithActiveBrowserStatus instance = new DMRMusicActiveWithActiveBrowserStatus();

		public DMRMusicActiveWithActiveBrowserStatus()
		{
		}

		public static DMRMusicActiveWithActiveBrowserStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_ACTIVE_BROWSER;
		}

		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		/// <summary>
		/// Pausing keeps DMR music but records the browser as deactive.
		/// </summary>
		public override void Pause()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());
		}

		public override void Resume()
		{
			//no action
		}

		public override void BrowserSelectMusic()
		{
			//no action
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		/// <summary>
		/// Losing the browser device keeps DMR music but drops to the no-browser variant, where a
		/// later Pause or stop ends the app.
		/// </summary>
		public override void DisconnectCurrentBrowserDevice()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
		}

		public override void DMRRequestLaunch()
		{
			//no action
		}

		/// <summary>
		/// Stopping DMR returns to the foreground browser, as the return key does.
		/// </summary>
		public override void DMRRequestStop()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void DMRRequestPlayNext()
		{
			//no action
		}

		public override void USBLauncherPlayMusic()
		{
			// Launcher music replaces DMR music but keeps the active-browser context.
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithActiveBrowserActiveStatus.GetInstance());
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//no action
		}
	}

	/// <summary>
	/// DMR music over a browser in the background: leaving the music goes back to the background browser.
	/// </summary>
	public class DMRMusicActiveWithDeactiveBrowserStatus : IStatusMachine
	{
		public static readonly DMRMusicActiveWithDeactiveBrowserStatus instance = new DMRMusicActiveWithDeactiveBrowserStatus();

		public DMRMusicActiveWithDeactiveBrowserStatus()
		{
		}

		public static DMRMusicActiveWithDeactiveBrowserStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.DMR_MUSIC_ACTIVE_WITH_DEACTIVE_BROWSER;
		}

		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void Pause()
		{
			//no action
		}

		/// <summary>
		/// Resume brings the browser back to active while DMR music continues.
		/// </summary>
		public override void Resume()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithActiveBrowserStatus.GetInstance());
		}

		public override void BrowserSelectMusic()
		{
			//no action
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			// Return, stop or play-finish goes back to the paused browser, not the active one.
			MCStatusMachine.SetCurrentStatus(BrowserDeactiveStatus.GetInstance());
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
		}

		public override void DMRRequestLaunch()
		{
			//no action
		}

		public override void DMRRequestStop()
		{
			MCStatusMachine.SetCurrentStatus(BrowserDeactiveStatus.GetInstance());
		}

		public override void DMRRequestPlayNext()
		{
			//no action
		}

		public override void USBLauncherPlayMusic()
		{
			// Launcher music replaces DMR music but keeps the paused-browser context.
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithDeactiveBrowserActiveStatus.GetInstance());
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//no action
		}
	}

	/// <summary>
	/// The launcher's music player with no browser behind: pausing, leaving or losing the played device ends the app.
	/// </summary>
	public class MusicPlayerWithoutBrowserActiveStatus : IStatusMachine
	{
		public static readonly MusicPlayerWithoutBrowserActiveStatus instance = new MusicPlayerWithoutBrowserActiveStatus();

		public MusicPlayerWithoutBrowserActiveStatus()
		{
		}

		public static MusicPlayerWithoutBrowserActiveStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.MUSICPLAYER_WITHOUT_BROWSER_ACTIVE;
		}

		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void Pause()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
		}

		public override void Resume()
		{
			//no action
		}

		public override void BrowserSelectMusic()
		{
			//no action
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			//no action
		}

		public override void DMRRequestLaunch()
		{
			// A DMR launch replaces launcher music with DMR music, still without a browser.
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
		}

		public override void DMRRequestStop()
		{
			//no action
		}

		public override void DMRRequestPlayNext()
		{
			//no action
		}

		public override void USBLauncherPlayMusic()
		{
			//no action
		}

		public override void DisconnectCurrentPlayDevice()
		{
			MCStatusMachine.SetCurrentStatus(MycontentEndStatus.GetInstance());
		}
	}

	/// <summary>
	/// The launcher's music player over an active browser: leaving the music goes back to the browser.
	/// </summary>
	public class MusicPlayerWithActiveBrowserActiveStatus : IStatusMachine
	{
		public static readonly MusicPlayerWithActiveBrowserActiveStatus instance = new MusicPlayerWithActiveBrowserActiveStatus();

		public MusicPlayerWithActiveBrowserActiveStatus()
		{
		}

		public static MusicPlayerWithActiveBrowserActiveStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.MUSICPLAYER_WITH_ACTIVE_BROWSER_ACTIVE;
		}

		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		/// <summary>
		/// Pause drops the music status entirely and goes to BrowserDeactiveStatus, whereas the DMR
		/// variant keeps DMR music in its paused form.
		/// </summary>
		public override void Pause()
		{
			MCStatusMachine.SetCurrentStatus(BrowserDeactiveStatus.GetInstance());
		}

		public override void Resume()
		{
			//no action
		}

		public override void BrowserSelectMusic()
		{
			//no action
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			// Losing the browser device keeps launcher music and drops to the no-browser variant.
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
		}

		public override void DMRRequestLaunch()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithActiveBrowserStatus.GetInstance());
		}

		public override void DMRRequestStop()
		{
			//no action
		}

		public override void DMRRequestPlayNext()
		{
			//no action
		}

		public override void USBLauncherPlayMusic()
		{
			//no action
		}

		public override void DisconnectCurrentPlayDevice()
		{
			// Losing the played device returns to the active browser.
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}
	}

	/// <summary>
	/// The launcher's music player over a browser in the background: leaving the music goes back to the background browser.
	/// </summary>
	public class MusicPlayerWithDeactiveBrowserActiveStatus : IStatusMachine
	{
		public static readonly MusicPlayerWithDeactiveBrowserActiveStatus instance = new MusicPlayerWithDeactiveBrowserActiveStatus();

		public MusicPlayerWithDeactiveBrowserActiveStatus()
		{
		}

		public static MusicPlayerWithDeactiveBrowserActiveStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.MUSICPLAYER_WITH_DEACTIVE_BROWSER_ACTIVE;
		}

		public override void LaunchBrowser()
		{
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void Pause()
		{
			// Pause is not a no-op here: it drops the music status and moves to
			// BrowserDeactiveStatus.
			MCStatusMachine.SetCurrentStatus(BrowserDeactiveStatus.GetInstance());
		}

		public override void Resume()
		{
			//no action
		}

		public override void BrowserSelectMusic()
		{
			//no action
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			MCStatusMachine.SetCurrentStatus(BrowserDeactiveStatus.GetInstance());
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
		}

		public override void DMRRequestLaunch()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithDeactiveBrowserStatus.GetInstance());
		}

		public override void DMRRequestStop()
		{
			//no action
		}

		public override void DMRRequestPlayNext()
		{
			//no action
		}

		public override void USBLauncherPlayMusic()
		{
			//no action
		}

		public override void DisconnectCurrentPlayDevice()
		{
			// Losing the played device returns to the paused browser.
			MCStatusMachine.SetCurrentStatus(BrowserDeactiveStatus.GetInstance());
		}
	}

	/// <summary>
	/// The app is ending (terminate is allowed); only a new launch starts it again, as from the initial status.
	/// </summary>
	public class MycontentEndStatus : IStatusMachine
	{
		public static readonly MycontentEndStatus instance = new MycontentEndStatus();

		public MycontentEndStatus()
		{
		}

		public static MycontentEndStatus GetInstance()
		{
			return instance;
		}

		public override StatusMachine_Status getStatusType()
		{
			return StatusMachine_Status.MYCONTENT_END;
		}

		public override void LaunchBrowser()
		{
			// Same three entry actions as InitialStatus (LaunchBrowser, DMRRequestLaunch and
			// USBLauncherPlayMusic) with the same targets; every other action leaves MYCONTENT_END
			// in place.
			MCStatusMachine.SetCurrentStatus(BrowserActiveStatus.GetInstance());
		}

		public override void Pause()
		{
			//no action
		}

		public override void Resume()
		{
			//no action
		}

		public override void BrowserSelectMusic()
		{
			//no action
		}

		public override void ReturnKeyStopKeyMusicPlayFinish()
		{
			//no action
		}

		public override void DisconnectCurrentBrowserDevice()
		{
			//no action
		}

		public override void DMRRequestLaunch()
		{
			MCStatusMachine.SetCurrentStatus(DMRMusicActiveWithoutBrowserStatus.GetInstance());
		}

		public override void DMRRequestStop()
		{
			//no action
		}

		public override void DMRRequestPlayNext()
		{
			//no action
		}

		public override void USBLauncherPlayMusic()
		{
			MCStatusMachine.SetCurrentStatus(MusicPlayerWithoutBrowserActiveStatus.GetInstance());
		}

		public override void DisconnectCurrentPlayDevice()
		{
			//no action
		}
	}
}
