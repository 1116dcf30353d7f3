using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The OCF (IoT) side of the mobile connections: one OCFConnection per channel name, shared by
    /// every handler registered on it. A message sent on a channel reaches the handlers of that
    /// channel as an OCF event.
    /// </summary>
    internal class OCFConnectionControl : MobileConnectionControlBase
    {
        public override bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            lock (dicConnectionList)
            {
                if (dicConnectionList.ContainsKey(channelName) == false)
                {
                    dicConnectionList.Add(channelName, new OCFConnection(channelName));
                }
                return dicConnectionList[channelName].AddListener(handler);
            }
        }

        public override bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null)
        {
            lock (dicConnectionList)
            {
                if (dicConnectionList.ContainsKey(channelName) == false)
                {
                    FSLogger.ErrorC("OCFConnectionControl don't have %s1 connection", s1: channelName);
                    return false;
                }
                return dicConnectionList[channelName].RemoveListener(handler);
            }
        }

        internal class OCFConnection : MobileConnectionBase
        {
            public string ChannelName { get; private set; }

            public OCFConnection(string channelName)
            {
                ChannelName = channelName;
            }

            public override bool Send(string sendData, string eventName = null)
            {
                var targets = new List<IMobileConnectionListner>();
                lock (listConnection)
                {
                    foreach (var weakRef in listConnection)
                    {
                        if (weakRef.TryGetTarget(out IMobileConnectionListner listener))
                        {
                            targets.Add(listener);
                        }
                    }
                }
                foreach (var listener in targets)
                {
                    listener.OnMobileConnectionEvent(MobileConnectionType.OCF, ChannelName, sendData);
                }
                return true;
            }
        }
    }
}
