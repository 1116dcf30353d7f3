/*
 * Dispatches view events to registered IViewListener objects through one shared ViewEventHandler,
 * with ViewEventArgs carrying up to two untyped parameters. Listeners are tried in registration
 * order, and dispatch stops at the first one that returns true, which becomes the result. False
 * means no listener claimed the event.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class ViewEventArgs
    {
        public object param1;
        public object param2;

        public ViewEventArgs(object param1 , object param2 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
        }
    }

    public class ViewEventHandler
    {
        private static readonly ViewEventHandler instance = new ViewEventHandler();
        private List<IViewListener> listListener = new List<IViewListener>();

        public static ViewEventHandler GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// There is no duplicate check, so a listener added twice is offered each event twice.
        /// </summary>
        public void RegisterEvent(IViewListener listener)
        {
            FSLogger.DebugC("register - %s1", listener?.ToString());
            lock (listListener)
            {
                listListener.Add(listener);
            }
        }

        /// <summary>
        /// Removes only the first occurrence of a listener added more than once; unknown listeners
        /// are ignored.
        /// </summary>
        public void UnregisterEvent(IViewListener listener)
        {
            lock (listListener)
            {
                if (listListener.Contains(listener))
                {
                    FSLogger.DebugC("unregister - %s1", listener.ToString());
                    listListener.Remove(listener);
                }
            }
        }

        public bool SendViewEvent(ViewEvent e, object param = null)
        {
            ViewEventArgs args = new ViewEventArgs(param, null);
            return SendViewEvent(e, args);
        }

        public bool SendViewEvent(ViewEvent e, ViewEventArgs args)
        {
            bool retVal = false;

            using (new CheckTime("SendViewEvent: " + FSLogger.GetEnumName(e)))
            {
            // Locks the list during dispatch and calls listeners from a snapshot of it.
            lock (listListener)
            {
                // The lock is held while listeners run, so another thread's RegisterEvent or
                // UnregisterEvent waits until dispatch ends. A listener on the same thread may
                // still change the list, because the lock is re-entrant and the loop walks the
                // copy.
                foreach (IViewListener listener in listListener.ToArray())
                {
                    retVal = listener.OnViewEvent(e, args);
                    if (retVal == true)
                    {
                        return retVal;
                    }
                }
            }
            }

            return retVal;
        }
    }
}
