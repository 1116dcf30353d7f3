/*
 * Wraps the native preview-metadata calls with a privilege check and argument checks. Each method
 * first asks the shared PrivileageUtil to check the appmanager.launch privilege, then logs its
 * inputs and rejects null or empty strings before calling the native binding. A failed privilege
 * check arrives as MethodAccessException and is rethrown as a plain Exception with the original as
 * inner exception. Argument exceptions and any other exceptions propagate unchanged.
 */
using System;

using Tizen.TV.Service.ContentService.Privileage;

namespace Tizen.TV.Service.ContentService
{
    public class ContentDBAPI
    {
        public static readonly string LOGTAG = "ContentDBAPI";
        /// <summary>
        /// Created when the class is first used. Its constructor initializes Cynara and can throw,
        /// which would make the type initializer fail.
        /// </summary>
        private static PrivileageUtil privTest = new PrivileageUtil();

        public static string GetPreviewMetadata(string packageName)
        {
            try
            {
                privTest.PrivilegeChecker("http://tizen.org/privilege/appmanager.launch");

                Log.Info(Constants.LOGTAG, "packageName : " + packageName);

                if (string.IsNullOrEmpty(packageName))
                {
                    throw new ArgumentNullException("packageName is Null");
                }

                IntPtr jsonPtr = IntPtr.Zero;
                jsonPtr = Interop.ContentDBAPI.GetPreviewMetadata(packageName);
                // The JSON is copied into a managed string here, before the pointer is handed to
                // FinalizeNativeJson on the next line.
                string jsonRetValue = ContentDBAPIUtils.PtrToStringUtf8(jsonPtr);
                Interop.ContentDBAPI.FinalizeNativeJson(jsonPtr);

                return jsonRetValue;
            }
            catch (MethodAccessException e)
            {
                throw new Exception("Access Deneied", e);
            }
        }

        public static bool SetPreviewMetadata(string jsonStr, string packageName)
        {
            try
            {
                privTest.PrivilegeChecker("http://tizen.org/privilege/appmanager.launch");

                Log.Info(Constants.LOGTAG, "jsonStr : " + jsonStr);
                Log.Info(Constants.LOGTAG, "packageName : " + packageName);

                if (string.IsNullOrEmpty(jsonStr))
                {
                    throw new ArgumentNullException("jsonStr is Null");
                }

                if (string.IsNullOrEmpty(packageName))
                {
                    throw new ArgumentNullException("packageName is Null");
                }

                // The native result is returned as is, so a false result is not turned into an
                // exception.
                bool retValue = Interop.ContentDBAPI.SetPreviewMetadata(jsonStr, packageName);

                Log.Info(Constants.LOGTAG, "retValue : " + retValue.ToString());

                return retValue;
            }
            catch (MethodAccessException e)
            {
                throw new Exception("Access Deneied", e);
            }
        }
    }
}
