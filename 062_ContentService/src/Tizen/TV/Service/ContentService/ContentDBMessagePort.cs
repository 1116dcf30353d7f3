using System;
using Tizen.Applications.Messages;

namespace Tizen.TV.Service.ContentService
{

    /// <summary>
    /// This class provide message passing interface to comminucation between
    /// preview service and preview tile provider.
    /// </summary>
    public class ContentDBMessagePort : IDisposable
    {
        /// <summary>
        /// Represents the counter for unique preview port name.
        /// </summary>
        private static uint portCount = 0;

        /// <summary>
        /// Represents the mutex variable for multi thread environment.
        /// </summary>
        private static readonly object mLock = new object();

        /// <summary>
        /// Represents the Message port instance to send and receive message.
        /// </summary>
        private Tizen.Applications.Messages.MessagePort dbMessagePort;

        /// <summary>
        /// This value represent the port name of the preview service.
        /// </summary>
        private const string updatePreviewPortName = "preview_refresh_port";

        /// <summary>
        /// This key value represent the request command
        /// every message request to preview tile provider.
        /// </summary>
        private const string requestCommand = "request_type";

        /// <summary>
        /// This value represent the request of the subscribing every package events.
        /// </summary>
        private const string subscribingRequest = "SubscribePreviewEvent";

        /// <summary>
        /// This value represent the request of the unsubscribing every package events.
        /// </summary>
        private const string unsubscribingRequest = "UnsubscribePreviewEvent";


        /// <summary>
        /// Requests go to the second ID below first, and to this one only if that send throws. Both
        /// targets use the same remote port name.
        /// </summary>
        private const string previewPortAppID = "org.tizen.content-tiles-provider";
        private const string previewPortAppID_DNA = "com.quavilor.tv.content-tiles-provider";
        private const string previewPortName = "preview-event-receiver";

        /// <summary>
        /// Represents the Content Database event which handles the event call back.
        /// </summary>
        private static event EventHandler<ContentDBEventArgs> dbEventHandler;

        /// <summary>
        /// Represents the Preview listening status.
        /// </summary>
        private bool isListening = false;

        /// <summary>
        /// This key value represent the target package of the preview event message.
        /// </summary>
        private const string keyAppPkgName = "app_pkg_name";

        /// <summary>
        /// This key value represent the section id of the preview event message
        /// </summary>
        private const string keySectionID = "section_id";

        /// <summary>
        /// This key value represent the operation of the preview event message.
        /// </summary>
        private const string keyOperation = "OPERATION";

        /// <summary>
        /// Initializes the ContentDBMessagePort class.
        /// </summary>
        /// <exception cref="System.Exception">If failed to create message port.</exception>
        public ContentDBMessagePort()
        {
            // The lock keeps constructors on different threads from taking the same counter value,
            // and with it the same port name.
            lock (mLock)
            {
                // false creates a non-trusted local port.
                dbMessagePort = new Tizen.Applications.Messages.MessagePort((updatePreviewPortName + portCount.ToString()),
                        false);
                portCount++;
                // The counter wraps after 1023, so names run from preview_refresh_port0 to
                // preview_refresh_port1023. The 1025th port created in a process reuses the first
                // name.
                portCount %= 1024;
            }

            // Every instance subscribes the same static callback, so messages from any port reach
            // the one shared handler list.
            dbMessagePort.MessageReceived += ContentDBMessageCallback;
        }

        /// <summary>
        /// Send bundle of message to preview service.
        /// </summary>
        /// <param name="message">Message which will be send to preview service.</param>
        /// <exception cref="System.InvalidOperationException">If failed to send all message.</exception>
        private bool SendMessage(Tizen.Applications.Bundle message)
        {
            // Returns true after the first send that does not throw. If both sends throw, the
            // second error is raised as InvalidOperationException, so false is never returned.
            bool result = false;
            try
            {
                dbMessagePort.Send(message, previewPortAppID_DNA, previewPortName);
                result = true;
                return result;
            }
            catch (System.Exception err)
            {
                Log.Error(Constants.LOGTAG, "Fail to send subscribe request to " + previewPortAppID_DNA + " ");
                Log.Error(Constants.LOGTAG, err.Message);
            }

            try
            {
                dbMessagePort.Send(message, previewPortAppID, previewPortName);
                result = true;
            }
            catch (System.Exception err)
            {
                Log.Error(Constants.LOGTAG, "Fail to send subscribe request to " + previewPortAppID);
                throw new System.InvalidOperationException(err.Message);
            }

            return result;
        }


        /// <summary>
        /// Start listen message from preview tile provider.
        /// It must be called to start listening.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Cannot send result to service.</exception>
        public void Listen()
        {
            bool result = false;

            // A repeated Listen returns here without touching the port or sending another
            // subscription.
            if (isListening)
            {
                Log.Info(Constants.LOGTAG, "Already listen");
                return;
            }

            try
            {
                // A failure to start the local port is only logged. The subscription is still
                // sent, and isListening then depends only on that send.
                dbMessagePort.Listen();
            }
            catch
            {
                Log.Info(Constants.LOGTAG, "Listen Exception");
            }

            Log.Info(Constants.LOGTAG, "Start to listen");

            using (Tizen.Applications.Bundle message = new Tizen.Applications.Bundle())
            {
                message.AddItem(requestCommand, subscribingRequest);
                // SendMessage either returns true or throws. A failed send therefore leaves
                // isListening false and the exception propagates out of Listen.
                result = SendMessage(message);
                if (result) isListening = true;
            }

            Log.Info(Constants.LOGTAG, "Result : " + result);
        }

