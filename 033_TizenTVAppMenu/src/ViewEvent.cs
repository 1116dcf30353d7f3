/*
 * Carries view events from senders to registered listeners: a sender wraps its arguments in
 * ViewEventArgs and calls SendViewEvent on the shared ViewEventHandler instance. Listeners are
 * asked in registration order until one returns true. That listener's true is returned and later
 * listeners are not called. When no listener claims the event, the result is false, including when
 * none are registered.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    public class ViewEventArgs
    {
        public object[] Params;
        public ViewEventArgs(params object[] Params)
        {
            this.Params = Params;
        }

        /// <summary>
        /// Lets a plain object[] be given wherever a ViewEventArgs is expected, by wrapping the
        /// array as Params.
        /// </summary>
        public static implicit operator ViewEventArgs(object[] param) => new ViewEventArgs(param);
    }

    public class ViewEventHandler : Singleton<ViewEventHandler>
    {
        List<IViewListener> listListener = new List<IViewListener>();

        /// <summary>
        /// No duplicate check is made, so a listener added twice is called twice per event unless
        /// its first call returns true.
        /// </summary>
        public void RegisterEvent(IViewListener listener)
        {
            FSLogger.DebugC("register - %s1", 9999999, 9999999, 9999999, 9999999, 9999999, listener?.ToString());
            lock (listListener)
            {
                listListener.Add(listener);
            }
        }

        public void UnregisterEvent(IViewListener listener)
        {
            lock (listListener)
            {
                if (listListener.Contains(listener))
                {
                    FSLogger.DebugC("unregister - %s1", 9999999, 9999999, 9999999, 9999999, 9999999, listener.ToString());
                    // List.Remove drops only the first occurrence, so a listener registered twice
                    // needs two unregister calls.
                    listListener.Remove(listener);
                }
            }
        }

        public bool SendViewEvent(ViewEvent e, params object[] param)
        {
            return SendViewEvent(e, new ViewEventArgs(param));
        }

        public bool SendViewEvent(ViewEvent e, ViewEventArgs args)
        {
            // The whole dispatch, including every listener call, runs inside the CheckTime scope,
            // which is labelled with the event.
            using (var ck = new CheckTime($"SendViewEvent: {e}"))
            {
                bool retVal = false;
                // Dispatch walks a copy of the list, so a listener may register or unregister
                // from within its handler.
                lock (listListener)
                {
                    foreach (IViewListener listener in listListener.ToArray())
                    {
                        // Each call overwrites retVal, so a false result only stands if every
                        // listener returned false.
                        retVal = listener.OnViewEvent(e, args);
                        if (retVal == true)
                        {
                            return retVal;
                        }
                    }
                }

                return retVal;
            }
        }
    }
}
