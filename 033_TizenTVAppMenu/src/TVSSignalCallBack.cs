/*
 * Subscribes to TV service signals once and, while the menu is resumed, asks for the current
 * page's data to be reloaded when the resolution changes. Register builds a subscriber around the
 * static callback, tries six signal types, and records each one that succeeded in m_SignalVector.
 * UnRegister builds another subscriber and unsubscribes the recorded types. The static registered
 * flag keeps repeated Register or UnRegister calls from doing the work twice. Signals are
 * delivered to signalReceivedCB, which only acts on SignalResolutionChanged and hands the reload
 * to LazyDataCommandTask.
 */
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Types = Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// register TVS signal managing class
    /// </summary>
    internal class TVSSignalCallBack : Singleton<TVSSignalCallBack>
    {
        /// <summary>
        /// Static, so it is shared by every instance of the class, while m_SignalVector belongs to
        /// each instance.
        /// </summary>
        private static bool registered;

        /// <summary>
        /// register tvs signal
        /// </summary>
        public void Register()
        {
            if (registered)
            {
                FSLogger.Info("already registered");
                return;
            }

            // Set before the subscriber is created, so if CreateSignalSubscriber returns null the
            // flag stays true and later Register calls return early without retrying.
            registered = true;

            FSLogger.InfoC("Register start.");
            SignalCallbackObject tvsSignalCb = new SignalCallbackObject(signalReceivedCB);
            Tizen.TV.Broadcast.TVService.API.Interface.ISignalSubscriber signalSubscriber =
                                                TVServiceAPI.Instance().CreateSignalSubscriber(tvsSignalCb);
            if (null == signalSubscriber)
            {
                FSLogger.InfoC("CreateSignalSubscriber failed.");
                return;
            }
            // Subscribe's integer result counts as success only when above zero; a type that fails
            // is not recorded and UnRegister will not try to remove it.
            if (signalSubscriber.Subscribe(Types.SignalType.SignalSystemTimeUpdated) > 0)//need to subscribe in advance for other processing
            {
                FSLogger.InfoC("subcirbe SignalSystemTimeUpdated success");
                // Stored as an int; UnRegister casts it back to Types.SignalType.
                this.m_SignalVector.Add((int)Types.SignalType.SignalSystemTimeUpdated);
            }
            if (signalSubscriber.Subscribe(Types.SignalType.SignalExtSourceChangeStart) > 0)
            {
                FSLogger.InfoC("subcirbe SignalExtSourceChangeStart success");
                this.m_SignalVector.Add((int)Types.SignalType.SignalExtSourceChangeStart);
            }
            if (signalSubscriber.Subscribe(Types.SignalType.SignalTuneStart) > 0)
            {
                this.m_SignalVector.Add((int)Types.SignalType.SignalTuneStart);
                FSLogger.InfoC("subcirbe SignalTuneStart success");
            }
            if (signalSubscriber.Subscribe(Types.SignalType.SignalSIChanged) > 0)
            {
                FSLogger.InfoC("subcirbe SignalSIChanged success");
                this.m_SignalVector.Add((int)Types.SignalType.SignalSIChanged);
            }
            if (signalSubscriber.Subscribe(Types.SignalType.SignalResolutionChanged) > 0)
            {
                FSLogger.InfoC("subcirbe SignalResolutionChanged success");
                this.m_SignalVector.Add((int)Types.SignalType.SignalResolutionChanged);
            }
            if (signalSubscriber.Subscribe(Types.SignalType.SignalSourceStateChanged) > 0)
            {
                FSLogger.InfoC("subcirbe SignalSourceStateChanged success");
                this.m_SignalVector.Add((int)Types.SignalType.SignalSourceStateChanged);
            }
            FSLogger.InfoC("Register done");
        }

        /// <summary>
        /// unregister TVS signal
        /// </summary>
        public void UnRegister()
        {
            if (!registered)
            {
                FSLogger.Info("not registered");
                return;
            }

            // A new callback object and subscriber are built here rather than reusing the ones
            // made in Register, since Register keeps no reference to them.
            SignalCallbackObject tvsSignalCb = new SignalCallbackObject(signalReceivedCB);
            Tizen.TV.Broadcast.TVService.API.Interface.ISignalSubscriber signalSubscriber =
                                                TVServiceAPI.Instance().CreateSignalSubscriber(tvsSignalCb);
            if (null == signalSubscriber)
            {
                FSLogger.InfoC("CreateSignalSubscriber failed.");
                return;
            }
            // SignalSourceStateChanged is unsubscribed directly before the loop; if Register
            // recorded it, the loop unsubscribes it a second time.
            signalSubscriber.Unsubscribe(Types.SignalType.SignalSourceStateChanged);
            // Walks the recorded types in the order Register added them and logs each result; a
            // failure does not stop the loop.
            for (int vectorSingal = 0; vectorSingal < this.m_SignalVector.Count; vectorSingal++)
            {
                if (signalSubscriber.Unsubscribe((Types.SignalType)m_SignalVector[vectorSingal]) > 0)
                {
                    FSLogger.InfoC("Unsubscribe success." + m_SignalVector[vectorSingal].ToString());
                }
                else
                {
                    FSLogger.InfoC("Unsubscribe failed." + m_SignalVector[vectorSingal].ToString());
                }
            }

            // Cleared whatever the unsubscribe results were, so the next Register call runs in
            // full.
            registered = false;
        }

        /// @brief signal event callback
        /// @param[in] type : tvs signal type
        /// @param[in] profile : tvs profile
        /// @param[in] screenid : screenid
        /// @param[in] singaldata : receive signal value
        /// @param[in] userdata : tvs user data(not) used
        /// @return int : 1(success)
        private static int signalReceivedCB(Types.SignalType type, Types.Profile profile,
                                ushort screenid, Tizen.TV.Broadcast.TVService.Types.SignalData signaldata,
                                object userdata)
        {
            // Every signal is logged before the state check, including the ones ignored below.
            FSLogger.InfoC("signalReceivedCB" + ((int)type).ToString());

            // Any mode other than ContextManager_Resume drops the signal; the callback returns 1
            // on every path.
            if (AppStatus.ContextManager_Resume != CurrentState.CurrentMode)
            {
                return 1;//This signal is processed only while menu is in CM_Resume state.
            }
            if (type == Types.SignalType.SignalResolutionChanged)
            {
                string curPageMenuId = CurrentState.CurrentPageMenuID;
                FSLogger.InfoC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, curPageMenuId);
                // Only these two page IDs need reloading after a resolution change; on any other
                // page the signal is logged and nothing else happens.
                if ((curPageMenuId == "expert-settings") || (curPageMenuId == "picturesize"))
                {
                    // For example, on "picturesize" this builds an UpdatePageData command carrying
                    // "picturesize" and queues it, so the reload runs later instead of inside the
                    // callback.
                    DataCommandArgs args = new DataCommandArgs(DataCommand.UpdatePageData, curPageMenuId);
                    //Request lazyloading
                    LazyDataCommandTask.InsertDataUpdateCommand(args);
                }
            }
            return 1;

        }

        /// <summary>
        /// Holds the signal types, as ints, whose Subscribe call succeeded; Register appends to it
        /// and UnRegister reads it without clearing it.
        /// </summary>
        private List<int> m_SignalVector = new List<int>();
    }
}//end of namespace Tizen.TV.App.Menu
