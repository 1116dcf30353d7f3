// Stand-in for the platform's voice-assistant client (Tizen.Bixby). An app registers action handlers by action
// name and a state handler; RequestAction / RequestApplicationState call them the way the assistant would, and
// the answers an app completes are printed as "bixby: <key> <answer>" and kept as the last answer.
using System;
using System.Collections.Generic;
using Tizen.Bixby.Values;

namespace Tizen.Bixby
{
    public class ActionRequestEventArgs : EventArgs
    {
        public ActionRequestEventArgs(int actionHandlerKey, ActionParameters parameters)
        {
            ActionHandlerKey = actionHandlerKey;
            Parameters = parameters;
        }
        public int ActionHandlerKey { get; }
        public ActionParameters Parameters { get; }
        public string Response { get; set; }
    }

    public class StateRequestEventArgs : EventArgs
    {
        public StateRequestEventArgs(int appStateHandlerKey) { AppStateHandlerKey = appStateHandlerKey; }
        public int AppStateHandlerKey { get; }
        public string ApplicationState { get; set; }
    }

    public partial class Bixby
    {
        private static readonly Bixby instance = new Bixby();
        private int nextKey = 1;

        public static Bixby Instance => instance;

        public Dictionary<string, EventHandler<ActionRequestEventArgs>> ActionExecutionRequestedEventHandler { get; } =
            new Dictionary<string, EventHandler<ActionRequestEventArgs>>();

        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler { get; set; }

        /// <summary>The last answer an app completed (action response or application state).</summary>
        public string LastAnswer { get; private set; }

        public void CompleteExecutionRequestHandler(int actionHandlerKey, string response) => Answer(actionHandlerKey, response);

        public void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string applicationState) =>
            Answer(appStateHandlerKey, applicationState);

        /// <summary>Sends an action as the assistant does; false when the app registered no handler for it.</summary>
        public bool RequestAction(string action, IDictionary<string, string> parameters)
        {
            EventHandler<ActionRequestEventArgs> handler;
            if (!ActionExecutionRequestedEventHandler.TryGetValue(action, out handler) || handler == null)
            {
                return false;
            }
            handler(this, new ActionRequestEventArgs(nextKey++, new ActionParameters(parameters)));
            return true;
        }

        /// <summary>Asks the app for its state as the assistant does.</summary>
        public StateRequestEventArgs RequestApplicationState()
        {
            StateRequestEventArgs args = new StateRequestEventArgs(nextKey++);
            ApplicationStateRequestedEventHandler?.Invoke(this, args);
            return args;
        }

        private void Answer(int key, string answer)
        {
            LastAnswer = answer;
            Console.WriteLine("bixby: " + key + " " + answer);
        }
    }
}

namespace Tizen.Bixby.Values
{
    /// <summary>The parameters of an assistant action, by name.</summary>
    public class ActionParameters
    {
        private readonly Dictionary<string, string> items;

        public ActionParameters(IDictionary<string, string> values)
        {
            items = values == null ? new Dictionary<string, string>() : new Dictionary<string, string>(values);
        }

        public IEnumerable<string> Keys => items.Keys;

        public string GetItem(string key) => items.TryGetValue(key, out string value) ? value : null;

        public T GetItem<T>(string key) => (T)Convert.ChangeType(GetItem(key), typeof(T));

        public bool TryGetItem(string key, out string value) => items.TryGetValue(key, out value);
    }
}
