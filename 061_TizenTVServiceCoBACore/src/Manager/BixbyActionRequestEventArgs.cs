using System;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// This class holds information related to the Bixby action request event.
    /// </summary>
    public class BixbyActionRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the Action Identifier of the Bixby action.
        /// </summary>
        public int ActionHandlerKey { get; set; }

        /// <summary>
        /// Gets the input parameters to the Bixby action.
        /// </summary>
        public Bundle Parameters { get; set; }

        /// <summary>
        /// Gets or sets the response for the Bixby action request.
        /// </summary>
        public string Response { get; set; }
    }
}
