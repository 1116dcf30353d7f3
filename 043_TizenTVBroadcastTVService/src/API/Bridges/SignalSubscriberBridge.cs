/*
 * Keeps a process-wide registry of signal subscriptions keyed by signal type, profile and screen,
 * and mirrors each one as a match rule on a shared TV service connection. InitTVSConnection must
 * run before Instance is first called, because the singleton's constructor waits on that
 * connection for the interface. SetCallback routes incoming signal messages to OnSignalCallback.
 * Subscribe and Unsubscribe share the static map under one lock and return 1 on success and 0
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal partial class SignalSubscriber : ISignalSubscriber
    {
        internal enum FunctionCode
        {
            Subscribe = 0,
            Unsubscribe = 1
        }

		/// <summary>
		/// Key for the sorted map; two keys with equal type, profile and screen select the same
		/// entry.
		/// </summary>
		class SignalKey : IComparable
		{
			SignalType type;
			Profile profile;
			ushort screen;

			public SignalKey(SignalType t, Profile p, ushort s)
			{
				type = t;
				profile = p;
				screen = s;
			}

			/// <summary>
			/// Uses the same defaults, Profile.Main and screen 0, as the one-argument Subscribe and
			/// Unsubscribe.
			/// </summary>
			public SignalKey(SignalType t)
			{
				type = t;
				profile = Profile.Main;
				screen = 0;
			}

			/// <summary>
			/// Compares type first, then profile, then screen, which is the order the
			/// SortedDictionary sorts and looks up by; for example (A, Main, 0) against (A, Main,
			/// 1) differs only in screen and returns -1.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (type > ((SignalKey)obj).type)
					return 1;
				else if (type == ((SignalKey)obj).type)
				{
					if (profile > ((SignalKey)obj).profile)
						return 1;
					else if (profile == ((SignalKey)obj).profile)
					{
						if (screen > ((SignalKey)obj).screen)
							return 1;
						else if (screen == ((SignalKey)obj).screen)
							return 0;
						else
							return -1;
					}
					else
						return -1;
				}
				else
					return -1;
			}
			/// <summary>
			/// Same field order as CompareTo; equal keys give false for both &lt; and &gt;.
			/// </summary>
			public static bool operator <(SignalKey key1, SignalKey key2)
			{
				if (key1.type != key2.type)
					return key1.type < key2.type;
				if (key1.profile != key2.profile)
					return key1.profile < key2.profile;
				if (key1.screen != key2.screen)
					return key1.screen < key2.screen;
				return false;
			}

			public static bool operator >(SignalKey key1, SignalKey key2)
			{
				if (key1.type != key2.type)
					return key1.type > key2.type;
				if (key1.profile != key2.profile)
					return key1.profile > key2.profile;
				if (key1.screen != key2.screen)
					return key1.screen > key2.screen;
				return false;
			}
		}

		private static object looker = new object();
		/// <summary>
		/// A key is present only while its match rule is registered on the connection, and its
		/// value is the caller's user data.
		/// </summary>
		private static SortedDictionary<SignalKey, Object> UserDataMap = new SortedDictionary<SignalKey, Object>();

        private static TVServiceAPIConnection tvsConnection;
        private static SignalCallbackObject m_callbackobj;
        private static IPCCallbackFunction CallbackFunction;
        string interfaceName = "com.quavilor.ISignalSubscriber";
        /// <summary>
        /// Blocks until the interface is created; tvsConnection must already be set through
        /// InitTVSConnection.
        /// </summary>
        protected SignalSubscriber()
        {
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Verbose("SignalSubscriber -> interface ready");
        }
        public static void InitTVSConnection(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
        }

        public static SignalSubscriber Instance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// The static field in a nested class delays creating the singleton until Instance is first
        /// called.
        /// </summary>
        class Nested
        {
            static Nested() { }
            internal static readonly SignalSubscriber instance = new SignalSubscriber();
        }

        public static void SetCallback(SignalCallbackObject callbackobj)
        {
            // Removes any earlier delegate from the connection before the new one replaces it.
            UnsetCallback();
            m_callbackobj = callbackobj;
            CallbackFunction = new IPCCallbackFunction(OnSignalCallback);
            Logger.Info(String.Format("CallbackFunctionn={0}", CallbackFunction));
            tvsConnection.SetCallbackFunction(EIPCMessageType.IPC_MESSAGE_SIGNAL, CallbackFunction);
        }

        public static void UnsetCallback()
        {
            Logger.Info("Unset CallbackFunction ");
            // Checks for null so that calling this before any SetCallback makes no connection
            // call.
            if (null != CallbackFunction)
            {
                tvsConnection.UnsetCallbackFunction(EIPCMessageType.IPC_MESSAGE_SIGNAL, CallbackFunction);
            }
        }

        public int Subscribe(SignalType type, object pUserData, Profile profileid, ushort screenid)
        {
            lock (looker)
            {
                Object userData;
                SignalKey key = new SignalKey(type, profileid, screenid);
                // A duplicate key returns 0 and sends no second match rule.
                if (UserDataMap.TryGetValue(key, out userData))
                {
                    Logger.Debug(String.Format("object Subscribe Exist type={0}", type));
                    return 0;
                }

                if (!tvsConnection.AddMatchRule(EIPCMessageType.IPC_MESSAGE_SIGNAL, (int)type, new TVSHandle(profileid, screenid)))
                {
                    Logger.Debug("AddMatchRule false");
                    return 0;
                }
                // Stored only after AddMatchRule succeeds, so a failed rule leaves no map entry.
                UserDataMap[key] = pUserData;
            }
            Logger.Debug(String.Format("object Subscribe type={0}", type));
            return 1;
        }

        /// <summary>
        /// Subscribes on the main profile and screen 0, with a fresh object as user data.
        /// </summary>
        public int Subscribe(SignalType type)
        {
            return Subscribe(type, new Object(), Profile.Main, 0);
        }

        public int Unsubscribe(SignalType type, Profile profileid, ushort screenid)
        {
            lock (looker)
            {
                SignalKey key = new SignalKey(type, profileid, screenid);
                // The entry is removed before the rule, so a 0 result from RemoveMatchRule still
                // leaves the key out of the map.
                if (!UserDataMap.Remove(key))
                {
                    Logger.Debug(String.Format("object for Unsubscribe does not exist, type={0}", type));
                    return 0;
                }

                if (!tvsConnection.RemoveMatchRule(EIPCMessageType.IPC_MESSAGE_SIGNAL, (int)type, new TVSHandle(profileid, screenid)))
                {
                    Logger.Debug("RemoveMatchRule false");
                    return 0;
                }
            }
            Logger.Debug(String.Format("object Unsubscribe type={0}", type));
            return 1;
        }

        public int Unsubscribe(SignalType type)
        {
            return Unsubscribe(type, Profile.Main, 0);
        }

        public void Dispose()
        {
        }
    }
}
