using System;
using System.Diagnostics;
using System.Threading;
using Tizen.Applications;
using Tizen.Applications.Messages;



namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Handles the message port of a CoBA process.
    /// It provides register the callback of received message and send a message to remote applications.
    /// </summary>
    /// <since_tv_5.5>6.0</since_tv_5.5>
    public class FSMessagePort
    {
        private bool done = false;
        private static readonly int TIMER_CHECK = 500;
        private MessagePort messagePort;

        /// <summary>
        /// The name of a message port.
        /// </summary>
        /// <since_tv_5.5>6.0</since_tv_5.5>
        public string Name { get; protected set; }

        /// <summary>
        /// Class constructor of MessagePort.
        /// </summary>
        /// <param name="name">The name of a message port.</param>
        /// <remarks>The message port name can only contain alphabets, '.', '_', or digits.</remarks>
        /// <since_tv_5.5>6.0</since_tv_5.5>
        public FSMessagePort(string name = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            if (name == null)
            {
                using (Process currentProcess = Process.GetCurrentProcess())
                {
                    // Without a name the port is made unique per process from the process ID, for
                    // example "FS/PID/1234".
                    name = $"FS/PID/{currentProcess.Id}";
                }
            }
            Name = name;

            FSLogger.DebugC("Constructor : name %s1", name);
            // The second argument false makes this a non-trusted port; SendMessage likewise sends
            // non-trusted.
            messagePort = new MessagePort(name, false);

            // OnTimer returns true only when Listen threw, so the retry thread is started only
            // after a failed first attempt.
            if (OnTimer())
            {
                var thread = new Thread(unused => sm_Main());
                thread.Start();
            }
        }

        private void sm_CbCheck(FSEventManager.Object obj)
        {
            if (OnTimer() == false)
            {
                // Setting done stops the loop in sm_Main once listening has succeeded.
                done = true;
            }
        }

        private void sm_Main()
        {
            FSThread.SetName("MsgPort." + Name);
            while (done == false)
            {
                // Retries every 500 ms until a Listen attempt succeeds.
                Thread.Sleep(TIMER_CHECK);
                // The check is posted through FSEventManager rather than called here, so Listen
                // runs on that manager's context, not on this retry thread.
                FSEventManager.Send(sm_CbCheck, new FSEventManager.Object(this));
            }
        }

        private bool OnTimer()
        {
#pragma warning disable 0168
            using (new CheckTime("FSMessageport:" + Name))
            {
                try
                {
                    FSLogger.DebugC("messagePort.Listening:%s1", messagePort.Listening ? "T" : "F");
                    // Listen is skipped when the port already listens, so repeated checks after
                    // success do no harm.
                    if (messagePort.Listening == false)
                    {
                        messagePort.Listen();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("MESSAGE:%s1", e.Message);
                    // True here means "retry"; false below means the port now listens or already
                    // did.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registers on message received event.
        /// </summary>
        /// <param name="messageReceivedCallback">Occurs when a message is received.</param>
        /// <since_tv_5.5>6.0</since_tv_5.5>
        public void RegisterOnMessageReceived(EventHandler<MessageReceivedEventArgs> messageReceivedCallback)
        {
            messagePort.MessageReceived += messageReceivedCallback;
        }

        /// <summary>
        /// Unregisters on message received event.
        /// </summary>
        /// <param name="messageReceivedCallback">Occurs when a message is received.</param>
        /// <since_tv_5.5>6.0</since_tv_5.5>
        public void UnregisterOnMessageReceived(EventHandler<MessageReceivedEventArgs> messageReceivedCallback)
        {
            messagePort.MessageReceived -= messageReceivedCallback;
        }

        /// <summary>
        /// Sends a message to remote applications.<br />
        /// Remote port names with a .sap extension are handled as S-applications (Smart Hub Preview applications).
        /// </summary>
        /// <param name="message">The message bundle.</param>
        /// <param name="remoteAppId">The application ID of the remote application.</param>
        /// <param name="remotePortName">The remote port name to send.</param>
        /// <since_tv_5.5>6.0</since_tv_5.5>
        public void SendMessage(Bundle message, string remoteAppId, string remotePortName)
        {
            messagePort.Send(message, remoteAppId, remotePortName, false);
        }
    }
}
