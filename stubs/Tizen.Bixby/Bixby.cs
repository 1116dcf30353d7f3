// Stand-in for the platform's voice-assistant client (Tizen.Bixby). An app registers action handlers by action
// name and a state handler (kept; no assistant here sends a request), and the answers an app completes are
// printed as "bixby: <key> <answer>" and kept as the last answer. Releasing the client (Dispose) forgets every
// handler the app registered.
using System;
using System.Collections.Generic;
using Tizen.Bixby.Values;

namespace Tizen.Bixby
{
    public class ActionRequestEventArgs : EventArgs
    {
        public int ActionHandlerKey { get; }
        public ActionParameters Parameters { get; }
        public string Response { get; set; }
    }

    public class StateRequestEventArgs : EventArgs
    {
        public int AppStateHandlerKey { get; }
        public string ApplicationState { get; set; }
    }

    public class Bixby : IDisposable
    {
        private static readonly Bixby instance = new Bixby();

        public static Bixby Instance => instance;

        public Dictionary<string, EventHandler<ActionRequestEventArgs>> ActionExecutionRequestedEventHandler { get; } =
            new Dictionary<string, EventHandler<ActionRequestEventArgs>>();

        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler { get; set; }

        /// <summary>The last answer an app completed (action response or application state).</summary>
        public string LastAnswer { get; private set; }

        public void CompleteExecutionRequestHandler(int actionHandlerKey, string response) => Answer(actionHandlerKey, response);

        public void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string applicationState) =>
            Answer(appStateHandlerKey, applicationState);

        private void Answer(int key, string answer)
        {
            LastAnswer = answer;
            Console.WriteLine("bixby: " + key + " " + answer);
        }

        public void Dispose()
        {
            ActionExecutionRequestedEventHandler.Clear();
            ApplicationStateRequestedEventHandler = null;
        }
    }
}

namespace Tizen.Bixby.Values
{
    /// <summary>The parameters of an assistant action, by name.</summary>
    public class ActionParameters
    {
        private readonly Dictionary<string, string> items;

        public IEnumerable<string> Keys => items.Keys;

        public string GetItem(string key) => items.TryGetValue(key, out string value) ? value : null;

        public T GetItem<T>(string key) => (T)Convert.ChangeType(GetItem(key), typeof(T));

        public bool TryGetItem(string key, out string value) => items.TryGetValue(key, out value);
    }
}
