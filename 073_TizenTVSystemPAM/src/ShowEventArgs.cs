using System;

namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// ShowEventArgs
    /// </summary>
    class ShowEventArgs : EventArgs
    {
        /// <summary>
        /// Skipped
        /// </summary>
        public bool skipped;

        /// <summary>
        /// ShowEventArgs Constructor
        /// </summary>
        public ShowEventArgs(bool skipped)
            : base()
        {
            // True when the show was skipped rather than played through.
            this.skipped = skipped;
        }
    }
}
