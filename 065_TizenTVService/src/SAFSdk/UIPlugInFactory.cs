/*
 * Builds UIPlugIn objects from plug-in assemblies loaded at run time, through one shared factory
 * object. Each CreateUIPlugIn overload gathers an ExternalDLLInfo record from a different source:
 * a lookup by module name, a JsonObject, a JSON string, or separate arguments. Every overload then
 * follows the same path. It logs the record, passes appID to CommonFunctions.CheckPackageValid and
 * libPath to CommonFunctions.CheckLibValid, loads the assembly from libPath, finds className in it
 * and builds that class with its parameterless constructor. A failed check or a thrown exception
 * ends in a null return rather than an exception, so callers must test the result for null.
 */
using System;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;

using System.Text.Json;
using System.Text.Json.Nodes;

using System.Reflection;

namespace Tizen.TV.Service.SAFSdk
{
    /// <summary>
    /// <para>
    /// UIPlugInFactory short description:
    /// UIPlugInFactory creates UIPlugIn class.
    /// </para>
    /// <remarks>
    /// <para>
    /// create a new UIPlugIn, or return null when it cannot be created.
    /// </para>
    /// </remarks>
    /// </summary>
    public class UIPlugInFactory
    {
        /// <summary>
        /// Built once by the static initializer. With the constructor private, this is the only
        /// instance, and every caller of Instance gets the same object.
        /// </summary>
        private static UIPlugInFactory instance = new UIPlugInFactory();
        /// <summary>
        /// <para>
        /// Get Singleton instance of UIPlugInFactory.
        /// </para>
        /// <returns> Creator instance
        /// </returns>
        /// </summary>
        public static UIPlugInFactory Instance{
            get{
                return instance;
            }
        }
        private UIPlugInFactory()
        {
        }

