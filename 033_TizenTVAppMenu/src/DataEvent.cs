/*
 * Carries data events from senders to registered listeners: a sender wraps its arguments in
 * DataEventArgs and calls SendDataEvent on the shared DataEventHandler instance. Listeners are
 * asked in registration order until one returns true. That listener's true is returned and later
 * listeners are not called. When no listener claims the event, the result is false, including when
 * none are registered.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    public class DataEventArgs
    {
        public object[] Params;

        public DataEventArgs(params object[] Params)
        {
            this.Params = Params;
        }

        /// <summary>
        /// Lets a plain object[] be given wherever a DataEventArgs is expected, by wrapping the
        /// array as Params.
        /// </summary>
        public static implicit operator DataEventArgs(object[] param) => new DataEventArgs(param);
    }

    public class DataEventHandler : Singleton<DataEventHandler>
    {
        List<IDataListener> listListener = new List<IDataListener>();

        /// <summary>
        /// No duplicate check is made, so a listener added twice is called twice per event unless
        /// its first call returns true.
        /// </summary>
        public void RegisterEvent(IDataListener listener)
        {
            FSLogger.DebugC("register - %s1", 9999999, 9999999, 9999999, 9999999, 9999999, listener?.ToString());
            lock (listListener)
            {
                listListener.Add(listener);
            }
        }

        public void UnregisterEvent(IDataListener listener)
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

        public bool SendDataEvent(DataEvent e, params object[] param)
        {
            return SendDataEvent(e, new DataEventArgs(param));
        }

        public bool SendDataEvent(DataEvent e, DataEventArgs args)
        {
            // The whole dispatch, including every listener call, runs inside the CheckTime scope,
            // which is labelled with the event.
            using (var ck = new CheckTime($"SendDataEvent: {e}"))
            {
                bool retVal = false;
                // Dispatch walks a copy of the list, so a listener may register or unregister
                // from within its handler.
                lock (listListener)
                {
                    foreach (IDataListener listener in listListener.ToArray())
                    {
                        // Each call overwrites retVal, so a false result only stands if every
                        // listener returned false.
                        retVal = listener.OnDataEvent(e, args);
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
