// Stand-in for the platform's text-to-speech client (Tizen.Uix.Tts). Nothing is synthesised: Play prints each
// queued text to standard output as "tts: <text>", with the state changes and utterance events of the platform.
using System;
using System.Collections.Generic;

namespace Tizen.Uix.Tts
{
    public enum State { Created = 0, Ready = 1, Playing = 2, Paused = 3, Unavailable = 4 }

    public enum Mode { Default = 0, Notification = 1, ScreenReader = 2, Interrupt = 3 }

    public enum Error { None = 0, OperationFailed = -1 }

    public class StateChangedEventArgs : EventArgs
    {
        internal StateChangedEventArgs(State previous, State current) { Previous = previous; Current = current; }
        public State Previous { get; }
        public State Current { get; }
    }

    public class UtteranceEventArgs : EventArgs
    {
        internal UtteranceEventArgs(int id) { UtteranceId = id; }
        public int UtteranceId { get; }
    }

    public class ErrorOccurredEventArgs : EventArgs
    {
        public string ErrorMessage { get; }
    }

    public class TtsClient : IDisposable
    {
        private readonly List<KeyValuePair<int, string>> queue = new List<KeyValuePair<int, string>>();
        private int nextId = 1;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<UtteranceEventArgs> UtteranceStarted;
        public event EventHandler<UtteranceEventArgs> UtteranceCompleted;
        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        public State CurrentState { get; private set; } = State.Created;
        public Mode CurrentMode { get; set; } = Mode.Default;
        public uint MaxTextSize => 2000;
        /// <summary>The screen reader (voice guide) is on unless TV_SCREEN_READER=0.</summary>
        public bool IsScreenReaderOn => Environment.GetEnvironmentVariable("TV_SCREEN_READER") != "0";

        public void Prepare()
        {
            if (CurrentState == State.Created)
            {
                SetState(State.Ready);
            }
        }

        public void Unprepare()
        {
            queue.Clear();
            SetState(State.Created);
        }

        public int AddText(string text, string language, int voiceType, int speed)
        {
            int id = nextId++;
            queue.Add(new KeyValuePair<int, string>(id, text));
            return id;
        }

        public void Play()
        {
            SetState(State.Playing);
            while (queue.Count > 0)
            {
                KeyValuePair<int, string> utterance = queue[0];
                queue.RemoveAt(0);
                UtteranceStarted?.Invoke(this, new UtteranceEventArgs(utterance.Key));
                Console.WriteLine("tts: " + utterance.Value);
                UtteranceCompleted?.Invoke(this, new UtteranceEventArgs(utterance.Key));
            }
        }

        public void Stop()
        {
            queue.Clear();
            if (CurrentState == State.Playing || CurrentState == State.Paused)
            {
                SetState(State.Ready);
            }
        }

        public void Dispose()
        {
            queue.Clear();
        }

        private void SetState(State state)
        {
            State previous = CurrentState;
            if (previous == state)
            {
                return;
            }
            CurrentState = state;
            StateChanged?.Invoke(this, new StateChangedEventArgs(previous, state));
        }
    }
}
