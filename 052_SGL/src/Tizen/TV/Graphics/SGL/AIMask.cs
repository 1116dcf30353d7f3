using System;
using Tizen.TV.Security.Privilege;
using static Interop.AIMask;
using System.Runtime.InteropServices;

namespace Tizen.TV.Graphics.SGL
{
    /// <summary>
    /// Contains API for AI Mask module
    /// </summary>
    public class AIMask : IDisposable
    {
        /// <summary>
        /// The static field is overwritten by each registration, so only the most recently
        /// registered delegate is referenced from here, across all instances.
        /// </summary>
        private static FilterFrameReadyCallback filterFrameReadyCallback;
        private static Interop.AIMask.FilterFrameReadyCallback nativeFrameReadyCallback;
        private IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// Mirrors Interop.AIMask.FilterFrameReadyCallback, with the error translated to this
        /// class's own enum before the callback is invoked.
        /// </summary>
        private delegate void FilterFrameReadyCallback(IntPtr outSurface, SGLFilterError error, IntPtr userData);

        private const string LogTag = "CS_AVATAR_AIMASK";

        /// <summary>
        /// Values must match Interop.AIMask.SGLFilterError one for one, because the code converts
        /// between the two enums by casting.
        /// </summary>
        enum SGLFilterError
        {
            None = 0,
            NotInitialized = -1,
            FaceLandmarkFail = -2,
            AlreadyExists = -3,
            InvalidHandle = -4,
            InvalidSurface = -5,
            NotReady = -11,
            CallbackNotRegistered = -12,
            FilterThreadBusy = -13,
            AvatarThreadBusy = -14
        }

        /// <summary>
        /// Has no None member, unlike the interop enum, so 0 cannot be requested through this type.
        /// Casting relies on 1 and 2 matching the interop values.
        /// </summary>
        private enum SGLFilterType
        {
            SGLFilterTypeARMask = 1, /**< AR Mask filter**/
            SGLFilterTypeFullBody = 2, /**< Full-Body filter**/
        }

        /// <summary>
        /// [Default init]
        /// </summary>
        /// <exception cref="Exception"> Cynara initialization failure </exception>
        /// <exception cref="MethodAccessException"> privilege fail </exception>
        public AIMask()
        {
            // The public constructor only checks the privilege and never initializes a filter, so
            // handle stays IntPtr.Zero.
            CheckPrivilege();
            Log.Info(LogTag, "AIMask - Tizen.TV.Graphics.SGL");
        }

        /// <summary>
        /// Create an instance of AIMask
        /// </summary>
        /// <param name="width">view width</param>
        /// <param name="height">view height</param>
        /// <exception cref="Exception">Failed to create instance of AIMask</exception>
        /// <exception cref="MethodAccessException">privilege fail</exception>
        private AIMask(SGLFilterType mode, int width, int height)
        {
            CheckPrivilege();
            Log.Info(LogTag, "AIMask(mode, width, height) - Tizen.TV.Graphics.SGL");
            SGLFilterConfig config = new SGLFilterConfig
            {
                FilterType = (Interop.AIMask.SGLFilterType)mode,
                width = (uint)width,
                height = (uint)height
            };
            Log.Info(LogTag, "width: " + config.width + ", height: " + height );
            // On success the native side writes the new handle into the field through the ref
            // parameter. On any other code the constructor throws and no instance is returned.
            SGLFilterError error = (SGLFilterError)InitializeFilter(ref handle, config);
            if (error != SGLFilterError.None)
            {
                // The native code is turned into readable text via sgl_error_to_string for the
                // exception message.
                throw new Exception("Failed to create the instance. [error code: " + ErrorToString(error) + "]");
            }
        }

        /// <summary>
        /// Checks application privilege
        /// </summary>
        /// <exception cref="Exception">Cynara Initialization Fail</exception>
        /// <exception cref="MethodAccessException">privilege fail</exception>
        private void CheckPrivilege()
        {
            string clientSecurityContext;
            string sessionId = "";
            string privilege = "http://tizen.org/privilege/internal/default/platform";

            // Cynara must be initialized before checking and finished afterwards. Initialization
            // failure throws before the try block, so CynaraFinish is not called in that case.
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            try
            {
                // The security label of the running process is read from its own /proc attribute
                // and used as the client identity for the check.
                clientSecurityContext = System.IO.File.ReadAllText("/proc/self/attr/current");
                string uid = Cynara.GetUid();
                int result = Security.Privilege.Cynara.CynaraCheck(clientSecurityContext, sessionId, uid, privilege);
                // Only a result of 2 counts as granted. Every other value, including errors, is
                // treated as denial.
                if (result != 2)
                {
                    throw new MethodAccessException(privilege);
                }
            }
            finally { Cynara.CynaraFinish(); }
        }

