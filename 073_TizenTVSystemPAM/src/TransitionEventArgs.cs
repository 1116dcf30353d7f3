using System;

namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// TransitionEventArgs
    /// </summary>
    class TransitionEventArgs : EventArgs
    {
        /// <summary>
        /// Transition type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Transition file url
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Transition buffer
        /// </summary>
        public byte[] Buffers { get; set; }

        /// <summary>
        /// TransitionEventArgs Constructor
        /// </summary>
        public TransitionEventArgs()
            : base()
        {
        }
    }
}
