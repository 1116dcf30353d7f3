/*
 * Decides whether an installed app provides a setup preview, then drives that preview through
 * reflection. A metadata check finds the app by app ID or store ID. When its flag is "true", the
 * check records the package root path. LoadSetupPreview then loads SetupPreview.dll from that
 * package, creates its "SetupPreview" object and caches the object's public methods by name. The
 * four public members call those cached methods by name. A check must succeed before
 * LoadSetupPreview, and the load must succeed before any call; otherwise each call logs the
 * failure and returns a default.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal sealed class SetupPreviewHandler : ISetupPreview
    {
        /// <summary>
        /// Only the metadata checks set this, and they only ever set it to true.
        /// </summary>
        public bool HasSetupPreview { get; private set; } = false;

        private string storeId = null;
        /// <summary>
        /// Holds the value read by the last metadata lookup; LoadSetupPreview needs it non-empty.
        /// </summary>
        private string metadataValue = null;
        private readonly string SETUP_PREVIEW_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-setup-preview";
        private readonly string SETUP_PREVIEW_TYPE = "SetupPreview";
        private string setupPreviewPkgRootPath = null;

        //For cached dll
        private readonly List<string> methodNames = new List<string>(){ "NeedToShowSetupPreview", "UIData", "ActionData", "SetRefreshCallback" };
        /// <summary>
        /// Stays null until a load succeeds and is reset to null when a load fails, which is what
        /// each public call tests first.
        /// </summary>
        private Dictionary<string, MethodInfo> methods = null;
        private object realObject = null;

        ~SetupPreviewHandler()
        {
            methods = null;
            realObject = null;
        }

        private void CheckSetupPreviewMetadataByAppId(string appid)
        {
            try
            {
                ApplicationInfo appInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplication(appid);
                // If appInfo is null, `?.` gives null and the flag test fails; an exception from
                // the lookup only reaches the logging catch.
                metadataValue = appInfo?.Metadata[SETUP_PREVIEW_METADATA_KEY];
                // String equality is ordinal and case-sensitive, so "True" does not enable the
                // preview.
                if (metadataValue == "true")
                {
                    HasSetupPreview = true;
                    FSLogger.DebugC("[%s1] includes [%s2]", appid, metadataValue);

                    setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(appInfo.PackageId);
                    FSLogger.DebugC("ROOT path: %s1", setupPreviewPkgRootPath);
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("no data this service %s1: %s2", appid, e.Message);
            }
        }
        /// <summary>
        /// Returns true only when the store-ID lookup finds the flag set to "true"; a missing app
        /// or any exception yields false.
        /// </summary>
        private bool CheckSetupPreviewMetadata(string storeId)
        {
            try
            {
                ApplicationInfo appInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(storeId);
                metadataValue = appInfo?.Metadata[SETUP_PREVIEW_METADATA_KEY];
                if (metadataValue == "true")
                {
                    HasSetupPreview = true;
                    FSLogger.DebugC("[%s1] includes [%s2]", storeId, metadataValue);

                    setupPreviewPkgRootPath = PackageManagerAgent.GetInstance().Path(appInfo.PackageId);
                    FSLogger.DebugC("ROOT path: %s1", setupPreviewPkgRootPath);
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("no data this service %s1: %s2", storeId, e.Message);
            }
            return false;
        }

        private bool LoadSetupPreview()
        {
            if (HasSetupPreview && !string.IsNullOrEmpty(metadataValue) && !string.IsNullOrEmpty(setupPreviewPkgRootPath))
            {
                try
                {
                    // For example, a root of "/pkg" gives "/pkg/shared/res/SetupPreview.dll".
                    string fSPath = setupPreviewPkgRootPath + "/shared/res/SetupPreview.dll";

                    // A new dictionary on each load keeps a second load from hitting duplicate
                    // keys left by the first.
                    methods = new Dictionary<string, MethodInfo>();
                    // A null result makes GetType throw, and the catch then treats the load as
                    // failed.
                    realObject = AssemblyLoader.CreateByName(fSPath, SETUP_PREVIEW_TYPE) as object;
                    foreach (MethodInfo method in realObject.GetType().GetMethods())
                    {
                        // Two public methods with the same name make Add throw, which also fails
                        // the whole load.
                        methods.Add(method.Name, method);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception  %s1: %s2", storeId, e.Message);
                    methods = null;
                    realObject = null;
                    return false;
                }
            }
            else
            {
                FSLogger.DebugC("%s1 Invalid SetupPreview data, %s2, %s3, %s4", 
                    storeId, HasSetupPreview ? "T" : "F", metadataValue, setupPreviewPkgRootPath);
                return false;
            }
        }

        public bool NeedToShowSetupPreview()
        {
            bool result = false;

            try
            {
                // Throwing sends a missing load into the same catch as invoke failures, so the
                // result stays false.
                if (methods == null)
                {
                    throw new NullReferenceException("  " + storeId + " no method info");
                }

                FSLogger.DebugC("%s1", methodNames[0]);
                object rst = methods[methodNames[0]].Invoke(realObject, null);
                // A null return gives false; a non-bool return makes the cast throw, which also
                // leaves false.
                result = rst != null && (bool)rst;
                FSLogger.DebugC("Result: %s1  [%s2]", storeId, result ? "T" : "F");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("MESSAGE  %s1:%s2", storeId, e.Message);
            }
            return result;
        }

        public void UIData(out Dictionary<string, string> uiData)
        {
            try
            {
                if (methods == null)
                {
                    throw new NullReferenceException("no method info");
                }
                // Reflection writes the target method's single out argument back into path[0].
                object[] path = new object[1];
                methods[methodNames[1]].Invoke(realObject, path);
                // If the value is not a Dictionary<string, string>, uiData is null and the loop
                // throws, so the catch returns an empty dictionary.
                uiData = path[0] as Dictionary<string, string>;
                foreach (KeyValuePair<string, string> pair in uiData)
                {
                    FSLogger.DebugC("  [%s1 : %s2]", pair.Key, pair.Value);
                }
            }
            catch (Exception e)
            {
                 FSLogger.Error(e);
                uiData = new Dictionary<string, string>();
            }
        }

        public void ActionData(out string actionType, out string application, out Dictionary<string, string> payload)
        {
            try
            {
                if (methods == null)
                {
                    throw new NullReferenceException("no method info");
                }
                // The three slots receive the target's out arguments in the order action type,
                // application, payload.
                object[] data = new object[3];
                methods[methodNames[2]].Invoke(realObject, data);
                actionType = (string)data[0];
                application = (string)data[1];
                payload = (Dictionary<string, string>)data[2];
                FSLogger.DebugC("  ActionType: [%s1]", actionType);
                FSLogger.DebugC("  Application to Launch: [%s1]", application);
                // A null payload makes this loop throw, so all three outputs become null even when
                // the first two were read.
                foreach (KeyValuePair<string, string> pair in payload)
                {
                    FSLogger.DebugC("  [%s1 : %s2]", pair.Key, pair.Value);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                actionType = null; application = null; payload = null;
            }
        }

        public void SetRefreshCallback(Action callback)
        {
            try
            {
                if (methods == null)
                {
                    throw new NullReferenceException("no method info");
                }
                FSLogger.DebugC("");
                object[] path = new object[1] { callback };
                // If the loaded type has no method with this name, the dictionary lookup throws
                // and the error is only logged; the callback is then never registered.
                methods[methodNames[3]].Invoke(realObject, path);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
