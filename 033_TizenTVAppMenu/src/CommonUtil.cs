/*
 * Provides process-wide utilities for the menu. These are a stopwatch-based timestamp, a
 * type-keyed registry of SingletonObj services, file helpers that log failures and return or
 * swallow them rather than throw, and the per-menu inactivity timeout. The registry keeps one
 * object per static type T. Register must come before Resolve returns anything, and UnRegister
 * removes the entry and then calls the object's Stop. Timeouts come in milliseconds and are
 * tripled while TTS is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The stopwatch and the stored time are static, so every instance shares them. CreateInstance
    /// hands out one shared object.
    /// </summary>
    public class MenuTimeStamp
    {
        private static MenuTimeStamp _SingletonThird = new MenuTimeStamp();
        static Stopwatch SW = new Stopwatch();
        static long time = 0;
        public static MenuTimeStamp CreateInstance()
        {
            return _SingletonThird;
        }
        /// <summary>
        /// Resumes without resetting, so GetNow counts the total time spent running across every
        /// Start/Stop pair.
        /// </summary>
        public void Start()
        {
            SW.Start();
        }
        public void Stop()
        {
            SW.Stop();
        }
        /// <summary>
        /// Stored value only; it is not tied to the stopwatch.
        /// </summary>
        public void SetTime(long t)
        {
            time = t;
        }
        public long GetTime()
        {
            return time;
        }
        public long GetNow()
        {
            return SW.ElapsedMilliseconds;
        }
    }

    /// <summary>
    /// Base for registry entries; subclasses override Stop to release resources when unregistered.
    /// </summary>
    public class SingletonObj
    {
        public virtual void Stop()
        {

        }
    }

    public static class Singleton
    {
        /// <summary>
        /// Keyed by the generic argument, not the object's runtime type, so registering a subclass
        /// as its base type makes it resolvable only as that base.
        /// </summary>
        public static Dictionary<Type, SingletonObj> singletonMap = new Dictionary<Type, SingletonObj>();

        /// <summary>
        /// C++ REResolver::RegisterRE
        /// </summary>
        public static bool Register<T>(T obj) where T : SingletonObj
        {
            Type type = typeof(T);
            // The first registration wins; a later one for the same type is ignored and returns
            // false.
            if (singletonMap.ContainsKey(type))
            {
                FSLogger.DebugC("Type is Already Registered. Type = %s1", s1: type.Name);
                return false;
            }
            singletonMap[type] = obj;
            return true;
        }
        /// <summary>
        /// C++ REResolver::ResolveRE
        /// </summary>
        public static T Resolve<T>() where T : SingletonObj
        {
            SingletonObj obj = null;
            if (!singletonMap.TryGetValue(typeof(T), out obj))
            {
                FSLogger.DebugC("No Instance Found. Type = %s1", s1: typeof(T).Name);
            }
            // Gives null when nothing is registered for T.
            return obj as T;
        }

        /// <summary>
        /// C++ REResolver::UnregisterRE
        /// </summary>
        public static void UnRegister<T>() where T : SingletonObj
        {
            SingletonObj obj = null;
            if (!singletonMap.TryGetValue(typeof(T), out obj))
            {
                FSLogger.DebugC("No Instance Found. Type = %s1", s1: typeof(T).Name);

            }
            // The entry is removed before Stop runs. If no entry exists, this only logs and does
            // nothing else.
            singletonMap.Remove(typeof(T));
            obj?.Stop();
            obj = null;
        }
    }

    public class FileUtil
    {
        public static bool CopyFile(string src, string dest)
        {
            try
            {
                // Overwrite is enabled, so an existing dest is replaced.
                File.Copy(src, dest, true);

                if (!File.Exists(dest))
                {
                    FSLogger.Error(("dest file Exists false!  " + dest));
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
                return false;
            }

            FSLogger.Info(("copy " + src + " -> " + dest));

            return true;
        }

        public static bool MoveFile(string src, string dest)
        {
            try
            {
                // Move throws if dest exists, so any old file is deleted first; Delete does not
                // throw when the file is absent.
                File.Delete(dest);
                File.Move(src, dest);

                if (!File.Exists(dest))
                {
                    FSLogger.Error(("dest file Exists false!  " + dest));

                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
                return false;
            }

            FSLogger.Error(("MoveFile " + src + " -> " + dest));

            return true;
        }

        public static void CreateFile(string file)
        {
            try
            {
                if (!File.Exists(file))
                {
                    FSLogger.Error("file not exist, create " + file);
                    // Create returns an open stream, and disposing it releases the handle so the
                    // empty file can be used elsewhere.
                    File.Create(file).Dispose();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        public static void RemoveFile(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    FSLogger.Error("file exist, remove " + file);
                    File.Delete(file);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }
    }

    public static class TimerUtil
    {

        static int m_nTimeOutSec = 60000;

        public static int GetItemTimeOut(string strMenuID)
        {
            // Timeouts are tripled while TTS is on.
            int scale = CommonFlag.TTSOn ? 3 : 1;
            FSLogger.InfoC("scale = %d1", scale);

            /* UX requirementment: 30sec => 60sec */
            int m_nTimeOutSec = 60000;

            // The root menu and an active voice app (status 1) both take the 60 s default without
            // asking the provider.
            if (strMenuID == CommonData.RootMenuID)
            {
                FSLogger.InfoC("Timeout = %d1", m_nTimeOutSec);
                return m_nTimeOutSec * scale;

            }

            int voiceIsRound = 0;
            Tizen.TV.System.Vconf.GetInt("db/voice-app/voice_app_status", out voiceIsRound);

            if (voiceIsRound == 1)
            {
                FSLogger.InfoC("Timeout = %d1", m_nTimeOutSec);
                return m_nTimeOutSec * scale;
            }

            // The provider gives seconds and keeps the passed value if nothing is set, so the
            // default is first converted to seconds.
            m_nTimeOutSec = m_nTimeOutSec / 1000;
            Singleton<DataProvider>.GetInstance().GetItemTimeOutSeconds(strMenuID, ref m_nTimeOutSec);
            FSLogger.InfoC("Timeout = %d1", m_nTimeOutSec);

            // Converts back to milliseconds. With a provider value of 30 and TTS on, this gives 30
            // × 1000 × 3 = 90000.
            return m_nTimeOutSec * 1000 * scale;
        }
    }

}
