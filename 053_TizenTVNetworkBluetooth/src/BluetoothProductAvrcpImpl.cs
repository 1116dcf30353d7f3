/*
 * Bridges native AVRCP callbacks from the Interop.Bluetooth layer to .NET events on one shared
 * instance, reached through Instance. Each event has an add/remove accessor, a private event field
 * that holds its handlers, and a Register method that builds a delegate, stores it in a field and
 * passes it to the native Set call. A matching Unregister method calls the native Unset. The
 * native callback is set when the first handler is added and unset when the last one is removed,
 * so a null private event field is the only record of whether a native callback should be active.
 * Native calls return int codes checked against BluetoothError.ErrorNone; most failures are only
 * logged, but the two volume-changed registrations throw.
 */
using System;
using Tizen.Network.Bluetooth;
using static Interop.Bluetooth;
using static Tizen.TV.Network.Bluetooth.BluetoothErrorFactory;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothProductAvrcpImpl : IDisposable
    {
        /// <summary>
        /// These delegate fields keep each callback reachable from the instance for as long as
        /// native code may call it. Native code holds only a function pointer, which does not keep
        /// a delegate alive, so a delegate held only in a local could be collected while still
        /// registered. Each Register call overwrites its field, and the Unregister methods leave it
        /// set.
        /// </summary>
        private BtAvrcpVolumeChangedCallback _BtAvrcpVolumeChangedCallback;
        private BtAvrcpCtTrackChangedCb _BtAvrcpCtTrackChangedCb;
        private BtAvrcpCtPlayPosChangedCb _BtAvrcpCtPlayPosChangedCb;
        private BtAvrcpCtPlayStatusChangedCb _BtAvrcpCtPlayStatusChangedCb;
        private BtAvrcpKeyEventReceivedCallback _BtAvrcpKeyEventReceivedCallback;
        private BtAvrcpMuteStatusChangedCallback _BtAvrcpMuteStatusChangedCallback;
        private BtAvrcpRemoteFeaturesCallback _BtAvrcpRemoteFeaturesCallback;
        private BtAvrcpCtGetMediaInfoCallback _BtAvrcpCtGetMediaInfoCallback;
        private BtAvrcpCtVolumeChangedCallback _BtAvrcpCtVolumeChangedCallback;
        private BtAvrcpVolumeNotifiedCallback _BtAvrcpVolumeNotifiedCallback;

        /// <summary>
        /// Every event below works the same way: the first add registers the native callback before
        /// appending the handler, and a remove that empties the list unsets it. Adding the same
        /// handler twice puts it in the list twice, so it runs twice per callback and needs two
        /// removes before the native callback is unset.
        /// </summary>
        internal event EventHandler<BtAvrcpCtGetMediaInfoEventArgs> BtAvrcpCtGetMediaInfoEvent
        {
            add
            {
                if (_BtAvrcpCtGetMediaInfoEventArgs == null)
                {
                    RegisterBtAvrcpCtGetMediaInfoEvent();
                }
                // The handler is appended only after registration, so a native callback arriving
                // between the two steps sees a null list and raises nothing.
                _BtAvrcpCtGetMediaInfoEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtGetMediaInfoEventArgs -= value;
                // The null check runs after the removal, so removing a handler that was never
                // added, while the list is already null, still reaches the native Unset call.
                if (_BtAvrcpCtGetMediaInfoEventArgs == null)
                {
                    UnRegisterBtAvrcpCtGetMediaInfoEvent();
                }
            }
        }

        internal void RegisterBtAvrcpCtGetMediaInfoEvent()
        {
            // The delegate is stored in its field before the native Set call, so it is rooted
            // before native code can invoke it. Every callback in this class raises its event with
            // a null sender.
            _BtAvrcpCtGetMediaInfoCallback = ((media_info, user_data) =>
            {
                // This check covers a native callback that arrives after the last handler has been
                // removed, while the Unset call is still pending or has failed.
                if (_BtAvrcpCtGetMediaInfoEventArgs != null)
                {
                    Log.Info("BTCSAPI", "RegisterBtAvrcpCtGetMediaInfoEvent");
                    _BtAvrcpCtGetMediaInfoEventArgs(null, new BtAvrcpCtGetMediaInfoEventArgs(media_info));
                }
            });

            // IntPtr.Zero is passed as user data; the lambdas ignore it and reach their state
            // through the captured instance.
            int ret = BtAvrcpCtSetGetMediaInfoCallback(_BtAvrcpCtGetMediaInfoCallback, IntPtr.Zero);
            // On failure the error is only logged. The add accessor still appends the handler, and
            // because the list is then non-null, later adds do not call Register again until every
            // handler has been removed.
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to RegisterBtAvrcpRemoteFeaturesEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Only the native Unset is called; the delegate field and the handler list are left
        /// untouched. If Unset fails, the error is logged and the delegate stays rooted in its
        /// field, so a later native call still finds a valid target.
        /// </summary>
        internal void UnRegisterBtAvrcpCtGetMediaInfoEvent()
        {
            int ret = BtAvrcpCtUnsetGetMediaInfoCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to UnRegisterBtAvrcpCtGetMediaInfoEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        internal event EventHandler<BtAvrcpRemoteFeaturesEventArgs> BtAvrcpRemoteFeaturesEvent
        {
            add
            {
                if (_BtAvrcpRemoteFeaturesEventArgs == null)
                {
                    RegisterBtAvrcpRemoteFeaturesEvent();
                }
                _BtAvrcpRemoteFeaturesEventArgs += value;
            }
            remove
            {
                _BtAvrcpRemoteFeaturesEventArgs -= value;
                if (_BtAvrcpRemoteFeaturesEventArgs == null)
                {
                    UnRegisterBtAvrcpRemoteFeaturesEvent();
                }
            }
        }

        internal void RegisterBtAvrcpRemoteFeaturesEvent()
        {
            _BtAvrcpRemoteFeaturesCallback = ((avrcp_remote_features, user_data) =>
            {
                if (_BtAvrcpRemoteFeaturesEventArgs != null)
                {
                    Log.Info("BTCSAPI", "RegisterBtAvrcpRemoteFeaturesEvent");
                    _BtAvrcpRemoteFeaturesEventArgs(null, new BtAvrcpRemoteFeaturesEventArgs(avrcp_remote_features));
                }
            });

            int ret = BtAvrcpSetRemoteFeaturesCallback(_BtAvrcpRemoteFeaturesCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to RegisterBtAvrcpRemoteFeaturesEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpRemoteFeaturesEvent()
        {
            int ret = BtAvrcpUnsetRemoteFeaturesCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to BtAvrcpUnsetRemoteFeaturesCallback callback, Error - " + (BluetoothError)ret);
            }
        }

        internal event EventHandler<BtAvrcpMuteStatusChangedEventArgs> BtAvrcpMuteStatusChangedEvent
        {
            add
            {
                if (_BtAvrcpMuteStatusChangedEventArgs == null)
                {
                    RegisterBtAvrcpMuteStatusChangedEvent();
                }
                _BtAvrcpMuteStatusChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpMuteStatusChangedEventArgs -= value;
                if (_BtAvrcpMuteStatusChangedEventArgs == null)
                {
                    UnRegisterBtAvrcpMuteStatusChangedEvent();
                }
            }
        }

        internal void RegisterBtAvrcpMuteStatusChangedEvent()
        {
            _BtAvrcpMuteStatusChangedCallback = ((mute_status, user_data) =>
            {
                if (_BtAvrcpMuteStatusChangedEventArgs != null)
                {
                    Log.Info("BTCSAPI", "RegisterBtAvrcpMuteStatusChangedEvent");
                    _BtAvrcpMuteStatusChangedEventArgs(null, new BtAvrcpMuteStatusChangedEventArgs(mute_status));
                }
            });

            int ret = BtAvrcpSetMuteStateChangedCallback(_BtAvrcpMuteStatusChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to RegisterBtAvrcpMuteStatusChangedEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpMuteStatusChangedEvent()
        {
            int ret = BtAvrcpUnsetMuteStateChangedCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to UnRegisterBtAvrcpMuteStatusChangedEvent callback, Error - " + (BluetoothError)ret);
            }
        }

        internal event EventHandler<BtAvrcpKeyEventReceivedEventArgs> BtAvrcpKeyEventReceivedEvent
        {
            add
            {
                if (_BtAvrcpKeyEventReceivedEventArgs == null)
                {
                    RegisterBtAvrcpKeyEventReceivedEvent();
                }
                _BtAvrcpKeyEventReceivedEventArgs += value;
            }
            remove
            {
                _BtAvrcpKeyEventReceivedEventArgs -= value;
                if (_BtAvrcpKeyEventReceivedEventArgs == null)
                {
                    UnRegisterBtAvrcpKeyEventReceivedEvent();
                }
            }
        }

        internal void RegisterBtAvrcpKeyEventReceivedEvent()
        {
            // The key event arrives by reference as a BtAvrcpKeyEvent struct. A lambda with a ref
            // parameter must declare explicit parameter types, which is why this one spells them
            // out.
            _BtAvrcpKeyEventReceivedCallback = ((ref BtAvrcpKeyEvent key_event, IntPtr user_data) =>
            {
                if (_BtAvrcpKeyEventReceivedEventArgs != null)
                {
                    Log.Info("BTCSAPI", "RegisterBtAvrcpKeyEventReceivedEvent");
                    _BtAvrcpKeyEventReceivedEventArgs(null, new BtAvrcpKeyEventReceivedEventArgs(key_event));
                }
            });

            int ret = BtAvrcpSetKeyEventReceivedCallback(_BtAvrcpKeyEventReceivedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set bt avrcp set track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpKeyEventReceivedEvent()
        {
            int ret = BtAvrcpUnsetKeyEventReceivedCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset bt avrcp unset track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal event EventHandler<BtAvrcpCtTrackChangedEventArgs> BtAvrcpCtTrackChangedEvent
        {
            add
            {
                if (_BtAvrcpCtTrackChangedEventArgs == null)
                {
                    RegisterBtAvrcpSetTrackChangedEvent();
                }
                _BtAvrcpCtTrackChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtTrackChangedEventArgs -= value;
                if (_BtAvrcpCtTrackChangedEventArgs == null)
                {
                    UnRegisterBtAvrcpSetTrackChangedEvent();
                }
            }
        }

        internal void RegisterBtAvrcpSetTrackChangedEvent()
        {
            // The track info and the integer track id from the native call are both placed in one
            // event args object.
            _BtAvrcpCtTrackChangedCb = ((BtAvrcpCtTrackInfo track_state, int track_id, IntPtr user_data) =>
            {
                if (_BtAvrcpCtTrackChangedEventArgs != null)
                {
                    Log.Info("BTCSAPI", "Setting bt avrcp set track changed callback");
                    BtAvrcpCtTrackChangedEventArgs args = new BtAvrcpCtTrackChangedEventArgs(track_state, track_id);
                    _BtAvrcpCtTrackChangedEventArgs(null, args);
                }
            });

            int ret = BtAvrcpCtSetTrackChangedCb(_BtAvrcpCtTrackChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set bt avrcp set track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpSetTrackChangedEvent()
        {
            int ret = BtAvrcpCtUnsetTrackChangedCb();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset bt avrcp unset track changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal event EventHandler<BtAvrcpCtPlayPosChangedEventArgs> BtAvrcpCtPlayPosChangedEvent
        {
            add
            {
                if (_BtAvrcpCtPlayPosChangedEventArgs == null)
                {
                    RegisterBtAvrcpSetPlayPosChangedEvent();
                }
                _BtAvrcpCtPlayPosChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtPlayPosChangedEventArgs -= value;
                if (_BtAvrcpCtPlayPosChangedEventArgs == null)
                {
                    UnRegisterBtAvrcpSetPlayPosChangedEvent();
                }
            }
        }

        internal void RegisterBtAvrcpSetPlayPosChangedEvent()
        {
            // The native layer reports the play position as a uint, and it is forwarded unchanged
            // in the event args.
            _BtAvrcpCtPlayPosChangedCb = ((uint player_pos, IntPtr user_data) =>
            {
                if (_BtAvrcpCtPlayPosChangedEventArgs != null)
                {
                    Log.Info("BTCSAPI", "Setting bt avrcp set play position changed callback");
                    BtAvrcpCtPlayPosChangedEventArgs args = new BtAvrcpCtPlayPosChangedEventArgs(player_pos);
                    _BtAvrcpCtPlayPosChangedEventArgs(null, args);
                }
            });

            int ret = BtAvrcpCtSetPlayPosChangedCb(_BtAvrcpCtPlayPosChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set bt avrcp set play position changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpSetPlayPosChangedEvent()
        {
            int ret = BtAvrcpCtUnsetPlayPosChangedCb();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset bt avrcp unset play position changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal event EventHandler<BtAvrcpCtPlayStatusChangedEventArgs> BtAvrcpCtPlayStatusChangedEvent
        {
            add
            {
                if (_BtAvrcpCtPlayStatusChangedEventArgs == null)
                {
                    RegisterBtAvrcpSetPlayStatusChangedEvent();
                }
                _BtAvrcpCtPlayStatusChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtPlayStatusChangedEventArgs -= value;
                if (_BtAvrcpCtPlayStatusChangedEventArgs == null)
                {
                    UnRegisterBtAvrcpSetPlayStatusChangedEvent();
                }
            }
        }

        internal void RegisterBtAvrcpSetPlayStatusChangedEvent()
        {
            // The native player state value is forwarded unchanged in the event args.
            _BtAvrcpCtPlayStatusChangedCb = ((bt_avrcp_player_state_e player_status, IntPtr user_data) =>
            {
                if (_BtAvrcpCtPlayStatusChangedEventArgs != null)
                {
                    Log.Info("BTCSAPI", "Setting bt avrcp set play status changed callback");
                    BtAvrcpCtPlayStatusChangedEventArgs args = new BtAvrcpCtPlayStatusChangedEventArgs(player_status);
                    _BtAvrcpCtPlayStatusChangedEventArgs(null, args);
                }
            });

            int ret = BtAvrcpCtSetPlayStatusChangedCb(_BtAvrcpCtPlayStatusChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set bt avrcp set play status changed callback, Error - " + (BluetoothError)ret);
            }
        }

        internal void UnRegisterBtAvrcpSetPlayStatusChangedEvent()
        {
            int ret = BtAvrcpCtUnsetPlayStatusChangedCb();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset bt avrcp unset play status changed callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// The Register method behind this event throws on failure. The exception leaves the add
        /// accessor before the handler is appended, so the list stays null and the next add tries
        /// to register again, unlike the log-only events above.
        /// </summary>
        internal event EventHandler<BtAvrcpSetVolumeChangedCbEventArgs> BtAvrcpSetVolumeChangedCbEvent
        {
            add
            {
                if (_BtAvrcpSetVolumeChangedCbRequest == null)
                {
                    RegisterBtAvrcpSetVolumeChangedCb();
                }
                _BtAvrcpSetVolumeChangedCbRequest += value;
            }
            remove
            {
                _BtAvrcpSetVolumeChangedCbRequest -= value;
                if (_BtAvrcpSetVolumeChangedCbRequest == null)
                {
                    UnregisterBtAvrcpSetVolumeChangedCb();
                }
            }
        }

        /// <summary>
        /// Calling this directly, outside the add accessor, replaces the stored delegate and sets
        /// the native callback again whatever the handler list holds. While the list is null the
        /// callback still raises nothing.
        /// </summary>
        public void RegisterBtAvrcpSetVolumeChangedCb()
        {
            _BtAvrcpVolumeChangedCallback = ((volume, user_data) =>
            {
                if (_BtAvrcpSetVolumeChangedCbRequest != null)
                {
                    _BtAvrcpSetVolumeChangedCbRequest(null, new BtAvrcpSetVolumeChangedCbEventArgs(volume));
                }
            });

            int ret = BtAvrcpSetVolumeChangedCb(_BtAvrcpVolumeChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtAvrcpSetVolumeChangedCb, Error - " + (BluetoothError)ret);
                // Throwing here is what makes the add accessor skip appending the handler after a
                // failed registration.
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// This method is static because it uses no instance state: it calls the native Unset and
        /// logs a failure, leaving the stored delegate field as it is.
        /// </summary>
        public static void UnregisterBtAvrcpSetVolumeChangedCb()
        {
            int ret = BtAvrcpUnsetVolumeChangedCb();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtAvrcpSetVolumeChangedCb, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// This event behaves like the set-volume event: a failed first add throws, leaves the list
        /// empty, and a later add retries the registration.
        /// </summary>
        internal event EventHandler<BtAvrcpCtVolumeChangedEventArgs> BtAvrcpCtVolumeChangedEvent
        {
            add
            {
                if (_BtAvrcpCtVolumeChangedEventArgs == null)
                {
                    RegisterBtAvrcpCtVolumeChangedCb();
                }
                _BtAvrcpCtVolumeChangedEventArgs += value;
            }
            remove
            {
                _BtAvrcpCtVolumeChangedEventArgs -= value;
                if (_BtAvrcpCtVolumeChangedEventArgs == null)
                {
                    UnregisterBtAvrcpCtVolumeChangedCb();
                }
            }
        }

        /// <summary>
        /// Same steps as RegisterBtAvrcpSetVolumeChangedCb, but it uses the Ct native setter and
        /// its own delegate field and handler list, so the two volume events register and unset
        /// independently.
        /// </summary>
        public void RegisterBtAvrcpCtVolumeChangedCb()
        {
            _BtAvrcpCtVolumeChangedCallback = ((volume, user_data) =>
            {
                if (_BtAvrcpCtVolumeChangedEventArgs != null)
                {
                    _BtAvrcpCtVolumeChangedEventArgs(null, new BtAvrcpCtVolumeChangedEventArgs(volume));
                }
            });

            int ret = BtAvrcpCtSetVolumeChangedCb(_BtAvrcpCtVolumeChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtAvrcpCtVolumeChangedCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        public static void UnregisterBtAvrcpCtVolumeChangedCb()
        {
            int ret = BtAvrcpCtUnsetVolumeChangedCb();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtAvrcpCtVolumeChangedCb, Error - " + (BluetoothError)ret);
            }
        }
        /// <summary>
        /// The notify callback carries no data from native code; each call raises a new, empty args
        /// object.
        /// </summary>
        internal event EventHandler<BtAvrcpVolumeNotifyCbEventArgs> BtAvrcpVolumeNotifyCbEvent
        {
            add
            {
                if (_BtAvrcpVolumeNotifyCbEventArgs == null)
                {
                    RegisterBtAvrcpVolumeNotifyCb();
                }
                _BtAvrcpVolumeNotifyCbEventArgs += value;
            }
            remove
            {
                _BtAvrcpVolumeNotifyCbEventArgs -= value;
                if (_BtAvrcpVolumeNotifyCbEventArgs == null)
                {
                    UnRegisterBtAvrcpVolumeNotifyCb();
                }
            }
        }

        public void RegisterBtAvrcpVolumeNotifyCb()
        {
            // The native notify callback has only the user-data parameter, which is ignored, so
            // nothing from it reaches the handlers.
            _BtAvrcpVolumeNotifiedCallback = ((user_data) =>
            {
                if (_BtAvrcpVolumeNotifyCbEventArgs != null)
                {
                    Log.Info("BTCSAPI", "RegisterBtAvrcpVolumeNotifyCb");
                    _BtAvrcpVolumeNotifyCbEventArgs(null, new BtAvrcpVolumeNotifyCbEventArgs());
                }
            });

            int ret = BtAvrcpSetVolumeNotifyCb(_BtAvrcpVolumeNotifiedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to BtAvrcpSetVolumeNotifyCb callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Unlike the two volume-changed unregister methods, this is an instance method, although
        /// it also uses no instance state.
        /// </summary>
        public void UnRegisterBtAvrcpVolumeNotifyCb()
        {
            int ret = BtAvrcpUnsetVolumeNotifyCb();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to BtAvrcpUnsetVolumeNotifyCb callback, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// Returns the single instance created by the static field initializer; the private
        /// constructor prevents outside code from creating another.
        /// </summary>
        internal static BluetoothProductAvrcpImpl Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// These private field-like events hold the handler lists. They start as null, and null
        /// means no native callback should be active. Inside this class they can be invoked
        /// directly, which the native-callback lambdas do.
        /// </summary>
        private event EventHandler<BtAvrcpSetVolumeChangedCbEventArgs> _BtAvrcpSetVolumeChangedCbRequest = null;
        private event EventHandler<BtAvrcpCtTrackChangedEventArgs> _BtAvrcpCtTrackChangedEventArgs = null;
        private event EventHandler<BtAvrcpCtPlayPosChangedEventArgs> _BtAvrcpCtPlayPosChangedEventArgs = null;
        private event EventHandler<BtAvrcpCtPlayStatusChangedEventArgs> _BtAvrcpCtPlayStatusChangedEventArgs = null;
        private event EventHandler<BtAvrcpKeyEventReceivedEventArgs> _BtAvrcpKeyEventReceivedEventArgs = null;
        private event EventHandler<BtAvrcpMuteStatusChangedEventArgs> _BtAvrcpMuteStatusChangedEventArgs = null;
        private event EventHandler<BtAvrcpRemoteFeaturesEventArgs> _BtAvrcpRemoteFeaturesEventArgs = null;
        private event EventHandler<BtAvrcpCtGetMediaInfoEventArgs> _BtAvrcpCtGetMediaInfoEventArgs = null;
        private event EventHandler<BtAvrcpCtVolumeChangedEventArgs> _BtAvrcpCtVolumeChangedEventArgs = null;
        private event EventHandler<BtAvrcpVolumeNotifyCbEventArgs> _BtAvrcpVolumeNotifyCbEventArgs = null;

        /// <summary>
        /// Created once by the static initializer. Because a static readonly field holds it, the
        /// instance stays reachable, and so do its delegate fields and the native callbacks they
        /// back.
        /// </summary>
        private static readonly BluetoothProductAvrcpImpl _instance = new BluetoothProductAvrcpImpl();

        /// <summary>
        /// Set by Dispose(bool) so that any later call returns at once.
        /// </summary>
        private bool disposed = false;

        private BluetoothProductAvrcpImpl()
        {
        }

        /// <summary>
        /// The finalizer passes false so the managed-cleanup branch is skipped; in this class that
        /// branch is empty either way.
        /// </summary>
        ~BluetoothProductAvrcpImpl()
        {
            Dispose(false);
        }

        /// <summary>
        /// Calls Dispose(true) and then SuppressFinalize, so the finalizer does not repeat the
        /// work. Neither path unsets native callbacks or clears handler lists, so anything
        /// registered stays in place after disposal.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            // This branch is empty, so Dispose(true) and Dispose(false) both only set the disposed
            // flag.
            if (disposing)
            {
            }

            disposed = true;
        }
    }
}