        /// <summary>
        /// Stop the listening port message from preview tile provider.
        /// It must be called to stop listening.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Cannot send result to service.
        /// Or Cannot stop listening
        /// </exception>
        public void StopListening()
        {
            bool result = false;

            // Calling this before a successful Listen returns here, so no unsubscribe request is
            // sent.
            if (!isListening)
            {
                Log.Info(Constants.LOGTAG, "Already stopped listen");
                return;
            }

            using (Tizen.Applications.Bundle message = new Tizen.Applications.Bundle())
            {
                message.AddItem(requestCommand, unsubscribingRequest);
                // If both unsubscribe sends throw, the exception leaves here. isListening stays
                // true and the local port keeps listening.
                result = SendMessage(message);
            }

            Log.Info(Constants.LOGTAG, "Result : " + result);

            Log.Info(Constants.LOGTAG, "Stop listening ");

            try
            {
                dbMessagePort.StopListening();
            }
            catch (Exception err)
            {
                throw new System.InvalidOperationException(err.Message);
            }
            // Set only after the local port has stopped. A throw above keeps the instance marked
            // as listening, so Dispose will try again.
            isListening = false;
        }

        /// <summary>
        /// Call back function when preview service receive preview update request from tile provider.
        /// Callback will reads preview update message and
        /// reads required parameter like package pkgName, operation, section_id.
        /// </summary>
        /// <param name="sender">Sender of the messageport.</param>
        /// <param name="e">Data of received message.</param>
        private static void ContentDBMessageCallback(object sender, Tizen.Applications.Messages.MessageReceivedEventArgs e)
        {
            Log.Info(Constants.LOGTAG, "Preview updated Message Received ");

            // Any exception inside, including one thrown by a listener, is logged and swallowed.
            // It never reaches the message port.
            try
            {
                if (e.Message != null)
                {
                    string pkgName;
                    string secionId;
                    string operationType;
                    ContentDBOperationType ops = ContentDBOperationType.Undefined;

                    // Missing keys are not treated as errors here. Only the package name is
                    // checked below.
                    e.Message.TryGetItem(keyAppPkgName, out pkgName);
                    e.Message.TryGetItem(keySectionID, out secionId);
                    e.Message.TryGetItem(keyOperation, out operationType);

                    // Messages without a package name are dropped, so listeners never see a null
                    // or empty PackageName.
                    if (string.IsNullOrEmpty(pkgName))
                    {
                        Log.Error(Constants.LOGTAG, "PackageID is NULL or EMPTY. Wrong event is come. SKIP callback");
                        return;
                    }

                    // OPERATION equal to MODIFY wins over any section id. Otherwise, a missing
                    // section id means InsertAll, and the literal id delete means DeleteAll. Any
                    // other id leaves the operation Undefined and keeps the id. For example,
                    // section_id 12 without OPERATION gives Undefined with ID 12. InsertTile and
                    // InsertSection are never set by this callback.
                    if (operationType == "MODIFY")
                    {
                        ops = ContentDBOperationType.Modify;
                    }
                    else if (string.IsNullOrEmpty(secionId))
                    {
                        ops = ContentDBOperationType.InsertAll;
                    }
                    else if (secionId == "delete")
                    {
                        ops = ContentDBOperationType.DeleteAll;
                        // The marker value delete is not passed on as an ID.
                        secionId = string.Empty;
                    }

                    Log.Info(Constants.LOGTAG, "app_pkg_name : {" + pkgName + "}");
                    Log.Info(Constants.LOGTAG, "OPERATION : {" + ops.ToString() + "}");
                    Log.Info(Constants.LOGTAG, "section_id : {" + secionId + "}");

                    ContentDBEventArgs args = new ContentDBEventArgs((string)pkgName, ops, (string)secionId);
                    // Handlers run while the static lock is held. A slow handler delays callbacks
                    // from other ports and new port constructors. AddCallback and RemoveCallback
                    // on other threads wait for it, while the same thread can re-enter the lock.
                    lock (mLock)
                    {
                        if (dbEventHandler != null)
                        {
                            dbEventHandler(sender, args);
                        }
                        else
                        {
                            Log.Warn(Constants.LOGTAG, "EventHandler is not registered");
                        }
                    }
                }
                else
                {
                    Log.Error(Constants.LOGTAG, "e.Message is empty");
                }
            }
            catch (Exception err)
            {
                Log.Error(Constants.LOGTAG, "Exception was occurred at ContentDBMessageCallback() : " + err.Message);
            }
        }

        /// <summary>
        /// Add callback function to preview object.
        /// </summary>
        /// <param name="handler">Event handelr what you want to add.</param>
        public void AddCallback(EventHandler<ContentDBEventArgs> handler)
        {
            lock (mLock)
            {
                // The list is static and shared by every instance. A handler added twice is
                // invoked twice per event.
                dbEventHandler += handler;
            }
        }

        /// <summary>
        /// Remove callback function from preview object.
        /// </summary>
        /// <param name="handler">Event handelr what you want to remove.</param>
        public void RemoveCallback(EventHandler<ContentDBEventArgs> handler)
        {
            lock (mLock)
            {
                dbEventHandler -= handler;
            }
        }

        /// <summary>
        /// Gets the port name of message port
        /// </summary>
        /// <returns>port name string.</returns>
        public string GetPortName()
        {
            return dbMessagePort.PortName;
        }


        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="disposing">Disposing status.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Stops only an active subscription, and logs a failure instead of throwing, unlike a
            // direct StopListening call.
            if (isListening)
            {
                try
                {
                    StopListening();
                }
                catch (Exception err)
                {
                    Log.Warn(GetType().Namespace, "Exception in Dispose :" + err.Message);
                }
            }
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
