/*
 * Wraps a native key-value data manager. The typed Set and Get calls pass a key straight to native
 * setters and getters and turn a failing return into an exception. The
 * RegisterDataChangedNofication overloads hook per-key change notifications: each stores the
 * caller's delegate in a static dictionary for its value type and installs at most one native
 * callback per key. That callback reads the changed node through DataNodeHelper and forwards the
 * typed value to the stored delegate. All dictionaries are static, so registrations made through
 * one instance are seen by every instance in the process, and deregistering a key removes both its
 * delegate and its shared native callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Connectivity.Datamgr
{
    /// <summary>
    /// class for CDatamgr
    /// </summary> 
    public class CDatamgr
    {
        private const string LogTag = "CS_DATAMGR_LOG";

        //key for BroadcastStatus
        /// <summary>
        /// Constant for Broadcast status
        /// </summary> 
        public const string BROADCAST_STATUS = "db/vd-connectivity-data-mgr/BroadcastStatus";

        /// <summary>
        /// CDatamgr constructor
        /// </summary>
        public CDatamgr()
        {
            // Construction throws unless the process holds the platform privilege, and every
            // public member is an instance method, so nothing here runs before this check passes.
            if (!DatamgrPrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new Exception("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// One delegate per key for each value type. A key that is already present keeps its first
        /// delegate, because registration only adds when the key is absent.
        /// </summary>
        static Dictionary<string, OnBoolChanged> OnBoolChangedCb = new Dictionary<string, OnBoolChanged>();
        static Dictionary<string, OnIntChanged> OnIntChangedCb = new Dictionary<string, OnIntChanged>();
        static Dictionary<string, OnStringChanged> OnStringChangedCb = new Dictionary<string, OnStringChanged>();
        /// <summary>
        /// Native callbacks keyed by name and shared by all three value types. Keeping each
        /// delegate in this static dictionary keeps it reachable for the garbage collector while
        /// native code holds a pointer to it, and the same instance is handed back when the
        /// callback is unset.
        /// </summary>
        static Dictionary<string, Interop_LIB.CDatamgr.key_callback> datamgrCb = new Dictionary<string, Interop_LIB.CDatamgr.key_callback>();

        /// <summary>
        /// Delegate for OnBoolChanged
        /// </summary> 
        /// <param name="newVal"></param>
        public delegate void OnBoolChanged(Boolean newVal);
        /// <summary>
        /// Register OnBoolChanged notification
        /// </summary> 
        /// <param name="in_key"></param>
        /// <param name="callback"></param>
        /// <exception cref = "Exception" > RegisterDataChanged method fails to register OnBoolChanged notification</exception>

        public void RegisterDataChangedNofication(string in_key, OnBoolChanged callback)
        {
            // Any failure in this method, including one from native code, is rethrown as a plain
            // Exception whose message carries the original exception's text, so the original
            // exception type is not kept.
            try
            {
                Log.Info(LogTag, "RegisterDataChangedNofication For Bool key : " + in_key);
                if (!OnBoolChangedCb.ContainsKey(in_key))
                {
                    OnBoolChangedCb.Add(in_key, callback);
                }

                // The native side is hooked only on the first registration of a key across all
                // three types. A later registration of the same key under another type just stores
                // its delegate, and the lambda installed first decides which typed dictionary is
                // consulted.
                bool hasNativeCallback = datamgrCb.ContainsKey(in_key);
                Log.Info(LogTag, "Val : " + hasNativeCallback.ToString());
                if (hasNativeCallback == false)
                {
                    // Runs on each native change notification. DataNodeHelper throws when asked
                    // for a value of another type, so the node's type is checked before any value
                    // is read.
                    datamgrCb[in_key] = (ref DataNode node, IntPtr user_data) =>
                    {
                        // The ternary keeps KeynodeGetBool from being called on a node of another
                        // type, which would throw inside the log statement.
                        Log.Info(LogTag, "SUCCESS\n" + "Key: " + DataNodeHelper.KeynodeGetName(node) + "\n" + "Type : " + DataNodeHelper.KeynodeGetType(node) + "\n" + "Value : " + ((DataNodeHelper.KeynodeGetType(node) == DataType.Bool) ? DataNodeHelper.KeynodeGetBool(node).ToString() : ""));

                        if (DataNodeHelper.KeynodeGetType(node) == DataType.Bool)
                        {
                            // The native bool arrives as an int: 1 maps to true, and any other
                            // value, such as 0 or 2, maps to false.
                            Boolean val = ((DataNodeHelper.KeynodeGetBool(node) == 1) ? true : false);

                            Log.Info(LogTag, "Invoke OnBoolChanged delegate!");
                            // The delegate is looked up by the name carried in the node, not by
                            // the captured in_key. The null-conditional skips a null delegate
                            // stored under that name.
                            OnBoolChangedCb[DataNodeHelper.KeynodeGetName(node)]?.Invoke(val);
                        }
                        else
                        {
                            Log.Info(LogTag, "Invalid key : " + DataNodeHelper.KeynodeGetName(node) + " Type : " + DataNodeHelper.KeynodeGetType(node));
                        }
                    };

                    // IntPtr.Zero is passed as user data, and the lambda never reads it.
                    Interop_LIB.CDatamgr.setKeyStatusChangedCallback(in_key, datamgrCb[in_key], IntPtr.Zero);
                    Log.Info(LogTag, "RegisterDataChangedNofication for bool key : " + in_key + " successful");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Exception in bool key case" + e.ToString());
            }
        }
        /// <summary>
        /// Delegate for OnIntChanged
        /// </summary> 
        /// <param name="newVal"></param>
        public delegate void OnIntChanged(int newVal);
        /// <summary>
        /// Register OnIntChanged notification
        /// </summary> 
        /// <param name="in_key"></param>
        /// <param name="callback"></param>
        /// <exception cref = "Exception" > RegisterDataChanged method fails to register OnIntChanged notification</exception> 

        public void RegisterDataChangedNofication(string in_key, OnIntChanged callback)
        {
            try
            {
                Log.Info(LogTag, "RegisterDataChangedNofication For Int key : " + in_key);
                // As in the bool overload, a second int registration for the same key leaves the
                // first delegate in place.
                if (!OnIntChangedCb.ContainsKey(in_key))
                {
                    OnIntChangedCb.Add(in_key, callback);
                }
                bool hasNativeCallback = datamgrCb.ContainsKey(in_key);
                Log.Info(LogTag, "Val : " + hasNativeCallback.ToString());
                if (hasNativeCallback == false)
                {
                    // Same dispatch as the bool overload, but the union is read as an int and
                    // forwarded unchanged; for example, a stored 5 reaches the delegate as 5.
                    datamgrCb[in_key] = (ref DataNode node, IntPtr user_data) =>
                    {
                        Log.Info(LogTag, "SUCCESS\n" + "Key: " + DataNodeHelper.KeynodeGetName(node) + "\n" + "Type : " + DataNodeHelper.KeynodeGetType(node) + "\n" + "Value : " + ((DataNodeHelper.KeynodeGetType(node) == DataType.Int) ? DataNodeHelper.KeynodeGetInt(node).ToString() : ""));

                        if (DataNodeHelper.KeynodeGetType(node) == DataType.Int)
                        {
                            int val = DataNodeHelper.KeynodeGetInt(node);
                            Log.Info(LogTag, "Invoke OnIntChanged delegate!");
                            OnIntChangedCb[DataNodeHelper.KeynodeGetName(node)]?.Invoke(val);
                        }
                        else
                        {
                            Log.Info(LogTag, "Invalid key : " + DataNodeHelper.KeynodeGetName(node) + " Type : " + DataNodeHelper.KeynodeGetType(node));
                        }
                    };

                    Interop_LIB.CDatamgr.setKeyStatusChangedCallback(in_key, datamgrCb[in_key], IntPtr.Zero);
                    Log.Info(LogTag, "RegisterDataChangedNofication for int key : " + in_key + " successful");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Exception in int key case" + e.ToString());
            }
        }


        /// <summary>
        /// Delegate for OnStringChanged
        /// </summary> 
        /// <param name="newVal"></param>
        public delegate void OnStringChanged(string newVal);

        /// <summary>
        /// Register OnStringChanged notification
        /// </summary> 
        /// <param name="in_key"></param>
        /// <param name="callback"></param>
        /// <exception cref = "Exception" > RegisterDataChanged method fails to register OnStringChanged notification</exception> 

        public void RegisterDataChangedNofication(string in_key, OnStringChanged callback)
        {
            try
            {
                Log.Info(LogTag, "RegisterDataChangedNofication For String key : " + in_key);
                if (!OnStringChangedCb.ContainsKey(in_key))
                {
                    OnStringChangedCb.Add(in_key, callback);
                }

                bool hasNativeCallback = datamgrCb.ContainsKey(in_key);
                Log.Info(LogTag, "Val : " + hasNativeCallback.ToString());
                if (hasNativeCallback == false)
                {
                    // The string value is decoded from the node's pointer as ANSI text by
                    // KeynodeGetStr at the time of the notification.
                    datamgrCb[in_key] = (ref DataNode node, IntPtr user_data) =>
                    {
                        Log.Info(LogTag, "SUCCESS\n" + "Key: " + DataNodeHelper.KeynodeGetName(node) + "\n" + "Type : " + DataNodeHelper.KeynodeGetType(node) + "\n" + "Value : " + ((DataNodeHelper.KeynodeGetType(node) == DataType.String) ? DataNodeHelper.KeynodeGetStr(node) : ""));

                        if (DataNodeHelper.KeynodeGetType(node) == DataType.String)
                        {
                            string val = DataNodeHelper.KeynodeGetStr(node);
                            Log.Info(LogTag, "Invoke OnStringChanged delegate!");
                            OnStringChangedCb[DataNodeHelper.KeynodeGetName(node)]?.Invoke(val);
                        }
                        else
                        {
                            Log.Info(LogTag, "Invalid key : " + DataNodeHelper.KeynodeGetName(node) + " Type : " + DataNodeHelper.KeynodeGetType(node));
                        }
                    };

                    Interop_LIB.CDatamgr.setKeyStatusChangedCallback(in_key, datamgrCb[in_key], IntPtr.Zero);
                    Log.Info(LogTag, "RegisterDataChangedNofication for string key : " + in_key + " successful");
                }
                else
                {
                    // Reached when the key already has a native callback from an earlier
                    // registration of any type, so only the delegate was stored here.
                    Log.Info(LogTag, "Key for string key : " + in_key + " successful");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Exception in string key case" + e.ToString());
            }
        }
        /// <summary>
        /// De-register OnBoolChanged notification
        /// </summary> 
        /// <param name="in_key"></param>
        /// <param name="callback"></param>
        /// <exception cref = "Exception" > RegisterDataChanged method fails to de-register OnBoolChanged notification</exception> 

        public void DeregisterDataChangedNofication(string in_key, OnBoolChanged callback)
        {
            try
            {
                Log.Info(LogTag, "DeregisterDataChangedNofication for Bool key : " + in_key);

                // Removal matches on the key alone and drops whatever delegate was stored for it.
                if (OnBoolChangedCb.ContainsKey(in_key))
                {
                    OnBoolChangedCb.Remove(in_key);
                }

                // The native callback is shared by all value types. Deregistering a bool key
                // therefore also stops notifications for an int or string delegate on the same
                // key, while their entries stay in the other dictionaries.
                if (datamgrCb.ContainsKey(in_key))
                {
                    Log.Info(LogTag, "Deregistering key callback! ->" + in_key);
                    // The delegate instance stored at registration is passed to unset. It is
                    // removed from the dictionary only after the native call returns, so if that
                    // call throws, the entry stays and the exception is wrapped.
                    Interop_LIB.CDatamgr.unsetKeyStatusChangedCallback(in_key, datamgrCb[in_key]);
                    datamgrCb.Remove(in_key);
                }
                Log.Info(LogTag, "DeregisterDataChangedNofication for bool key : " + in_key + " successful");
            }
            catch (Exception e)
            {
                throw new Exception("Exception in deregister bool key case" + e.ToString());
            }
        }
        /// <summary>
        /// De-register OnIntChanged notification
        /// </summary> 
        /// <param name="in_key"></param>
        /// <param name="callback"></param>
        /// <exception cref = "Exception" > RegisterDataChanged method fails to de-register OnIntChanged notification</exception> 
        public void DeregisterDataChangedNofication(string in_key, OnIntChanged callback)
        {
            try
            {
                Log.Info(LogTag, "DeregisterDataChangedNofication for Int key : " + in_key);

                if (OnIntChangedCb.ContainsKey(in_key))
                {
                    OnIntChangedCb.Remove(in_key);
                }

                // Same order as the bool case: unset natively first, then forget the shared
                // delegate.
                if (datamgrCb.ContainsKey(in_key))
                {
                    Log.Info(LogTag, "Deregistering key callback! ->" + in_key);
                    Interop_LIB.CDatamgr.unsetKeyStatusChangedCallback(in_key, datamgrCb[in_key]);
                    datamgrCb.Remove(in_key);
                }
                Log.Info(LogTag, "DeregisterDataChangedNofication for int key : " + in_key + " successful");
            }
            catch (Exception e)
            {
                throw new Exception("Exception in deregister int key case" + e.ToString());
            }
        }

        /// <summary>
        /// De-register OnStringChanged notification
        /// </summary> 
        /// <param name="in_key"></param>
        /// <param name="callback"></param>
        /// <exception cref = "Exception" > RegisterDataChanged method fails to de-register OnStringChanged notification</exception> 

        public void DeregisterDataChangedNofication(string in_key, OnStringChanged callback)
        {
            try
            {
                Log.Info(LogTag, "DeregisterDataChangedNofication for String key : " + in_key);

                if (OnStringChangedCb.ContainsKey(in_key))
                {
                    OnStringChangedCb.Remove(in_key);
                }

                // Same shared-callback rule as the bool case; removing a string key also silences
                // other types registered on it.
                if (datamgrCb.ContainsKey(in_key))
                {
                    Log.Info(LogTag, "Deregistering key callback! ->" + in_key);
                    Interop_LIB.CDatamgr.unsetKeyStatusChangedCallback(in_key, datamgrCb[in_key]);
                    datamgrCb.Remove(in_key);
                }
                Log.Info(LogTag, "DeregisterDataChangedNofication for string key : " + in_key + " successful");
            }
            catch (Exception e)
            {
                throw new Exception("Exception in deregister string key case" + e.ToString());
            }
        }
        /// <summary>
        /// Function to set vconf int key 
        /// </summary>
        /// <param name="in_key"></param> 
        /// <param name="val"></param>
        /// <exception cref = "Exception" > Set method fails to set vconf int key</exception> 
        public void Set(string in_key, int val)
        {
            Log.Info(LogTag, "Set vconf int key : " + in_key);
            // A null key is rejected before reaching native code. A native return of 0 means
            // success, and any other value throws.
            if (in_key == null)
            {
                throw new Exception("key is null ");
            }
            int ret = Interop_LIB.CDatamgr.setInt(in_key, val);
            if (ret != 0)
            {
                Log.Info(LogTag, "Failed to set key value");
                throw new Exception("Set int failed");
            }
        }

        /// <summary>
        /// Function to set vconf bool key 
        /// </summary>
        /// <param name="in_key"></param> 
        /// <param name="boolval"></param> 
        /// <exception cref = "Exception" > Set method fails to set vconf bool key </exception>
        public void Set(string in_key, Boolean boolval)
        {
            Log.Info(LogTag, "Set vconf bool key : " + in_key);
            if (in_key == null)
            {
                throw new Exception("key is null ");
            }
            int ret = Interop_LIB.CDatamgr.setBool(in_key, boolval);
            if (ret != 0)
            {
                Log.Info(LogTag, "Failed to set key value");
                throw new Exception("Set bool failed");
            }
        }

        /// <summary>
        /// Function to set vconf string key 
        /// </summary>
        /// <param name="in_key"></param> 
        /// <param name="val"></param>
        /// <exception cref = "Exception" > Set method fails to set vconf string key </exception>
        public void Set(string in_key, String val)
        {
            Log.Info(LogTag, "Set vconf string key : " + in_key);
            // The value itself is logged in full.
            Log.Info(LogTag, "Set vconf string val  : " + val);
            if (in_key == null)
            {
                throw new Exception("key is null");
            }
            // The length argument is the string's character count, taken from val.Length.
            int ret = Interop_LIB.CDatamgr.setString(in_key, val, val.Length);
            if (ret != 0)
            {
                Log.Info(LogTag, "Failed to set key value");
                throw new Exception("Set string failed");
            }
        }

        /// <summary>
        /// Function to get vconf bool key 
        /// </summary>
        /// <param name="in_key"></param> 
        /// <param name="val"></param>
        /// <exception cref = "Exception" > Get method fails to get vconf bool key </exception>
        public void Get(string in_key, ref Boolean val)
        {
            Log.Info(LogTag, "Get vconf bool key : " + in_key);

            if (in_key == null)
            {
                throw new Exception("key is null");
            }
            IntPtr dataPtr = IntPtr.Zero;
            // Four bytes of unmanaged memory receive the native result. They are freed on both
            // paths: before the throw on failure, and after the read on success.
            dataPtr = Marshal.AllocHGlobal(4);

            int ret = Interop_LIB.CDatamgr.getBool(in_key, dataPtr);
            if (ret != 0)
            {
                Marshal.FreeHGlobal(dataPtr);
                Log.Info(LogTag, "Failed to get key value");
                throw new Exception("Get Bool failed");
            }

            // For example, 1 reads as true and 0 reads as false; any value other than 1 is false.
            val = ((Marshal.ReadInt32(dataPtr) == 1) ? true : false);
            Marshal.FreeHGlobal(dataPtr);
            Log.Info(LogTag, "Value : " + val);
        }


        /// <summary>
        /// Function to get vconf int key 
        /// </summary>
        /// <param name="in_key"></param> 
        /// <param name="val"></param>
        /// <exception cref = "Exception" > Get method fails to get vconf int key </exception>
        public void Get(string in_key, ref int val)
        {
            Log.Info(LogTag, "Get vconf int key : " + in_key);

            if (in_key == null)
            {
                throw new Exception("key is null");
            }

            IntPtr dataPtr = IntPtr.Zero;
            dataPtr = Marshal.AllocHGlobal(4);

            int ret = Interop_LIB.CDatamgr.getInt(in_key, dataPtr);
            if (ret != 0)
            {
                Marshal.FreeHGlobal(dataPtr);
                Log.Info(LogTag, "Failed to get key value");
                throw new Exception("Get int failed");
            }

            // The four bytes are read back as one 32-bit int.
            val = Marshal.ReadInt32(dataPtr);
            Marshal.FreeHGlobal(dataPtr);
            Log.Info(LogTag, "Value : " + val);
        }

        /// <summary>
        /// Function to get vconf string key 
        /// </summary>
        /// <param name="in_key"></param> 
        /// <param name="val"></param>
        /// <exception cref = "Exception" > Get method fails to get vconf string key </exception>
        public void Get(string in_key, ref String val)
        {
            Log.Info(LogTag, "Get vconf string key : " + in_key);

            if (in_key == null)
            {
                throw new Exception("key is null");
            }

            // A null return is treated as failure. Since the result is assigned first, the
            // caller's variable already holds null when the exception is thrown.
            val = Interop_LIB.CDatamgr.getString(in_key);
            if (val == null)
            {
                Log.Info(LogTag, "Failed to get key value");
                throw new Exception("Get String failed");
            }
        }
    }
}
