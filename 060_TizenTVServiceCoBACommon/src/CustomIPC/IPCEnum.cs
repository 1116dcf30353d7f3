namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    internal enum DelegateId
    {
        Listener = 1
    }

    /// <summary>
    /// These go on the wire as ints, so both ends must use the same numbers.
    /// </summary>
    internal enum MethodId
    {
        Result = 0,
        Callback = 1,
        RegisterListener = 2,
        UnregisterListener = 3,
        SendSync = 4,
        SendAsync = 5,
        SendAsyncByThread = 6,
        /// <summary>The names the stub uses: its callback is the proxy's Callback, its reply the proxy's Result.</summary>
        InvokeCallback = Callback,
        NoMethodID = Result
    }
}
