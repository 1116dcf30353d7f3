/*
 * Routes outgoing data to the connection registered under a channel name in a shared dictionary,
 * while subclasses decide how handlers are registered and unregistered.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    ///<summary>
    ///Abstract base class for controlling mobile connection
    ///</summary>
    abstract class MobileConnectionControlBase
    {
        /// <summary>
        /// Connection List     "key" = Channel Name , "value" = Connection
        /// </summary>
        protected Dictionary<string, MobileConnectionBase> dicConnectionList = new Dictionary<string, MobileConnectionBase>();

        public virtual bool Send(string sendData, string channelName, string eventName = null)
        {
            MobileConnectionBase mobileConnectionBase = null;
            lock (dicConnectionList)
            {
                // A channel with no registered connection is logged and reported as false, so
                // nothing is sent.
                if (!dicConnectionList.ContainsKey(channelName))
                {
                    FSLogger.ErrorC("Don't have [%s1] connection", channelName);
                    return false;
                }

                mobileConnectionBase = dicConnectionList[channelName];
            }

            // The send runs after the lock is released, so a slow transport does not block other
            // lookups in the dictionary.
            return mobileConnectionBase.Send(sendData, eventName);
        }

        public abstract bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null);
        public abstract bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null);
    }
}
