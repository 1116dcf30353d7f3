/*
 * Requests performance boosts for the current process through the Tizen TV Boost service. Each
 * public method fills a BoostCsfsInfo or BoostGenericInfo with an event type and a duration. It
 * then passes that info, with the process id, to one Boost object that is created the first time
 * any request runs. GetInstance hands out one shared object, so the Boost handle, the cached
 * touch_boost file check and the infinite-boost flag are shared by all callers. The three timed
 * requests can be skipped by the touch_boost check or by the app's shown state. The infinite start
 * and stop pair is guarded by a flag, and every method logs exceptions and never throws them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System.Boost;
using Tizen.Tv.App.CoBA.Edenview.NUI;

public class BoostingControl
{
    /// <summary>
    /// When a caller passes isCheckTouchBoost, the presence of this file makes the timed boost
    /// requests return without boosting.
    /// </summary>
    private readonly string TouchBoostFilePath = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.touch-interactive-service/shared/trusted/touch_boost";
    /// <summary>
    /// Created by the first GetInstance call and returned by every later call.
    /// </summary>
    private static BoostingControl instance = null;

    /// <summary>
    /// Created lazily by whichever request method runs first, then reused by all of them.
    /// </summary>
    private Boost boost = null;
    /// <summary>
    /// Null means the file has not been checked yet. After the first check the result is kept for
    /// the life of the instance, so creating or deleting the file later changes nothing.
    /// </summary>
    private bool? existTouchBoost = null;

    /// <summary>
    /// True from a Start that got past its guard until the next Stop, so repeated Start or Stop
    /// calls send no second request.
    /// </summary>
    private bool isInfiniteBoosted = false;

    private bool ExistTouchBoost
    {
        get
        {
            // The file system is queried once; every later read returns the cached value.
            if (existTouchBoost == null)
            {
                existTouchBoost = false;
                if (System.IO.File.Exists(TouchBoostFilePath))
                {
                    existTouchBoost = true;
                }
            }
            return existTouchBoost.Value;
        }
    }

    /// <summary>
    /// Get the instance of BoostingControl
    /// </summary>
    /// <returns></returns>
    internal static BoostingControl GetInstance()
    {
        // The first call creates the instance; later calls return the same object.
        if (instance == null)
        {
            // create intsance
            instance = new BoostingControl();
        }
        return instance;
    }

    /// <summary>
    /// Set BoostingControl of application
    /// </summary>
    /// <param name="appId">application id</param>
    /// <param name="longTimeBoost">use long time boost</param>
    /// <param name="isCheckTouchBoost">check touch boost file</param>
    public void BoostingRequestByAppId(string appId, bool longTimeBoost = false, bool isCheckTouchBoost = false)
    {
        try
        {
            //do not enable boost in case
            if (isCheckTouchBoost)
            {
                if (ExistTouchBoost)
                {
                    FSLogger.InfoC("Skip by touch_boost exist");
                    return;
                }
            }

            // During cold boot the boost is requested even when the app is not shown. Otherwise it
            // needs Shown; for example, IsColdBoot false with Shown false is skipped.
            if (!CurrentState.IsColdBoot && !CurrentState.Shown)
            {
                FSLogger.InfoC("Skip boost when bg state");
                return;
            }

            FSLogger.InfoC("BootBoostingRequestByAppId: %s1", appId);
            if (boost == null)
                boost = new Tizen.TV.System.Boost.Boost();

            BoostCsfsInfo boostingInfo = new BoostCsfsInfo();

            using Process currentProcess = Process.GetCurrentProcess();
            int bg = currentProcess.Id;
            boostingInfo.parent.frameworkType = BoostTypeFramework.BOOST_TYPE_CSFS;
            boostingInfo.csfsEvent = BoostCsfsEvent.BOOST_CSFS_APP_LAUNCH;

            // The duration is 10000 ms when ANDROID_TV_FLAG or longTimeBoost is true, and 5000 ms
            // otherwise.
            if (GUIDef.ANDROID_TV_FLAG || longTimeBoost)
            {
                FSLogger.InfoC("Boost 10 seconds");
                boostingInfo.boostingTimeMs = 10000;
            }
            else
            {
                boostingInfo.boostingTimeMs = 5000;
            }

            boost.BoostRequestByAppId(appId, bg, out boostingInfo);
        }
        catch (Exception e)
        {
            // Any failure, including creating Boost, is logged here and swallowed, so callers
            // never see an exception.
            FSLogger.Exception(e);
        }
    }

    /// <summary>
    /// Boost by process ID
    /// </summary>
    /// <param name="boostingTime">boost time</param>
    /// <param name="force">force to boost</param>
    /// <param name="isCheckTouchBoost">check touch boost file</param>
    public void BoostRequestbyPid(uint boostingTime = 0, bool force = false, bool isCheckTouchBoost = false)
    {
        try
        {
            if (isCheckTouchBoost)
            {
                if (ExistTouchBoost)
                {
                    FSLogger.InfoC("Skip by touch_boost exist");
                    return;
                }
            }

            // force bypasses only the shown check; the touch_boost check above still applies.
            // Unlike the app-id request, there is no cold-boot exception.
            if (!force && !CurrentState.Shown)
            {
                FSLogger.InfoC("Skip boost when bg state");
                return;
            }

            if (boost == null)
                boost = new Tizen.TV.System.Boost.Boost();

            BoostGenericInfo boostingInfo = new BoostGenericInfo();
            using Process currentProcess = Process.GetCurrentProcess();
            int bg = currentProcess.Id;
            FSLogger.InfoC("Request boosting for Pid(%d1)", bg);

            // Generic framework request for the top-app group at the low scheduling level.
            boostingInfo.parent.frameworkType = BoostTypeFramework.BOOST_TYPE_GENERIC;
            boostingInfo.genericEvent = BoostGenericEvent.BOOST_UN_BLOCK_TIMEOUT_OPEN;
            boostingInfo.group = BoostCgorup.BOOST_CGORUP_TOP_APP;
            boostingInfo.sched = BoostSchedLevel.BOOST_SCHED_LEVEL_LO;

            FSLogger.InfoC("Boost %d1 seconds", boostingTime);
            // boostingTime is passed on unchanged as boostingTimeMs, and it defaults to 0.
            boostingInfo.boostingTimeMs = boostingTime;

            boost.BoostRequestByPid(bg, out boostingInfo);
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }

    /// <summary>
    /// control key boost
    /// </summary>
    /// <param name="boostingTime">boost time</param>
    /// <param name="force">force boost</param>
    /// <param name="isCheckTouchBoost">check touch boost file</param>
    public void BoostRequestByKey(uint boostingTime = 0, bool force = false, bool isCheckTouchBoost = false)
    {
        try
        {
            if (isCheckTouchBoost)
            {
                if (ExistTouchBoost)
                {
                    FSLogger.InfoC("Skip by touch_boost exist");
                    return;
                }
            }

            if (!force && !CurrentState.Shown)
            {
                FSLogger.InfoC("Skip boost when bg state");
                return;
            }

            if (boost == null)
                boost = new Tizen.TV.System.Boost.Boost();

            BoostCsfsInfo boostingInfo = new BoostCsfsInfo();
            using Process currentProcess = Process.GetCurrentProcess();
            int bg = currentProcess.Id;
            FSLogger.InfoC("Request boosting for Pid(%d1)", bg);

            // This differs from BoostRequestbyPid in using the CSFS framework with the key-down
            // event, and it sets no group or scheduling level.
            boostingInfo.parent.frameworkType = BoostTypeFramework.BOOST_TYPE_CSFS;
            boostingInfo.csfsEvent = BoostCsfsEvent.BOOST_CSFS_KEY_DOWN;

            FSLogger.InfoC("Boost %d1 seconds", boostingTime);
            boostingInfo.boostingTimeMs = boostingTime;

            boost.BoostRequestByPid(bg, out boostingInfo);
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }

    /// <summary>
    /// Control infinite boosting
    /// </summary>
    public void InfiniteBoostRequestStart()
    {
        try
        {
            // The flag is set before the request is sent, so it stays true even if creating Boost
            // or sending the request throws.
            if (isInfiniteBoosted)
            {
                return;
            }
            isInfiniteBoosted = true;

            if (boost == null)
                boost = new Tizen.TV.System.Boost.Boost();

            BoostGenericInfo boostingInfo = new BoostGenericInfo();
            using Process currentProcess = Process.GetCurrentProcess();
            int bg = currentProcess.Id;
            FSLogger.InfoC("Request infinite boosting START for Pid(%d1)", bg);

            boostingInfo.parent.frameworkType = BoostTypeFramework.BOOST_TYPE_GENERIC;
            boostingInfo.genericEvent = BoostGenericEvent.BOOST_UN_BLOCK_OFF_OPEN;
            boostingInfo.group = BoostCgorup.BOOST_CGORUP_FOREGROUND;
            boostingInfo.sched = BoostSchedLevel.BOOST_SCHED_LEVEL_LO;
            // Start and Stop both send a duration of 0. Start uses BOOST_UN_BLOCK_OFF_OPEN at the
            // low level, and Stop uses BOOST_UN_BLOCK_ON_OPEN at the primary level.
            boostingInfo.boostingTimeMs = 0;

            boost.BoostRequestByPid(bg, out boostingInfo);
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }

    /// <summary>
    /// Stop infinite boosting
    /// </summary>
    public void InfiniteBoostRequestStop()
    {
        try
        {
            // A Stop request is sent only when a Start was recorded; otherwise it just logs.
            if (!isInfiniteBoosted)
            {
                FSLogger.InfoC("Infinite boost has already stop");
                return;
            }
            isInfiniteBoosted = false;

            if (boost == null)
                boost = new Tizen.TV.System.Boost.Boost();

            BoostGenericInfo boostingInfo = new BoostGenericInfo();
            using Process currentProcess = Process.GetCurrentProcess();
            int bg = currentProcess.Id;
            FSLogger.InfoC("Request infinite boosting STOP for Pid(%d1)", bg);

            boostingInfo.parent.frameworkType = BoostTypeFramework.BOOST_TYPE_GENERIC;
            boostingInfo.genericEvent = BoostGenericEvent.BOOST_UN_BLOCK_ON_OPEN;
            boostingInfo.group = BoostCgorup.BOOST_CGORUP_FOREGROUND;
            boostingInfo.sched = BoostSchedLevel.BOOST_SCHED_LEVEL_PRMRY;
            boostingInfo.boostingTimeMs = 0;

            boost.BoostRequestByPid(bg, out boostingInfo);
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }
    }
}
