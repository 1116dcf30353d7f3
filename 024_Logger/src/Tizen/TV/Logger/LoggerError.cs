namespace Tizen.TV.Logger
{
	/// <summary>
	/// Enumeration for error codes.
	/// </summary>
	public enum LoggerError
	{
		/// <summary>
		/// Successful
		/// </summary>
		None = 1,

		/// <summary>
		/// Call native api failed
		/// </summary>
		NativeCallFailed = 0,

		/// <summary>
		/// Invalid arguments
		/// </summary>
		InvalidArgument = -1,

		/// <summary>
		/// Server URL is Empty
		/// </summary>
		ServerURLIsEmpty = -2,

		/// <summary>
		/// Service name mismatched
		/// </summary>
		ServiceNameMismathed = -3,

		/// <summary>
		/// Invalid log level
		/// </summary>
		InvalidEventLogLevel = -4,

		/// <summary>
		/// Not allowed to access since no privilege to access logger
		/// </summary>
		PrivilegeCheckFailed = -5,

		/// <summary>
		/// Service name is empty
		/// </summary>
		ServiceNameIsEmpty = -98,

		/// <summary>
		/// Event name is empty
		/// </summary>
		EventNameIsEmpty = -99,

		/// <summary>
		/// Terms agreement flag is not true
		/// </summary>
		TermsNotAgreed = -100,

		/// <summary>
		/// Get relative time in boot failed
		/// </summary>
		GetRelativeTimeFailed = -101,

		/// <summary>
		/// GDBus sync call failed
		/// </summary>
		GdbusSyncCallFailed = -102,

		/// <summary>
		/// Create log database handle thread failed
		/// </summary>
		CreateHandleThreadFailed = -103,

		/// <summary>
		/// Service doesn't exist
		/// </summary>
		ServiceNotExisted = -104,

		/// <summary>
		/// Event doesn't exist
		/// </summary>
		EventNotExisted = -105,

		/// <summary>
		/// Add log event too fast
		/// </summary>
		AddEventTooFast = -106,

		/// <summary>
		/// Other errors
		/// </summary>
		Others = -107
	}
}