        /// <summary>
        /// <para>
        /// Load lib without module info.
        /// Using json string to get moduleInfo from rpm package.
        /// </para>
        /// <returns> UIPlugIn 
        /// </returns>
        /// </summary>
        public UIPlugIn CreateUIPlugIn(string moduleName)
        {
            // The version is logged at the start of every overload, before any input is read, so
            // it appears even for calls that return null.
            SAFLogger.Log("SAFSDK Version: " + SAFSdkVersion.VERSION);

            SAFLogger.Log("CreateUIPlugIn without moduleInfo, moduleName: " + moduleName);
            // Every step up to instance creation is inside this try. A thrown exception, such as
            // from a missing file, a bad assembly or a throwing constructor, is logged with
            // moduleName and turned into a null return.
            try{
            // Gets the record for moduleName from DLLInfoLoader. When that yields null, the call
            // returns null below without running either check.
            ExternalDLLInfo uiPlugInInfo = DLLInfoLoader.Instance.GetDllInfo(moduleName);
            CommonFunctions.PrintDllInfo(uiPlugInInfo);
            if(uiPlugInInfo == null)
            {
                SAFLogger.E("UIPlugInInfo is null, return null!!!");
                return null;
            }

            // The package check on appID runs first and the library check on libPath second.
            // Either failure returns null before Assembly.LoadFrom, so the library is not loaded.
            if(!CommonFunctions.CheckPackageValid(uiPlugInInfo.appID))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            if(!CommonFunctions.CheckLibValid(uiPlugInInfo.libPath))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }

            Assembly assembly = Assembly.LoadFrom(uiPlugInInfo.libPath);
            SAFLogger.Log("LoadFromDLL end");
            // GetType returns null when no class named className exists in the assembly, and
            // throws when className is null. Either way the next line throws and the catch returns
            // null.
            Type type = assembly.GetType(uiPlugInInfo.className);
            // The as cast gives null instead of throwing when the built class does not derive from
            // UIPlugIn. Such a module also returns null, though its constructor has already run.
            return Activator.CreateInstance(type) as UIPlugIn;
            }
            catch(Exception e)
            {
                SAFLogger.E("load biz module error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }


        /// <summary>
        /// <para>
        /// Load lib with module info using the form of dictionary.
        /// </para>
        /// <returns> UIPlugIn 
        /// </returns>
        /// </summary>
        public UIPlugIn CreateUIPlugIn(string moduleName, JsonObject moduleInfo)
        {
            SAFLogger.Log("SAFSDK Version: " + SAFSdkVersion.VERSION);

            SAFLogger.Log("CreateUIPlugIn with moduleInfo, moduleName: " + moduleName);
            try{
            ExternalDLLInfo uiPlugInInfo = new ExternalDLLInfo();
            // Each field is read by key, and a missing key gives null through ?. while a null
            // moduleInfo throws here and ends in the catch. For example,
            // {"appID":"a","libPath":"p.dll","className":"N.C"} leaves libName and moduleName
            // null.
            uiPlugInInfo.appID = moduleInfo["appID"]?.ToString();
            uiPlugInInfo.libPath = moduleInfo["libPath"]?.ToString();
            // "uiplugin"
            uiPlugInInfo.dlltype = "uiplugin";
            // The record's moduleName comes from the JSON, and the moduleName argument is used
            // only in the log lines.
            uiPlugInInfo.moduleName = moduleInfo["moduleName"]?.ToString();
            uiPlugInInfo.libName = moduleInfo["libName"]?.ToString();
            uiPlugInInfo.className = moduleInfo["className"]?.ToString();

            CommonFunctions.PrintDllInfo(uiPlugInInfo);

            if(!CommonFunctions.CheckPackageValid(uiPlugInInfo.appID))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            if(!CommonFunctions.CheckLibValid(uiPlugInInfo.libPath))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }

            Assembly assembly = Assembly.LoadFrom(uiPlugInInfo.libPath);
            SAFLogger.Log("LoadFromDLL end");
            Type type = assembly.GetType(uiPlugInInfo.className);
            return Activator.CreateInstance(type) as UIPlugIn;
            }
            catch(Exception e)
            {
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// <para>
        /// Load lib with moduleInfo string. (same as CreateUIPlugIn(string moduleName, JsonObject moduleInfo))
        /// </para>
        /// <returns> UIPlugIn 
        /// </returns>
        /// </summary>
        public UIPlugIn CreateUIPlugIn(string moduleName, string strModuleInfo)
        {
            SAFLogger.Log("SAFSDK Version: " + SAFSdkVersion.VERSION);

            SAFLogger.Log("CreateUIPlugIn with moduleInfo, moduleName: " + moduleName);
            try{
            JsonObject moduleInfo = new JsonObject();
            // Parse throws on a null or malformed string. AsObject throws when the top-level value
            // is not an object, such as an array or the literal null. All of these reach the catch
            // and give null.
            moduleInfo = JsonNode.Parse(strModuleInfo).AsObject();

            ExternalDLLInfo uiPlugInInfo = new ExternalDLLInfo();
            // From here the steps match the JsonObject overload: fields by key, fixed dlltype,
            // both checks, then load and build.
            uiPlugInInfo.appID = moduleInfo["appID"]?.ToString();
            uiPlugInInfo.libPath = moduleInfo["libPath"]?.ToString();
            // "uiplugin"
            uiPlugInInfo.dlltype = "uiplugin";
            uiPlugInInfo.moduleName = moduleInfo["moduleName"]?.ToString();
            uiPlugInInfo.libName = moduleInfo["libName"]?.ToString();
            uiPlugInInfo.className = moduleInfo["className"]?.ToString();

            CommonFunctions.PrintDllInfo(uiPlugInInfo);

            if(!CommonFunctions.CheckPackageValid(uiPlugInInfo.appID))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            if(!CommonFunctions.CheckLibValid(uiPlugInInfo.libPath))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            
            Assembly assembly = Assembly.LoadFrom(uiPlugInInfo.libPath);
            SAFLogger.Log("LoadFromDLL end");
            Type type = assembly.GetType(uiPlugInInfo.className);
            return Activator.CreateInstance(type) as UIPlugIn;
            }
            catch(Exception e)
            {
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// <para>
        /// Load lib with all moduleInfo separated.
        /// </para>
        /// <returns> UIPlugIn 
        /// </returns>
        /// </summary>
        public UIPlugIn CreateUIPlugIn(string moduleName, string appID, string libPath, string libName, string className)
        {
            SAFLogger.Log("SAFSDK Version: " + SAFSdkVersion.VERSION);

            SAFLogger.Log("CreateUIPlugIn with moduleInfo, moduleName: " + moduleName);
            try{
            ExternalDLLInfo uiPlugInInfo = new ExternalDLLInfo();
            // The arguments go into the record unchanged. ?.ToString() on a string gives back that
            // string, or null for null, so nulls pass through as null.
            uiPlugInInfo.appID = appID?.ToString();
            uiPlugInInfo.libPath = libPath?.ToString();
            // "uiplugin"
            uiPlugInInfo.dlltype = "uiplugin";
            uiPlugInInfo.moduleName = moduleName?.ToString();
            uiPlugInInfo.libName = libName?.ToString();
            uiPlugInInfo.className = className?.ToString();

            CommonFunctions.PrintDllInfo(uiPlugInInfo);

            if(!CommonFunctions.CheckPackageValid(uiPlugInInfo.appID))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            if(!CommonFunctions.CheckLibValid(uiPlugInInfo.libPath))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }

            Assembly assembly = Assembly.LoadFrom(uiPlugInInfo.libPath);
            SAFLogger.Log("LoadFromDLL end");
            Type type = assembly.GetType(uiPlugInInfo.className);
            return Activator.CreateInstance(type) as UIPlugIn;
            }
            catch(Exception e)
            {
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }
    }
}
