/*
 * Keeps a process-wide cached copy of the current connection state and type. The private
 * constructor subscribes to ConnectionManager.ConnectionTypeChanged and then reads the current
 * connection once; after that the event handler keeps the cache up to date. State() and Type()
 * query ConnectionManager again only while the subscription has not succeeded, and each such query
 * also retries the subscription. Once it succeeds, the getters return the cached values. If every
 * read fails, they return the initial Deactivated and Disconnected values.
 */
using System;
using Tizen.Network.Connection;
using Tizen.TV.System;



namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Provides network status detection methods.<br />
    /// State() and Type() API should be used especially in HTTP request.
    /// </summary>
    /// <since_tv_5.5>4.0</since_tv_5.5>
    public class FSNetwork : Singleton<FSNetwork>
    {
        /// <summary>
        /// These defaults are returned until a read or a type-change event succeeds.
        /// </summary>
        private ConnectionState state = ConnectionState.Deactivated;
        private ConnectionType type = ConnectionType.Disconnected;

        private bool networkEventRegistered = false;

        private FSNetwork()
        {
            if (RegisterNetworkEvent())
            {
                networkEventRegistered = true;
            }
            else
            {
                FSLogger.ErrorC("Failed to register ConnectionTypeChanged");
            }
            // Runs even when the subscription failed, because it retries the subscription after a
            // successful read.
            GetConnetionStatus();
        }

        /// <summary>
        /// Removes the handler only if it was added.
        /// </summary>
        ~FSNetwork()
        {
            if(networkEventRegistered)
            {
                UnregisterNetworkEvent();
            }
        }

        private bool RegisterNetworkEvent()
        {
            bool ret = false;
            try
            {
                ConnectionManager.ConnectionTypeChanged += OnConnectionTypeChanged;
                ret = true;
            }
            catch(Exception exception)
            {
                FSLogger.Error(exception);
            }
            return ret;
        }

        private bool UnregisterNetworkEvent()
        {
            bool ret = false;
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnConnectionTypeChanged;
                ret = true;
            }
            catch(Exception exception)
            {
                FSLogger.Error(exception);
            }
            return ret;
        }

        /// <summary>
        /// Gets the connection state.
        /// </summary>
        /// <returns>
        /// <c>ConnectionState.Disconnected</c> if network is disconnected.<br />
        /// <c>ConnectionState.Connected</c> if network is connected.
        /// </returns>
        /// <since_tv_5.5>4.0</since_tv_5.5>
        public ConnectionState State()
        {
            if(networkEventRegistered == false)
            {
                GetConnetionStatus();
            }

            FSLogger.DebugC("State:%s1", FSLogger.GetEnumName(state));
            return state;
        }

        /// <summary>
        /// Gets the connection type.
        /// </summary>
        /// <returns>
        /// Return value is <c>ConnectionType.Wifi</c> if network type is Wifi.<br />
        /// Return value is <c>ConnectionType.Ethernet</c> if network type is Ethernet.<br />
        /// Return value is <c>ConnectionType.Disconnected</c> if network is disconnected.<br />
        /// </returns>
        /// <since_tv_5.5>4.0</since_tv_5.5>
        public ConnectionType Type()
        {
            if(networkEventRegistered == false)
            {
                GetConnetionStatus();
            }
            
            FSLogger.DebugC("Type:%s1", FSLogger.GetEnumName(type));
            return type;
        }

        /// <summary>
        /// Notify the changing of connection type.
        /// </summary>
        /// <since_tv_5.5>4.0</since_tv_5.5>
        public void OnConnectionTypeChanged(object sender, ConnectionTypeEventArgs e)
        {
            // The state is derived from the type alone: Disconnected maps to Disconnected, and any
            // other type, such as Wifi or Ethernet, maps to Connected.
            type = e.ConnectionType;
            if (e.ConnectionType == ConnectionType.Disconnected)
            {
                state = ConnectionState.Disconnected;
            }
            else
            {
                state = ConnectionState.Connected;
            }
            FSLogger.ErrorC("OnConnectionTypeChanged State:%s1, type:%s2", 
                FSLogger.GetEnumName(state), FSLogger.GetEnumName(type));
        }

        /// <summary>
        /// Overwrites both cached values directly without querying ConnectionManager; a later event
        /// or re-read can replace them.
        /// </summary>
        internal void UpdateConnectionInfo(ConnectionState state, ConnectionType type)
        {
            this.state = state;
            this.type = type;
        }

        private void GetConnetionStatus()
        {
            try
            {
                ConnectionItem item = ConnectionManager.CurrentConnection;
                state = item.State;
                type = item.Type;
                FSLogger.ErrorC("FSNetwork State:%s1, type:%s2", 
                    FSLogger.GetEnumName(state), FSLogger.GetEnumName(type));
                // The subscription is retried only after the current connection was read; if the
                // read throws, both the cache and the flag stay as they were.
                if (networkEventRegistered == false)
                {
                    networkEventRegistered = RegisterNetworkEvent();
                }
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
        }

    }
}
