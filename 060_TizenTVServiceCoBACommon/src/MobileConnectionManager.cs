using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    ///<summary>
    ///A class that controls client connections using multiple MobileConnectionType
    ///<summary>
    public class MobileConnectionManager : Singleton<MobileConnectionManager>
    {
        /// <summary>
        /// This table is static and filled once during type initialization. Only OCF and MSF
        /// resolve, and any other MobileConnectionType value fails lookup. It is never written
        /// afterwards, so it is read without a lock.
        /// </summary>
        private static readonly Dictionary<MobileConnectionType, MobileConnectionControlBase> dicConnectionControl = new Dictionary<MobileConnectionType, MobileConnectionControlBase>
        {
            { MobileConnectionType.OCF, new OCFConnectionControl() },
            { MobileConnectionType.MSF, new MSFConnectionControl() }
        };

        private MobileConnectionManager() { }
        ~MobileConnectionManager() { }

        ///<summary>
        /// Mobile connection listener registration method
        ///<summary>
        ///<param name="handler">Mobile connection listener to register</param>
        ///<param name="type">Type of mobile connection to register</param>
        ///<param name="channelName">Name of the channel where the event occurs in the mobile connection</param>
        ///<param name="eventName">Name of the event that occurs on the channel in the mobile connection</param>
        ///<returns>Mobile connection registration result</returns>
        public bool RegisterMobileConnectionHandler(IMobileConnectionListner handler, MobileConnectionType type, string channelName, string eventName = null)
        {
            FSLogger.DebugC("RegisterMobileConnectionHandler");

            // An unknown type is logged inside GetConnectionControl and reported as false, without
            // touching any control.
            if (GetConnectionControl(type, out MobileConnectionControlBase connectionControl))
            {
                return connectionControl.RegisterConnectionHandler(handler, channelName, eventName);
            }

            return false;
        }

        ///<summary>
        /// Mobile connection listener cancellation method
        ///<summary>
        ///<param name="handler">Mobile connection listener to cancel registration</param>
        ///<param name="type">Type of mobile connection to cancel registration</param>
        ///<param name="channelName">Name of the channel that registered the event in the mobile connection</param>
        ///<param name="eventName">Name of event registered in channel in mobile connection</param>
        ///<returns>Mobile connection registration cancellation result</returns>
        public bool UnregisterMobileConnectionHandler(IMobileConnectionListner handler, MobileConnectionType type, string channelName, string eventName = null)
        {
            FSLogger.DebugC("UnregisterMobileConnectionHandler");

            if (GetConnectionControl(type, out MobileConnectionControlBase connectionControl))
            {
                return connectionControl.UnregisterConnectionHandler(handler, channelName, eventName);
            }

            return false;
        }

        ///<summary>
        /// Method of sending data to the connection
        ///<summary>
        ///<param name="connectionType">Type of mobile connection to send data to</param>
        ///<param name="sendData">Data to transmit within the connection</param>
        ///<param name="channelName">Channel name where the event occurred</param>
        ///<param name="eventName">Name of the event that occurred</param>
        ///<returns>Data transmission result</returns>
        public bool Send(MobileConnectionType connectionType, string sendData, string channelName, string eventName = null)
        {
            FSLogger.InfoC("connectionType[%s1], channelName[%s2]", connectionType.GetEnumName(), channelName);
            // Both an unknown type and an unknown channel end as false, each with its own error
            // log.
            if (GetConnectionControl(connectionType, out MobileConnectionControlBase connectionControl))
            {
                return connectionControl.Send(sendData, channelName, eventName);
            }
            FSLogger.ErrorC("Failed to get control. %s1. Can't send data", connectionType.GetEnumName());
            return false;
        }

        ///<summary>
        /// The MobileConnection control class lookup method
        ///<summary>
        ///<param name="type">It is an enum value indicating the Mobile Connection type</param>
        ///<param name="control">The found class object</param>
        ///<returns>Result of getting mobile connection control object</returns>
        private bool GetConnectionControl(MobileConnectionType type, out MobileConnectionControlBase control)
        {
            // Setting control to null first guarantees it is null on every false return, including
            // the exception path.
            control = null;

            try
            {
                if (!dicConnectionControl.ContainsKey(type))
                {
                    FSLogger.ErrorC("Invalid MobileConnectionType [%s1]", type.GetEnumName());
                    return false;
                }

                if (!dicConnectionControl.TryGetValue(type, out MobileConnectionControlBase controlBase))
                {
                    FSLogger.ErrorC("Failed to TryGetValue");
                    return false;
                }

                control = controlBase;
                return true;
            }
            catch (Exception e)
            {
                // Any exception during lookup is logged and turned into false instead of reaching
                // the caller.
                FSLogger.Exception(e);
            }

            return false;
        }
    }
}
