/*
 * Connects this service to a native wizard application through Tizen message ports, in both
 * directions. The constructor starts a background task that waits for the session D-Bus and then
 * listens on a local port. Each incoming bundle is dispatched by its "cmd" item to page-move,
 * loading, list-rearrangement, mobile-connect or termination handlers. The two SendMessage
 * overloads check native support, the ready flag and the remote port before sending a bundle. The
 * background task sets the ready flag and the senders read it. pageMoveFromNative is true only
 * while a native-driven page move is being applied.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Communication with native
    /// </summary>
    internal class WizardMessageConnectionStub
    {
        /// <summary>
        /// Stays null until the background initialisation gets past the D-Bus wait, so no local
        /// port exists when native support is off or D-Bus never becomes ready.
        /// </summary>
        private MessagePort messagePort = null;
        /// <summary>
        /// Incoming messages from any other application are dropped, and the same id is the target
        /// of every send and of the remote-port check.
        /// </summary>
        string remoteAppId = "org.tizen.wizard";
        /// <summary>
        /// Overwritten with the sender's port name on each received message, but both SendMessage
        /// overloads reset it to "WizardPort" before sending, so sends always target that port.
        /// </summary>
        string remotePortName = "WizardPort";
        /// <summary>
        /// Written by the background initialisation task and read by SendMessage; it becomes true
        /// only after Listen succeeds, so a send issued right after construction returns false
        /// until initialisation finishes.
        /// </summary>
        bool ready = false;
        /// <summary>
        /// These three fields are reused for every message and overwritten by the TryGetItem calls
        /// in OnMessageReceived, so they hold values from the most recent message.
        /// </summary>
        string cmd;
        string curPage;
        string prevPage;

        /// <summary>
        /// Raised only around the page-control calls made for native notifications, so code reached
        /// from those calls can tell a native-driven move from a local one.
        /// </summary>
        public bool pageMoveFromNative = false;
        private static WizardMessageConnectionStub instance;

        /// <summary>
        /// InitMessagePort is async void and returns at its first await, so the port is normally
        /// not listening yet when the constructor returns.
        /// </summary>
        public WizardMessageConnectionStub()
        {
            InitMessagePort();
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static WizardMessageConnectionStub GetInstance()
        {
            if (instance == null)
            {
                instance = new WizardMessageConnectionStub();
            }

            return instance;
        }

        /// <summary>
        /// Initialization of message port
        /// Independently threaded.
        /// </summary>
        private async void InitMessagePort()
        {
            // Task.Run moves the blocking D-Bus wait of up to 20000 ms onto a thread-pool thread,
            // so the caller is not held while the wait runs.
            await Task.Run(async () =>
            {
                // When native support is off, no port is created and ready stays false;
                // SendMessage then returns false at its own native-support check.
                if (!Singleton<WizardContext>.GetInstance().NativeSupported)
                {
                    FSLogger.Error("no need to send to native");
                    return;
                }

                try
                {
                    FSLogger.Info("WaitDbusReady start");
                    int ret;
                    // Wait until dbus is ready, 20 second(msec) is enough for waiting dbus is ready
                    ret = SysEvent.WaitDbusReady(SysEvent.BusType.SESSION, 20000);
                    // Any result other than 1 is treated as not ready, leaving messagePort null
                    // and ready false.
                    if (ret != 1)
                    {
                        FSLogger.Error("dbus for messagePort is not ready !!!!");
                        ready = false;
                        return;
                    }

                    // Opens the local port under the same name the remote side is sent to, so the
                    // native application can reach this service by that name.
                    messagePort = new MessagePort("WizardPort", false);
                    if (messagePort == null)
                    {
                        FSLogger.Error("----- messagePort == null, error !!! return !!! ");
                        ready = false;
                        return;
                    }

                    FSLogger.Info("MessageConnection... ");
                    // The handler is attached before Listen so that no message can arrive without
                    // a receiver, and ready is set only after both steps succeed.
                    messagePort.MessageReceived += OnMessageReceived;
                    messagePort.Listen(); // Enroll local messgae ports that enable other app to find them
                    ready = true;
                }
                catch (Exception e)
                {
                    // An exception here leaves ready at its earlier value, which is false unless
                    // an earlier run set it.
                    FSLogger.Error("listenMessagePort Exception : " + e.ToString());
                }
            });
        }

        /// <summary>
        /// CheckRemotePort
        /// </summary>
        private bool CheckRemotePort()
        {
            // Returns true only when the remote application is running and its WizardPort is
            // registered; an exception yields false.
            bool ret = false;

            FSLogger.Info("Checking remote port");
            try
            {
                // The running state of the application is checked first, so the port is queried
                // only for an application that is present.
                if (ApplicationManager.IsRunning(remoteAppId))
                {
                    // The using block disposes the remote-port handle right after the check, so no
                    // handle is kept between sends.
                    using (var remotePort = new RemotePort(remoteAppId, "WizardPort", false))
                    {
                        if (remotePort.IsRunning() == true)
                        {
                            FSLogger.Info("Success...");
                            ret = true;
                        }
                        else
                        {
                            FSLogger.Error($"Failed: WizardPort not running.");
                        }
                    }
                }
                else
                {
                    FSLogger.Error("Failed: " + remoteAppId + " not running.");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }

            return ret;
        }

        /// <summary>
        /// Callback of message port
        /// Parcing control commend & data
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> e </param>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // Any exception raised by a handler, such as JArray.Parse rejecting a malformed list,
            // is logged by the catch below and the message is dropped.
            try
            { 
                FSLogger.Info("OnMessageReceived");
                Bundle bundle = e.Message;
                // A message with no remote information has a null AppId, which never equals
                // remoteAppId, so it is ignored as well.
                if (e.Remote?.AppId != remoteAppId)
                {
                    FSLogger.Error("Message from unexpected sender ignored");
                    return;
                }
                bundle.TryGetItem("cmd", out cmd);
                remotePortName = e.Remote?.PortName;
                FSLogger.Info("[cmd] " + cmd.ToString());
                // Unknown commands reach the default branch and are ignored without a log entry.
                switch (cmd.ToString())
                {
                    // The four notify commands differ only in the direction passed on, and each
                    // reads "cur" and "prev" into the shared fields first.
                    case "notifyNextPage":
                        FSLogger.Info("Wizard notifyNextPage.");
                        bundle.TryGetItem("cur", out curPage);
                        bundle.TryGetItem("prev", out prevPage);
                        FSLogger.Info("cur: " + curPage + " prev: " + prevPage);
                        ProcessReceivedNotifyPageMove(curPage, prevPage, PageMovingDirections.Next);
                        break;
                    case "notifyPrevPage":
                        FSLogger.Info("Wizard notifyPrevPage.");
                        bundle.TryGetItem("cur", out curPage);
                        bundle.TryGetItem("prev", out prevPage);
                        FSLogger.Info("cur: " + curPage + " prev: " + prevPage);
                        ProcessReceivedNotifyPageMove(curPage, prevPage, PageMovingDirections.Previous);
                        break;
                    case "notifyJumpPage":
                        FSLogger.Info("Wizard notifyJumpPage.");
                        bundle.TryGetItem("cur", out curPage);
                        bundle.TryGetItem("prev", out prevPage);
                        FSLogger.Info("cur: " + curPage + " prev: " + prevPage);
                        ProcessReceivedNotifyPageMove(curPage, prevPage, PageMovingDirections.Jump);
                        break;

                    case "notifyStartPage":
                        FSLogger.Info("Wizard notifyStartPage.");
                        bundle.TryGetItem("cur", out curPage);
                        bundle.TryGetItem("prev", out prevPage);
                        FSLogger.Info("cur: " + curPage + " prev: " + prevPage);
                        ProcessReceivedNotifyPageMove(curPage, prevPage, PageMovingDirections.Start);
                        break;

                    // The skip commands take the skip path, which moves straight to a named page
                    // instead of stepping through page control.
                    case "skipNextPage":
                        FSLogger.Info("Wizard skipNextPage.");
                        bundle.TryGetItem("cur", out curPage);
                        bundle.TryGetItem("prev", out prevPage);
                        FSLogger.Info("cur: " + curPage + " prev: " + prevPage);
                        ProcessReceivedSkipPageMove(curPage, prevPage, PageMovingDirections.Next);
                        break;
                    case "skipPrevPage":
                        FSLogger.Info("Wizard skipPrevPage.");
                        bundle.TryGetItem("cur", out curPage);
                        bundle.TryGetItem("prev", out prevPage);
                        FSLogger.Info("cur: " + curPage + " prev: " + prevPage);
                        ProcessReceivedSkipPageMove(curPage, prevPage, PageMovingDirections.Previous);
                        break;

                    case "finishLoading":
                        FSLogger.Info("Wizard finishLoading.");
                        // Loading is marked finished before the payload is stored and the wizard
                        // is shown.
                        Singleton<WizardLoadingManager>.GetInstance().FinishLoading();
                        string loadingList;
                        bundle.TryGetItem("data", out loadingList);
                        FSLogger.Info("data : " + loadingList);

                        // The raw payload is stored under the command name in MemoryRegistered
                        // without being parsed here.
                        Singleton<WizardContext>.GetInstance().MemoryRegistered.Add("finishLoading", loadingList);

                        Singleton<WizardAppManager>.GetInstance().ShowWizard();
                        break;
                        
                    case "exitApp":
                        FSLogger.Info("Wizard exitApp.");
                        Singleton<ServiceManager>.GetInstance().InvokeService("terminate_wizard", null, null);
                        break;

                    // The payload must be a JSON array of strings. For example, ["a","b"] becomes
                    // the list [a, b], which is registered first and then sent on as the page
                    // list.
                    case "requestMobilePageList":
                        string listFromNative;
                        bundle.TryGetItem("data", out listFromNative);
                        FSLogger.Info("nativePageList : " + listFromNative);

                        // Update all & optional list 
                        JArray j = JArray.Parse(listFromNative);
                        string[] ls = j.ToObject<string[]>();
                        List<String> nlist = new List<String>();
                        nlist.AddRange(ls);
                        Singleton<WizardMobileConnectManager>.GetInstance().RegisterNativePageList(nlist);

                        Singleton<WizardMobileConnectManager>.GetInstance().SendGetPageList(nlist);
                        break;

                    case "restructList":
                        FSLogger.Info("Wizard restructList.");
                        string restructList;
                        bundle.TryGetItem("data", out restructList);
                        FSLogger.Info("data : " + restructList);

                        // The payload is stored before RearrangeListFromNative is called;
                        // finishRestruct below follows the same order with RearrangeFinalList.
                        Singleton<WizardContext>.GetInstance().MemoryRegistered.Add("restructList", restructList);
                        Singleton<WizardAppManager>.GetInstance().RearrangeListFromNative();
                        break;

                    case "finishRestruct":
                        FSLogger.Info("Wizard finishRestruct.");
                        string finishRestruct;
                        bundle.TryGetItem("data", out finishRestruct);
                        FSLogger.Info("data : " + finishRestruct);

                        Singleton<WizardContext>.GetInstance().MemoryRegistered.Add("finishRestruct", finishRestruct);
                        Singleton<WizardAppManager>.GetInstance().RearrangeFinalList();
                        break;

                    case "requestMobileSkipIndex":
                        FSLogger.Info("requestMobileSkipIndex");
                        string skipIndex;
                        bundle.TryGetItem("data", out skipIndex);
                        FSLogger.Info("data : " + skipIndex);
                        // The skip index is forwarded as the raw string received, with no parsing
                        // or range check.
                        Singleton<WizardMobileConnectManager>.GetInstance().SendSkipindexToNative(skipIndex);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception error)
            {
                FSLogger.Error("[Error]" + error);
            }
        }

        /// <summary>
        /// Detaches the receive handler and stops listening but keeps the port object; ready is
        /// left unchanged.
        /// </summary>
        public void Unregister()
        {
            messagePort.MessageReceived -= OnMessageReceived;
            messagePort.StopListening();

            FSLogger.Info("Unregister...");
        }

        /// <summary>
        /// Returns true once Send has been called without throwing. It returns false when native
        /// support is off, the port is not ready, the remote port is not running, or an exception
        /// occurs, and the checks run in that order.
        /// </summary>
        public bool SendMessage(string cmdType, string data)
        {
            if (!Singleton<WizardContext>.GetInstance().NativeSupported)
            {
                FSLogger.Error("no need to send to native");
                return false;
            }
            if (!ready)
            {
                FSLogger.Error("message port is not ready");
                return false;
            }

            if (CheckRemotePort() == true)
            {
                try
                {
                    {
                        {
                            // Set key-value to message bundle  
                            using (Bundle message = new Bundle())
                            {
                                // The bundle carries two items, "cmd" and "data", the same keys
                                // OnMessageReceived reads from the native side.
                                message.AddItem("cmd", cmdType);
                                message.AddItem("data", data);

                                FSLogger.Info("cmd : " + cmdType + " data : " + data);

                                // Restores the fixed port name, undoing any name stored by
                                // OnMessageReceived from an incoming message.
                                remotePortName = "WizardPort";

                                // Send message to remote application
                                FSLogger.Info("Send message to " + remoteAppId + ", port:" + remotePortName);
                                messagePort?.Send(message, remoteAppId, remotePortName);
                                return true;
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception while sending message: " + e.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the same precondition path as the other overload, but the bundle carries "cur" and
        /// "prev" instead of "data", matching the keys of incoming page notifications.
        /// </summary>
        public bool SendMessage(string cmdType, string curPage, string prevPage)
        {
            if (!Singleton<WizardContext>.GetInstance().NativeSupported)
            {
                FSLogger.Error("no need to send to native");
                return false;
            }
            if (!ready)
            {
                FSLogger.Error("message port is not ready");
                return false;
            }

            if (CheckRemotePort() == true)
            {
                try
                {
                    {
                        {
                            // Set key-value to message bundle  
                            using (Bundle message = new Bundle())
                            {
                                message.AddItem("cmd", cmdType);
                                message.AddItem("cur", curPage);
                                message.AddItem("prev", prevPage);
   
                                FSLogger.Info($"cmd : {cmdType} cur : {curPage} prev : {prevPage}");

                                remotePortName = "WizardPort";

                                // Send message to remote application
                                FSLogger.Info("Send message to " + remoteAppId + ", port:" + remotePortName);
                                messagePort?.Send(message, remoteAppId, remotePortName);
                                return true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception while sending message: " + e.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// The movement flags are settled first, then GotoSpecificPageWithSkip receives the
        /// previous page before the current one. Unlike the notify path, the context's current and
        /// previous page names and the step info are not updated here, and the flag is cleared only
        /// after window activation.
        /// </summary>
        private void ProcessReceivedSkipPageMove(string curPage, string prevPage, PageMovingDirections direction)
        {
            CheckEnableMoveForDotnetPage(curPage, prevPage);
            FSLogger.Info("CheckEnableMoveForDotnetPage done");

            pageMoveFromNative = true;
            Singleton<WizardAppManager>.GetInstance().GotoSpecificPageWithSkip(prevPage, curPage, direction);

            // Activation is decided from the context's CurrentPageName, whatever the page move
            // left there, not from the received curPage.
            CheckActivateWindow(Singleton<WizardContext>.GetInstance().CurrentPageName);
            FSLogger.Info("CheckActivateWindow done");
            pageMoveFromNative = false;
        }

        /// <summary>
        /// Updates the context and step info, settles the movement flags, then performs the move
        /// for the direction given. Jump targets curPage, while Next, Previous and Start ignore the
        /// page names.
        /// </summary>
        private void ProcessReceivedNotifyPageMove(string curPage, string prevPage, PageMovingDirections direction)
        {
            FSLogger.Info("ProcessReceivedNotifyPageMove");
            NotifiedPageChanged(curPage, prevPage);
            FSLogger.Info("NotifiedPageChanged done");
            CheckEnableMoveForDotnetPage(curPage, prevPage);
            FSLogger.Info("CheckEnableMoveForDotnetPage done");

            pageMoveFromNative = true;
            if (direction == PageMovingDirections.Next)
            {
                FSLogger.Info("GotoNextPage");
                WizardPageControl.GotoNextPage();
                FSLogger.Info("GotoNextPage done");
            }
            else if (PageMovingDirections.Previous == direction)
            {
                FSLogger.Info("GotoPrevPage");
                WizardPageControl.GotoPrevPage();
                FSLogger.Info("GotoPrevPage done");
            }
            else if (PageMovingDirections.Jump == direction)
            {
                FSLogger.Info("GotoSpecificPage");
                WizardPageControl.GotoSpecificPage(curPage);
                FSLogger.Info("GotoSpecificPage done");
            }
            else if (PageMovingDirections.Start == direction)
            {
                FSLogger.Info("GotoStartPage");
                WizardPageControl.GotoStartPage();
                FSLogger.Info("GotoStartPage done");
            }
            // The flag is cleared before the window check, so CheckActivateWindow runs as a local
            // step.
            pageMoveFromNative = false;

            CheckActivateWindow(Singleton<WizardContext>.GetInstance().CurrentPageName);

            FSLogger.Info("CheckActivateWindow done");
        }

        /// <summary>
        /// PageChangedAll is skipped when the new page is a dotnet page. The context's page names
        /// and the step info are updated in every case.
        /// </summary>
        private void NotifiedPageChanged(string curPage, string prevPage)
        {
            FSLogger.Info($"curPage : {curPage} prevPage : {prevPage}");

            if (!IsCurDotnetPage(curPage))
            {
                Singleton<WizardPageManager>.GetInstance().PageChangedAll(curPage, prevPage);
            }

            Singleton<WizardContext>.GetInstance().CurrentPageName = curPage;
            Singleton<WizardContext>.GetInstance().BeforePageName = prevPage;

            Singleton<WizardStepControlManager>.GetInstance().UpdateStepInfo(curPage, prevPage);
        }

        /// <summary>
        /// Scans AllPageList for entries whose page_name matches and returns true at the first one
        /// whose activity style is "dotnet". It returns false when no entry matches or none of the
        /// matches is dotnet; isNative only chooses the log line.
        /// </summary>
        private bool IsCurDotnetPage(string curPage)
        {
            FSLogger.Info($"curPage : {curPage}");
            bool isNative = false;
            foreach (KeyValuePair<string, PageData> pair in Singleton<WizardAppManager>.GetInstance().AllPageList)
            {
                if (pair.Value.page_name == curPage)
                {
                    isNative = true;
                    if (Singleton<WizardAppManager>.GetInstance().AllActivityStyleList[pair.Value.activity_name] == "dotnet")
                    {
                        FSLogger.Info("found dotnet style curPage : " + curPage);
                        return true;
                    }
                }
            }

            if (!isNative)
            {
                FSLogger.Info("not found, Return False");
            }
            return false;
        }

        private void CheckActivateWindow(string curPage)
        {
            FSLogger.Info("CheckActivateWindow");
            // The NUI window is brought forward only for dotnet pages; for other pages it is left
            // as it is.
            if (IsCurDotnetPage(curPage))
            {
                Tizen.NUI.Window.Instance.Activate();
                FSLogger.Info("Wizard Activate done");
            }
        }

        /// <summary>
        /// Sets both movement flags to true when the current page is dotnet, or when neither page
        /// is dotnet. Example: prev dotnet and cur native leaves the flags unchanged, while prev
        /// native and cur native sets both. This method never sets the flags to false.
        /// </summary>
        private void CheckEnableMoveForDotnetPage(string curPage, string prevPage)
        {
            FSLogger.Info("CheckEnableMoveForDotnetPage");
            // skip move != dotnet page & prev page = dotnet page
            if (IsCurDotnetPage(curPage) || (!IsCurDotnetPage(prevPage) && !IsCurDotnetPage(curPage)))
            {
                Singleton<WizardContext>.GetInstance().EnableToMove = true;
                Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage = true;
                FSLogger.Info("EnableToMove : cur page is dotnet / native pages moving cases(dotnet hided)");
            }
        }
    }
}
