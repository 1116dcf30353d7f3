using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The process's volatile value store shared by Core and the components: named integer and
    /// string keys, plus custom keys (any object). A listener registered for a custom key hears its
    /// changes. ResetOnHide clears the values that only live while the home is shown.
    /// </summary>
    public class Vdb : Singleton<Vdb>
    {
        public enum IntegerKey
        {
            Idle,
            FocusMove,
            ChangeAppLayer,
            TriggerSmartHubReset,
            GuiLog,
            CPM_END_STATUE,
            MMPID_PROXY_USER_CASE,
        }

        public enum StringKey
        {
            CallerAppId,
            CALLER_APP_ID = CallerAppId,
            CALLERAPPID = CallerAppId,
            AppControlData,
            APP_CONTROL_DATA = AppControlData,
            APPCONTROLDATA = AppControlData,
            AppControlReplyData,
            CustomAppId,
            BixbySetFocusCompID,
            FOCUS_COMPONENT_ID,
            PREVENT_FOCUS_EVENT_CONTROL_APP_ID_CALLEE,
            PREVENT_FOCUS_EVENT_CONTROL_APP_ID_CONTROL,
            SETTING_CALLER_APP_ID,
            SETTING_LAUNCH_APPCONTROL_DATA,
            SETTING_LAUNCH_CALLER_APPID,
            _UPDATE_PACKAGE,
        }

        private readonly Dictionary<IntegerKey, int> ints = new Dictionary<IntegerKey, int>();
        private readonly Dictionary<StringKey, string> strs = new Dictionary<StringKey, string>();
        private readonly Dictionary<string, object> customs = new Dictionary<string, object>();
        private readonly Dictionary<string, List<WeakReference<IChangeValue>>> listeners = new Dictionary<string, List<WeakReference<IChangeValue>>>();

        private Vdb()
        {
        }

        /// <summary>Sets an integer key and tells its listeners.</summary>
        public void Set(IntegerKey key, int value)
        {
            lock (ints)
            {
                ints[key] = value;
            }
            foreach (IChangeValue l in Listeners(key.ToString()))
            {
                try
                {
                    l.OnChangeValue(key, value);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        public void Set(StringKey key, string value)
        {
            lock (strs)
            {
                strs[key] = value;
            }
        }

        /// <summary>0 when never set.</summary>
        public int Data(IntegerKey key)
        {
            lock (ints)
            {
                return ints.TryGetValue(key, out int v) ? v : 0;
            }
        }

        /// <summary>Null when never set.</summary>
        public string Data(StringKey key)
        {
            lock (strs)
            {
                return strs.TryGetValue(key, out string v) ? v : null;
            }
        }

        /// <summary>Sets a custom key and tells its listeners.</summary>
        public void SetCustomKey(string key, object value)
        {
            lock (customs)
            {
                customs[key] = value;
            }
            foreach (IChangeValue l in Listeners(key))
            {
                try
                {
                    l.OnChangeValue(key, value);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>Null when never set.</summary>
        public object DataCustomKey(string key)
        {
            lock (customs)
            {
                return customs.TryGetValue(key, out object v) ? v : null;
            }
        }

        public void RegisterListener(string key, IChangeValue listener)
        {
            lock (listeners)
            {
                if (!listeners.TryGetValue(key, out var list))
                {
                    listeners[key] = list = new List<WeakReference<IChangeValue>>();
                }
                list.Add(new WeakReference<IChangeValue>(listener));
            }
        }

        public void RegisterListener(IntegerKey key, IChangeValue listener) => RegisterListener(key.ToString(), listener);

        public void UnregisterListener(IntegerKey key, IChangeValue listener) => UnregisterListener(key.ToString(), listener);

        public void UnregisterListener(string key, IChangeValue listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(key, out var list))
                {
                    list.RemoveAll(w => !w.TryGetTarget(out IChangeValue l) || l == listener);
                }
            }
        }

        /// <summary>Clears the caller and app-control values, which belong to one showing of the home.</summary>
        public void ResetOnHide()
        {
            lock (strs)
            {
                strs.Remove(StringKey.CallerAppId);
                strs.Remove(StringKey.AppControlData);
                strs.Remove(StringKey.AppControlReplyData);
                strs.Remove(StringKey.CustomAppId);
            }
        }

        private List<IChangeValue> Listeners(string key)
        {
            List<IChangeValue> ret = new List<IChangeValue>();
            lock (listeners)
            {
                if (listeners.TryGetValue(key, out var list))
                {
                    foreach (var w in list)
                    {
                        if (w.TryGetTarget(out IChangeValue l))
                        {
                            ret.Add(l);
                        }
                    }
                }
            }
            return ret;
        }
    }
}
