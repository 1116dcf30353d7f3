/*
 * Shows a provider-setup preview inside the live-TV setup layer and opens a setup app when it is
 * selected. Visibility needs MBR support and provider settings from SourceManager plus two flags
 * taken from config strings. The constructor registers for both config keys, reads their current
 * values to set the flags, then computes Visible. OnChange updates the flag for the key that
 * changed and refreshes visibility, elements and item only when the updater returns true.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public partial class CompOnNowSetupPreview : Component, IConfigStrListener
    {
        public const string CLASS_ID = "s/livetv.setup_layer.preview";
        /// <summary>
        /// Both flags start true and are overwritten in the constructor before the first
        /// UpdateSetUpVisible call.
        /// </summary>
        private bool isServiceProviderOn { get; set; } = true;
        private bool isValidProviderSetupStatus { get; set; } = true;

        public CompOnNowSetupPreview(Component parent, string instanceID) : base(parent, CLASS_ID, instanceID)
        {
            Elements = new Element[] { new OnNowSetupPreviewElement(this) };
            this.CurrentElement = Elements[0];
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TV_SERVICE_PROVIDER, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.TV_SERVICE_PROVIDER_SETUP_STATUS, this);
            string serviceProvider;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TV_SERVICE_PROVIDER, out serviceProvider);
            // The value just read through the out parameter is passed straight to its updater, and
            // the updater's return value is ignored here.
            UpdateServiceProvider(serviceProvider);
            string setupStatus;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TV_SERVICE_PROVIDER_SETUP_STATUS, out setupStatus);
            UpdateProviderSetupStatus(setupStatus);
            // Visible is computed once both flags are set; no element or item refresh is issued
            // from the constructor.
            UpdateSetUpVisible();
        }

        /// <summary>
        /// Unregisters the two config keys registered in the constructor.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            FSLogger.DebugC(ID);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.TV_SERVICE_PROVIDER, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.TV_SERVICE_PROVIDER_SETUP_STATUS, this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompOnNowSetupPreview(parent, instanceId);
        }

        /// <summary>
        /// After the base handling, launches the setup app with a bundle whose type is
        /// PROVIDER_RECOMMEND_SETUP, passing false as the third argument.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            Dictionary<string, string> bundle = new Dictionary<string, string>()
            {
                {"type", "PROVIDER_RECOMMEND_SETUP" }
            };
            AppLauncher.LaunchApp("com.quavilor.tv.wizard", bundle, false);
        }

        /// <summary>
        /// Each handled key goes to its own updater, and a true result triggers UpdateSetUpVisible,
        /// UpdateElements and UpdateItem in that order. Any other key matches no case and is only
        /// logged.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("%s1: %s2", FSLogger.GetEnumName(key), changedValue);
            switch (key)
            {
                case FSConfigAdapter.StrKey.TV_SERVICE_PROVIDER:
                    if (UpdateServiceProvider(changedValue))
                    {
                        UpdateSetUpVisible();
                        UpdateElements();
                        UpdateItem();
                    }
                    else
                    {
                        FSLogger.DebugC("isServiceProviderOn is not changed. isServiceProviderOn: %s1", isServiceProviderOn ? "T" : "F");
                    }
                    break;
                case FSConfigAdapter.StrKey.TV_SERVICE_PROVIDER_SETUP_STATUS:
                    if (UpdateProviderSetupStatus(changedValue))
                    {
                        UpdateSetUpVisible();
                        UpdateElements();
                        UpdateItem();
                    }
                    else
                    {
                        FSLogger.DebugC("isValidProviderSetupStatus is not changed. isValidProviderSetupStatus: %s1", isValidProviderSetupStatus ? "T" : "F");
                    }
                    break;
            }
        }

        /// <summary>
        /// All four conditions must hold. Visible is assigned on every call, with no check for
        /// change.
        /// </summary>
        private void UpdateSetUpVisible()
        {

            if (Core.Manager.SourceManager.GetInstance().IsMbrSupported()
                && Core.Manager.SourceManager.GetInstance().HasProviderSetting()
                && isServiceProviderOn
                && isValidProviderSetupStatus)
                Visible = true;
            else
                Visible = false;
        }

        /// <summary>
        /// Only "only_support_zipcode" clears the flag; any other value, null included, sets it.
        /// Example: the flag is true and "only_support_zipcode" arrives, so it becomes false and
        /// true is returned. The same value again leaves it false and returns false.
        /// </summary>
        private bool UpdateProviderSetupStatus(string setupStatus)
        {
            bool prevStatus = isValidProviderSetupStatus;
            FSLogger.InfoC("setupStatus: %s1", setupStatus);

            switch (setupStatus)
            {
                case "only_support_zipcode":
                    isValidProviderSetupStatus = false;
                    break;
                default:
                    isValidProviderSetupStatus = true;
                    break;
            }
            return prevStatus == isValidProviderSetupStatus ? false : true;
        }
    }

    public class OnNowSetupPreviewElement : Element
    {
        public OnNowSetupPreviewElement(Entity entity) : base(entity)
        {
        }

        /// <summary>
        /// UIJson is regenerated from ResourceSetupPreview on every Update.
        /// </summary>
        public override void Update()
        {

            this.UIJson = ResourceSetupPreview.GenerateServiceProviderSetupPreview();
        }
    }
}
