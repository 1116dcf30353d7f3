/*
 * Manages SmartView channel connections, one per channel name, and passes incoming channel
 * messages to registered mobile-connection listeners. MSFConnectionControl creates an
 * MSFConnection for a channel name on first registration, under a lock on the inherited connection
 * dictionary, and forwards listener changes to it. Each MSFConnection retries on a background task
 * until it obtains the local SmartView service and connects its channel. Event names registered
 * before that are queued and attached to the channel when Connect runs. Wherever both locks are
 * held, dicRegisteredEvent is taken before delayedRegisterEventList.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class MSFConnectionControl : MobileConnectionControlBase
    {
        public MSFConnectionControl()
        {
        }

        ~MSFConnectionControl()
        {
        }

        /// <summary>
        /// Get-or-create and the listener add happen inside one lock, so two callers registering
        /// the same new channel name at once share a single MSFConnection. The result is whatever
        /// AddListener returns, which is true whenever it returns.
        /// </summary>
        public override bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            MSFConnection connection = null;
            lock (dicConnectionList)
            {
                // On a new name the connection is created and stored, and the lookup below reads
                // it back, so both paths reach AddListener the same way.
                if (dicConnectionList.ContainsKey(channelName) == false)
                {
                    connection = new MSFConnection(channelName);
                    dicConnectionList.Add(channelName, connection);
                }
                connection = (MSFConnection)dicConnectionList[channelName];
                return connection.AddListener(handler, eventName);
            }
        }

        /// <summary>
        /// Does not create a connection. An unknown channel name is logged and gives false;
        /// otherwise the result comes from RemoveListener, and the MSFConnection stays in the
        /// dictionary even when its last listener is gone.
        /// </summary>
        public override bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            lock (dicConnectionList)
            {
                if (dicConnectionList.ContainsKey(channelName) == false)
                {
                    FSLogger.ErrorC("MSFConnectionControl don't have %s1 connection", s1: channelName);
                    return false;
                }
                MSFConnection connection = (MSFConnection)dicConnectionList[channelName];
                return connection.RemoveListener(handler, eventName);
            }
        }

        /// <summary>
        /// Wraps one SmartView channel. dicRegisteredEvent maps each event name to weak references
        /// to its listeners. delayedRegisterEventList holds event names whose message listener
        /// still has to be attached to the channel. isInitialized turns true once the service is
        /// obtained and Connect has run.
        /// </summary>
        internal class MSFConnection : MobileConnectionBase
        {
            public string ChannelName { get; private set; }
            #region private field
            private SmartView.Service connectedService;
            private SmartView.Channel msfChannel;
            /// <summary>
            /// Weak references do not keep handlers alive. Handlers that have been collected are
            /// skipped when a message is delivered.
            /// </summary>
            private Dictionary<string, List<WeakReference<IMobileConnectionListner>>> dicRegisteredEvent = new Dictionary<string, List<WeakReference<IMobileConnectionListner>>>();
            private List<string> delayedRegisterEventList = new List<string>();
            /// <summary>
            /// Volatile because the background init task writes it while registration and Send read
            /// it from other threads.
            /// </summary>
            private volatile bool isInitialized = false;
            #endregion

            #region public function
            public MSFConnection(string channelName)
            {
                ChannelName = channelName;
                FSLogger.ErrorC("constructor");

                // The first attempt runs 2 seconds after construction. A failed attempt can block
                // for up to 10 seconds in Initialize and is followed by another 2-second delay, so
                // attempts come roughly every 2 to 12 seconds until one succeeds.
                Task.Run(async () =>
                {
                    FSLogger.ErrorC("Create Timer");
                    while (isInitialized == false)
                    {
                        await Task.Delay(2000).ConfigureAwait(false);
                        Initialize();
                    }
                    FSLogger.ErrorC("end init task");
                }
                );

            }

            /// <summary>
            /// Runs at finalization and only does work when the channel reports connected. It
            /// installs an error logger, disconnects, and drops every message listener on the
            /// channel.
            /// </summary>
            ~MSFConnection()
            {
                FSLogger.InfoC("ReleaseInstance start");
                if (msfChannel != null && msfChannel.IsConnected())
                {
                    msfChannel.SetOnErrorListener((error) =>
                    {
                        if (error != null)
                        {
                            FSLogger.ErrorC("Error while SetOnErrorListener. Error Name[%s1] Message[%s2]", s1: error.Name, s2: error.Message);

                        }
                    });
                    msfChannel.Disconnect((client, error) =>
                    {
                        if (error != null)
                        {
                            FSLogger.ErrorC("Error while disconnect. Error Name[%s1] Message[%s2]", s1: error.Name, s2: error.Message);

                        }
                    });
                    msfChannel.RemoveOnMessageListeners();
                }
                FSLogger.InfoC("ReleaseInstance end");
            }

            #endregion
            #region private function
            /// <summary>
            /// Asks for the local service and blocks the calling task for up to 10 seconds waiting
            /// on the callback. Success is recorded only inside the callback, so a timeout or an
            /// error leaves isInitialized false and the constructor's loop tries again.
            /// </summary>
            private void Initialize()
            {
                FSLogger.ErrorC("Initialize");
                ManualResetEvent block = new ManualResetEvent(false);
                try
                {
                    SmartView.Service.GetLocal((services, error) =>
                    {
                        if (error == null)
                        {
                            FSLogger.ErrorC(" T.V local Service Invoked");
                            connectedService = services;
                            // Connect runs under the dicRegisteredEvent lock, and isInitialized is
                            // set under the same lock. An AddListener waiting on that lock
                            // therefore sees either a queued event that Connect will attach, or an
                            // initialized channel, and cannot fall between the two.
                            lock (dicRegisteredEvent)
                            {
                                Connect();
                                FSLogger.ErrorC("T.V local Service Invoked DONE");
                                isInitialized = true;
                            }
                        }
                        else
                        {
                            FSLogger.ErrorC(" msf init error %d1 %s1 %s2", d1: error.Code, s1: error.Name, s2: error.Message);
                        }

                        block?.Set();
                    });
                }
                catch (Exception e)
                {
                    // If GetLocal throws, the event is released at once so the wait below does not
                    // run to its 10-second limit.
                    FSLogger.ErrorC("failed to init :  %s1", s1: e.Message);
                    block.Set();
                }

                FSLogger.ErrorC("WAIT...");
                block.WaitOne(10000);
                block.Dispose();
                block = null;
                FSLogger.ErrorC("end");
            }
            /// <summary>
            /// TCP connection
            /// </summary>
            private void Connect()
            {
                FSLogger.ErrorC("start");
                msfChannel = connectedService.CreateChannel(ChannelName);
                if (msfChannel.IsConnected() == false)
                {
                    lock (delayedRegisterEventList)
                    {
                        // The attached names are collected and removed only after the loop,
                        // because removing from delayedRegisterEventList while iterating over it
                        // would throw.
                        var alreadyUpdatedEventName = new List<string>();
                        if (delayedRegisterEventList.Count > 0)
                        {
                            foreach (var tempEventName in delayedRegisterEventList)
                            {
                                FSLogger.ErrorC("AddOnMessageListener: %s1", s1: tempEventName);
                                // Example: AddListener("a") before init leaves
                                // delayedRegisterEventList as ["a"]. Here "a" gets
                                // MSFMessageListener attached and the list ends empty.
                                msfChannel.AddOnMessageListener(tempEventName, MSFMessageListener);
                                alreadyUpdatedEventName.Add(tempEventName);
                            }
                        }
                        foreach (var tempEventName in alreadyUpdatedEventName)
                        {
                            delayedRegisterEventList.Remove(tempEventName);
                        }
                    }
                    // Listeners are attached before Connect, so messages for queued events have a
                    // handler as soon as the channel connects.
                    msfChannel.Connect();
                }
                else
                {
                    FSLogger.ErrorC("already connected!");
                }
                FSLogger.InfoC("Connect success");
            }

            /// <summary>
            /// A null message or null Data is turned into an exception and logged here. Such
            /// messages are never delivered to listeners.
            /// </summary>
            private void MSFMessageListener(SmartView.Message message)
            {
                try
                {
                    if (message == null)
                    {
                        throw new Exception("Message Received with null");
                    }
                    if (message.Data == null)
                    {
                        throw new Exception("Message Data Received with null");
                    }
                    NotifyMSFConnectionEvent(message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            #endregion

            #region internal function
            /// <summary>
            /// For a new event name, the message listener goes onto the channel when initialized,
            /// or is queued for Connect otherwise. The name then gets a fresh list holding the
            /// handler. Repeat calls only append a weak reference, so one handler registered twice
            /// appears twice. Always returns true, even if an exception was logged.
            /// </summary>
            internal bool AddListener(IMobileConnectionListner handler, string eventName)
            {
                try
                {
                    FSLogger.DebugC("AddListener");
                    lock (dicRegisteredEvent)
                    {
                        if (dicRegisteredEvent.ContainsKey(eventName) == false)
                        {
                            FSLogger.InfoC("[New Event] AddOnMessageListener: %s1", s1: eventName);
                            if (isInitialized == false)
                            {
                                FSLogger.ErrorC("Channel is not initialized.");
                                lock (delayedRegisterEventList)
                                {
                                    if (delayedRegisterEventList.Contains(eventName) == false)
                                    {
                                        FSLogger.ErrorC("%s1 be registered after initialize", s1: eventName);
                                        delayedRegisterEventList.Add(eventName);
                                    }
                                }
                            }
                            else
                            {
                                msfChannel.AddOnMessageListener(eventName, MSFMessageListener);
                            }

                            List<WeakReference<IMobileConnectionListner>> registeredListeners = new List<WeakReference<IMobileConnectionListner>>();
                            registeredListeners.Add(new WeakReference<IMobileConnectionListner>(handler));
                            dicRegisteredEvent.Add(eventName, registeredListeners);
                        }
                        else
                        {
                            FSLogger.InfoC("Already added event: %s1", s1: eventName);
                            dicRegisteredEvent[eventName].Add(new WeakReference<IMobileConnectionListner>(handler));
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return true;
            }

            /// <summary>
            /// Entries are matched against the handler through Ext.Get. Always returns true,
            /// including when the event name was unknown or an exception was logged.
            /// </summary>
            internal bool RemoveListener(IMobileConnectionListner handler, string eventName)
            {
                try
                {
                    FSLogger.DebugC("RemoveListener");
                    lock (dicRegisteredEvent)
                    {
                        if (dicRegisteredEvent.ContainsKey(eventName))
                        {
                            dicRegisteredEvent[eventName].RemoveAll(item => Ext.Get(item) == handler);

                            //if count is zero, remove callback itself
                            if (dicRegisteredEvent[eventName].Count == 0)
                            {
                                lock (delayedRegisterEventList)
                                {
                                    if (delayedRegisterEventList.Contains(eventName) == false)
                                    {
                                        FSLogger.DebugC("RemoveOnMessageListeners: %s1", s1: eventName);
                                        msfChannel.RemoveOnMessageListeners(eventName);
                                    }
                                    else
                                    {
                                        FSLogger.DebugC("Remove delayedRegisterEventList:  %s1", s1: eventName);
                                        delayedRegisterEventList.Remove(eventName);
                                    }
                                }


                                dicRegisteredEvent.Remove(eventName); // remove Event;
                            }
                        }
                        else
                        {
                            FSLogger.ErrorC("%s1 event was not registered!", s1: eventName);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return true;
            }

            /// <summary>
            /// Returns false before initialization, when eventName is null, or if anything throws.
            /// Otherwise it publishes sendData under eventName to the target "all".
            /// </summary>
            public override bool Send(string sendData, string eventName)
            {
                try
                {
                    FSLogger.InfoC("data = %s1", s1: sendData);
                    if ((isInitialized == false) || (msfChannel == null))
                    {
                        FSLogger.ErrorC("not initialized yet");
                        return false;
                    }
                    // On a dropped connection, every registered event name is queued again and
                    // Connect builds a new channel that reattaches them. This runs before the
                    // null-eventName check, so even a call that returns false can trigger a
                    // reconnect.
                    if (msfChannel.IsConnected() == false)
                    {
                        FSLogger.ErrorC("Channel is not connected");
                        lock (dicRegisteredEvent)
                        {
                            lock (delayedRegisterEventList)
                            {
                                foreach (var registeredEventName in dicRegisteredEvent.Keys)
                                {
                                    if (delayedRegisterEventList.Contains(registeredEventName) == false)
                                    {
                                        delayedRegisterEventList.Add(registeredEventName);
                                    }
                                }
                            }
                            Connect();
                        }
                    }
                    if (eventName == null)
                    {
                        FSLogger.ErrorC("eventName is null");
                        return false;
                    }

                    msfChannel.Publish(eventName, sendData, "all");
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    return false;
                }

                return true;
            }
            /// <summary>
            /// server to client sync message received.
            /// </summary>

            private void NotifyMSFConnectionEvent(SmartView.Message message)
            {
                try
                {
                    List<IMobileConnectionListner> listenerList = new List<IMobileConnectionListner>();

                    lock (dicRegisteredEvent)
                    {
                        // An event name with no entry in dicRegisteredEvent throws
                        // KeyNotFoundException here. The outer catch logs it and nothing is
                        // delivered.
                        foreach (var item in dicRegisteredEvent[message.EventName])
                        {
                            IMobileConnectionListner tempHandler;
                            item.TryGetTarget(out tempHandler);
                            if (tempHandler != null)
                            {
                                listenerList.Add(tempHandler);
                            }
                        }
                    }
                    // Each handler receives the channel name and the same JSON string, built from
                    // the message's EventName and Data.ToString().
                    Dictionary<string, string> jsonMap = new Dictionary<string, string>() { { "EventName", message.EventName }, { "Data", message.Data.ToString() } };
                    var jsonString = JsonMap.Serialize(jsonMap);

                    foreach (var handler in listenerList)
                    {
                        FSEventManager.Send<FSEventManager.Object>(o =>
                        {
                            handler.OnMobileConnectionEvent(MobileConnectionType.MSF, ChannelName, jsonString);
                        },
                        null, FSEventManager.Priority.Low, "NotifyMSFConnectionEvent");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            #endregion
        }
    }
}