        /// <summary>
        /// Sgl Filter destructor
        /// </summary>
        public void Dispose()
        {
            // A filter initialized by the native side has its callback deregistered and is finalized.
            Log.Info(LogTag, "Dispose()");
            if (handle != IntPtr.Zero)
            {
                DeregisterFrameReadyCallback();
                FinalizeFilter(handle);
                handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Register the callback function.
        /// </summary>
        /// <param name="cb">The callback function to be registered</param>
        /// <param name="user_data">The user data</param>
        /// <returns>SGLFilterError.None : {SUCCESS_CODE}</returns>
        /// <returns>SGLFilterError.NotInitialized : not initialized</returns>
        /// <returns>SGLFilterError.InvalidHandle : invalid handle</returns>
	    private SGLFilterError RegisterFrameReadyCallback(FilterFrameReadyCallback cb, IntPtr user_data)
        {
            // The delegate is stored in a static field so it stays referenced while native code
            // may call back into it.
            filterFrameReadyCallback = cb;
            // The lambda passed to native code is a separate delegate, stored in its own static
            // field so it also stays referenced.
            nativeFrameReadyCallback = (IntPtr outSurface, Interop.AIMask.SGLFilterError error, IntPtr userData) => cb(outSurface, (SGLFilterError)error, userData);
            return (SGLFilterError)Interop.AIMask.RegisterFrameReadyCallback(handle, nativeFrameReadyCallback, user_data);
        }

        /// <summary>
        /// Deregister the callback function.
        /// </summary>
        /// <returns>SGLFilterError.None : {SUCCESS_CODE}</returns>
        /// <returns>SGLFilterError.NotInitialized : not initialized</returns>
        /// <returns>SGLFilterError.InvalidHandle : invalid handle</returns>
	    private SGLFilterError DeregisterFrameReadyCallback()
        {
            Log.Info(LogTag, "DeregisterFrameReadyCallback - C# Wrapper");
            return (SGLFilterError)Interop.AIMask.DeregisterFrameReadyCallback(handle);
        }

        /// <summary>
        /// Submit an input surface prepared by the client for processing and further submission to the filter output callback.
        /// </summary>
        /// <param name="in_surface">The input surface to be processed.</param>
        /// <param name="out_surface">The output surface.(to be used in the filter output callback.)</param>
        /// <returns>SGLFilterError.None : {SUCCESS_CODE}</returns>
        /// <returns>SGLFilterError.NotInitialized : not initialized</returns>
        /// <returns>SGLFilterError.InvalidHandle : invalid handle</returns>
        /// <returns>SGLFilterError.NotReady : Module not ready for another (preceding submit_surface() call processing is ongoing)</returns>
	    private SGLFilterError SubmitSurface(IntPtr in_surface, IntPtr out_surface)
        {
            Log.Info(LogTag, "SubmitSurface() - Tizen.TV.Graphics.SGL");
            return (SGLFilterError)Interop.AIMask.SubmitSurface(handle, in_surface, out_surface);
        }

        /// <summary>
        /// Set the filter mode
        /// </summary>
        /// <param name="type">The filter mode {SGLFilterType.SGLFilterTypeARMask, SGLFilterType.SGLFilterTypeFullBody}</param>
        /// <returns>SGLFilterError.None : {SUCCESS_CODE}</returns>
        /// <returns>SGLFilterError.NotInitialized : not initialized </returns>
        /// <returns>SGLFilterError.InvalidHandle : invalid handle</returns>
        /// <returns>SGLFilterError.AvatarThreadBusy : Avatar thread busy</returns>
        /// <returns>SGLFilterError.FilterThreadBusy : Filter thread busy</returns>
	    private SGLFilterError SetFilterMode(SGLFilterType type)
        {
            Log.Info(LogTag, "SetFilterMode() - Tizen.TV.Graphics.SGL");
            return (SGLFilterError)Interop.AIMask.SetFilterMode(handle, (Interop.AIMask.SGLFilterType)type);
        }

        /// <summary>
        /// Converts the AIMask Error value to String value
        /// </summary>
        /// <param name="error">Error Enumerator</param>
        /// <returns>String literal of the provided enumerator</returns>
        private static string ErrorToString(SGLFilterError error)
        {
            Log.Info(LogTag, "Error to string");
            IntPtr result = Interop.AIMask.ErrorToString((Interop.AIMask.SGLFilterError)error);
            // Decodes the returned pointer as an ANSI, null-terminated string. The memory is not
            // freed here.
            return Marshal.PtrToStringAnsi(result);
        }
    }
}
