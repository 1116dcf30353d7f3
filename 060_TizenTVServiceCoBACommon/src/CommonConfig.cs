/*
 * Maps enum-named settings to store key names, reads and writes them through Vconf, and passes
 * store change callbacks on to listeners that are held weakly. The constructor fills the three
 * enum-to-key maps on background tasks and waits for them, so every other member assumes the maps
 * and the per-key notifier entries exist. A notifier entry starts as null; the first registration
 * for a key subscribes OnVconfCallBack with the store and creates the listener list.
 * OnVconfCallBack turns the native key node back into an enum key and hands the value to the
 * matching NotifyKeyChanged overload, which copies the live listeners under the shared lock and
 * calls them outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Common
{
    //SH-FSDM : FSConfigAdapter specification
    internal sealed partial class CommonConfig
    {
        //<summary>
        //Key : CommonBoolKey, Value : Vconf_KeyName
        //</summary>
        private Dictionary<FSConfigAdapter.BoolKey, string> commonBoolKey = null;

        //<summary>
        //Key : CommonIntKey, Value : Vconf_KeyName
        //</summary>
        private Dictionary<FSConfigAdapter.IntKey, string> commonIntKey = null;

        //<summary>
        //Key : CommonStrKey, Value : Vconf_KeyName
        //</summary>
        private Dictionary<FSConfigAdapter.StrKey, string> commonStrKey = null;

        //<summary>
        //Key : FSConfigBoolKey, Value : List<[WeakReference] Notifiers>
        //</summary>
        private Dictionary<FSConfigAdapter.BoolKey, List<WeakReference<IConfigBoolListener>>> boolKeyNotifier = new Dictionary<FSConfigAdapter.BoolKey, List<WeakReference<IConfigBoolListener>>>();

        //<summary>
        //Key : FSConfigIntKey, Value : List<[WeakReference] Notifiers>
        //</summary>
        private Dictionary<FSConfigAdapter.IntKey, List<WeakReference<IConfigIntListener>>> intKeyNotifier = new Dictionary<FSConfigAdapter.IntKey, List<WeakReference<IConfigIntListener>>>();

        //<summary>
        //Key : FSConfigStrKey, Value : List<[WeakReference] Notifiers>
        //</summary>
        private Dictionary<FSConfigAdapter.StrKey, List<WeakReference<IConfigStrListener>>> strKeyNotifier = new Dictionary<FSConfigAdapter.StrKey, List<WeakReference<IConfigStrListener>>>();

        /// <summary>
        /// Enum keys already subscribed with Vconf.NotifyKeyChanged. A key is added only when that
        /// call returns ErrorNone, so a later registration does not subscribe OnVconfCallBack a
        /// second time. Each list is also used as its own lock around that check-and-subscribe
        /// step.
        /// </summary>
        private List<FSConfigAdapter.BoolKey> registeredBoolKey = new List<FSConfigAdapter.BoolKey>();
        private List<FSConfigAdapter.IntKey> registeredIntKey = new List<FSConfigAdapter.IntKey>();
        private List<FSConfigAdapter.StrKey> registeredStrKey = new List<FSConfigAdapter.StrKey>();

        /// <summary>
        /// Lock object supplied by the creator. It guards the listener lists in both partial parts
        /// of the class, so any other code that holds the same object is serialised with
        /// registrations and notification snapshots.
        /// </summary>
        private object autolock = null;

        /// <summary>
        /// Fills the maps before returning. autolock must be set before any listener is registered,
        /// and the maps must exist because every getter, setter and register method indexes them
        /// without a null check.
        /// </summary>
        public CommonConfig(object autolock)
        {
            this.autolock = autolock;
            // The semaphore starts at zero, so each WaitOne blocks until one initializer task
            // calls Release. The maximum of 5 is above the three releases made here.
            global::System.Threading.Semaphore sem = new global::System.Threading.Semaphore(0, 5);
            // The three initializers run on thread-pool tasks. Each one touches only its own map
            // and notifier dictionary, so they can run at the same time.
            InitializeBoolKey(sem);
            InitializeIntKey(sem);
            InitializeStrKey(sem);
            // There are three waits for three releases. The constructor returns only after the
            // bool, int and string maps are all built, whichever task finishes first.
            sem.WaitOne();
            sem.WaitOne();
            sem.WaitOne();
            // Disposal comes after the third wait, and Release is the last statement of each task,
            // so no task touches the semaphore after this.
            sem.Dispose();
        }

        // =========================== FSConfigAdapter Specification ================================
        //SH-FSDM : FSConfigAdapter specification
        public bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value)
        {
            // value is false whenever the method returns false, both for an unmapped key and for a
            // store error.
            value = false;

            // Only enum members listed in the map can be read. Any other member is logged and
            // reported as a failure without touching the store.
            if (!commonBoolKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonBoolKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            // Vconf.GetBool returns an error code, and any code other than ErrorNone is treated as
            // a failure.
            int ret = Vconf.GetBool(commonBoolKey[key], out value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.GetBool error. ret: %d1 /key: %s1", d1: ret, s1: commonBoolKey[key]);
                return false;
            }

            FSLogger.DebugC("GetConfigBool key: %s1 / value: %s2", s1: commonBoolKey[key], s2: value ? "T" : "F");
            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool SetConfigBool(FSConfigAdapter.BoolKey key, bool value)
        {
            // This method calls no listener itself; any notification has to come back through
            // OnVconfCallBack.
            if (!commonBoolKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonBoolKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            int ret = Vconf.SetBool(commonBoolKey[key], value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.SetBool error. ret: %d1 /key: %s1", d1: ret, s1: commonBoolKey[key]);
                return false;
            }

            FSLogger.DebugC("SetConfigBool key: %s1 / value: %s2", s1: commonBoolKey[key], s2: value ? "T" : "F");
            return true;
        }

        /// <summary>
        /// Returns false only for an enum member missing from the notifier dictionary, which the
        /// initializer seeds from the map. The same handler registered twice is stored twice and is
        /// called twice per change.
        /// </summary>
        public bool RegisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler)
        {
            FSLogger.DebugC("RegisterConfigBoolChanged key: %s1", s1: FSLogger.GetEnumName(key));

            if (!boolKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            // The null test, the subscription and the list creation all happen under autolock, so
            // two concurrent first registrations create a single list.
            lock (autolock)
            {
                if (boolKeyNotifier[key] == null)
                {
                    lock (registeredBoolKey)
                    {
                        // Subscribes with the store key name taken from the map. All three value
                        // types share OnVconfCallBack, which sorts changes out by key name. If the
                        // call fails the key is not recorded, but the list below is still created
                        // and the handler is still added.
                        if ((!registeredBoolKey.Contains(key)) && Vconf.NotifyKeyChanged(commonBoolKey[key], OnVconfCallBack, IntPtr.Zero) == (int)VconfError.ErrorNone)
                        {
                            registeredBoolKey.Add(key);
                        }
                    }
                    // From here on the entry is non-null, and no code in this class sets it back
                    // to null, so the subscription branch above runs at most once per key.
                    boolKeyNotifier[key] = new List<WeakReference<IConfigBoolListener>>();
                }

                // The handler is held weakly, so registering does not keep the listener alive.
                // Once it is collected, NotifyKeyChanged skips it.
                boolKeyNotifier[key].Add(new WeakReference<IConfigBoolListener>(handler));
            }

            return true;
        }

        /// <summary>
        /// Leaves the list in place even when it becomes empty, and does not undo the store
        /// subscription. Later changes to the key still reach OnVconfCallBack and find an empty
        /// list.
        /// </summary>
        public bool UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler)
        {
            FSLogger.DebugC("UnregisterConfigBoolChanged key: %s1", s1: FSLogger.GetEnumName(key));
            if (!boolKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            // A null entry means nothing was ever registered for the key, so there is nothing to
            // remove.
            if (boolKeyNotifier[key] == null)
            {
                FSLogger.DebugC("boolKeyNotifier already null!!");
                return false;
            }

            lock (autolock)
            {
                // Removes every entry for this handler, so a handler registered twice is gone
                // after one call.
                boolKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                // Also drops references whose listener has been collected. This is the only place
                // dead references are pruned.
                boolKeyNotifier[key].RemoveAll(item => item.Get() == null);
            }

            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            // value is 0 whenever false is returned. A stored 0 and a failed read are told apart
            // only by the return value.
            value = 0;

            if (!commonIntKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonIntKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            int ret = Vconf.GetInt(commonIntKey[key], out value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.GetInt error. ret: %d1 /key: %s1", d1: ret, s1: commonIntKey[key]);
                return false;
            }

            FSLogger.DebugC("GetConfigInt key: %s1 / value: %d1", s1: commonIntKey[key], d1: value);
            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool SetConfigInt(FSConfigAdapter.IntKey key, int value)
        {
            if (!commonIntKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonIntKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            // Any Vconf.SetInt result other than ErrorNone is logged and returned as false.
            int ret = Vconf.SetInt(commonIntKey[key], value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.SetInt error. ret: %d1 /key: %s1", d1: ret, s1: commonIntKey[key]);
                return false;
            }

            FSLogger.DebugC("SetConfigInt key: %s1 / value: %d1", s1: commonIntKey[key], d1: value);
            return true;
        }

        /// <summary>
        /// Follows RegisterConfigBoolChanged step for step, using registeredIntKey and
        /// intKeyNotifier.
        /// </summary>
        public bool RegisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler)
        {
            FSLogger.DebugC("RegisterConfigIntChanged key: %s1", s1: FSLogger.GetEnumName(key));

            if (!intKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            lock (autolock)
            {
                if (intKeyNotifier[key] == null)
                {
                    lock (registeredIntKey)
                    {
                        // registeredIntKey is kept apart from registeredBoolKey. So for the store
                        // key that ValsalinVodRunning maps in both tables, Vconf.NotifyKeyChanged
                        // is called once from each side if both a bool and an int listener are
                        // registered.
                        if ((!registeredIntKey.Contains(key)) && Vconf.NotifyKeyChanged(commonIntKey[key], OnVconfCallBack, IntPtr.Zero) == (int)VconfError.ErrorNone)
                        {
                            registeredIntKey.Add(key);
                        }
                    }
                    intKeyNotifier[key] = new List<WeakReference<IConfigIntListener>>();
                }

                intKeyNotifier[key].Add(new WeakReference<IConfigIntListener>(handler));
            }

            return true;
        }

        /// <summary>
        /// Mirrors the bool unregister: entries for the handler and for collected listeners are
        /// removed, while the list and the subscription stay.
        /// </summary>
        public bool UnregisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler)
        {
            FSLogger.DebugC("UnregisterConfigIntChanged key: %s1", s1: FSLogger.GetEnumName(key));

            if (!intKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            if (intKeyNotifier[key] == null)
            {
                FSLogger.DebugC("intKeyNotifier already null!!");
                return false;
            }

            lock (autolock)
            {
                intKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                intKeyNotifier[key].RemoveAll(item => item.Get() == null);
            }

            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool GetConfigStr(FSConfigAdapter.StrKey key, out string value)
        {
            // Starts as the empty string, but after a failed read value ends up null, because the
            // GetString result is assigned before the check.
            value = "";

            if (!commonStrKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonStrKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            // Unlike the bool and int getters, success is judged by a null result rather than by
            // an error code.
            value = Vconf.GetString(commonStrKey[key]);

            if (value == null)
            {
                FSLogger.DebugC("[GetString Fail] GetConfigStr key: %s1", s1: commonStrKey[key]);
                return false;
            }

            FSLogger.DebugC("GetConfigStr key: %s1 / value: %s2", s1: commonStrKey[key], s2: value);
            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool SetConfigStr(FSConfigAdapter.StrKey key, string value)
        {
            if (!commonStrKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the commonStrKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }

            // value is passed to the store as given, and its text is logged on failure as well as
            // on success.
            int ret = Vconf.SetString(commonStrKey[key], value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.SetString error. ret: %d1 /key: %s1, value:%s2", d1: ret, s1: commonStrKey[key], s2: value);
                return false;
            }

            FSLogger.DebugC("SetConfigStr key: %s1 / value: %s2", s1: commonStrKey[key], s2: value);
            return true;
        }

        /// <summary>
        /// Same flow as the other register methods, using strKeyNotifier and registeredStrKey.
        /// </summary>
        public bool RegisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler)
        {
            FSLogger.DebugC("RegisterConfigStrChanged key: %s1", s1: FSLogger.GetEnumName(key));
            if (!strKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            lock (autolock)
            {
                if (strKeyNotifier[key] == null)
                {
                    lock (registeredStrKey)
                    {
                        if ((!registeredStrKey.Contains(key)) && Vconf.NotifyKeyChanged(commonStrKey[key], OnVconfCallBack, IntPtr.Zero) == (int)VconfError.ErrorNone)
                        {
                            registeredStrKey.Add(key);
                        }
                    }
                    strKeyNotifier[key] = new List<WeakReference<IConfigStrListener>>();
                }

                strKeyNotifier[key].Add(new WeakReference<IConfigStrListener>(handler));
            }

            return true;
        }

        public bool UnregisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler)
        {
            FSLogger.DebugC("UnregisterConfigStrChanged key: %s1", s1: FSLogger.GetEnumName(key));
            if (!strKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            if (strKeyNotifier[key] == null)
            {
                FSLogger.DebugC("strKeyNotifier already null!!");
                return false;
            }

            lock (autolock)
            {
                strKeyNotifier[key].RemoveAll(item => item.Get() == handler);
                strKeyNotifier[key].RemoveAll(item => item.Get() == null);
            }

            return true;
        }

        /// <summary>
        /// Called by the store with a pointer to a key node. userData is the IntPtr.Zero passed at
        /// subscription and is not read.
        /// </summary>
        public void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            // Every failure, including an exception thrown by a listener, is caught and logged
            // below, so nothing escapes back into the native caller. A listener that throws stops
            // the rest of this dispatch, including later listeners and later map checks.
            try
            {
                VconfKeyNode node_struct;

                // Copies the native node into a managed VconfKeyNode. keyname, boolValue,
                // intValue, strValue and type are all read from this copy.
                node_struct = Marshal.PtrToStructure<VconfKeyNode>(node);
                string changedKey = Marshal.PtrToStringAnsi(node_struct.keyname);

                FSLogger.DebugC("keyNode name: %s1", s1: changedKey);
                // The maps are checked bool, then int, then string. A store key present in more
                // than one map is dispatched to every type that maps it. For example,
                // "memory/org.tizen.ug-mheg/running-valsalin-vod" is in both the bool and int maps,
                // so both bool and int listeners are notified. "db/system/analog_country" is in the
                // int and string maps; the node's type (40 is string) picks which one it reaches,
                // since an int value read as a string pointer would crash.
                if (commonBoolKey.ContainsValue(changedKey))
                {
                    // ContainsValue and First each scan the whole map. First returns the first
                    // enum member with this store key, so if two members of one map shared a store
                    // key, only that one would be notified.
                    FSConfigAdapter.BoolKey matchKey = commonBoolKey.First(pair => pair.Value == changedKey).Key;

                    FSLogger.DebugC("commonBoolKey.matchKey: %s1", s1: FSLogger.GetEnumName(matchKey));
                    NotifyKeyChanged(matchKey, node_struct.boolValue);
                }
                // Suppose only bool listeners were ever registered for the ValsalinVodRunning
                // store key. This branch still runs, and NotifyKeyChanged(IntKey, int) returns at
                // its null check without calling anyone.
                if (commonIntKey.ContainsValue(changedKey) && node_struct.type != 40)
                {
                    FSConfigAdapter.IntKey matchKey = commonIntKey.First(pair => pair.Value == changedKey).Key;

                    FSLogger.DebugC("commonIntKey.matchKey: %s1", s1: FSLogger.GetEnumName(matchKey));
                    NotifyKeyChanged(matchKey, node_struct.intValue);
                }
                if (commonStrKey.ContainsValue(changedKey) && node_struct.type == 40)
                {
                    FSConfigAdapter.StrKey matchKey = commonStrKey.First(pair => pair.Value == changedKey).Key;

                    FSLogger.DebugC("commonIntKey.matchKey: %s1", s1: FSLogger.GetEnumName(matchKey));
                    // strValue is read as a native ANSI string only in this branch, where the node
                    // type says the value is a string.
                    NotifyKeyChanged(matchKey, Marshal.PtrToStringAnsi(node_struct.strValue));
                }
            }catch(Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Copies the live listeners while holding the lock, then calls them after releasing it. A
        /// listener can therefore register or unregister from inside OnChange without modifying the
        /// list being enumerated.
        /// </summary>
        /// <summary>The key node carries the bool value as a bool: hand it on as 1 or 0.</summary>
        private void NotifyKeyChanged(FSConfigAdapter.BoolKey changedKey, bool changedValue) => NotifyKeyChanged(changedKey, changedValue ? 1 : 0);

        /// <summary>
        /// Receives the 1 or 0 from the bool overload and turns it back into a bool, so 1 gives
        /// true and 0 gives false.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.BoolKey changedKey, int changedValue)
        {
            // The null check runs under autolock. A null entry means no registration has happened
            // for this key, so there is no list to copy.
            lock (autolock)
            {
                if (boolKeyNotifier[changedKey] == null)
                {
                    FSLogger.DebugC("There is no registered notifier. [%s1]", s1: FSLogger.GetEnumName(changedKey));
                    return;
                }
            }

            FSLogger.DebugC("NotifyKeyChanged: changedValue %d1", d1: changedValue);
            bool boolValue = changedValue != 0;
            List<IConfigBoolListener> notifyList = new List<IConfigBoolListener>();
            // The lock is taken again for the snapshot. A registration between the two blocks can
            // only turn the entry from null into a list, never back.
            lock (autolock)
            {
                foreach (WeakReference<IConfigBoolListener> item in boolKeyNotifier[changedKey])
                {
                    IConfigBoolListener listener = null;
                    // TryGetTarget leaves listener null for a collected target. Such entries stay
                    // in the list until an unregister call prunes them.
                    item.TryGetTarget(out listener);
                    if (listener != null)
                    {
                        notifyList.Add(listener);
                    }
                }
            }

            foreach (IConfigBoolListener listener in notifyList)
            {
                // A CheckTime is created and disposed around each single OnChange call, labelled
                // with the listener's type name and module.
                using (CheckTime t = new CheckTime($"NotifyKeyChanged : {listener.GetType().Name}/ {listener.GetType().Module}"))
                {
                    // Called outside autolock, so a listener that blocks delays the listeners
                    // after it and the return to OnVconfCallBack.
                    listener.OnChange(changedKey, boolValue);
                }
            }
        }

        /// <summary>
        /// Same two-step flow as the bool overload, using intKeyNotifier. The value from the key
        /// node is passed on unchanged.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.IntKey changedKey, int changedValue)
        {
            lock (autolock)
            {
                if (intKeyNotifier[changedKey] == null)
                {
                    FSLogger.DebugC("There is no registered notifier. [%s1]", s1: FSLogger.GetEnumName(changedKey));
                    return;
                }
            }

            FSLogger.DebugC("NotifyKeyChanged: changedValue %d1", d1: changedValue);
            List<IConfigIntListener> notifyList = new List<IConfigIntListener>();

            lock (autolock)
            {
                foreach (WeakReference<IConfigIntListener> item in intKeyNotifier[changedKey])
                {
                    IConfigIntListener listener = null;
                    item.TryGetTarget(out listener);
                    if (listener != null)
                    {
                        notifyList.Add(listener);
                    }
                }
            }

            foreach (IConfigIntListener listener in notifyList)
            {
                using (CheckTime t = new CheckTime($"NotifyKeyChanged : {listener.GetType().Name}/ {listener.GetType().Module}"))
                {
                    listener.OnChange(changedKey, changedValue);
                }
            }
        }

        /// <summary>
        /// Same two-step flow, using strKeyNotifier. changedValue is null when the node's strValue
        /// pointer is zero, because PtrToStringAnsi returns null for a zero pointer.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.StrKey changedKey, string changedValue)
        {
            lock (autolock)
            {
                if (strKeyNotifier[changedKey] == null)
                {
                    FSLogger.DebugC("There is no registered notifier. [%s1]", s1: FSLogger.GetEnumName(changedKey));
                    return;
                }
            }

            FSLogger.DebugC("NotifyKeyChanged: changedValue %s1", s1: changedValue);
            List<IConfigStrListener> notifyList = new List<IConfigStrListener>();
            lock (autolock)
            {
                foreach (WeakReference<IConfigStrListener> item in strKeyNotifier[changedKey])
                {
                    IConfigStrListener listener = null;
                    item.TryGetTarget(out listener);

                    if (listener != null)
                    {
                        notifyList.Add(listener);
                    }
                }
            }

            foreach (IConfigStrListener listener in notifyList)
            {
                using (CheckTime t = new CheckTime($"NotifyKeyChanged : {listener.GetType().Name}/ {listener.GetType().Module}"))
                {
                    listener.OnChange(changedKey, changedValue);
                }
            }
        }
    }
}
