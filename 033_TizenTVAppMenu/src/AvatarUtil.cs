/*
 * Keeps avatar flags in static fields shared by every caller in the process, with getters and a
 * setter that write the current value to the log before returning or storing it. Of the three
 * flags, only the check-active flag is assigned by a method here: SetCheckActive writes it and
 * GetCheckActive reads it back.
 */
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    public static class AvatarUtil
    {

        /// <summary>
        /// All three flags start false when the type is first used and keep their values for the
        /// life of the process.
        /// </summary>
        private static bool m_bShowAvatar = false;
        private static bool m_bForceShowAvatar = false;
        private static bool m_bCheckActive = false;
        private static Timer timerSay = null;
        private static string menuIDWaiting = null;

        public static bool GetForceShowAvatar()
        {
            FSLogger.InfoC("m_bForceShowAvatar" + m_bForceShowAvatar.ToString());
            return m_bForceShowAvatar;
        }

        public static bool GetShowAvatar()
        {
            FSLogger.InfoC("m_bForceShowAvatar" + m_bShowAvatar.ToString());
            return m_bShowAvatar;
        }


        public static bool GetCheckActive()
        {
            FSLogger.InfoC("m_bCheckActive" + m_bCheckActive.ToString());
            return m_bCheckActive;
        }


        /// <summary>
        /// Stores the value as given without comparing it to the current one, so repeating the same
        /// value only adds another log line.
        /// </summary>
        public static void SetCheckActive(bool bCheckActive)
        {
            FSLogger.InfoC("bCheckActive" + bCheckActive.ToString());
            m_bCheckActive = bCheckActive;
        }

        public static void ActiveAvatar(bool bForce = false)
        {
            FSLogger.InfoC("bForce" + bForce.ToString());
            FSLogger.InfoC("m_bForceShowAvatar" + m_bForceShowAvatar.ToString());
        }

        public static void DisActiveAvatar(bool bForce = false)
        {
            FSLogger.InfoC("m_bShowAvatar" + m_bShowAvatar.ToString());
            FSLogger.InfoC("m_bForceShowAvatar" + m_bForceShowAvatar.ToString());
        }

        public static void ShowAvatar()
        {
            FSLogger.InfoC("m_bForceShowAvatar" + m_bForceShowAvatar.ToString());
        }

        public static void HideAvatar()
        {
        }

        private static void AvatarSay(string menuid)
        {
            FSLogger.InfoC("AvatarSay m_bShowAvatar " + m_bShowAvatar + " m_bForceShowAvatar " + m_bForceShowAvatar);
        }

        public static void CheckActiveAvatar()
        {
            FSLogger.InfoC("CheckActiveAvatar");
        }

        public static void Say(string menuID, uint timerDelay = 450)
        {
        }

        private static void StartAvatarSayTimer(uint timerDelay)
        {
        }

        private static void StopAvatarSayTimer()
        {
        }

        /// <summary>
        /// Returning false from a NUI Timer tick handler tells the timer not to fire again, so one
        /// start produces at most one tick.
        /// </summary>
        private static bool OnAvatarSayTimerTick(object source, Timer.TickEventArgs args)
        {
            FSLogger.Info("OnAvatarSayTimerTick " + menuIDWaiting);
            return false;
        }
    }
}
