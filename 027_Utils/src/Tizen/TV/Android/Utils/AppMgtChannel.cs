using System;
using Tizen;
using Log = Tizen.Log;

namespace Tizen.TV.Android.Utils
{
    /// <summary>
    /// APIs to launch and control the android package.
    /// </summary>
    public static class AppMgtChannel
    {
        static readonly string LogTag = "AppMgtChannelCSAPI";
        ///<since_tizen> 6.0 </since_tizen>
        static bool? android_TV = null;

        /// <summary>
        /// Initializes channel.
        /// </summary>
        /// <return> an instance of appmgt channel </return>
        public static IntPtr ChannelInit()
        {
            // A zero handle is only logged, not thrown, so callers must test the result before
            // passing it to any other method here, since each of them throws on a zero handle.
            IntPtr ret = global::Interop.AppMgtChannel.ChannelInit();
            if (ret == IntPtr.Zero)
            {
                Log.Error(LogTag, "Failed to init app mgt channel");
            }
            return ret;
        }

        /// <summary>
        /// Destroy channel.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        public static void ChannelDestroy(IntPtr handle)
        {
            // Destroying a zero handle throws, so a failed ChannelInit result must not be
            // destroyed; the handle is not reset here, so using it after this call is the caller's
            // responsibility.
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("handle is null");
            }
            global::Interop.AppMgtChannel.ChannelDestroy(handle);
        }

