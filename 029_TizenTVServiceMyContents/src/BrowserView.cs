/*
 * Builds and runs the main browsing screen of the content app. InitializeComponents hangs one root
 * layout, bgLayout, under the app's root parent and gives it four child slots: head, folder path,
 * content and foot. Sub-views are rendered into those slots. The folder path slot holds either a
 * smart view or a folder path view, depending on the device type. A loading spinner is layered
 * over the content slot. Visibility follows the "ShowMain" and "HideMain" events. RenderView must
 * run before the loading, update and destroy methods, because they rely on the layouts it creates.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace Tizen.TV.Service.MyContents
{
    public class BrowserView : FluxView, IBaseView
    {
        /// <summary>
        /// Root of the whole view tree. Hiding, removing or disposing it affects every slot below
        /// it at once.
        /// </summary>
        private Layout bgLayout;
        private Layout headTitleLayout;
        private Layout folderPathLayout;

        private Layout contentBgLayout;

        private Layout footLayout = null;

        /// <summary>
        /// Created once by renderLoading and kept for the life of the view. The spinner inside it
        /// is created and disposed on each show/hide cycle.
        /// </summary>
        private Layout loadingParentLayout;
        private Loading loading = null;

        /// <summary>
        /// Guards showLoading against stacking a second spinner. It is cleared only by hideLoading.
        /// </summary>
        private bool loadingIsShown = false;

        /// <summary>
        /// Rendered into folderPathLayout, the same slot used by folderPathView. Update keeps only
        /// one of the two active.
        /// </summary>
        private MCSmartView smartView = null;

        /// <summary>
        /// Null until SetContentView is called, so every use goes through the null-conditional
        /// operator.
        /// </summary>
        MCContentViewBase contentView = null;

        MCEditModeView editModeView = null;

        private MCHeadView headView = null;

        private MCFolderPathView folderPathView = null;

        private MCFootView footView = null;

        private float[] color = new float[4];

        /// <summary>
        /// The handlers exist from construction, before RenderView. A "ShowMain" event that arrives
        /// earlier therefore only triggers a layout update, because bgLayout is still null.
        /// </summary>
        public BrowserView()
        {
            // Both handlers are removed again in DestroyView.
            EventMediator.On("HideMain",onHideMainView);
            EventMediator.On("ShowMain",onShowMainView);
        }

        /// <summary>
        /// A null viewInfo skips everything: no components are built and the instance is not
        /// registered globally. A call with no argument therefore leaves the view empty.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            StreamLineLog.Start(11,Interop.Streamline.AnnotateColor.Red, "MainView.RenderView");
            if (viewInfo != null)
            {
                MCGlobal.GetInstance().MainViewInstance = this;
                MCLogger.E("Render MainView!");
                InitializeComponents();
                StreamLineLog.End(11);
            }
            else
            {
                MCLogger.E("viewInfo is null");
            }
        }

        /// <summary>
        /// For a search launch, nothing is made visible; only the layout pass at the end runs. The
        /// content view is re-shown only on smart view devices.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E(" Show Browser View!");

           if (MCLaunchParamters.GetInstance().ParamLaunchType != MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
           {
               if (bgLayout != null)
               {
                   bgLayout.Show();
               }

               MCCommonDefine.DeviceType deviceType = MCLaunchParamters.GetInstance().DeviceType;
               if (MCCommonFunction.IsSmartViewDevice(deviceType) == true)
               {
                    if (contentBgLayout != null)
                    {  
                        contentView?.ShowView();
                    }
               }
           }

            // Runs in every branch, so any visibility change above is laid out from the root.
            MCCommonFunction.UpdateLayout(MCLayoutControl.GetRootParent());

            MCLogger.E("Show Browser View end!");

        }


        #region  EventHanle
        private void onShowMainView(object o)
        {
            ShowView();
        }

        /// <summary>
        /// Unlike ShowView, this hides bgLayout and the content view on every device type and
        /// launch type.
        /// </summary>
        private void onHideMainView(object o)
        {
            StreamLineLog.Start(110, Interop.Streamline.AnnotateColor.Red, "MainView.onHideMainView");
            MCLogger.E("Hide main View!");
            if (bgLayout != null)
            {
                bgLayout.Hide();
            }

            contentView?.HideView();

            MCCommonFunction.UpdateLayout(MCLayoutControl.GetRootParent());
            MCLogger.E("hide end");

            StreamLineLog.End(110);
        }

        #endregion


        public void HideView(ViewInfo viewInfo = null)
        {
        }

        /// <summary>
        /// Unregisters the event handlers first, so a late show or hide event cannot reach layouts
        /// that are disposed below.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {

            MCLogger.E("destroy browser view!");
            {
                EventMediator.Remove("HideMain", onHideMainView);
                EventMediator.Remove("ShowMain", onShowMainView);

                if (headView != null)
                {
                    headView.DestroyView();
                }

   
                if (footView != null)
                {
                    footView.DestroyView();
                }


                // bgLayout is detached from the root parent before it is disposed, and the global
                // flag records that the browser no longer exists.
                MCLayoutControl.GetRootParent()?.Remove(bgLayout);
                bgLayout.Dispose();
                MCAppStatus.GetInstance().IsContentBrowserExist = false;
            }
        }

        /// <summary>
        /// Restores focus to the widget recorded in viewInfo. If nothing was recorded, focus is
        /// left unchanged.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo = null)
        {
            MCLogger.E("ResumeView!");

            if (viewInfo != null && viewInfo.currentViewInfo != null)
            {
                MCLogger.E("ResumeView! focusid: [" + viewInfo.currentViewInfo.focusWidgetID + "]");
                FluxView w = viewInfo.currentViewInfo.FocusWidget;
                if (w != null)
                {
                    SAFFocusMgr.GetInstance().SetFocus(w);
                }
            }
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.E("PauseView!");
        }

        /// <summary>
        /// Order matters: createBgLayout must come first, because the head and smart views render
        /// into its slots. renderLoading needs contentBgLayout. On other devices, the folder path
        /// view and the foot view are left for CreateFolderPathView and CreateFootView to build
        /// later.
        /// </summary>
        public void InitializeComponents()
        {
            MCLogger.E("InitializeComponents!");

            createBgLayout();

            createHeadView();

            if (MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType) == true)
            {
                createSmartView();
            }
            else {
                MCLogger.E("create folder path in delay for perf");
            }

            renderLoading();

            MCLogger.E("InitializeComponents end");
        }

        /// <summary>
        /// Children are added in order head, folder path, content, foot, with unit heights 16, 10,
        /// 90 and 20. Only the content and foot slots carry weights (90 and 20).
        /// </summary>
        private void createBgLayout()
        {
            bgLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR)
            {
                Name = "MycontentLayout",
            };
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
            bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.LayoutParam.Rearrange = RearrangeRules.RA_RULE_NEED_REARRANGE;
            MCLayoutControl.GetRootParent()?.Add(bgLayout);

            headTitleLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR);

            headTitleLayout.UnitSizeHeight = 16;
            headTitleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
            bgLayout.Add(headTitleLayout);


            folderPathLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR);
            folderPathLayout.Name = "folderPathLayout";

            folderPathLayout.UnitSizeHeight = 10;
            folderPathLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
            bgLayout.Add(folderPathLayout);


            // A static layout, so the loading parent added by renderLoading can be raised above
            // whatever else the slot holds.
            contentBgLayout = new Layout(LayoutTypes.LAYOUT_TYPE_STATIC);
            contentBgLayout.Name = "contentBgLayout";

            contentBgLayout.UnitSizeHeight = 90;
            contentBgLayout.LayoutParam.Weight = 90;
            contentBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_ASSIGNED_SIZE;
            contentBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
            bgLayout.Add(contentBgLayout);


            footLayout = new Layout(LayoutTypes.LAYOUT_TYPE_HORIZONTAL);
            footLayout.Name = "footLayout";

            footLayout.UnitSizeHeight = 20;
            footLayout.LayoutParam.Weight = 20;
            footLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_ASSIGNED_SIZE;
            footLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
            footLayout.LayoutParam.Padding.Right = 10;
            footLayout.LayoutParam.Padding.Left = 10;
            footLayout.LayoutParam.Padding.Bottom = 7;
            bgLayout.Add(footLayout);
        }

        /// <summary>
        /// Requires loadingParentLayout from renderLoading. The spinner is sized 12 by 12 units.
        /// </summary>
        private void createLoading()
        {

            MCLogger.E("createLoading");

            loading = new Loading("C_Loading_01");
            loading.UnitSize = new UnitSize(12, 12);

            loadingParentLayout.Add(loading);
        }

        /// <summary>
        /// Idempotent: the parent layout is created and attached to contentBgLayout only on the
        /// first call.
        /// </summary>
        private void renderLoading()
        {
            if (loadingParentLayout == null)
            {
                loadingParentLayout = new Layout(LayoutTypes.LAYOUT_TYPE_LINEAR);
                loadingParentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
                loadingParentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RES_POL_FILL_TO_PARENT;
                loadingParentLayout.LayoutParam.Align = Aligns.ALIGN_CENTER;
                contentBgLayout.Add(loadingParentLayout);
            }
        }


        /// <summary>
        /// Returns at once while a spinner is already up. With clearFocus set, the current focus is
        /// dropped before the spinner appears.
        /// </summary>
        public void showLoading(bool clearFocus = false)
        {
            StreamLineLog.Start(205,Interop.Streamline.AnnotateColor.Red,"MainView.showLoading");

            if (loadingIsShown == true)
            {
                MCLogger.E("loading is already being shown, return");

                return;
            }

            MCLogger.E($" clearFocus = [{clearFocus}]");

            try
            {
                if (clearFocus == true)
                {
                    MCLogger.E("clear focus when show loading");
                    SAFFocusMgr.GetInstance().ClearFocus();
                }

                // The spinner is disposed by hideLoading, so each new show after a hide builds a
                // fresh one.
                if (loading == null)
                {
                    createLoading();
                }


                loading.Show();
                // The parent is raised first, then the spinner, so both end up above the other
                // children of contentBgLayout.
                loadingParentLayout.RaiseToTop();
                loading.RaiseToTop();
                MCCommonFunction.UpdateLayout(contentBgLayout);
                // Set only after every step succeeded. If an exception is caught, the flag stays
                // false and the next call tries again.
                loadingIsShown = true;
            }
            catch (Exception e)
            {
                MCLogger.E(" error: [" + e.Message + "]");
            }

            StreamLineLog.End(205);
            MCLogger.E("showLoading end");
        }

        /// <summary>
        /// Disposes the spinner rather than just hiding it. When no spinner exists, neither the
        /// field nor the flag changes.
        /// </summary>
        public void hideLoading()
        {
            MCLogger.E("hideLoading !!");

            try
            {
                if (loading != null)
                {
                    loading.HideWithDisappearAnimation();
                    MCUtility.GetInstance().ComponentDispose(loading);
                    loading = null;
                    loadingIsShown = false;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("hideLoading error: [" + e.Message + "]");
            }

            MCLogger.End("");
        }


        private void createHeadView()
        {
            MCLogger.E("To create headView");
            StreamLineLog.Start(14,Interop.Streamline.AnnotateColor.Red,"MainView.CreateHeadView");
            headView = new MCHeadView(headTitleLayout);
            headView.RenderView();
            StreamLineLog.End(14);
        }

        /// <summary>
        /// Must run after createBgLayout. A second call replaces the reference without destroying
        /// the earlier view.
        /// </summary>
        public void CreateFolderPathView()
        {
            MCLogger.E("To create folderPath view");
            folderPathView = new MCFolderPathView(folderPathLayout);
            folderPathView.RenderView();
        }
        /// <summary>
        /// The foot buttons are rendered for the device type known at the moment of the call.
        /// </summary>
        public void CreateFootView()
        {

            MCLogger.E("To create foot view");
            footView = new MCFootView(footLayout);
            footView.RenderView(MCLaunchParamters.GetInstance().DeviceType);
        }

        private void createSmartView()
        {
            smartView = new MCSmartView(folderPathLayout);
            smartView.RenderView();
        }

        /// <summary>
        /// Switches the folder path slot by device type. On a smart view device, the path is
        /// cleared and hidden, and a smart view is created if missing. Otherwise the smart view is
        /// destroyed and the path shown again.
        /// </summary>
        public void Update()
        {
            MCLogger.E("MainView Update");

            MCCommonDefine.DeviceType deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_NONE;
            deviceType = MCLaunchParamters.GetInstance().DeviceType;

            headView?.UpdateDeviceMemoryInfor();
      
            if (MCCommonFunction.IsSmartViewDevice(deviceType) == true)
            {
                folderPathView?.clearAllPath();
                folderPathView?.HideView();
                if (smartView == null)
                {
                    createSmartView();
                }
            }
            else
            {
                if (smartView != null)
                {
                    smartView.DestroyView();
                    smartView = null;
                }

                folderPathView?.ShowView();
                if (!MCGlobal.GetInstance().IsFirstLaunch)
                {
                    // Outside the first launch, CreateFootView must already have run, because
                    // footView is used here without a null check.
                    footView.UpdateButton(deviceType, true);
                }
            }

            MCLogger.E("Update end");
        }

        public void UpdateHeadText()
        {
            MCLogger.E("MainView Update head text");

            headView?.UpdateHeaderText();
        }

        public Layout GetContentBgView()
        {
            return contentBgLayout;
        }

        public MCHeadView GetHeadView()
        {
            return headView;
        }

        public MCFolderPathView GetFolderPathView()
        {
            return folderPathView;
        }

        public MCFootView GetFootView()
        {
            return footView;
        }

        public MCSmartView GetSmartView()
        {
            return smartView;
        }

        public MCContentViewBase GetContentView()
        {
            return contentView;
        }


        /// <summary>
        /// ShowView and onHideMainView act on the view given here.
        /// </summary>
        public void SetContentView(MCContentViewBase view)
        {
            contentView = view;
        }

        /// <summary>
        /// The setter logs each assignment, including null.
        /// </summary>
        public MCEditModeView EditModeView
        {
            get {return editModeView;}
            set { MCLogger.E("EditModeView MainView");editModeView = value;}
        }


        public Layout GetFootLayout()
        {
            return footLayout;
        }

        public Layout GetFolderPathLayout()
        {
            return folderPathLayout;
        }



        
    }
}
