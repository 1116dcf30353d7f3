using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    ///<summary>
    ///Abstract base class that implements sending and receiving data
    ///</summary>
    abstract class MobileConnectionBase
    {
        /// <summary>
        /// Only weak references are held, so registering a listener does not keep it alive. Entries
        /// whose listener has been collected stay in the list until RemoveListener purges them.
        /// </summary>
        protected List<WeakReference<IMobileConnectionListner>> listConnection = new List<WeakReference<IMobileConnectionListner>>();

        ///<summary>
        /// Method for storing listener reference
        ///<summary>
        ///<param name="handler">The reference object of the connection data reception listener</param>
        ///<returns>The result of adding listener</returns>
        public bool AddListener(IMobileConnectionListner handler)
        {
            try
            {
                // AddListener and RemoveListener lock the same list, so a duplicate check and the
                // following add cannot interleave with a removal.
                lock (listConnection)
                {
                    bool alreadyAdded = false;
                    foreach (var weakRef in listConnection)  //Weak Reference
                    {                        
                        weakRef.TryGetTarget(out IMobileConnectionListner connectionListner);
                        // On an interface type, == compares references, so two distinct listener
                        // objects are never treated as duplicates.
                        if (connectionListner == handler)
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                    // A duplicate is only logged. The method still returns true, and false comes
                    // only from an exception.
                    if (alreadyAdded == false)
                    {
                        WeakReference<IMobileConnectionListner> weakRef = new WeakReference<IMobileConnectionListner>(handler);
                        listConnection.Add(weakRef);
                        FSLogger.DebugC("listConnection.Count: %d1", listConnection.Count);
                    }
                    else
                    {
                        FSLogger.ErrorC("Already added listener");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            return true;
        }

        ///<summary>
        /// Method for deleting listener reference
        ///<summary>
        ///<param name="handler">The reference object of the connection data reception listener</param>
        ///<returns>The result of delete listener</returns>
        public bool RemoveListener(IMobileConnectionListner handler)
        {
            try
            {
                lock (listConnection)
                {
                    // Removal matches by reference, so every entry for this handler is dropped.
                    listConnection.RemoveAll(item => item.Get<IMobileConnectionListner>() == handler);      //Weak Reference
                    // Collected listeners are cleared only here, in the same locked section as the
                    // removal.
                    listConnection.RemoveAll(item => item.Get<IMobileConnectionListner>() == null);      //Weak Reference
                    FSLogger.DebugC("listConnection.Count: %d1", listConnection.Count);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The optional eventName lets each connection kind decide how the data is routed within
        /// the channel.
        /// </summary>
        public abstract bool Send(string sendData, string eventName = null);
    }
}
