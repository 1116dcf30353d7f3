using System;

using System.Text.Json;
using System.Text.Json.Nodes;

using System.Reflection;


namespace Tizen.TV.Service.SAFSdk
{
    /// <summary>
    /// <para>
    /// UtilityPlugIn short description:
    /// UtilityPlugIn interface for outer module call API.
    /// </para>
    /// <remarks>
    /// <para>
    /// Provide an interface with object array parameters and object format call result.
    /// UtilityPlugInFactory create this UtilityPlugIn instance.
    /// </para>
    /// </remarks>
    /// </summary>
    public class UtilityPlugIn : IUtilityPlugInBase
    {
        /// <summary>
        /// <para>
        /// object for utility plugin module instance.
        /// </para>
        /// </summary>
        public object instance = null;

        /// <summary>
        /// <para>
        /// C# Type for utility plugin module class.
        /// </para>
        /// </summary>
        public Type type = null;


        /// <summary>
        /// <para>
        /// Init the utility plugin, this API is only for outer module call.
        /// </para>
        /// </summary>
        public void Init() {}


        /// <summary>
        /// <para>
        /// Provide an interface to call an API of the utility plugin, this API is for outer module call.
        /// </para>
        /// <param name="APIName">utility plugin module API function name</param>
        /// <param name="param">utility plugin module API parameters as objects.</param>
        /// <returns>all API return value as object type</returns>
        /// </summary>
        public object CallAPI(string APIName, object[] param)
        {
            SAFLogger.Log("APIName = " + APIName);
            SAFLogger.Log("instance = " + instance);
            SAFLogger.Log("type = " + type);

            // The null test is part of the loop condition, so a null param array logs nothing and
            // is still handed to Invoke as is.
            for(int i = 0; (param != null) && (i < param.Length); i++)
            {
                SAFLogger.Log("parameter[" + i + "] = " + param[i]);
            }

            try
            {
                // GetMethod finds public methods only and throws when more than one overload has
                // the name, which the catch turns into a null return.
                MethodInfo methodInfo = type.GetMethod(APIName);
                // An unknown name gives a null return, which callers cannot tell apart from a
                // method that returned null or from a failed call.
                if(methodInfo != null)
                {
                    // Invoke wraps an exception thrown by the called method, so the logged message
                    // is the wrapper's, not the inner one.
                    return methodInfo.Invoke(instance, param);
                }
            }
            catch(Exception e)
            {
                SAFLogger.E("call API error :" + e.Message);
            }
            return null;
        }
    }
}
