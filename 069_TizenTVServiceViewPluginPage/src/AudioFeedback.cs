/*
 * Plays UI feedback sounds on a background thread so callers are not held up by the platform
 * feedback call. PlayAsync appends a pattern to the list under its lock and releases the semaphore
 * once. The worker started in the constructor initializes feedback and then waits on the
 * semaphore. Each time it wakes, it takes the oldest pattern and passes it to Play. Finish or the
 * finalizer sets escape and releases the semaphore, which wakes the worker so it can exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
	public class AudioFeedback : Singleton<AudioFeedback>
	{
		public enum Pattern
		{
			MoveNavigation = 65,
			Select = 69,
			Home_Open = 90,
			Home_Close = 89,
			// The name the home app (005) uses for the home-open sound.
			PLAY_MENU_OPEN_NOTI = Home_Open,
		}

		public static AudioFeedback audioFeedback;
		private bool escape = false;
		/// <summary>
		/// Starts at zero with a maximum of 100, and each release matches one queued pattern.
		/// </summary>
		Semaphore semPlayMoveNavigation = new Semaphore(0, 100);
		List<Pattern> listAudio = new List<Pattern>();
		FSPowerManager powerManager = null;

		private AudioFeedback()
		{
			Thread thread = new Thread(new ParameterizedThreadStart((unused) => m_Main()));
			thread.Start();
		}

		~AudioFeedback()
		{
			semPlayMoveNavigation.Release();
			escape = true;

			if (isInitialized)
			{
				Tizen.TV.System.Manager.Feedback.FeedbackDeinitialize();
			}
		}


		/// <summary>
		/// Set only when FeedbackInitialize returns 0, so the finalizer deinitializes only after a
		/// successful initialization.
		/// </summary>
		bool isInitialized = false;
		private void m_Main()
		{
			FSThread.SetName("AudFeedback");

			if (Tizen.TV.System.Manager.Feedback.FeedbackInitialize() == 0)
			{
				isInitialized = true;
			}
			powerManager = new FSPowerManager();

			while (!escape)
			{
				semPlayMoveNavigation.WaitOne();

				// A wake-up from Finish is checked before dequeuing, so patterns still queued are
				// not played on exit.
				if (escape)
				{
					FSLogger.DebugC("AudioFeedbackThread Escape");
					break;
				}

				bool hasItem = false;
				Pattern p = default(Pattern);
				lock (listAudio)
				{
					if (listAudio.Count > 0)
					{
						p = listAudio[0];
						listAudio.RemoveAt(0);
						hasItem = true;
					}
				}

				if (hasItem)
				{
					Play(p);
				}
			}

			FSLogger.DebugC("AudioFeedbackThread Terminated");
		}

		public bool Play(Pattern pattern)
		{
			FSLogger.DebugC("pattern : %s1", FSLogger.GetEnumName(pattern));
			try
			{
				// Until the worker creates powerManager it is null, so the state is UNKNOWN and
				// nothing plays.
				FSPowerManager.State powerState = powerManager?.PowerState() ?? FSPowerManager.State.UNKNOWN;
				FSLogger.DebugC("powerState : %s1", FSLogger.GetEnumName(powerState));

				if (powerState == FSPowerManager.State.ON)
				{
					// The cast passes the numeric value, so Select is sent as 69.
					if (Tizen.TV.System.Manager.Feedback.FeedbackPlay((Tizen.TV.System.Manager.Feedback.Pattern)pattern) == 0)
					{
						return true;
					}
				}
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return false;
		}

		public void PlayAsync(Pattern p)
		{
			// Patterns requested while the page is hidden are dropped, not queued.
			if (CurrentState.Shown == false)
			{
				return;
			}

			using (CheckTime check = new CheckTime(p.ToString()))
			{
				try
				{
					lock (listAudio)
					{
						// Add Audio
						listAudio.Add(p);
						semPlayMoveNavigation.Release();
					}
				}
				catch (Exception e)
				{
					FSLogger.Exception(e);
				}
			}
		}

		public void Finish()
		{
			FSLogger.DebugC("Finish %s1", escape ? "T" : "F");

			// Repeated calls release the semaphore only once.
			if (escape == false)
			{
				escape = true;
				semPlayMoveNavigation.Release();
			}

			FSLogger.DebugC("Finish");
		}
	}
}
