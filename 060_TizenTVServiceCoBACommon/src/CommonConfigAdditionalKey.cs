/*
 * Adds a second path beside the enum-keyed one, keyed by string: callers name the store key
 * directly, values go straight to Vconf, and change listeners are kept per key name in three
 * dictionaries filled on demand. The first registration for a name adds it with a null entry,
 * subscribes OnAdditionalVconfCallBack and then creates the weak listener list.
 * OnAdditionalVconfCallBack looks the changed name up in the bool, then int, then string
 * dictionary, and hands the value to the matching Notify method. That method copies the live
 * listeners under the shared autolock and calls them outside it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Common
{
    //SH-FSDM : FSConfigAdapter specification
    internal sealed partial class CommonConfig
    {
        /// <summary>
        /// Entries are added only by the register methods below, keyed by the raw store key name. A
        /// null value marks a name that was added but has no listener list yet.
        /// </summary>
        private Dictionary<string, List<WeakReference<IAdditionalConfigBoolListener>>> additionalBoolKeyNotifier = new Dictionary<string, List<WeakReference<IAdditionalConfigBoolListener>>>();
        private Dictionary<string, List<WeakReference<IAdditionalConfigIntListener>>> additionalIntKeyNotifier = new Dictionary<string, List<WeakReference<IAdditionalConfigIntListener>>>();
        private Dictionary<string, List<WeakReference<IAdditionalConfigStrListener>>> additionalStrKeyNotifier = new Dictionary<string, List<WeakReference<IAdditionalConfigStrListener>>>();

        // =========================== Additional Key with FSConfigAdapter Specification ================================
        //SH-FSDM : FSConfigAdapter specification
        public bool GetConfigBool(string key, out bool value)
        {
            // There is no map lookup here: any key name goes straight to the store, so an unknown
            // name fails only through the Vconf error code.
            FSLogger.DebugC("GetConfigBool key: %s1", s1: key);
            // value is false on any failure, as in the enum-keyed getter.
            value = false;

            int ret = Vconf.GetBool(key, out value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.GetBool error. ret: %d1 /key: %s1", d1: ret, s1: key);
                return false;
            }

            FSLogger.DebugC("GetConfigBool key: %s1 / value: %s2", s1: key, s2: value ? "T" : "F");
            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool SetConfigBool(string key, bool value)
        {
            // Logs before writing, so the log shows the attempt even when SetBool fails.
            FSLogger.DebugC("SetConfigBool key: %s1 / value: %s2", s1: key, s2: value ? "T" : "F");

            int ret = Vconf.SetBool(key, value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.SetBool error. ret: %d1 /key: %s1", d1: ret, s1: key);
                return false;
            }

            return true;
        }

        public bool RegisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler)
        {
            FSLogger.DebugC("RegisterConfigBoolChanged key: %s1", s1: key);

            // Registration creates the entry on first use, so unlike the enum-keyed version, no
            // key name is rejected here. These steps run without autolock.
            if (!additionalBoolKeyNotifier.ContainsKey(key))
            {
                FSLogger.DebugC("notifier does not contain key!!");
                additionalBoolKeyNotifier.Add(key, null);
            }

            if (additionalBoolKeyNotifier[key] == null)
            {
                FSLogger.DebugC("Register External Package Handler");
                // On failure the entry stays null and false is returned, so a later call for the
                // same name tries the subscription again.
                if (Tizen.TV.System.Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero) != (int)VconfError.ErrorNone)
                {
                    FSLogger.DebugC("NotifyKeyChanged failed");
                    return false;
                }

                additionalBoolKeyNotifier[key] = new List<WeakReference<IAdditionalConfigBoolListener>>();
            }

            // The handler is held weakly, as in the enum-keyed lists. The same handler added twice
            // is called twice per change.
            additionalBoolKeyNotifier[key].Add(new WeakReference<IAdditionalConfigBoolListener>(handler));

            return true;
        }

        /// <summary>
        /// Returns false for a name that was never registered or whose subscription never
        /// succeeded. Otherwise it removes every entry for the handler and any collected listener.
        /// </summary>
        public bool UnregisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler)
        {
            FSLogger.DebugC("UnregisterConfigBoolChanged key: %s1", s1: key);
            if (!additionalBoolKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            if (additionalBoolKeyNotifier[key] == null)
            {
                FSLogger.DebugC("additionalBoolKeyNotifier already null!!");
                return false;
            }

            additionalBoolKeyNotifier[key].RemoveAll(item => item.Get() == handler);
            additionalBoolKeyNotifier[key].RemoveAll(item => item.Get() == null);

            if (additionalBoolKeyNotifier[key] == null)
            {
                FSLogger.DebugC("UnregisterConfigBoolChanged External Package Handler");

                //SH-FSDM : unregist config change 
                Tizen.TV.System.Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
            }

            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool GetConfigInt(string key, out int value)
        {
            FSLogger.DebugC("GetConfigInt key: %s1", s1: key);
            value = 0;

            // A stored 0 and a failed read both leave value at 0, so only the return value tells
            // them apart.
            int ret = Vconf.GetInt(key, out value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.GetInt error. ret: %d1 /key: %s1", d1: ret, s1: key);
                return false;
            }

            FSLogger.DebugC("GetConfigInt key: %s1 / value: %d1", s1: key, d1: value);
            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool SetConfigInt(string key, int value)
        {
            FSLogger.DebugC("SetConfigInt key: %s1 / value: %d1", s1: key, d1: value);
            int ret = Vconf.SetInt(key, value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.SetInt error. ret: %d1 /key: %s1", d1: ret, s1: key);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same setup on first use as the bool registration, with one difference: a failed
        /// subscription is only logged, and the list is still created, the handler added and true
        /// returned.
        /// </summary>
        public bool RegisterConfigIntChanged(string key, IAdditionalConfigIntListener handler)
        {
            FSLogger.DebugC("RegisterConfigIntChanged key: %s1", s1: key);

            if (!additionalIntKeyNotifier.ContainsKey(key))
            {
                FSLogger.DebugC("notifier does not contain key!!");
                additionalIntKeyNotifier.Add(key, null);
            }

            if (additionalIntKeyNotifier[key] == null)
            {
                FSLogger.DebugC("Register External Package Handler");
                if (Tizen.TV.System.Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero) != (int)VconfError.ErrorNone)
                {
                    FSLogger.DebugC("NotifyKeyChanged failed");
                }

                // Once set, the entry is non-null, so later registrations for this name skip the
                // subscription whether or not it succeeded.
                additionalIntKeyNotifier[key] = new List<WeakReference<IAdditionalConfigIntListener>>();
            }

            additionalIntKeyNotifier[key].Add(new WeakReference<IAdditionalConfigIntListener>(handler));

            return true;
        }

        /// <summary>
        /// Mirrors the bool unregister: entries for the handler and for collected listeners are
        /// removed.
        /// </summary>
        public bool UnregisterConfigIntChanged(string key, IAdditionalConfigIntListener handler)
        {
            FSLogger.DebugC("UnregisterConfigIntChanged key: %s1", s1: key);

            if (!additionalIntKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            if (additionalIntKeyNotifier[key] == null)
            {
                FSLogger.DebugC("additionalIntKeyNotifier already null!!");
                return false;
            }

            additionalIntKeyNotifier[key].RemoveAll(item => item.Get() == handler);
            additionalIntKeyNotifier[key].RemoveAll(item => item.Get() == null);

            if (additionalIntKeyNotifier[key] == null)
            {
                FSLogger.DebugC("UnregisterConfigBoolChanged External Package Handler");

                //SH-FSDM : unregist config change 
                Tizen.TV.System.Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
            }

            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool GetConfigStr(string key, out string value)
        {
            value = "";
            // The empty string set just above is overwritten by whatever GetString returns,
            // including null.
            value = Tizen.TV.System.Vconf.GetString(key);
            FSLogger.DebugC("GetConfigStr key: %s1 / value: %s2", s1: key, s2: value);
            // Returns true in every case, whatever GetString gave back.
            return true;
        }

        //SH-FSDM : FSConfigAdapter specification
        public bool SetConfigStr(string key, string value)
        {
            FSLogger.DebugC("SetConfigStr key: %s1 / value: %s2", s1: key, s2: value);
            int ret = Vconf.SetString(key, value);

            if (ret != (int)VconfError.ErrorNone)
            {
                FSLogger.DebugC("Vconf.SetString error. ret: %d1 /key: %s1", d1: ret, s1: key);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same setup on first use as the int registration: a failed subscription is logged, but
        /// the list is still created and true is returned.
        /// </summary>
        public bool RegisterConfigStrChanged(string key, IAdditionalConfigStrListener handler)
        {
            FSLogger.DebugC("RegisterConfigStrChanged key: %s1", s1: key);
            if (!additionalStrKeyNotifier.ContainsKey(key))
            {
                FSLogger.DebugC("notifier does not contain key!!");
                additionalStrKeyNotifier.Add(key, null);
            }

            if (additionalStrKeyNotifier[key] == null)
            {

                FSLogger.DebugC("Register External Package Handler");
                if (Tizen.TV.System.Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero) != (int)VconfError.ErrorNone)
                {
                    FSLogger.DebugC("NotifyKeyChanged failed");
                }

                additionalStrKeyNotifier[key] = new List<WeakReference<IAdditionalConfigStrListener>>();
            }

            additionalStrKeyNotifier[key].Add(new WeakReference<IAdditionalConfigStrListener>(handler));

            return true;
        }

        public bool UnregisterConfigStrChanged(string key, IAdditionalConfigStrListener handler)
        {
            FSLogger.DebugC("UnregisterConfigStrChanged key: %s1", s1: key);
            if (!additionalStrKeyNotifier.ContainsKey(key))
            {
                FSLogger.ErrorC("notifier does not contain key!!");
                return false;
            }

            if (additionalStrKeyNotifier[key] == null)
            {
                FSLogger.DebugC("additionalStrKeyNotifier already null!!");
                return false;
            }

            additionalStrKeyNotifier[key].RemoveAll(item => item.Get() == handler);
            additionalStrKeyNotifier[key].RemoveAll(item => item.Get() == null);

            if (additionalStrKeyNotifier[key] == null)
            {
                FSLogger.DebugC("UnregisterConfigBoolChanged External Package Handler");

                //SH-FSDM : unregist config change 
                Tizen.TV.System.Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
            }

            return true;
        }

        /// <summary>
        /// Shared by every subscription keyed by string; userData is not read.
        /// </summary>
        public void OnAdditionalVconfCallBack(IntPtr node, IntPtr userData)
        {
            FSLogger.DebugC("OnAdditionalVconfCallBack");
            try
            {
                VconfKeyNode node_struct;
                node_struct = Marshal.PtrToStructure<VconfKeyNode>(node);
                string changedKey = Marshal.PtrToStringAnsi(node_struct.keyname);

                FSLogger.DebugC("keyNode name: %s1", s1: changedKey);
                // This is an else-if chain, so a name present in more than one dictionary reaches
                // only the first one tested (bool, then int, then string), and no node type is
                // checked. For example, a name registered for both bool and string listeners
                // notifies only the bool listeners.
                if (additionalBoolKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.DebugC("additionalBoolKeyNotifier.ContainsValue");
                    NotifyBoolKeyChanged(changedKey, node_struct.boolValue);
                }
                else if (additionalIntKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.DebugC("additionalIntKeyNotifier.ContainsValue");
                    NotifyIntKeyChanged(changedKey, node_struct.intValue);
                }
                else if (additionalStrKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.DebugC("additionalStrKeyNotifier.ContainsValue");
                    // PtrToStringAnsi returns null for a zero strValue pointer, and listeners then
                    // receive that null.
                    NotifyStrKeyChanged(changedKey, Marshal.PtrToStringAnsi(node_struct.strValue));
                }
            }catch(Exception e)
            {
                // Any exception, including one thrown by a listener, is logged and not rethrown to
                // the native caller; listeners not yet called for this change are skipped.
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Snapshots live listeners under autolock and calls them outside it. Any non-zero value
        /// counts as true.
        /// </summary>
        /// <summary>The key node carries the bool value as a bool: hand it on as 1 or 0.</summary>
        private void NotifyBoolKeyChanged(string changedKey, bool changedValue) => NotifyBoolKeyChanged(changedKey, changedValue ? 1 : 0);

        /// <summary>
        /// The bool overload passes 1 or 0, so boolValue ends up equal to the node's bool.
        /// </summary>
        private void NotifyBoolKeyChanged(string changedKey, int changedValue)
        {
            FSLogger.DebugC("NotifyKeyChanged: changedValue %d1", d1: changedValue);
            bool boolValue = changedValue != 0;
            List<IAdditionalConfigBoolListener> notifyList = new List<IAdditionalConfigBoolListener>();
            lock (autolock)
            {
                // Precondition: the entry for changedKey must already be a list, as set by a
                // successful registration.
                foreach (WeakReference<IAdditionalConfigBoolListener> item in additionalBoolKeyNotifier[changedKey])
                {
                    IAdditionalConfigBoolListener listener = null;
                    item.TryGetTarget(out listener);
                    if (listener != null)
                    {
                        notifyList.Add(listener);
                    }
                }
            }

            foreach (IAdditionalConfigBoolListener listener in notifyList)
            {
                // Each OnChange call runs outside autolock, inside its own CheckTime scope
                // labelled with the listener's type and module.
                using (CheckTime t = new CheckTime($"NotifyKeyChanged : {listener.GetType().Name}/ {listener.GetType().Module}"))
                {
                    listener.OnChange(changedKey, boolValue);
                }
            }
        }

        /// <summary>
        /// Same snapshot-then-call flow, using additionalIntKeyNotifier. The node's int value is
        /// passed on unchanged.
        /// </summary>
        private void NotifyIntKeyChanged(string changedKey, int changedValue)
        {
            FSLogger.DebugC("NotifyKeyChanged: changedValue %d1", d1: changedValue);
            List<IAdditionalConfigIntListener> notifyList = new List<IAdditionalConfigIntListener>();

            lock (autolock)
            {
                foreach (WeakReference<IAdditionalConfigIntListener> item in additionalIntKeyNotifier[changedKey])
                {
                    IAdditionalConfigIntListener listener = null;
                    item.TryGetTarget(out listener);
                    if (listener != null)
                    {
                        notifyList.Add(listener);
                    }
                }
            }

            foreach (IAdditionalConfigIntListener listener in notifyList)
            {
                using (CheckTime t = new CheckTime($"NotifyKeyChanged : {listener.GetType().Name}/ {listener.GetType().Module}"))
                {
                    listener.OnChange(changedKey, changedValue);
                }
            }
        }

        /// <summary>
        /// Same snapshot-then-call flow, using additionalStrKeyNotifier. changedValue may be null.
        /// </summary>
        private void NotifyStrKeyChanged(string changedKey, string changedValue)
        {
            FSLogger.DebugC("NotifyKeyChanged: changedValue %s1", s1: changedValue);
            List<IAdditionalConfigStrListener> notifyList = new List<IAdditionalConfigStrListener>();

            lock (autolock)
            {
                foreach (WeakReference<IAdditionalConfigStrListener> item in additionalStrKeyNotifier[changedKey])
                {
                    IAdditionalConfigStrListener listener = null;
                    item.TryGetTarget(out listener);

                    if (listener != null)
                    {
                        notifyList.Add(listener);
                    }
                }
            }

            foreach (IAdditionalConfigStrListener listener in notifyList)
            {
                using (CheckTime t = new CheckTime($"NotifyKeyChanged : {listener.GetType().Name}/ {listener.GetType().Module}"))
                {
                    listener.OnChange(changedKey, changedValue);
                }
            }
        }
    }
}
