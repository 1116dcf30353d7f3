using System;

namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// ResourceEventArgs
    /// </summary>
    class ResourceEventArgs : EventArgs
    {
        /// <summary>
        /// Pam Reasource
        /// </summary>
        public PAMResource PAMResource;

        /// <summary>
        /// ResourceEventArgs
        /// </summary>
        public ResourceEventArgs()
            : base()
        {
        }
    }
}
