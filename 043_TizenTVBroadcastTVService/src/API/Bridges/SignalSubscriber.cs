using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal partial class SignalSubscriber
    {
        /// <summary>
        /// Called by the connection for each IPC_MESSAGE_SIGNAL: messageId is the signal type, data
        /// the native message buffer holding the profile, the screen and the signal's value. The
        /// callback object gets the signal only when that (type, profile, screen) is subscribed,
        /// with the user data given at Subscribe.
        /// </summary>
        private static unsafe void OnSignalCallback(int messageId, IntPtr data)
        {
            int profile = 0;
            int screen = 0;
            long value = 0;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&profile, typeof(int)));
            helper.PushOut(new ValueWrapper(&screen, typeof(int)));
            helper.PushOut(new ValueWrapper(&value, typeof(long)));
            using (MessageBuffer buffer = new MessageBuffer(data))
            {
                helper.Load(buffer);
            }
            helper.Destroy();

            SignalType type = (SignalType)messageId;
            SignalKey key = new SignalKey(type, (Profile)profile, (ushort)screen);
            Object userData;
            SignalCallbackObject callback;
            lock (looker)
            {
                if (!UserDataMap.TryGetValue(key, out userData))
                {
                    Logger.Debug(String.Format("signal {0} not subscribed", type));
                    return;
                }
                callback = m_callbackobj;
            }
            callback?.Invoke(type, (Profile)profile, (ushort)screen, new SignalData(value), userData);
        }
    }
}
