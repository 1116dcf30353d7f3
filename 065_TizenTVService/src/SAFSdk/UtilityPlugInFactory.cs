/*
 * Loads plug-in assemblies at run time and wraps the class found in each in a UtilityPlugIn,
 * returned as IUtilityPlugInBase, through one shared factory object. The four CreateUtilityPlugIn
 * overloads differ in where they get the ExternalDLLInfo record: a lookup by module name, a
 * JsonObject, a JSON string, or separate arguments. Each then checks appID with
 * CommonFunctions.CheckPackageValid and libPath with CommonFunctions.CheckLibValid, loads the
 * assembly, resolves className and builds it with its parameterless constructor. The built object
 * is kept as a plain object beside its Type, so UtilityPlugIn.CallAPI can later find and invoke
 * public methods by name through reflection. Failures are logged and returned as null.
 */
using System;
using System.Linq;
using Tizen.Applications;

using System.Text.Json;
using System.Text.Json.Nodes;

using System.Reflection;

namespace Tizen.TV.Service.SAFSdk
{ 
    /// <summary>
    /// <para>
    /// UtilityPlugInFactory short description:
    /// UtilityPlugInFactory creates UtilityPlugIn class.
    /// </para>
    /// <remarks>
    /// <para>
    /// create a new UtilityPlugIn, or return null when it cannot be created.
    /// </para>
    /// </remarks>
    /// </summary>
    public class UtilityPlugInFactory
    {
        /// <summary>
        /// Built once by the static initializer. The private constructor keeps it the only
        /// instance, so every caller of Instance shares this object.
        /// </summary>
        private static UtilityPlugInFactory instance = new UtilityPlugInFactory();
        /// <summary>
        /// <para>
        /// Get Singleton instance of UtilityPlugInFactory.
        /// </para>
        /// <returns> Creator instance
        /// </returns>
        /// </summary>
        public static UtilityPlugInFactory Instance{
            get{
                return instance;
            }
        }
        private UtilityPlugInFactory()
        {
        }

        /// <summary>
        /// <para>
        /// Load lib without module info.
        /// Using json string to get moduleInfo from rpm package.
        /// </para>
        /// <returns> UtilityPlugIn 
        /// </returns>
        /// </summary>
        public IUtilityPlugInBase CreateUtilityPlugIn(string moduleName)
        {
            SAFLogger.Log("SAFSDK Version: " + SAFSdkVersion.VERSION);

            SAFLogger.Log("CreateUtilityPlugIn without moduleInfo, moduleName: " + moduleName);
            // Everything up to returning the wrapper sits inside this try, so any exception from
            // lookup, loading or construction is logged and becomes a null return.
            try{
            // Gets the record for moduleName from DLLInfoLoader. A null result returns null below
            // before either check runs.
            ExternalDLLInfo utilityPlugInInfo = DLLInfoLoader.Instance.GetDllInfo(moduleName);
            CommonFunctions.PrintDllInfo(utilityPlugInInfo);
            if(utilityPlugInInfo == null)
            {
                SAFLogger.E("utilityPlugInInfo is null, return null!!!");
                return null;
            }
            // The package check on appID comes first and the library check on libPath second.
            // Either failure returns null before the assembly is loaded.
            if(!CommonFunctions.CheckPackageValid(utilityPlugInInfo.appID))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            if(!CommonFunctions.CheckLibValid(utilityPlugInInfo.libPath))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }

            // Assembly.LoadFrom throws when the file is missing or is not a loadable assembly, and
            // the catch then returns null.
            Assembly assembly = Assembly.LoadFrom(utilityPlugInInfo.libPath);
            SAFLogger.Log("LoadFromDLL end");
            // No cast is applied to the built object, so any class with a public parameterless
            // constructor is accepted. CallAPI later looks up public methods on type by name and
            // invokes them on instance.
            UtilityPlugIn utilityPlugIn = new UtilityPlugIn();
            // type must be set before the next line, which builds from it. When className is not
            // found, GetType returns null and CreateInstance throws, so the partly filled wrapper
            // is never returned.
            utilityPlugIn.type = assembly.GetType(utilityPlugInInfo.className);
            utilityPlugIn.instance = Activator.CreateInstance(utilityPlugIn.type);
            return utilityPlugIn;
            }
            catch(Exception e)
            {
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }


        /// <summary>
        /// <para>
        /// Load lib with module info using the form of dictionary.
        /// </para>
        /// <returns> UtilityPlugIn 
        /// </returns>
        /// </summary>
        public IUtilityPlugInBase CreateUtilityPlugIn(string moduleName, JsonObject moduleInfo)
        {
            SAFLogger.Log("SAFSDK Version: " + SAFSdkVersion.VERSION);

            SAFLogger.Log("CreateUtilityPlugIn with moduleInfo, moduleName: " + moduleName);
            try{
            ExternalDLLInfo utilityPlugInInfo = new ExternalDLLInfo();
            // Fields are read by key from moduleInfo. A missing key yields null through ?., and a
            // null moduleInfo throws and ends in the catch. The moduleName argument only feeds the
            // log lines.
            utilityPlugInInfo.appID = moduleInfo["appID"]?.ToString();
            utilityPlugInInfo.libPath = moduleInfo["libPath"]?.ToString();
            // "utilityplugin"
            utilityPlugInInfo.dlltype = "utilityplugin";
            utilityPlugInInfo.moduleName = moduleInfo["moduleName"]?.ToString();
            utilityPlugInInfo.libName = moduleInfo["libName"]?.ToString();
            utilityPlugInInfo.className = moduleInfo["className"]?.ToString();

            CommonFunctions.PrintDllInfo(utilityPlugInInfo);
            if(!CommonFunctions.CheckPackageValid(utilityPlugInInfo.appID))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            if(!CommonFunctions.CheckLibValid(utilityPlugInInfo.libPath))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }

            Assembly assembly = Assembly.LoadFrom(utilityPlugInInfo.libPath);
            SAFLogger.Log("LoadFromDLL end");
            UtilityPlugIn utilityPlugIn = new UtilityPlugIn();
            utilityPlugIn.type = assembly.GetType(utilityPlugInInfo.className);
            utilityPlugIn.instance = Activator.CreateInstance(utilityPlugIn.type);

            SAFLogger.Log("Create instance end");
            return utilityPlugIn;
            }
            catch(Exception e)
            {
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// <para>
        /// Load lib with moduleInfo string. (same as CreateUtilityPlugIn(string moduleName, JsonObject moduleInfo))
        /// </para>
        /// <returns> UtilityPlugIn 
        /// </returns>
        /// </summary>
        public IUtilityPlugInBase CreateUtilityPlugIn(string moduleName, string strModuleInfo)
        {
            SAFLogger.Log("SAFSDK Version: " + SAFSdkVersion.VERSION);

            SAFLogger.Log("CreateUtilityPlugIn with moduleInfo, moduleName: " + moduleName);
            try{
            JsonObject moduleInfo = new JsonObject();
            // Parse throws on a null or malformed string. AsObject throws when the top-level value
            // is not an object, such as an array or the literal null. Each case ends in the catch
            // with a null return.
            moduleInfo = JsonNode.Parse(strModuleInfo).AsObject();

            ExternalDLLInfo utilityPlugInInfo = new ExternalDLLInfo();
            utilityPlugInInfo.appID = moduleInfo["appID"]?.ToString();
            utilityPlugInInfo.libPath = moduleInfo["libPath"]?.ToString();
            // "utilityplugin"
            utilityPlugInInfo.dlltype = "utilityplugin";
            utilityPlugInInfo.moduleName = moduleInfo["moduleName"]?.ToString();
            utilityPlugInInfo.libName = moduleInfo["libName"]?.ToString();
            utilityPlugInInfo.className = moduleInfo["className"]?.ToString();

            if(!CommonFunctions.CheckPackageValid(utilityPlugInInfo.appID))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            if(!CommonFunctions.CheckLibValid(utilityPlugInInfo.libPath))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            // In this overload PrintDllInfo runs only after both checks pass, so a rejected
            // module's record is not printed.
            CommonFunctions.PrintDllInfo(utilityPlugInInfo);
            
            Assembly assembly = Assembly.LoadFrom(utilityPlugInInfo.libPath);
            SAFLogger.Log("LoadFromDLL end");
            UtilityPlugIn utilityPlugIn = new UtilityPlugIn();
            utilityPlugIn.type = assembly.GetType(utilityPlugInInfo.className);
            utilityPlugIn.instance = Activator.CreateInstance(utilityPlugIn.type);
            SAFLogger.Log("Create instance end");
            return utilityPlugIn;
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
        /// <returns> UtilityPlugIn 
        /// </returns>
        /// </summary>
        public IUtilityPlugInBase CreateUtilityPlugIn(string moduleName, string appID, string libPath, string libName, string className)
        {
            SAFLogger.Log("SAFSDK Version: " + SAFSdkVersion.VERSION);

            SAFLogger.Log("CreateUtilityPlugIn with moduleInfo, moduleName: " + moduleName);
            try{
            ExternalDLLInfo utilityPlugInInfo = new ExternalDLLInfo();
            // Arguments are stored unchanged. ?.ToString() on a string returns it, or null for
            // null, so a missing value stays null.
            utilityPlugInInfo.appID = appID?.ToString();
            utilityPlugInInfo.libPath = libPath?.ToString();
            // "utilityplugin"
            utilityPlugInInfo.dlltype = "utilityplugin";
            utilityPlugInInfo.moduleName = moduleName?.ToString();
            utilityPlugInInfo.libName = libName?.ToString();
            utilityPlugInInfo.className = className?.ToString();

            CommonFunctions.PrintDllInfo(utilityPlugInInfo);
            if(!CommonFunctions.CheckPackageValid(utilityPlugInInfo.appID))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }
            if(!CommonFunctions.CheckLibValid(utilityPlugInInfo.libPath))
            {
                SAFLogger.E("access lib invalid!!! return null!!!");
                return null;
            }

            Assembly assembly = Assembly.LoadFrom(utilityPlugInInfo.libPath);
            SAFLogger.Log("LoadFromDLL end");
            UtilityPlugIn utilityPlugIn = new UtilityPlugIn();
            utilityPlugIn.type = assembly.GetType(utilityPlugInInfo.className);
            // An exception thrown by the plug-in's own constructor also lands in the catch, so the
            // wrapper is not returned.
            utilityPlugIn.instance = Activator.CreateInstance(utilityPlugIn.type);
            SAFLogger.Log("Create instance end");
            return utilityPlugIn;
            }
            catch(Exception e)
            {
                // Only the moduleName argument and the exception message are logged here, not the
                // stack trace.
                SAFLogger.E("load utilityModule error for " + moduleName + ", e.Message: " + e.Message);
                return null;
            }
        }
    }
}
