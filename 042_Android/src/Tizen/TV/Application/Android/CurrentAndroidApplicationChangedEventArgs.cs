using System;

namespace Tizen.TV.Application.Android
{
    /// <summary>
    /// The event data of the CurrentAndroidApplicationChanged event of the <see cref="AppContext"/> class.
    /// </summary>
    public class CurrentAndroidApplicationChangedEventArgs: EventArgs
    {
        /// <summary>
        /// The application ID.
        /// </summary>
        /// <value>
        /// A string that specifies the current Android application ID.
        /// If the Android application is not launched, the string is empty.
        /// </value>
        public string ApplicationId { get; internal set; }
    }
}
