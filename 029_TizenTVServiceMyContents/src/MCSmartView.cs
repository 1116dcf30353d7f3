/*
 * Tab bar that lets the user pick photos, videos or music on a smart-view source, then navigates
 * to the matching content view. RenderView builds a full-size box inside the parent layout, puts
 * the three-item tab in it and focuses the tab matching the launch filter type. Each focus change
 * to a different tab arms or re-arms a one-second timer; its callback logs the time spent on the
 * previous type and then routes to the chosen view. Multi-selection events hide and show the tab,
 * and DestroyView undoes the subscriptions and UI added here.
 */
using System;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public class MCSmartView : FluxView
    {
        /// <summary>
        /// Must be supplied to the constructor before RenderView, AddTabView or RemoveTabView run,
        /// since each of them adds to or removes from it.
        /// </summary>
        private Layout parentLayout = null;
        private Tab smartViewTab = null;
        private Layout bgLayout = null;

        /// <summary>
        /// Holds at most one pending navigation timer and is null when none is armed. It is created
        /// on a tab change and disposed by stopTimer.
        /// </summary>
        private Timer requestDataTimer = null;
        /// <summary>
        /// True between the enter and exit multi-selection events; while true, the tab's label is
        /// not spoken.
        /// </summary>
        private bool editFlag = false;
        /// <summary>
        /// currentType is the text of the focused tab, and contentType is the type last navigated
        /// to. lastType is a copy of contentType taken at each focus change and picks which start
        /// time the KPI log measures from.
        /// </summary>
        private string currentType = "";
        private string contentType = "";

        /// <summary>
        /// Hold the start time of the last navigation to each type; sendSmartViewKPIlog copies one
        /// of them into pageStartTime.
        /// </summary>
        private DateTime photoStartTime;
        private DateTime videoStartTime;
        private DateTime musicStartTime;
        private DateTime pageStartTime;

        private string photoStartTimeStr = "";
        private string videoStartTimeStr = "";
        private string musicStartTimeStr = "";

        private String lastType = "";
        public MCSmartView(Layout parent = null)
        {
            // DestroyView removes these two subscriptions.
            EventMediator.On("EnterMultiSelection", smartViewEnterEdit);
            EventMediator.On("ExitMultiSelection", smartViewExitEdit);
            // get layout
            parentLayout = parent;
        }

        public void smartViewEnterEdit(object o)
        {
            MCLogger.E("smartViewEnterEdit");
            editFlag = true;
            HideView();
        }

        public void smartViewExitEdit(object o)
        {
            MCLogger.E("smartViewExitEdit");
            editFlag = false;
            ShowView();
        }

        private void CreatebgLayout()
        {
            // The box exists only to hold the tab, so AddTabView and RemoveTabView can detach and
            // reattach both as one unit.
            bgLayout = new Layout(LayoutTypes.VERTICAL_BOX);
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            bgLayout.LayoutParam.Align = Aligns.CENTER;
            bgLayout.LayoutParam.Padding.Left = 0;
            parentLayout.Add(bgLayout); // only used to control the tab and list's position
        }

        public void RenderView()
        {
            MCLogger.E("RenderView");
            // The folder path view is removed while smart view is shown and added back in
            // DestroyView.
            MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();
            // Order matters: bgLayout must exist before createSmartViewTab adds the tab to it.
            CreatebgLayout();
            createSmartViewTab();
            // Raised so that the first navigation from the timer callback adds a history entry and
            // later navigations replace it.
            MCGlobal.GetInstance().SmartViewFirstEnterFlag = true;

            string filterByType = MCLaunchParamters.GetInstance().FilterByType;
            MCLogger.E("Rend smartView filterByType: " + filterByType);
            // Any filter type other than video or music, including unknown ones, focuses the photo
            // tab.
            if (filterByType.Equals("CONTENT-VIDEO"))
            {
                currentType = TextResources.TextResources.Resources.COM_SID_VIDEOS; //tab will be set to video when enter SmartView
                smartViewTab.SetFocusTo((int)TextResources.TextResources.SmartViewTabType.VIDEO);
            }
            else if (filterByType.Equals("CONTENT-MUSIC"))
            {
                currentType = TextResources.TextResources.Resources.COM_TV_SID_MUSIC; //tab will be set to music when enter SmartView
                smartViewTab.SetFocusTo((int)TextResources.TextResources.SmartViewTabType.MUSIC);
            }
            else
            {
                currentType = TextResources.TextResources.Resources.COM_SID_PHOTOS; //tab will be set to photo when enter SmartView
                smartViewTab.SetFocusTo((int)TextResources.TextResources.SmartViewTabType.PHOTO);
            }
        }

        private void createSmartViewTab()
        {
            MCLogger.E("createSmartViewTab");
            // The tab labels double as type keys: OnTabItemChanged and the timer callback compare
            // the focused item's main text against these same resource strings.
            smartViewTab = new Tab("P_TabH_01");
            smartViewTab.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            smartViewTab.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            smartViewTab.Name = "SmartView_Tab";
            smartViewTab.TabEvent += OnTabItemChanged;
            smartViewTab.FocusGained += onTabFocusGained;
            smartViewTab.Focusable = false;
            smartViewTab.AddTabItem(new Tab.TabItemData(TextResources.TextResources.Resources.COM_SID_PHOTOS, "", "C_TextTileSingleLine_01"));
            smartViewTab.AddTabItem(new Tab.TabItemData(TextResources.TextResources.Resources.COM_SID_VIDEOS, "", "C_TextTileSingleLine_01"));
            smartViewTab.AddTabItem(new Tab.TabItemData(TextResources.TextResources.Resources.COM_TV_SID_MUSIC, "", "C_TextTileSingleLine_01"));
            bgLayout.Add(smartViewTab);
            MCCommonFunction.UpdateLayout(parentLayout);
            MCLogger.E("Rend smartView tab id:  " + smartViewTab.ID.ToString());
        }

        private void OnTabItemChanged(object sender, Tab.TabEventArgs e)
        {
            // Only focus events matter. e.data holds the previously focused item at index 0 and
            // the newly focused one at index 1, and either may be missing.
            if (e.EventType == Tab.EventTypes.OnFocused)
            {
                MCLogger.E("OnTabItemChanged");
                // Copied before the same-tab check, so lastType follows the last navigated type
                // even when no timer gets armed.
                lastType = contentType;
                string lastTabType = "";
                if ((((object[])e.data)[0] as Tizen.TV.FLUX.Component.Component) != null)
                {
                    var data = (TextTileSingleLine)((object[])e.data)[0];
                    MCLogger.E("from data: mainText is " + data.MainText + " name is " + data.Name);
                    lastTabType = data.MainText;
                }
                if ((((object[])e.data)[1] as Tizen.TV.FLUX.Component.Component) != null)
                {
                    var data = (TextTileSingleLine)((object[])e.data)[1];
                    MCLogger.E("change to data: mainText is " + data.MainText + " name is " + data.Name);
                    currentType = data.MainText;
                    // Refocusing the same tab does nothing and leaves any pending timer untouched.
                    if(currentType == lastTabType)
                    {
                        MCLogger.E("OnTabItemChanged same tab, return ");
                        return;
                    }
                    MCLogger.E("OnTabItemChanged currentType= " + currentType);
                    // Repeated tab moves reuse the one timer and set its interval again instead of
                    // queuing one navigation per move. The callback reads currentType when it
                    // fires, so only the tab focused at that moment is loaded.
                    if (requestDataTimer == null)
                    {
                        MCLogger.E("OnTabItemChanged timer == null ");
                        requestDataTimer = new Timer(0);
                        requestDataTimer.Interval = 1000;
                        requestDataTimer.Tick += onTimerOutRequestData;
                        requestDataTimer.Start();
                    }
                    else
                    {
                        MCLogger.E("OnTabItemChanged timer update Interval ");
                        requestDataTimer.Interval = 1000;
                    }
                }
            }
        }

        private void onTabFocusGained(object sender, EventArgs e)
        {
            MCLogger.E($"Smartview onTabFocusGained : {e?.ToString()}");
            if (!editFlag)
            {
                // The current tab's label is spoken on focus unless multi-selection is active.
                MCTts.Play(currentType, false);
            }
        }

        private void sendSmartViewKPIlog()
        {
            MCLogger.I("requestData to send KPILogger infor ");
            DateTime pageEndTime = DateTime.Now.ToLocalTime();
            MCLogger.I("SmartView requestData pageEndTime = " + pageEndTime.ToString());
            if (lastType.Equals(TextResources.TextResources.Resources.COM_SID_PHOTOS))
            {
                pageStartTime = photoStartTime;
            }
            else if (lastType.Equals(TextResources.TextResources.Resources.COM_SID_VIDEOS))
            {
                pageStartTime = videoStartTime;
            }
            else if (lastType.Equals(TextResources.TextResources.Resources.COM_TV_SID_MUSIC))
            {
                pageStartTime = musicStartTime;
            }
            // The duration is rounded up to whole seconds: 12.3 s gives sec 12 and du 13, while
            // exactly 12.0 s stays 12. If lastType matches none of the three labels, pageStartTime
            // keeps its earlier value.
            double seconds = (pageEndTime - pageStartTime).TotalSeconds;
            int sec = (int)seconds;
            int du = seconds > sec ? sec + 1 : sec;
            MCLogger.I("SmartView seconds = " + seconds.ToString() + ", sec = " + sec.ToString());
            JsonObject kpiData = new JsonObject();
            kpiData["pp"] = MCLaunchParamters.GetInstance().CalledApp;
            kpiData["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
            kpiData["st"] = pageStartTime.ToString();
            kpiData["et"] = pageEndTime.ToString();
            kpiData["du"] = du.ToString();
            MCKpiLogger.AddEventLog("B_COTNENT", kpiData);
        }

        private bool onTimerOutRequestData(object obj, Timer.TickEventArgs e)
        {
            MCLogger.E("onTimerOutRequestData");
            MCLogger.I("requestData lastType: " + lastType + ", currentType: " + currentType);
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor");
            // A KPI record is sent only when a previous type exists and differs from the new one.
            // The first navigation has an empty lastType, and a tick with the same type sends
            // nothing.
            if (String.IsNullOrEmpty(lastType) && currentType != lastType)
            {
                MCLogger.I("requestData no need to send KPI infor");
            }
            else if(!String.IsNullOrEmpty(lastType) && currentType != lastType)
            {
                sendSmartViewKPIlog();
            }
            // The timer is torn down before navigating, so a later tab change creates a fresh one.
            stopTimer();
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.IsDestroyView = true; // enter photo view, destroy SmartView
            if (MCGlobal.GetInstance().SmartViewFirstEnterFlag)
            {
                MCGlobal.GetInstance().SmartViewFirstEnterFlag = false;
                viewInfo.navigateViewInfo.IsReplaceHistory = false;  // If the view is first enter to, add the view to history
            }
            else
            {
                viewInfo.navigateViewInfo.IsReplaceHistory = true;  // If the view has entered, replace the previous view in history
            }
            // contentType now becomes the previous type that the next focus change copies into
            // lastType.
            contentType = currentType;
            MCLogger.E("SmartView requestData contentType " + contentType);
            // Each branch records its own start time just before navigating, for use in the next
            // KPI duration.
            if (contentType.Equals(TextResources.TextResources.Resources.COM_SID_PHOTOS))
            {
                photoStartTime = DateTime.Now.ToLocalTime();
                photoStartTimeStr = photoStartTime.ToString();
                MCLogger.I("requestData photoStartTime = " + photoStartTime.ToString());
                MCLogger.I("requestData photoStartTimeStr = " + photoStartTimeStr);
                MCRouter.GetInstance().Navigate(nameof(MCPhotoContentView), viewInfo);
                MCLogger.E("SmartView requestData Photo");
            }
            else if (contentType.Equals(TextResources.TextResources.Resources.COM_SID_VIDEOS))
            {
                videoStartTime = DateTime.Now.ToLocalTime();
                videoStartTimeStr = videoStartTime.ToString();
                MCLogger.I("requestData videoStartTime = " + videoStartTime.ToString());
                MCLogger.I("requestData videoStartTimeStr = " + videoStartTimeStr);
                MCRouter.GetInstance().Navigate(nameof(MCVideoContentView), viewInfo);
            }
            else if (contentType.Equals(TextResources.TextResources.Resources.COM_TV_SID_MUSIC))
            {
                musicStartTime = DateTime.Now.ToLocalTime();
                musicStartTimeStr = musicStartTime.ToString();
                MCLogger.I("requestData musicStartTime = " + musicStartTime.ToString());
                MCLogger.I("requestData musicStartTimeStr = " + musicStartTimeStr);
                MCRouter.GetInstance().Navigate(nameof(MCMusicContentView), viewInfo);
            }
            return false;
        }

        private void stopTimer()
        {
            // Does nothing when no timer is armed, so both DestroyView and the tick callback can
            // call it.
            if (requestDataTimer != null)
            {
                requestDataTimer.Stop();
                requestDataTimer.Tick -= onTimerOutRequestData;
                requestDataTimer.Dispose();
                requestDataTimer = null;
            }
        }
        public void ShowView()
        {
            MCLogger.E("showView!");
            // Requires RenderView to have created the tab first.
            smartViewTab.Show();
        }

        public void HideView()
        {
            MCLogger.E("hideView!");
            smartViewTab.Hide();
        }

        public void AddTabView()
        {
            MCLogger.E("AddTabView!");
            // Reattaches the existing box and tab without rebuilding them, then refreshes the
            // parent layout.
            parentLayout.Add(bgLayout);
            MCCommonFunction.UpdateLayout(parentLayout);
        }

        public void RemoveTabView()
        {
            MCLogger.E("RemoveTabView!");
            parentLayout.Remove(bgLayout);
            MCCommonFunction.UpdateLayout(parentLayout);
        }

        public void DestroyView()
        {
            MCLogger.E("DestroyView!");
            // Undoes the constructor's subscriptions, disposes the tab and its box, restores the
            // folder path view removed in RenderView and cancels any pending navigation.
            EventMediator.Remove("EnterMultiSelection", smartViewEnterEdit);
            EventMediator.Remove("ExitMultiSelection", smartViewExitEdit);

            MCUtility.GetInstance().ComponentDispose(smartViewTab);
            MCUtility.GetInstance().ComponentDispose(bgLayout);

            MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.AddView();
            stopTimer();
        }
    }
}
