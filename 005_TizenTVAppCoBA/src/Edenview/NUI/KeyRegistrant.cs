using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The keys the home window takes while it is shown: the Exit key (registered while the home is
    /// up) and the Home key. It also tells the key checker which keys are down.
    /// </summary>
    internal class KeyRegistrant
    {
        private static readonly KeyRegistrant instance = new KeyRegistrant();

        private readonly HashSet<string> registeredKeys = new HashSet<string>();
        private Window window;

        private KeyRegistrant() { }

        internal static KeyRegistrant GetInstance() => instance;

        /// <summary>Starts following the window's keys.</summary>
        internal void Start(Window window)
        {
            if (this.window != null || window == null)
            {
                return;
            }
            this.window = window;
            window.KeyEvent += (s, e) => KeyChecker.GetInstance().OnKey(e.Key.State == Key.StateType.Down);
        }

        internal void RegisterExitKey() => Register("Exit");

        internal void UnregisterExitKey() => Unregister("Exit");

        internal void TryRegisterHomeKey() => Register("Home");

        /// <summary>Lets every registered key go.</summary>
        internal void UnregisterKey()
        {
            lock (registeredKeys)
            {
                registeredKeys.Clear();
            }
            FSLogger.InfoC("keys unregistered");
        }

        private void Register(string keyName)
        {
            lock (registeredKeys)
            {
                if (registeredKeys.Add(keyName))
                {
                    FSLogger.InfoC("key %s1 registered", keyName);
                }
            }
        }

        private void Unregister(string keyName)
        {
            lock (registeredKeys)
            {
                registeredKeys.Remove(keyName);
            }
        }
    }
}
