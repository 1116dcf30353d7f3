/*
 * Tracks the progress of a TV factory reset as a fraction from 0 to 1. The reset runs up to three
 * stages in order: an easy setup cloud reset, a built-in app reset through AppManager, and an app
 * reset run by a separate update client app. Init sets the stage weights and opens message ports.
 * StartReset marks the reset as running in vconf and, on products without the easy setup stage,
 * starts the built-in stage at once. Each stage's end triggers the next, and each progress change
 * goes to a popup service; reaching 1 tears the ports down and clears the vconf flag.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Single shared instance holding all reset state; each stage event is counted once through
    /// m_bFlagWorkFinish until Init clears the flags.
    /// </summary>
    internal class ResetCallBack
    {
        /// <summary>
        /// Local port names that the update client and the easy setup service send their state
        /// bundles to; the third field is the application id launched for the client app reset.
        /// </summary>
        public readonly string UpdateClientPortName = "MENU_APPS_RESET_TO_SES_INFO_PORT";
        public readonly string EasySetUpPortName    = "EASYSETUP_CLOUD_RESET_PORT";
        public readonly string UPDATE_CLIENT_APP_NAME     = "com.quavilor.tizen.update-client";

        /// <summary>
        /// Tolerance for CompareDouble, so a package count parsed into a double counts as zero when
        /// it is within 0.00001 of it.
        /// </summary>
        public readonly double EPSILON = 0.00001;
        private double progress = 0;
        /// <summary>
        /// Package counts for the built-in stage (from its start event) and the client stage (from
        /// the started message); a count of zero or less makes that stage's per-package events be
        /// skipped.
        /// </summary>
        private double m_EntireResetBuildInPackages = 0;
        private double m_EntireResetClientPackages = 0;
        /// <summary>
        /// Running total of progress already given to built-in package reinstalls; the client stage
        /// later adds only what remains of the two combined reinstall weights.
        /// </summary>
        private double m_EntireResetBuildInPackagePercent = 0;

        private static ResetCallBack instance;

        /// <summary>
        /// Created on first access.
        /// </summary>
        public static ResetCallBack Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResetCallBack();
                }
                return instance;
            }
        }

        /// <summary>
        /// Every assignment, including +=, logs the value and pushes it as a percentage to the
        /// reset progress popup when that service is ready (0.5 is sent as "50"). When the value is
        /// exactly 1, it also calls Destroy.
        /// </summary>
        private double m_dProgress
        {
            get
            {
                return progress;
            }

            set
            {
                progress = value;
                ///Call flux action to update Coba progress popup
                FSLogger.InfoC("Reset Progress: %f1", value);
                if (ServiceManager.GetInstance().IsServiceReady(CommonCommand.ResetProgressPopupUpdate))
                {
                    ServiceManager.GetInstance().InvokeService(CommonCommand.ResetProgressPopupUpdate, new Dictionary<string, string>
                {
                    {"progress",(value*100).ToString(CurrentState.CurrentCultureInfo)}
                });
                }
                if (value == 1)
                {
                    Destroy();
                }
            }
        }

        private bool m_bFinished = false;
        /// <summary>
        /// Treats two values as equal when they differ by less than EPSILON; used to test package
        /// counts against zero.
        /// </summary>
        private bool CompareDouble(double dValue1, double dValue2)
        {
            if (Math.Abs(dValue1 - dValue2) < EPSILON)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Guards Init and Destroy so each runs once per cycle; Destroy clears it, so Init can set
        /// everything up again.
        /// </summary>
        private bool isInitFlag = false;



        /// <summary>
        /// Created in Init; EasySetUpPort stays null on products without the easy setup stage,
        /// which is why Destroy, Listen and StopListening check it.
        /// </summary>
        MessagePort UpdateClientPort;
        MessagePort EasySetUpPort;

        /// <summary>
        /// Stages in the order the reset runs them; E_REST_MAX sizes the weight and flag arrays.
        /// E_REST_BEGIN and E_REST_DONE get no weight in Init, so they stay 0.
        /// </summary>
        public enum RESET_WORK
        {
            E_REST_BEGIN,
            E_REST_EASY_STEUP_BEGIN,
            E_REST_EASY_STEUP_DONE,
            E_REST_BUILTIN_APP_BEGIN,
            E_REST_BUILTIN_APP_REINSTALL,
            E_REST_BUILTIN_APP_DONE,
            E_REST_CLINT_APP_BEGIN,
            E_REST_CLINT_APP_REINSTALL,
            E_REST_CLINT_APP_DONE,
            E_REST_DONE,
            E_REST_MAX
        };
        //各过程的权重
        private double[] m_MapWorkWeight = new double[(int)RESET_WORK.E_REST_MAX];

        /// <summary>
        /// One flag per stage, set once that stage's progress has been added so repeated messages
        /// or callbacks don't add it twice.
        /// </summary>
        private bool[] m_bFlagWorkFinish = new bool[(int)RESET_WORK.E_REST_MAX];


        /// <summary>
        /// Handles bundles from the update client: "started" carries the client package count,
        /// "reinstalled" comes once per package, and "completed" or "failed" ends the whole reset.
        /// </summary>
        private void OnUpdateClientPortMessageReceived(object sender, MessageReceivedEventArgs e)
        {

            Bundle bundle = e.Message;
            if (bundle == null)
            {
                return;
            }
            //状态
            string state = bundle.GetItem("state").ToString();
            if (state == "started")
            {
                if (m_bFlagWorkFinish[(int)RESET_WORK.E_REST_CLINT_APP_BEGIN] == true)
                {
                    FSLogger.InfoC("Failed: Already Done!");
                    return;
                }
                //获取Package number
                string packages = bundle.GetItem("packages").ToString();
                // A missing or empty count, or one near zero, leaves the stored count as it was (0
                // after Init).
                if (!String.IsNullOrEmpty(packages))
                {
                    FSLogger.InfoC("reset packages : %s1", packages);
                    double EntireResetClientPackagesTemp = Convert.ToDouble(packages, CurrentState.CurrentCultureInfo);
                    if (!CompareDouble(EntireResetClientPackagesTemp, 0))
                    {
                        m_EntireResetClientPackages = EntireResetClientPackagesTemp;
                    }
                }    
                //如果为0，则内置应用部分也完成了
                if (CompareDouble(m_EntireResetClientPackages, 0))
                {
                    // With no client packages, no reinstalled message will add progress, so the
                    // rest of both reinstall weights is added now and that stage is marked done.
                    // Example without easy setup: weights 0.43 + 0.43 with 0.717 already given to
                    // ten built-in packages adds 0.143.
                    m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] + m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_REINSTALL] - m_EntireResetBuildInPackagePercent;
                    m_bFlagWorkFinish[(int)RESET_WORK.E_REST_CLINT_APP_REINSTALL] = true;
                }
                m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_BEGIN];
                m_bFlagWorkFinish[(int)RESET_WORK.E_REST_CLINT_APP_BEGIN] = true;
                FSLogger.InfoC("start done, package num[%lf]" + m_EntireResetClientPackages);

            }
            else if (state == "reinstalled")
            {
                // Skipped when the count is zero or unknown, which also keeps the division below
                // from dividing by zero.
                if (m_bFlagWorkFinish[(int)RESET_WORK.E_REST_CLINT_APP_REINSTALL] == true || m_EntireResetClientPackages <= 0)
                {
                    FSLogger.InfoC("Failed: Already Done! or Package is 0");
                    return;
                }
                // What remains of the combined reinstall weights after the built-in share; it
                // stays fixed during this stage, so each package adds an equal part. Example:
                // 0.143 over 5 packages adds about 0.0287 each. totalnumber is only logged.
                double recentP = m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] + m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_REINSTALL] - m_EntireResetBuildInPackagePercent;
                int totalnumber = (int)(m_EntireResetClientPackages + m_EntireResetBuildInPackages);
                FSLogger.InfoC("recentP" + recentP);
                FSLogger.InfoC("totalnum[%d1]", totalnumber);
                m_dProgress += recentP / m_EntireResetClientPackages;
                FSLogger.InfoC("reinstall done,m_dProgress[%lf]" + m_dProgress);
            }
            else if (state == "completed" || state == "failed")
            {
                // Both outcomes are handled the same way: the stage weight is added, then
                // m_SetFinished jumps progress to 1, which runs Destroy through the m_dProgress
                // setter.
                if (m_bFlagWorkFinish[(int)RESET_WORK.E_REST_CLINT_APP_DONE] == true)
                {
                    FSLogger.InfoC("Failed: Already Done!");
                    return;
                }
                m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_DONE];
                m_bFlagWorkFinish[(int)RESET_WORK.E_REST_CLINT_APP_DONE] = true;
                m_SetFinished();
                FSLogger.InfoC("completed ,m_dProgress[%lf]" + m_dProgress);
            }
        }

        /// <summary>
        /// Handles bundles from the easy setup service; its completion is what starts the built-in
        /// app reset on products with that stage.
        /// </summary>
        private void OnEasySetUpPortMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            FSLogger.InfoC("OnEasySetUpPortMessageReceived start");
            Bundle bundle = e.Message;
            if (bundle == null)
            {
                return;
            }
            string state = bundle.GetItem("state").ToString();
            if (state == "started")
            {
                FSLogger.InfoC("Easy Clound start");
                if (m_bFlagWorkFinish[(int)RESET_WORK.E_REST_EASY_STEUP_BEGIN] == true)
                {
                    FSLogger.InfoC("Failed: Already Done!");
                    return;
                }
                m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_EASY_STEUP_BEGIN];
                m_bFlagWorkFinish[(int)RESET_WORK.E_REST_EASY_STEUP_BEGIN] = true;
            }
            else if (state == "completed" || state == "failed")
            {
                FSLogger.InfoC("Easy Clound done");
                if (m_bFlagWorkFinish[(int)RESET_WORK.E_REST_EASY_STEUP_DONE] == true)
                {
                    FSLogger.InfoC("Failed: Already Done!");
                    return;
                }
                m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_EASY_STEUP_DONE];
                m_bFlagWorkFinish[(int)RESET_WORK.E_REST_EASY_STEUP_DONE] = true;
                // A failed easy setup still moves on to the built-in stage.
                ResetBuiltInApp();
            }
            FSLogger.InfoC("totale Percent [%lf1]" + m_dProgress);
        }

        /// <summary>
        /// Callback passed to AppManager.BuiltinAppServiceReset. The int is the package count on
        /// the start event; on progress events it is compared against that count to detect the last
        /// package.
        /// </summary>
        private void BuiltinServiceResetNotify(AppManager.CallBackEventType type, int progress, IntPtr userData)
        {
            switch (type)
            {

                case AppManager.CallBackEventType.BUILTIN_APP_RESET_START:
                    {
                        FSLogger.InfoC("Case 【%d1]: builtin service reset start,progress = %d2", (int)type, progress);
                        if (m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_BEGIN] == true)
                        {
                            FSLogger.InfoC("Failed: Already Done!");
                            break;
                        }
                        m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_BEGIN];
                        m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_BEGIN] = true;


                        // m_EntireResetBuildInPackagePercent is normally 0 here, so this only
                        // marks the reinstall stage done; the client stage then covers the full
                        // reinstall weights.
                        if (progress == 0)
                        {
                            //没有内置应用,不做处理
                            FSLogger.InfoC("Package Number: 0!");
                            m_dProgress += m_EntireResetBuildInPackagePercent;
                            m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] = true;
                        }
                        // Stores the count that later progress events divide by and compare
                        // against.
                        m_EntireResetBuildInPackages = progress;
                        break;

                    }

                case AppManager.CallBackEventType.BUILTIN_APP_SERVICE_RESET_PROGRESS:
                    {
                        FSLogger.InfoC("Case [%d1]: builtin service reset progress = %d2", (int)type, progress);
                        if (m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] == true || m_EntireResetBuildInPackages <= 0)
                        {
                            //没有内置应用,不做处理
                            FSLogger.InfoC("Failed: Already Done! or Package is 0");
                            break;
                        }
                        // Each package gets (wB + wC) / (N + 2) of progress, so N packages take
                        // N/(N+2) of the combined reinstall weights and leave the rest for the
                        // client stage. Example: weights 0.43 + 0.43 and N = 10 give 0.0717 per
                        // package, 0.717 in total.
                        m_dProgress += (m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] + m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_REINSTALL]) / (2 + m_EntireResetBuildInPackages);
                        m_EntireResetBuildInPackagePercent += (m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] + m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_REINSTALL]) / (2 + m_EntireResetBuildInPackages);
                        FSLogger.InfoC("m_EntireResetBuildInPackagePercent" + m_EntireResetBuildInPackagePercent);
                        // An exact match with the stored count marks the built-in reinstall
                        // finished, and any later progress event is then ignored.
                        if (progress == m_EntireResetBuildInPackages)
                        {
                            FSLogger.InfoC("Finished");
                            m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] = true;
                        }
                        break;
                    }

                case AppManager.CallBackEventType.BUILTIN_APP_SERVICE_RESET_SUCCESS:
                    {
                        FSLogger.InfoC("Case [%d1]: builtin service reset success", (int)type);
                        if (m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_DONE] == true)
                        {
                            FSLogger.InfoC("Failed: Already Done!");
                            break;
                        }
                        m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_DONE] = true;
                        m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_DONE];
                        FSLogger.InfoC("Finished");
                        // Built-in success is what launches the client app reset.
                        ResetClintApp();
                        break;
                    }
            }

            FSLogger.InfoC("Percent [%lf]" + m_dProgress);
        }

        /// <summary>
        /// Must run before StartReset, Listen and StopListening, since it creates the update client
        /// port they use. Assigning m_dProgress at the end already sends 0 to the popup.
        /// </summary>
        public void Init()
        {
            FSLogger.InfoC("ResetCallBack Init called");
            if (isInitFlag == true)
            {
                return;
            }

            isInitFlag = true;
            // Six weights of 0.03 and two reinstall weights of 0.4 add up to 0.98; the last 0.02
            // comes from m_SetFinished setting progress to 1.
            m_MapWorkWeight[(int)RESET_WORK.E_REST_EASY_STEUP_BEGIN] = 0.03;
            m_MapWorkWeight[(int)RESET_WORK.E_REST_EASY_STEUP_DONE] = 0.03;
            m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_BEGIN] = 0.03;
            m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] = 0.4;
            m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_DONE] = 0.03;
            m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_BEGIN] = 0.03;
            m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_REINSTALL] = 0.4;
            m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_DONE] = 0.03;
            for (int i = 0; i < (int)RESET_WORK.E_REST_MAX; i++)
            {
                m_bFlagWorkFinish[i] = false;
            }
            // Only products with the easy setup stage listen for it; others move its 0.06 into the
            // two reinstall weights, 0.03 each.
            if (ProductUtil.FlagQuavilorTV() == true)
            {
                EasySetUpPort = new MessagePort(EasySetUpPortName, false);
                EasySetUpPort.MessageReceived += OnEasySetUpPortMessageReceived; ;
                EasySetUpPort.Listen();
            }
            else
            {
                //没有Easy Setup时，剩下的刷新量平均分配给内置应用和RM客户端
                m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] = (0.43);
                m_MapWorkWeight[(int)RESET_WORK.E_REST_CLINT_APP_REINSTALL] = (0.43);
            }
            UpdateClientPort = new MessagePort(UpdateClientPortName, false);
            UpdateClientPort.MessageReceived += OnUpdateClientPortMessageReceived;
            UpdateClientPort.Listen();

            // Progress state is reset after the ports are listening; the stage flags were already
            // cleared above.
            m_dProgress = 0;
            m_bFinished = false;
            m_EntireResetBuildInPackages = 0;
            m_EntireResetClientPackages = 0;
            m_EntireResetBuildInPackagePercent = 0;
            FSLogger.InfoC("ResetCallBack Init end");
        }


        public double GetProgress()
        {
            return m_dProgress;
        }

        /// <summary>
        /// Set only by m_SetFinished; by then Destroy has already run through the m_dProgress
        /// setter.
        /// </summary>
        public bool IsFinished()
        {
            return m_bFinished;
        }

        /// <summary>
        /// Called when the client stage ends and when the client app can't be launched; forcing
        /// progress to 1 triggers Destroy.
        /// </summary>
        public void m_SetFinished()
        {
            m_bFinished = true;
            m_dProgress = 1;
        }

        /// <summary>
        /// Detaches the handlers, disposes both ports and writes 0 to the progressing vconf key; a
        /// second call returns at once.
        /// </summary>
        public void Destroy()
        {

            if (isInitFlag == false)
            {
                return;
            }
            isInitFlag = false;

            UpdateClientPort.MessageReceived -= OnUpdateClientPortMessageReceived;
            if (EasySetUpPort != null)
            {
                EasySetUpPort.MessageReceived -= OnEasySetUpPortMessageReceived;
            }
            UpdateClientPort.Dispose();
            EasySetUpPort?.Dispose();
            Vconf.SetInt("memory/menu/general/reset/progressing", 0);
        }

        /// <summary>
        /// To reset the device
        /// </summary>
        public void StartReset()
        {
            FSLogger.InfoC("StartReset Start");
            // A leftover progressing value of 1 is cleared first. If that write throws, the reset
            // doesn't start, while a failing read is only logged and the reset goes on.
            try
            {
                int progressValue = 0;
                ///check vconf is there?
                Vconf.GetInt("memory/menu/general/reset/progressing", out progressValue);
                if (progressValue == 1)
                {
                    try
                    {
                        ///To avoid bumps change the vconf to 0
                        Vconf.SetInt("memory/menu/general/reset/progressing", 0);
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("%s1", ex.Message);
                        FSLogger.ErrorC("Fail to start factory reset since fail to set vconf to 0.");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("%s1", ex.Message);
            }

            // Marks the reset as running; Destroy sets the key back to 0.
            Vconf.SetInt("memory/menu/general/reset/progressing", 1);
            // With easy setup, the built-in stage waits for the easy setup port's completed or
            // failed message instead.
            if(!ProductUtil.FlagQuavilorTV())
            {
                ///It directly calls builtin app factory reset
                ResetBuiltInApp();
            }
            FSLogger.InfoC("StartReset end");
        }

        /// <summary>
        /// Replaces EasySetUpPort with a new port on the same name, created with true as the second
        /// argument, and listens on it with the same handler.
        /// </summary>
        public void ResetEasySetup()
        {
            EasySetUpPort = new MessagePort(EasySetUpPortName, true);
            EasySetUpPort.MessageReceived += OnEasySetUpPortMessageReceived; ;
            EasySetUpPort.Listen();
        }

        public void ResetBuiltInApp()
        {
            try
            {
                // Progress for this stage arrives through BuiltinServiceResetNotify.
                new AppManager().BuiltinAppServiceReset(BuiltinServiceResetNotify, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                // If the call throws, the whole built-in stage is counted as done here and the
                // client stage starts, so the reset still moves on. The begin and done weights are
                // added, plus whatever reinstall share was already given.
                FSLogger.InfoC("Failed" + ex.Message);
                m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_BEGIN] = true;
                m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_REINSTALL] = true;
                m_bFlagWorkFinish[(int)RESET_WORK.E_REST_BUILTIN_APP_DONE] = true;
                m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_BEGIN];
                m_dProgress += m_EntireResetBuildInPackagePercent;
                m_dProgress += m_MapWorkWeight[(int)RESET_WORK.E_REST_BUILTIN_APP_DONE];
                FSLogger.InfoC("Percent" + m_dProgress);
                ResetClintApp();
            }           

        }


        /// <summary>
        /// Both this method and StopListening assume Init has created UpdateClientPort; the easy
        /// setup port is optional.
        /// </summary>
        public void Listen()
        {
            UpdateClientPort.Listen();
            EasySetUpPort?.Listen();
        }


        public void StopListening()
        {
            UpdateClientPort.StopListening();
            EasySetUpPort?.StopListening();
        }


        /// <summary>
        /// Launches the update client with an apps_reset extra; its progress then comes back as
        /// messages on UpdateClientPort. A launch that throws ends the reset at once through
        /// m_SetFinished.
        /// </summary>
        private void ResetClintApp()
        {
            //启动RM客户端factory reset功能
            AppControl appControl = new AppControl();
            appControl.ApplicationId = UPDATE_CLIENT_APP_NAME;
            appControl.ExtraData?.Add("apps_reset", "apps_reset");
            try
            {
                AppControl.SendLaunchRequest(appControl, AppLaunched);
            }
            catch (Exception ex)
            {
                FSLogger.InfoC("%s1", ex.Message);
                m_SetFinished();
            }
        }
        /// <summary>
        /// Launch replies are ignored; the client stage is tracked only through port messages.
        /// </summary>
        private void AppLaunched(AppControl launchReqest,
            AppControl replyRequest, AppControlReplyResult result)
        {
        }

    }

}
