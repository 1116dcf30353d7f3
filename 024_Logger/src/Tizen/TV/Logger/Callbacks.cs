using System;

namespace Tizen.TV.Logger
{
    /// <summary>
    /// Callback that receives the result of an asynchronous logging event.
    /// </summary>
    /// <param name="errorCode">The error code.</param>
    /// <param name="userData">The user data.</param>
    public delegate void NativeCallback(int errorCode, IntPtr userData);

    /// <summary>
    /// Callback that receives a logging event for verification.
    /// </summary>
    /// <param name="serviceName">Name of service/app.</param>
    /// <param name="eventName">Name of logging event.</param>
    /// <param name="category">Category of logging event.</param>
    /// <param name="description">Description of logging event.</param>
    public delegate void VerificationCallback(string serviceName, string eventName, string category, string description);
}
