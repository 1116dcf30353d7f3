/*
 * Watches the vconf key memory/was/priority_biu_status and forwards each change to the home update
 * view app as a launch request. The constructor registers the change callback and the finalizer
 * unregisters it. Each change value is prefixed with "Vconf|" and sent as the LaunchReason extra
 * data. The first change that contains "installprogress" while the power state is ON also turns on
 * auto restart for the csfs app. Launch requests are retried on rejection or timeout.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

public class HomeUpdateViewControl
{
    /// <summary>
    /// Created by the first GetInstance call. Creating it registers the vconf callback.
    /// </summary>
    static HomeUpdateViewControl instance = null;

    private static string HOME_UPDATEVIEW_APPID = "com.quavilor.tv.homeupdateview";

    private bool visible = false;
    /// <summary>
    /// Set only after SetAutoRestart succeeds, so auto restart is turned on at most once per
    /// instance. If the call throws, the flag stays false and a later notification tries again.
    /// </summary>
    private bool setAutoRestart = false;

    internal static HomeUpdateViewControl GetInstance()
    {
        if (instance == null)
        {
            // create intsance
            instance = new HomeUpdateViewControl();
        }
        return instance;
    }

    public HomeUpdateViewControl()
    {
        Vconf.NotifyKeyChanged(
            "memory/was/priority_biu_status",
            OnVConfCurrentWASDownloadProgress,
            IntPtr.Zero);
    }

    ~HomeUpdateViewControl()
    {
        Vconf.IgnoreKeyChanged(
            "memory/was/priority_biu_status",
            OnVConfCurrentWASDownloadProgress);
    }

    /// <summary>
    /// OnVConfCurrentWASDownloadProgress
    /// </summary>
    /// <param name="node">node</param>
    /// <param name="userData">userData</param>
    private void OnVConfCurrentWASDownloadProgress(IntPtr node, IntPtr userData)
    {
        // node points to a VconfKeyNode, and its strValue is read as an ANSI string.
        VconfKeyNode n = Marshal.PtrToStructure<VconfKeyNode>(node);
        var str = "Vconf|" + Marshal.PtrToStringAnsi(n.strValue);

        FSPowerManager powerManager = new FSPowerManager();

        // All three conditions must hold; the power state is queried on every notification that
        // reaches this check.
        if (!setAutoRestart && str.Contains("installprogress") && powerManager.PowerState() == FSPowerManager.State.ON)
        {
            try
            {
                FSLogger.ErrorC("SetAutoRestart");
                AppControl self = new AppControl()
                {
                    ApplicationId = "com.quavilor.tv.csfs"
                };

                AppControl.SetAutoRestart(self);
                setAutoRestart = true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception %s1", e?.Message);
            }
        }

        // The value is forwarded whether or not the auto-restart branch ran.
        RequestHomeUpdateView(str);
    }

    public void SetUpdateViewVisible(bool visble)
    {
        visible = visble;
    }

    public void RequestHomeUpdateView(string APP_ID)
    {
        try
        {
            AppControlSendLaunchRequest(HOME_UPDATEVIEW_APPID, APP_ID);
        }
        catch (Exception e)
        {
            // Only the stack trace is logged, and the exception is not rethrown.
            FSLogger.ErrorC(e.StackTrace);
        }
    }

    /// <summary>
    /// AppControl.SendLaunchRequestAsync
    /// </summary>
    /// <param name="appID">appID</param>
    /// <param name="launchReason">launchReason</param>
    private void AppControlSendLaunchRequest(string appID, string launchReason)
    {
        FSLogger.ErrorC("appID: %s1, launchReason: %s2", appID, launchReason);
        // A null or empty app id returns without sending anything.
        if (string.IsNullOrEmpty(appID))
        {
            return;
        }

        // A rejection or timeout uses up one attempt and loops again. Success or any other
        // exception sets retryCnt to 0 and ends the loop. With five rejections in a row, retryCnt
        // goes 4, 3, 2, 1, 0, which makes five attempts.
        int retryCnt = 5;

        while (retryCnt > 0)
        {
            --retryCnt;

            try
            {
                FSLogger.DebugC("%d1", retryCnt);
                AppControl control = new AppControl()
                {
                    ApplicationId = appID
                };

                // add extra data to the extradata
                control.ExtraData.Add("LaunchReason", launchReason);

                // No reply callback is given; only exceptions thrown by this call reach the catch
                // blocks below.
                AppControl.SendLaunchRequestAsync(control, null);
                retryCnt = 0;
            }
            catch (LaunchRejectedException)
            {
                FSLogger.ErrorC("%s1 is rejected", appID);
                continue;
            }
            catch (TimeoutException e)
            {
                FSLogger.InfoC("AppControl TimeoutException: %s1", e.Message);
                continue;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                retryCnt = 0;
            }
        }
    }
}
