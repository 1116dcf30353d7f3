/*
 * Subscribes the menu app to speaker, USB sound and Bluetooth speaker events and to two AVOC
 * callbacks, then turns each notification into a queued data command. Register and UnRegister form
 * a pair guarded by a static flag, so a repeated call does nothing until the opposite call runs.
 * Register also registers the TVSSignalCallBack singleton, and UnRegister unregisters it. Every
 * handler first checks that CurrentState.CurrentMode is ContextManager_Resume and otherwise drops
 * the event. Handlers that pass this check hand a DataCommandArgs to
 * LazyDataCommandTask.InsertDataUpdateCommand; the page-refresh handlers queue it only when the
 * current page's menu ID matches.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.Applications;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Multimedia;
using Tizen.TV.System.Avoc;
using Tizen.TV.Accessory.Usbsound;

namespace Tizen.TV.App.Menu
{
    class APICallback : Singleton<APICallback>
    {
        // var
        BluetoothAudio bluetoothAudio = new BluetoothAudio();

        /// <summary>
        /// Ids returned by Avocd when the callbacks are registered; UnRegister passes them back to
        /// release the callbacks, so they must be kept between the two calls.
        /// </summary>
        static Int64 nPictureModeChangeID = 0;
        static Int64 nAvocCallbackID = 0;
        /// <summary>
        /// Static, so the guard is shared by all instances of the class, not kept per object.
        /// </summary>
        static bool registered = false;

        public void Register()
        {
            // The early return keeps a second Register from adding each handler twice, which would
            // make every event queue duplicate commands.
            if (registered)
            {
                FSLogger.Info("already registered");

                return;
            }

            #region EventHandler Register
            Audio.speakerChanged += new EventHandler<SpeakerSelectionChangeEvent>(OnSpeakerChanged);
            UsbSoundApi.UsbSoundStateChanged += new EventHandler<UsbSoundStateChangeEvent>(OnUsbSoundStateChangeEvent);
            this.bluetoothAudio.LastBluetoothSpeakerInfoChangedEventHandler += new EventHandler<LastBtSpkInfoChangedEventArgs>(OnLastBTSpekaerInfoChanged);
            #endregion
            #region AVOC Callback Register
            // The name strings decide which AVOC notification reaches which method; an empty
            // IntPtr is passed as the extra pointer argument.
            nPictureModeChangeID = Avocd.AvocRegisterCallbackId("picture-mode-changed", processSetAICustomizationCB, new IntPtr());
            nAvocCallbackID = Avocd.AvocRegisterCallbackId("digital-audio-format-changed", processDigitalAudioFormatChangedCB, new IntPtr());
            #endregion

            //Register
            Singleton<TVSSignalCallBack>.GetInstance().Register();

            // Set only after every subscription is in place.
            registered = true;

            FSLogger.InfoC("Register done");
        }

        public void UnRegister()
        {
            if (!registered)
            {
                FSLogger.Info("not registered");

                return;
            }

            #region EventHandler UnRegister
            // Removing with a fresh delegate still works because C# delegates compare equal when
            // they wrap the same method on the same target.
            Audio.speakerChanged -= new EventHandler<SpeakerSelectionChangeEvent>(OnSpeakerChanged);
            UsbSoundApi.UsbSoundStateChanged -= new EventHandler<UsbSoundStateChangeEvent>(OnUsbSoundStateChangeEvent);
            this.bluetoothAudio.LastBluetoothSpeakerInfoChangedEventHandler -= new EventHandler<LastBtSpkInfoChangedEventArgs>(OnLastBTSpekaerInfoChanged);
            #endregion
            #region AVOC Callback UnRegister
            Avocd.AvocUnregisterCallbackId(nPictureModeChangeID);
            Avocd.AvocUnregisterCallbackId(nAvocCallbackID);
            #endregion

            //UnRegister
            Singleton<TVSSignalCallBack>.GetInstance().UnRegister();

            // Cleared last so that a later Register subscribes everything again.
            registered = false;
        }

        #region AVOC CallBack
        /// <summary>
        /// Queues a page data refresh only while the expert-settings page is shown; on other pages
        /// the picture mode change is logged and ignored.
        /// </summary>
        private void processSetAICustomizationCB(IntPtr element, int value, IntPtr streamData)
        {
            //If current state is not resume state
            if (CurrentState.CurrentMode != AppStatus.ContextManager_Resume)
                return;

            FSLogger.DebugC("processSetAICustomizationCB");

            string menuID = CurrentState.CurrentPageMenuID;

            FSLogger.InfoC("%s1", menuID);

            if(menuID == "expert-settings")
            {
                DataCommandArgs args = new DataCommandArgs(
                    DataCommand.UpdatePageData,
                    menuID
                );

                LazyDataCommandTask.InsertDataUpdateCommand(args);
            }
        }

        /// <summary>
        /// Same pattern as processSetAICustomizationCB, but the refresh targets the
        /// sound-expert-settings page.
        /// </summary>
        private void processDigitalAudioFormatChangedCB(IntPtr element, int value, IntPtr streamData)
        {
            //If current state is not resume state
            if (CurrentState.CurrentMode != AppStatus.ContextManager_Resume)
                return;

            FSLogger.DebugC("processDigitalAudioFormatChangedCB");

            string menuID = CurrentState.CurrentPageMenuID;

            FSLogger.InfoC("%s1", menuID);

            if (menuID == "sound-expert-settings")
            {
                DataCommandArgs args = new DataCommandArgs(
                    DataCommand.UpdatePageData,
                    menuID
                );

                LazyDataCommandTask.InsertDataUpdateCommand(args);
            }
        }
        #endregion

        #region Listener For Context ManagerML
        /// <summary>
        /// Refreshes the speaker type through DataProvider first, then queues the list update.
        /// </summary>
        private void OnUsbSoundStateChangeEvent(object sender, UsbSoundStateChangeEvent e)
        {
            //If current state is not resume state
            if (CurrentState.CurrentMode != AppStatus.ContextManager_Resume)
                return;

            FSLogger.InfoC("OnUsbSoundStateChangeEvent");

            Singleton<DataProvider>.GetInstance().FreshSpeakerType();

            // The fixed value 15 becomes the string "15", which is passed as the argument of
            // UpdateSpeakerList.
            int type = 15;
            string spkType = type.ToString();

            DataCommandArgs args = new DataCommandArgs(
                    DataCommand.UpdateSpeakerList,
                    spkType
                );

            LazyDataCommandTask.InsertDataUpdateCommand(args);
        }

        private void OnLastBTSpekaerInfoChanged(object sender, LastBtSpkInfoChangedEventArgs e)
        {
            //If current state is not resume state
            if (CurrentState.CurrentMode != AppStatus.ContextManager_Resume)
                return;

            FSLogger.InfoC("OnLastBTSpekaerInfoChanged");

            Singleton<DataProvider>.GetInstance().FreshSpeakerType();

            // Same path as the USB handler, but the argument is "5".
            int type = 5;
            string spkType = type.ToString();

            DataCommandArgs args = new DataCommandArgs(
                    DataCommand.UpdateSpeakerList,
                    spkType
                );

            LazyDataCommandTask.InsertDataUpdateCommand(args);
        }

        /// <summary>
        /// Unlike the other speaker handlers, this one reads the current output route itself and
        /// decides from both the route and the page what to refresh.
        /// </summary>
        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            //If current state is not resume state
            if (CurrentState.CurrentMode != AppStatus.ContextManager_Resume)
                return;

            Singleton<DataProvider>.GetInstance().FreshSpeakerType();

            string menuID = CurrentState.CurrentPageMenuID;

            FSLogger.InfoC("%s1", menuID);

            // Starts at SoundTvOutputRouteNone so the value is defined before
            // SoundManagerGetSpeakerSelection fills it by reference; it stays None unless the call
            // writes another value.
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.SoundTvOutputRouteNone;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.InfoC("speakerSelection: %s1", FSLogger.GetEnumName(speakerSelection));

            // For the four routes Home, Studio, Movie and News, the DataProvider speaker is
            // updated with 8 before any page refresh is queued.
            if (speakerSelection == SoundTvOutputRoute.SoundTvOutputRouteHome ||
                speakerSelection == SoundTvOutputRoute.SoundTvOutputRouteStudio ||
                speakerSelection == SoundTvOutputRoute.SoundTvOutputRouteMovie ||
                speakerSelection == SoundTvOutputRoute.SoundTvOutputRouteNews)
            {
                Singleton<DataProvider>.GetInstance().UpdateSpeaker(8);
            }

            // On the sound page every speaker change queues a refresh; on soundoutput only the
            // routes listed below do, plus the default case when two flags hold.
            if (menuID == "sound")
            {
                DataCommandArgs args = new DataCommandArgs(
                    DataCommand.UpdatePageData,
                    menuID
                );

                LazyDataCommandTask.InsertDataUpdateCommand(args);
            }
            else if (menuID == "soundoutput")
            {
                switch (speakerSelection)
                {
                    case SoundTvOutputRoute.SoundTvOutputRouteSpeaker:
                    case SoundTvOutputRoute.SoundTvOutputRouteHphone:
                    case SoundTvOutputRoute.SoundTvOutputRouteUSB:
                    case SoundTvOutputRoute.SoundTvOutputRouteExternal:
                    case SoundTvOutputRoute.SoundTvOutputRouteBT:
                    case SoundTvOutputRoute.SoundTvOutputRouteMovie:
                    case SoundTvOutputRoute.SoundTvOutputRouteStudio:
                    case SoundTvOutputRoute.SoundTvOutputRouteHome:
                    case SoundTvOutputRoute.SoundTvOutputRouteNews:
                    case SoundTvOutputRoute.SoundTvOutputRouteAmplifier:
                        {
                            DataCommandArgs args = new DataCommandArgs(
                                DataCommand.UpdatePageData,
                                menuID
                            );

                            LazyDataCommandTask.InsertDataUpdateCommand(args);
                            break;
                        }
                    default:
                        {
                            // For routes not listed, including SoundTvOutputRouteNone, the
                            // soundoutput page is refreshed only when FlagUseMode and
                            // ProductUtil.FlagQuavilorTV both return true; otherwise nothing is
                            // queued.
                            if (FlagUseMode() && ProductUtil.FlagQuavilorTV())
                            {
                                DataCommandArgs args = new DataCommandArgs(
                                    DataCommand.UpdatePageData,
                                    menuID
                                );

                                LazyDataCommandTask.InsertDataUpdateCommand(args);
                            }
                            break;
                        }
                }
            }
        }
        #endregion

        #region Util for VCONF
        /// <summary>
        /// Reads the integer vconf key db/menu/support/use_mode; only the value 1 yields true, so 0
        /// or any other number turns the flag off.
        /// </summary>
        private bool FlagUseMode()
        {
            int flagUseModeVconfValue;
            Vconf.GetInt("db/menu/support/use_mode", out flagUseModeVconfValue);

            return flagUseModeVconfValue == 1;
        }
        #endregion
    }
}
