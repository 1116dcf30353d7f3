/*
 * Implements the remove entry of a launcher tile's context menu. On selection it classifies the
 * component as web app, TvPlus or source, and stops with a toast if TvPlus is inactive. Otherwise
 * it resolves a display title and shows a confirmation box. The box's callbacks perform the
 * action: OnOk reports and removes the component, OnDisable turns TvPlus off and removes the tile
 * only if that succeeds, and OnCancel does nothing. The component given to the constructor is used
 * by all of these steps.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using System.Web;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Application;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Logger;
using Tizen.TV.System;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class LauncherMenuRemove : MenuItem
    {
        private string launcherType;
        private Component component = null;
        /// <summary>
        /// Filled by SetRemoveTitle just before the popup is built. For tiles that are not web apps
        /// it stays null when the UI JSON cannot be read.
        /// </summary>
        private string removeTitle = null;

        public LauncherMenuRemove(Component comp, string launcherType)
        {
            this.component = comp;
            this.VoiceType = VoiceMenuType.Custom;
            this.launcherType = launcherType;
        }

        /// <summary>
        /// Steps run in this order: report the delete, invoke the "removed_by_user" service with
        /// the component id, remove the component from the app list, then show the removal toast.
        /// </summary>
        protected void OnOk()
        {
            KPIManager.SendDeleteLauncher(component);

            ///
            /// Service Manager
            ///
            Dictionary<string, string> kList = new Dictionary<string, string>();
            kList.Add("ComponentID", component.ID);
            Singleton<ServiceManager>.GetInstance().InvokeService("removed_by_user", kList, null);

            AppListManager.GetInstance().RemoveComponent(component.ID);

            FSLogger.DebugC("%s1 RemoveComponent Done", component.ID);

            ToastPopup toastPopup = new ToastPopup(ResourceBaseComponent.ToastPopupMessage(ResourceBaseComponent.MessageType.RemoveTile));
            toastPopup.Show();
        }

        protected void OnCancel()
        {
        }

        /// <summary>
        /// Used only as the Disable button's callback for TvPlus tiles. If the API is unavailable,
        /// or switching off fails, it only logs an error and the tile stays.
        /// </summary>
        protected void OnDisable()
        {
            ITVPlus tvplusApi = HybridcastAPIFactory.GetTVPlusAPI();
            if (tvplusApi == null)
            {
                FSLogger.ErrorC("HybridcastAPIFactory.GetTVPlusAPI() returned NULL");
                return;
            }

            ///
            /// [Sharing][CoBA][V1.7][Request] Refresh List after event
            if (tvplusApi.SetTVPlusOnOff(false))
            {
                KPIManager.SendDisableTVPlus(component);
                AppListManager.GetInstance().RemoveComponent(component.ID);

                FSLogger.DebugC("%s1 RemoveComponent Done", component.ID);

                ToastPopup toastPopup = new ToastPopup(ResourceBaseComponent.ToastPopupMessage(ResourceBaseComponent.MessageType.DisableTile));
                toastPopup.Show();
            }
            else
            {
                FSLogger.ErrorC("Failed to SetTVPlusOnOff");
            }
        }

        /// <summary>
        /// When CheckExceptionCase returns true no popup is shown. base.OnSelected runs on both
        /// paths.
        /// </summary>
        public override void OnSelected()
        {
            ResourceBaseComponent.AppType type = ComponentAppType();

            if ( CheckExceptionCase(type) == false )
            {
                SetRemoveTitle(type);
                ShowRemoveTilePopup(type);
            }

            base.OnSelected();
        }

        public override void Update()
        {
            Title = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.MenuRemove);
        }

        /// <summary>
        /// The class-id test comes first, so a web app whose instance id is TVPLUS is still
        /// FSWebApp. The instance-id match ignores case, so "tvplus" also counts as TvPlus.
        /// </summary>
        private ResourceBaseComponent.AppType ComponentAppType()
        {
            if (component.ClassID == "d/webapp") {
                return ResourceBaseComponent.AppType.FSWebApp;
            } else if (string.Compare(component.InstanceID, "TVPLUS", CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0) {
                return ResourceBaseComponent.AppType.TvPlus;
            } else {
                return ResourceBaseComponent.AppType.Source;
            }
        }

        /// <summary>
        /// Web apps start from the instance id and take the preview data's "title" only when it is
        /// not blank, so their title is never left empty. Other types read "title" from the current
        /// element's UI JSON and fall back to null on any exception.
        /// </summary>
        private void SetRemoveTitle(ResourceBaseComponent.AppType type)
        {
            if (type == ResourceBaseComponent.AppType.FSWebApp)
            {
                removeTitle = component.InstanceID;//default iid

                PreviewManager pm = new PreviewManager();
                string jsonStr = pm.Data(removeTitle);
                // When there is no preview data, the instance id stays as the title.
                if (jsonStr != null)
                {
                    using (JsonMap jsonMap = new JsonMap())
                    {
                        jsonMap.Parse(jsonStr);
                        String[] jsonKeys =
                        {
                            "title"
                        };
                        foreach (String jsonKey in jsonKeys)
                        {
                            FSLogger.DebugC("PARSING: %s1", jsonKey);
                            string _jsonValue = jsonMap.GetValueStr(jsonMap.GetNode(jsonKey));
                            if (!String.IsNullOrWhiteSpace(_jsonValue))
                            {
                                removeTitle = _jsonValue;
                            }
                        }
                    }
                }
            }
            else // Source, TvPlus
            {
                using (JsonMap jsonMap = new JsonMap())
                {
                    try
                    {
                        String jsonStr = component.CurrentElement.UIJson;
                        jsonMap.Parse(jsonStr);
                        removeTitle = jsonMap.GetValueStr(jsonMap.GetNode("title"));
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                        removeTitle = null;
                    }

                }
            }
        }

        /// <summary>
        /// Returns true only for TvPlus while the TvPlusActive config reads 0, after showing the
        /// restoring toast. The caller then skips the title and the popup.
        /// </summary>
        private bool CheckExceptionCase(ResourceBaseComponent.AppType type)
        {
            if (type == ResourceBaseComponent.AppType.TvPlus)
            {
                int isActive = 0;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TvPlusActive, out isActive);

                if (isActive == 0)
                {
                    ToastPopup toastPopup = new ToastPopup(ResourceBaseComponent.ToastPopupMessage(ResourceBaseComponent.MessageType.RestoringTvPlus));
                    toastPopup.Show();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Web apps and sources get Remove and Cancel, with focus on Cancel at index 1. TvPlus gets
        /// Disable inserted between them when login is not enforced or the user is logged in. Its
        /// focus goes to the last button, Cancel, which is index 2 with three buttons and index 1
        /// with two. A type that matches no case leaves buttons null and focus at 0.
        /// </summary>
        private void ShowRemoveTilePopup(ResourceBaseComponent.AppType type)
        {
            List<MessageBox.Button> buttons = null;
            int focusIndex = 0;
            string strBtnRemove = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnRemove);
            string strBtnDisable = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnDisable);
            string strBtnCancel = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.BtnCancel);

            bool sso_login = false;

            switch (type)
            {
                case ResourceBaseComponent.AppType.FSWebApp:
                case ResourceBaseComponent.AppType.Source:
                    buttons = new List<MessageBox.Button> { new MessageBox.Button(strBtnRemove, OnOk), new MessageBox.Button(strBtnCancel, OnCancel) };
                    focusIndex = 1;
                    break;
                case ResourceBaseComponent.AppType.TvPlus:
                    buttons = new List<MessageBox.Button> { new MessageBox.Button(strBtnRemove, OnOk), new MessageBox.Button(strBtnCancel, OnCancel) };

                    if (SsoUtil.CheckEnforceLogin() == false || SsoUtil.IsLogin() == true)
                    {   ///
                        /// [Wall][Refresh] If click the "Disable" item, the "Remove" item is focused
                        sso_login = true;
                        buttons.Insert(1, new MessageBox.Button(strBtnDisable, OnDisable));
                    }

                    focusIndex = buttons.Count - 1;
                    break;
                default:
                    FSLogger.DebugC("Need to set type!");
                    break;
            }

            string app_id = component.InstanceID;
            if (component.ClassID == "org.tizen.browser")
            {
                app_id = component.ClassID;     ///
                                                /// if web browser, change instance id to class id
                                                /// 
            }
            FSLogger.DebugC("remove TILE : [%s1 | %s2]", FSLogger.GetEnumName(type), removeTitle);
            // For TvPlus, the message uses TvPlus2 when Disable is offered and TvPlus1 when it is
            // not; other types are passed through unchanged.
            MessageBox removeTitlePopup = new MessageBox(null, ResourceBaseComponent.MessageBoxContent((type == ResourceBaseComponent.AppType.TvPlus ? sso_login ? ResourceBaseComponent.AppType.TvPlus2 : ResourceBaseComponent.AppType.TvPlus1 : type), ResourceBaseComponent.MessageType.RemoveTile, removeTitle), buttons, focusIndex, DimType.FullScreen);
            string imagePath = ResourceBaseComponent.ImagePath(type);
            // The image is set only when the type has a path that is not blank.
            if (!string.IsNullOrWhiteSpace(imagePath))
                removeTitlePopup.SetImage(imagePath);
            removeTitlePopup.Show();
        }
    }
}