        /// <summary>
        /// Starts a service.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        /// <param name="packageName">The application ID of Android app</param>
        /// <param name="serviceName">The name of service</param>
        /// <param name="fg">The flag whether service is foreground</param>
        /// <remarks>APIs can be used only when the app was launched as Android AppMgt package.</remarks>
        ///<since_tizen> 6.0 </since_tizen>
        public static int StartService(IntPtr handle, string packageName, string serviceName, int fg)
        {
            // All three checks run before the native call; the fg value is passed through without
            // validation.
            if (handle == IntPtr.Zero || string.IsNullOrEmpty(packageName) || string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentException("Invalid parameter");
            }
            int ret = global::Interop.AppMgtChannel.StartService(handle, packageName, serviceName, fg);
            // Negative results are native errno-style failures; they are logged and still
            // returned, never turned into exceptions.
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to start service");
            }
            return ret;
        }

        /// <summary>
        /// Stops a service.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        /// <param name="packageName">The application ID of Android app</param>
        /// <param name="serviceName">The name of service</param>
        /// <remarks>APIs can be used only when the app was launched as Android AppMgt package.</remarks>
        ///<since_tizen> 6.0 </since_tizen>
        public static int StopService(IntPtr handle, string packageName, string serviceName)
        {
            if (handle == IntPtr.Zero || string.IsNullOrEmpty(packageName) || string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentException("Invalid parameter");
            }
            int ret = global::Interop.AppMgtChannel.StopService(handle, packageName, serviceName);
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to stop service");
            }
            return ret;
        }

        /// <summary>
        /// Check whether service is running.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        /// <param name="serviceName">The android service name(e.g.org.tizen.apkdrawer/android.app.Service)</param>
        /// <remarks>APIs can be used only when the app was launched as Android AppMgt package.</remarks>
        ///<since_tizen> 6.0 </since_tizen>
        /// <return>1 - whether android service is running, otherwise 0 on success, on failure a negative value (errno)</return>
        public static int IsServiceRunning(IntPtr handle, string serviceName)
        {
            // The package name is not required here because serviceName carries the full
            // component, as in the documented example form package/class.
            if (handle == IntPtr.Zero || string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentException("Invalid parameter");
            }
            int ret = global::Interop.AppMgtChannel.IsServiceRunning(handle, serviceName);
            // Zero means "not running" and is a success; only negative values are treated as
            // failures and logged.
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to check service is running");
            }
            return ret;
        }

        /// <summary>
        /// Check whether android service is ready.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        /// <param name="serviceName">The android service name(e.g.org.tizen.apkdrawer/android.app.Service)</param>
        /// <remarks>APIs can be used only when the app was launched as Android AppMgt package.</remarks>
        ///<since_tizen> 6.0 </since_tizen>
        /// <return>1 - whether android service is ready, otherwise 0 on success, on failure a negative value (errno)</return>
        public static int IsBinderServiceReady(IntPtr handle, string serviceName)
        {
            if (handle == IntPtr.Zero || string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentException("Invalid parameter");
            }
            int ret = global::Interop.AppMgtChannel.IsBinderServiceReady(handle, serviceName);
            if (ret < 0)
            {
                // This message says "running" although the call checks binder readiness; keep that
                // in mind when searching logs.
                Log.Error(LogTag, "failed to check whether service is running");
            }
            return ret;
        }

        /// <summary>
        /// Publish binder service.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        /// <param name="packageName">Name to use for the android service package</param>
        /// <param name="serviceName">Name to use for the android service</param>
        /// <param name="publishName">Name to publish in datashare</param>
        /// <remarks>APIs can be used only when the app was launched as Android AppMgt package.</remarks>
        ///<since_tizen> 6.0 </since_tizen>
        public static int PublishBinderService(IntPtr handle, string packageName, string serviceName, string publishName)
        {
            // Every name is required, including publishName, so a partial publish cannot reach the
            // native layer.
            if (handle == IntPtr.Zero || string.IsNullOrEmpty(packageName) || string.IsNullOrEmpty(serviceName) || string.IsNullOrEmpty(publishName))
            {
                throw new ArgumentException("Invalid parameter");
            }
            int ret = global::Interop.AppMgtChannel.PublishBinderService(handle, packageName, serviceName, publishName);
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to publish binder service");
            }
            return ret;
        }

        /// <summary>
        /// Check whether android is ready.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        /// <return>1 - whether android is ready, otherwise 0 on success, on failure a negative value (errno)</return>
        ///<since_tizen> 6.0 </since_tizen>
        public static int IsAndroidReady(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid parameter");
            }
            // Readiness is reported as 1, not-ready as 0, and failure as a negative value, so
            // callers should test for 1 rather than for non-zero.
            int ret = global::Interop.AppMgtChannel.IsAndroidReady(handle);
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to check android is ready");
            }
            return ret;
        }

        /// <summary>
        /// Registers an event callback.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        /// <param name="callback">The event callback</param>
        /// <param name="data">The event data</param>
        /// <remarks>APIs can be used only when the app was launched as Android AppMgt package.</remarks>
        /// <return>0 on success, on failure a negative value (errno)</return>
        ///<since_tizen> 6.0 </since_tizen>
        public static int RegisterEventCallBack(IntPtr handle, GBinderUtils.GBinderLocalTransactFunc callback, IntPtr data)
        {
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid parameter");
            }
            // The callback delegate is passed to native code without being kept alive here; the
            // caller must hold a reference for as long as it stays registered, or the garbage
            // collector may collect it.
            int ret = global::Interop.AppMgtChannel.RegisterEventCallBack(handle, callback, data);
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to register event call back");
            }
            return ret;
        }

        /// <summary>
        /// Unregisters an event callback.
        /// </summary>
        /// <param name="handle">an instance of appmgt channel</param>
        /// <remarks>APIs can be used only when the app was launched as Android AppMgt package.</remarks>
        /// <return>0 on success, on failure a negative value (errno)</return>
        ///<since_tizen> 6.0 </since_tizen>
        public static int UnregisterEventCallBack(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid parameter");
            }
            // Unregistering takes only the handle, so at most one event callback per channel is
            // managed through this API.
            int ret = global::Interop.AppMgtChannel.UnregisterEventCallBack(handle);
            if (ret < 0)
            {
                Log.Error(LogTag, "failed to unregister event call back");
            }
            return ret;
        }
    }
}
