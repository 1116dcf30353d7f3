/*
 * Runs the full-screen music player page: it builds a background layout with a left column for the
 * thumbnail and play controls and a right area for the track list, reads the launch parameters,
 * and drives playback through named events on EventMediator. RenderView is the entry point and
 * must come first, because it resolves parentView, then calls SetLaunchParameters, AddListener and
 * InitializeComponents in that order; a 200 ms one-shot timer later builds the thumbnail area and
 * starts the content panel. A "UrlChange" event leads to InitPlayMusic, either at once or through
 * a 50 ms one-shot timer, and the player's "prepareCB" event starts playback. When no track list
 * exists yet, checkCalledApp either builds a single-item list or requests data, and the list is
 * built when "MusicPlayerDataReady" arrives. The handlers share contentViewModel, the url field,
 * the enable/disable/support_change flags and the player status machine, and DestroyView undoes
 * the listeners, timers, child views and layouts.
 */
using Tizen.TV.Logger;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using Tizen.NUI;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.TV.Service.Flux.SAF;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.System.DeviceTracker;
using Tizen.Applications.EventManager;
using static Tizen.TV.Service.MyContents.Interop.Streamline;
using Resources = TextResources.TextResources.Resources;
using Tracer = Tizen.Tracer;
using Runtime_Vconf = Tizen.TV.System.Vconf;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Implements IBaseView, so the view router drives it through RenderView, ShowView, HideView,
    /// ResumeView, PauseView and DestroyView. All playback work runs in the event handlers
    /// registered by AddListener.
    /// </summary>
    public class MPMusicPlayerView : Tizen.TV.FLUX.FluxView, IBaseView
    {
        /// <summary>
        /// Layout tree: bgLayout is added to parentView and holds leftLayout and listBgLayout.
        /// thumbLayout and playLayout both sit inside leftLayout. DestroybgLayout disposes them
        /// from the innermost outward.
        /// </summary>
        private Layout bgLayout;
        private Layout leftLayout;
        private Layout listBgLayout;
        private Layout thumbLayout;
        private Layout playLayout;

        /// <summary>
        /// These sub-views render into thumbLayout, playLayout and listBgLayout. playControlView
        /// exists once InitializeComponents runs. thumbareaView only exists after the 200 ms
        /// background timer fires, and musicListView only after CreateMusicListView runs.
        /// </summary>
        private MPThumbAreaView thumbareaView = null;
        private MPPlayControlView playControlView = null;
        private MPMusicListView musicListView = null;
        /// <summary>
        /// Created in SetLaunchParameters and holds the track data list. Every index used against
        /// it is checked with IsIndexValid or GetPageIndex first.
        /// </summary>
        private MCContentViewModel contentViewModel;

        /// <summary>
        /// Launch parameters, kept for the content panel metadata in ShowMusicplayerBgUI and for
        /// setUsbLaunchItem in checkCalledApp.
        /// </summary>
        private JsonObject param;
        /// <summary>
        /// Default folder to scan. A non-empty "content_path" launch parameter replaces it, and
        /// makeDataSource sends it as param_scan_path.
        /// </summary>
        private string scanPath = "/opt/media/USBDriveA";
        private string deviceType = "";
        private string contentId = "";
        private string folderId = "";
        private string SortType = "";

        /// <summary>
        /// Pending availability changes for the launch item, set while no list exists. errorCB sets
        /// disable and playerPrepareCB sets enable; CreateMusicListView applies them when it builds
        /// the list.
        /// </summary>
        private bool disable = false;
        private bool enable = false;
        /// <summary>
        /// Sent as param_prepare_data: the "prepare_data" value in select-play mode, "musicplayer"
        /// otherwise.
        /// </summary>
        private string prepareData = "";
        /// <summary>
        /// True only when launched with select_play "SELECTED" and a non-empty prepare_data. It
        /// turns off two shortcut branches in onUrlChange.
        /// </summary>
        private bool select_play = false;
        /// <summary>
        /// Set whenever a track's availability is flipped in the model. SetPlayingItemVconf writes
        /// it as need_update for non-DLNA devices.
        /// </summary>
        private bool support_change = false;
        /// <summary>
        /// String form of pageStartTime, sent as the "st" field of the KPI record in onExit.
        /// </summary>
        private string startTimeStr = "";
        /// <summary>
        /// Guards makeDataSource so it issues one request at a time. Nothing in this class sets it
        /// back to false, so each instance issues at most one data request.
        /// </summary>
        private bool isRequestingData = false;
        /// <summary>
        /// Last URL received through "UrlChange". InitPlayMusic reads this field rather than an
        /// argument, so a later change replaces a pending one.
        /// </summary>
        private string url = "";

        /// <summary>
        /// Parsed from the "play_index" launch parameter.
        /// </summary>
        public int playIndex = 0;

        /// <summary>
        /// Kept so the 200 ms timer callback can pass the same ViewInfo to CreateThumbnailView.
        /// </summary>
        private ViewInfo localViewInfo;
        /// <summary>
        /// Resolved in RenderView. CreateBgView dereferences it, so it must be set before
        /// InitializeComponents runs.
        /// </summary>
        private RootLayout parentView = null;

        /// <summary>
        /// Page start and end times. Their difference, rounded up to whole seconds, is the KPI
        /// duration written in onExit.
        /// </summary>
        private DateTime pageStartTime;
        private DateTime pageEndTime;
        /// <summary>
        /// One-shot delay before InitPlayMusic. StartTimer and StopTimer keep at most one instance
        /// alive.
        /// </summary>
        private Timer timerInitPlayer;
        /// <summary>
        /// Chooses whether the error popup offers a skip option. Only network errors clear it.
        /// </summary>
        private bool showSkip;
        /// <summary>
        /// One-shot 200 ms timer that builds the deferred thumbnail UI. StopShowBgTimer disposes
        /// it.
        /// </summary>
        private Timer timerShowBg;

        /// <summary>
        /// Records the page start time for the KPI log and marks the content-launched player as
        /// present. SetLaunchParameters clears that flag again for the three external callers it
        /// recognises.
        /// </summary>
        public MPMusicPlayerView()
        {
            pageStartTime = DateTime.Now;
            startTimeStr = pageStartTime.ToString();
            MCLogger.I($" pageStartTime = [{pageStartTime}]");
            MCLogger.I(" startTimeStr = [" + startTimeStr + "]");

            MCAppStatus.GetInstance().IsContentMusicPlayerExist = true;
        }

        /// <summary>
        /// Builds the layouts synchronously, then the play controls, which need playLayout. The
        /// thumbnail area and content panel are deferred to a 200 ms timer. A "url" launch
        /// parameter is forwarded as a "UrlChange" event, which only reaches onUrlChange because
        /// RenderView registers the listeners before calling this method.
        /// </summary>
        public void InitializeComponents(ViewInfo viewInfo = null)
        {
            MCLogger.E("Initial component : [5.24.11291]");
            Tracer.TraceValue(0, "MYCONTENTS:InitializeComponents start");
            localViewInfo = viewInfo;
            CreateBgView();
            CreatePlayView(viewInfo);

            MCCommonFunction.UpdateLayout(parentView);

            JsonObject launchParams = null;
            if (null != localViewInfo)
            {
                // Assumes the current view's Parameter is a JsonObject. A different type throws
                // here.
                launchParams = (JsonObject)localViewInfo.currentViewInfo.Parameter;
            }

            // The player is initialized at most once. The flag is checked again in the timer
            // callback and in SetLaunchParameters.
            if (!MPMmplayerApi.instance.FirstInit)
            {
                MCLogger.E("player not init, to init");
                MPMmplayerApi.instance.Initialize();
            }

            // Playback starts straight from a launch URL, before any list data exists. The prepare
            // callback then runs with musicListView still null.
            if (launchParams != null && launchParams["url"] != null && (string)launchParams["url"] != "")
            {
                string tempURL = (string)launchParams["url"];
                MCLogger.E("url is not null, url = [" + tempURL + "], to set sealayer url");
                EventMediator.Trigger("UrlChange", tempURL);
            }

            // Clears any earlier show-background timer so two ticks cannot build the thumbnail
            // area twice.
            StopShowBgTimer();
            timerShowBg = new Timer(200);
            timerShowBg.Tick += ShowMusicplayerBgUI;
            timerShowBg.Start();
        }

        /// <summary>
        /// Safe to call repeatedly: after the first call the field is null and the body is skipped.
        /// The Tick handler is detached before Dispose so the disposed timer holds no reference to
        /// this view.
        /// </summary>
        public void StopShowBgTimer()
        {
            MCLogger.E("Stop timer for Show musicplayer bg! ");
            if (timerShowBg != null)
            {
                timerShowBg.Stop();
                timerShowBg.Tick -= ShowMusicplayerBgUI;
                timerShowBg.Dispose();
                timerShowBg = null;
            }
        }

        /// <summary>
        /// Tick handler for timerShowBg. Returning false stops the NUI Timer after this tick, so
        /// the body runs once. It starts and initializes the content panel, loads it with the
        /// launch parameters, builds the thumbnail area, and shows the wheel indicator on the right
        /// side when wheel input is supported.
        /// </summary>
        public bool ShowMusicplayerBgUI(object source, EventArgs e)
        {
            MCLogger.E("200ms - ShowMusicplayerBgUI");

            if (!MPMmplayerApi.instance.FirstInit)
            {
                MCLogger.E("player not init, to init");
                MPMmplayerApi.instance.Initialize();
            }

            MPContentPanelController.GetInstance().Start();
            MPContentPanelController.GetInstance().Initialize();
            MPContentPanelController.GetInstance().setContentPanelMetaDataWithJason(param);

            CreateThumbnailView(localViewInfo);

            if (MCUtility.GetInstance().IsWheelSuppot())
                MPArkWheelView.Instance.ShowView("right");

            return false;
        }

        /// <summary>
        /// Builds the background layout tree under parentView and subscribes to its Relayout event;
        /// DestroyView unsubscribes. Key events are attached to bgLayout, so onKeyPressedEvent sees
        /// keys for the whole page.
        /// </summary>
        private void CreateBgView()
        {
            MCLogger.E("start");
            parentView.Relayout += OnRootLayoutRelayout;
            bgLayout = new Layout(LayoutTypes.VerboseLayout)
            {
                Name = "backgroundLayout",
                UnitSizeHeight = 135,
            };
            // The background fills the screen width, and its height comes from UnitSizeHeight 135.
            bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToScreen;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitUsing;
            bgLayout.LayoutParam.ItemGap = 0;

            bgLayout.KeyEvent += onKeyPressedEvent;
            parentView.Add(bgLayout);

            leftLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "musicplayerLeftBg",
                UnitSize = new UnitSize(120, 135),
                MinimumUnitSize = new UnitSize(110, 135),
            };
            // Left column: 120 units wide by 135 high, shrinking no lower than 110. It uses weight
            // 120 against the list area's 99 for width, and with HideEnd its trailing children are
            // hidden when space runs out.
            leftLayout.BackgroundImage = MCResourceController.GetMyContentsResourcePath("player_img_full_bg_l.webp");
            leftLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Weight;
            leftLayout.LayoutParam.Weight = 120;
            leftLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitUsing;
            leftLayout.LayoutParam.ItemGap = 0;
            leftLayout.LayoutParam.Rearrange = RearrangeRules.HideEnd;

            bgLayout.Add(leftLayout);
            MCLogger.E($" CreatebgLayout leftLayout.UnitSizeWidth = [{leftLayout.UnitSizeWidth}]");

            listBgLayout = new Layout(LayoutTypes.VerboseLayout)
            {
                Name = "musicplayerRightBg",
                MinimumUnitSize = new UnitSize(89, 105),
                UnitSize = new UnitSize(MCOSDDefines.MUSICLIST_BG_WIDTH, MCOSDDefines.MUSICLIST_BG_HEIGHT)
            };
            listBgLayout.BackgroundImage = MCResourceController.GetMyContentsResourcePath("player_img_full_bg_r.webp");

            // The list area takes whatever height the parent has above 135 units. For example,
            // parent height 200 minus the left column's 135 gives 65; at 135 or below, the
            // MUSICLIST_BG_HEIGHT from the initializer stays. OnRootLayoutRelayout recomputes this
            // on every resize.
            if (parentView.UnitSizeHeight > 135)
            {
                listBgLayout.UnitSizeHeight = parentView.UnitSizeHeight - leftLayout.UnitSizeHeight;
            }
            MCLogger.E($"listBgLayout.UnitSizeHeight = [{listBgLayout.UnitSizeHeight}]");

            // Padding of MUSICLIST_BG_PADDING on both sides and 7 units on top, inside the
            // weighted width.
            listBgLayout.LayoutParam.Padding.Left = MCOSDDefines.MUSICLIST_BG_PADDING;
            listBgLayout.LayoutParam.Padding.Right = MCOSDDefines.MUSICLIST_BG_PADDING;
            listBgLayout.LayoutParam.Padding.Top = 7;
            listBgLayout.LayoutParam.Weight = 99;
            listBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Weight;
            listBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitUsing;
            listBgLayout.LayoutParam.ItemGap = 0;
            MCLogger.E($"listBgLayout.UnitSizeWidth = [{listBgLayout.UnitSizeWidth}]");
            bgLayout.Add(listBgLayout);

            MCLogger.E("create thumbLayout");
            // Thumbnail area inside the left column. Its height weight THUMB_BG_HEIGHT is shared
            // with playLayout's PLAYBG_HEIGHT.
            thumbLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "thumbnailAreaLayout",
            };
            thumbLayout.LayoutParam.Padding.Left = 5;
            thumbLayout.LayoutParam.Padding.Right = 5;
            thumbLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToScreen;
            thumbLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weight;
            thumbLayout.LayoutParam.Weight = MCOSDDefines.THUMB_BG_HEIGHT;
            thumbLayout.LayoutParam.ItemGap = 0;
            thumbLayout.LayoutParam.Rearrange = RearrangeRules.HideEnd;
            leftLayout.Add(thumbLayout);

            MCLogger.E("create playLayout");
            // Holds the progress bar and the control buttons that MPPlayControlView renders.
            playLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "progressBarAndBtnBg",
            };
            playLayout.LayoutParam.ItemGap = 0;
            playLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToScreen;
            playLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Weight;
            playLayout.LayoutParam.Weight = MCOSDDefines.PLAYBG_HEIGHT;
            leftLayout.Add(playLayout);

            MCLogger.E($"listbgLayout.UnitPosition x = [{listBgLayout.UnitPositionX}], y = [{listBgLayout.UnitPositionY}]");
        }

        /// <summary>
        /// Relayout handler for parentView. It recomputes the list area height from the new parent
        /// height and refreshes the list layout. Example: height 300 gives 300 − 135 = 165; height
        /// 120 gives the fixed 135. A sender that is not a FluxView is ignored.
        /// </summary>
        private void OnRootLayoutRelayout(object sender, EventArgs e)
        {
            MCLogger.E("");
            FluxView view = sender as FluxView;
            if (null == view)
            {
                MCLogger.E(" null obj, return");
                return;
            }

            int width = view.UnitSize.Width;
            int height = view.UnitSize.Height;
            string name = view.Name;
            MCLogger.E($" root name = [{name}],  width = [{width}], height = [{height}]");

            if (height > 135)
            {
                listBgLayout.UnitSizeHeight = height - leftLayout.UnitSizeHeight;
            }
            else
            {
                listBgLayout.UnitSizeHeight = 135;
            }
            MCCommonFunction.UpdateLayout(listBgLayout);
            MCLogger.E($"listBgLayout.UnitSizeHeight =  [{listBgLayout.UnitSizeHeight}]");
        }

        /// <summary>
        /// Runs only from the 200 ms timer, so thumbareaView is null before that tick. Handlers
        /// that touch thumbareaView (onUpdateThumbnail, onThumbnailDone, playVoice) depend on it
        /// having fired.
        /// </summary>
        private void CreateThumbnailView(ViewInfo viewInfo = null)
        {
            MCLogger.E("start");
            thumbareaView = new MPThumbAreaView(thumbLayout);
            if (null == thumbareaView)
            {
                MCLogger.E("... new thumb area view failed, return");
                return;
            }

            thumbareaView.RenderView(viewInfo);
        }

        /// <summary>
        /// Runs synchronously from InitializeComponents, so the play controls exist before any
        /// event handler uses them.
        /// </summary>
        private void CreatePlayView(ViewInfo viewInfo = null)
        {
            playControlView = new MPPlayControlView(playLayout);
            if (null == playControlView)
            {
                MCLogger.E("... new play control view failed, return");
                return;
            }
            playControlView.RenderView(viewInfo);

        }
        /// <summary>
        /// Builds the track list into listBgLayout and highlights the item at index. The index must
        /// pass IsIndexValid, or the method returns after the list object is created but before
        /// anything is shown. It also marks the item as played and applies any pending
        /// enable/disable flag to its availability.
        /// </summary>
        private void CreateMusicListView(int index)
        {
            MCLogger.E("start!");
            musicListView = new MPMusicListView(listBgLayout);
            if (null == musicListView)
            {
                MCLogger.E("new musiclist view failed, return!");
                return;
            }
            if (!IsIndexValid(index))
            {
                MCLogger.E("... Invalid data or index, return!");
                return;
            }
            MCContentBaseModel itembase = (MCContentBaseModel)contentViewModel.GetDataList()[index];
            if (null == itembase)
            {
                MCLogger.E("null itemBase, return");
                return;
            }
            MCLogger.E($"index in list in itemBase = [{itembase?.IndexInList}]");
            // The item's detail data has not been loaded yet, so the model is asked to load it
            // before ItemData is read below.
            if (!itembase.DataFlag)
            {
                MCLogger.E("GetItemView item.DataFlag == false");
                contentViewModel.GetItem(index, false);
            }

            MCContentModel MusicItemData = itembase.ItemData;
            itembase.Played = true;
            MCLogger.E($"GetItemView musicItem.Available: [{MusicItemData.Available}]");
            // Applies the flags set before the list existed: enable marks the item available
            // (value 0) and disable marks it unsupported (value -1). Both tests run in order, so
            // an unavailable item with both flags set ends as unavailable: the first test flips it
            // to true and the second flips it back to false.
            if (!MusicItemData.Available && enable)
            {
                MCLogger.E("change available state to true!");
                MusicItemData.Available = true;
                contentViewModel.SetItemValueForMusic(index, 0);
                support_change = true;
            }

            if (MusicItemData.Available && disable)
            {
                MCLogger.E("change available state to false!");
                MusicItemData.Available = false;
                contentViewModel.SetItemValueForMusic(index, -1);
                support_change = true;
            }

            // A list held by MPMusicPlayerUtility is reused. It is reset to the current data,
            // re-added under listBgLayout, restyled and scrolled to index, instead of building a
            // new one.
            if (MPMusicPlayerUtility.Instance.listView != null)
            {
                MCLogger.E("music list exist, to reuse");
                musicListView.ResetInitialStatu(contentViewModel.GetDataList(), index);
                MCLogger.E("...... to add list");
                listBgLayout.Add(musicListView.listView);
                musicListView.HighContrast();
                musicListView.updateListBridgeInReuse();
                listBgLayout.UpdateLayout();
                musicListView.checkIfScroll(index);
            }
            else
            {
                MCLogger.E("null list, to create list");
                musicListView.createList(contentViewModel.GetDataList(), index);
            }
            // Refreshes the highlighted item with its final availability.
            musicListView.ItemUpdate(index, MusicItemData.Available, true);
        }

        /// <summary>
        /// Entry point. It needs viewInfo and a RootLayout parent; otherwise it returns with
        /// nothing built or registered. The order is required: parameters create contentViewModel
        /// and set the fields the listeners use, and the listeners must be registered before
        /// InitializeComponents may fire "UrlChange".
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
            StreamLineLog.Start(100, AnnotateColor.Red, "MusicPlayerView.RenderView");
            MCLogger.E("start!");
            if (null == viewInfo)
            {
                MCLogger.E("null musicplayer infor, return");
                return;
            }
            parentView = viewInfo.navigateViewInfo.ParentView as RootLayout;

            if (null == parentView)
            {
                MCLogger.E("null parent , return");
                return;
            }
            MCLogger.E("parentView is not null !");

            SetLaunchParameters(viewInfo);
            AddListener();
            InitializeComponents(viewInfo);
            MCLogger.E("RenderView end!");
            StreamLineLog.End(100);
        }

        /// <summary>
        /// Registers the 14 event handlers that drive playback. RemoveListener removes the same 14
        /// pairs in DestroyView; a handler added here without a matching removal would outlive the
        /// view.
        /// </summary>
        private void AddListener()
        {
            EventMediator.On("MusicPlayerDataReady", onContentDataReady);
            EventMediator.On("MusicPlayerRequestThumbnail", onRequestThumbnail);
            EventMediator.On("MusicPlayerThumbnailDone", onThumbnailDone);
            EventMediator.On("UpdateThumbnail", onUpdateThumbnail);
            EventMediator.On("UrlChange", onUrlChange);
            EventMediator.On("ExitMusicplayer", onExit);
            EventMediator.On("MusicplayerResume", onUpdatePlayIcon);
            EventMediator.On("MusicPlayerGetItem", onGetItem);
            EventMediator.On("prepareCB", playerPrepareCB);
            EventMediator.On("streamcompleteCB", streamCompletedCB);
            EventMediator.On("errorCB", errorCB);
            EventMediator.On("resourceconflict", resourceConflict);
            EventMediator.On("leftBgRaiseToTop", raiseLayout);
            EventMediator.On("stopMusicUiOperation", stopUiInPauseStatus);
        }

        private void RemoveListener()
        {
            EventMediator.Remove("MusicPlayerDataReady", onContentDataReady);
            EventMediator.Remove("MusicPlayerRequestThumbnail", onRequestThumbnail);
            EventMediator.Remove("MusicPlayerThumbnailDone", onThumbnailDone);
            EventMediator.Remove("UpdateThumbnail", onUpdateThumbnail);
            EventMediator.Remove("UrlChange", onUrlChange);
            EventMediator.Remove("ExitMusicplayer", onExit);
            EventMediator.Remove("MusicplayerResume", onUpdatePlayIcon);
            EventMediator.Remove("MusicPlayerGetItem", onGetItem);
            EventMediator.Remove("prepareCB", playerPrepareCB);
            EventMediator.Remove("streamcompleteCB", streamCompletedCB);
            EventMediator.Remove("errorCB", errorCB);
            EventMediator.Remove("resourceconflict", resourceConflict);
            EventMediator.Remove("leftBgRaiseToTop", raiseLayout);
            EventMediator.Remove("stopMusicUiOperation", stopUiInPauseStatus);
        }

        /// <summary>
        /// Raises the left column above its sibling so the shuffle tooltip drawn from it is not
        /// covered by the list area.
        /// </summary>
        private void raiseLayout(object o)
        {
            MCLogger.E("Raise left bg to top, for showing shuffle tootip in the top in language : nl_NL.utf8");
            leftLayout.RaiseToTop();
        }

        /// <summary>
        /// Stops the play controls' next timer and any pending player-initialization timer, so
        /// nothing starts playback while the app is paused or leaving.
        /// </summary>
        public void stopUiInPauseStatus(object o)
        {
            MCLogger.E("stop music UI");
            if (playControlView != null)
            {
                playControlView?.StopNextTimer();
            }
            StopTimer();
        }

        /// <summary>
        /// Reads the launch parameters into fields and creates contentViewModel. The whole body is
        /// in one try block: an exception is logged and every field not yet read keeps its default.
        /// If the cast on the first line throws, contentViewModel is not created.
        /// </summary>
        private void SetLaunchParameters(ViewInfo viewInfo)
        {
            MCLogger.E("check and set parameters");
            try
            {

                param = (JsonObject)viewInfo.currentViewInfo.Parameter;

                MCLogger.E($"param: {param}");
                contentViewModel = new MCContentViewModel();

                // Select-play mode needs select_play equal to "SELECTED" and a non-empty
                // prepare_data. In all other cases the request uses the fixed value "musicplayer".
                if (param != null && param["select_play"] != null && (string)param["select_play"] == "SELECTED" && !string.IsNullOrEmpty(param["prepare_data"].ToString()))
                {
                    prepareData = (string)param["prepare_data"];
                    select_play = true;
                }
                else
                {
                    prepareData = "musicplayer";
                }

                //if get disconnect event and this device is using, then exit.
                MCDeviceProvider.GetInstance().RegisterListener(null, onDeviceDisconnect, null);

                /*check and set  sortType*/
                if (param != null && param["category_type"] != null && (string)param["category_type"] != "")
                {
                    SortType = (string)param["category_type"];
                }
                else
                {
                    // Default sort category when category_type is missing or empty.
                    SortType = "CATEGORY-FOLDER-TITLE";
                }

                /*check and set play_index */
                if (param != null && param["play_index"] != null)
                {
                    playIndex = MCUtility.GetInstance().intTryParse(param["play_index"].ToString());
                    MCLogger.E(" search played index ...... " + playIndex);
                }

                // Three external callers are recognised. Each one clears the content-launched flag
                // and sets its own flag. For the AV-control and search callers, an already
                // initialized player has its status machine reset. The player is initialized if it
                // has not been.
                if (param != null && param["called_app"] != null && (string)param["called_app"] != "")
                {
                    MPMusicPlayerUtility.Instance.SetCalledAppName((string)param["called_app"]);
                    string calledApp = param["called_app"].ToString();
                    MCLogger.E("calledApp: " + calledApp);
                    if (calledApp.Equals("org.tizen.usb-launcher-tv")
                        || calledApp.Equals("org.tizen.avcontrol-app")
                        || calledApp.Equals("com.quavilor.tv.searchall"))
                    {
                        MCAppStatus.GetInstance().IsContentMusicPlayerExist = false;
                        if (calledApp.Equals("org.tizen.usb-launcher-tv"))
                        {
                            MCAppStatus.GetInstance().IsMusicPlayerAppExist = true;
                        }
                        else if (calledApp.Equals("org.tizen.avcontrol-app"))
                        {
                            MCLogger.E("AVControl exist");
                            MCAppStatus.GetInstance().IsAVControlAppExist = true;
                        }
                        else if (calledApp.Equals("com.quavilor.tv.searchall"))
                        {
                            MCLogger.E("search play");
                            MCAppStatus.GetInstance().IsSearchMusicPlayerExist = true;
                        }

                        MCLogger.E("search musicplayer exist: " + MCAppStatus.GetInstance().IsSearchMusicPlayerExist);

                        //recovery status machine for other view
                        if (MCAppStatus.GetInstance().IsAVControlAppExist || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                        {
                            if (MPMmplayerApi.instance.FirstInit)
                                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.Reset);
                        }


                        if (!MPMmplayerApi.instance.FirstInit)
                        {
                            MCLogger.E("init player");
                            MPMmplayerApi.instance.Initialize();
                        }
                    }
                }
                else
                {
                    // No caller recorded. checkCalledApp then takes the normal data-request path.
                    MPMusicPlayerUtility.Instance.SetCalledAppName("");
                }

                /*check and set  scanPath */
                if (param != null && param["content_path"] != null && (string)param["content_path"] != "")
                {
                    scanPath = (string)param["content_path"];
                }
                MCLogger.E(" scanPath = " + scanPath);

                /*check and set content_id */
                if (param != null && param["content_id"] != null && (string)param["content_id"] != "")
                {
                    contentId = (string)param["content_id"];
                    MCLogger.E("contentId = [" + contentId + "]");
                }
                // A folder_id is read only for DLNA sources; makeDataSource sends it only for
                // "SOURCE_DLNA".
                if (param != null && param["device_type"] != null)
                {
                    deviceType = (string)param["device_type"];
                    MCLogger.E("deviceType = [" + deviceType + "]");
                    if (deviceType == "SOURCE_DLNA" && param != null && param["folder_id"] != null)
                    {
                        folderId = (string)param["folder_id"];
                        MCLogger.E("folderId = [" + folderId + "]");
                    }
                }
                MCLogger.E("deviceType = " + deviceType);
            }
            catch (Exception e)
            {
                MCLogger.E("SetLaunchParameters error: [" + e.Message + "]");
            }

        }

        /// <summary>
        /// Disables the player menu, then shows the background layout.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCAppControl.DisableMusicPlayerMenu();
            bgLayout.Show();
        }

        /// <summary>
        /// Closes the toast and wheel views, and restores the normal picture unless the set is
        /// powering off. The menu is re-enabled before the layout is hidden.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E(" To set memory/screensaver/autopoweroffdisable");
            MCToastPopupView.Instance.HideView();
            MPArkWheelView.Instance.DestroyView();
            if (!MCGlobal.GetInstance().PowerOff)
            {
                MCSealStaticApi.SetPictureNormal();
            }
            MCLogger.E("Need to enable menu first when return to browser, or the Picture will be disabled!");
            MCAppControl.EnableMenu();
            bgLayout.Hide();
        }

        /// <summary>
        /// Tears the page down, with the order mattering. blockPlay is set first so no new playback
        /// starts. The timers stop before any state is cleared, and the playing item is saved to
        /// vconf before the data list is emptied. The player is released or destroyed, then
        /// listeners are removed, child views disposed, and layouts disposed last. Everything is in
        /// one try block, so an exception skips the remaining steps and is only logged.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            try
            {
                MPMusicPlayerUtility.Instance.blockPlay = true;

                if (parentView != null)
                {
                    parentView.Relayout -= OnRootLayoutRelayout;
                }

                StopTimer();
                StopShowBgTimer();

                // Must run before ClearDataList, because it looks up the playing item in the data
                // list.
                SetPlayingItemVconf();
                MCAppStatus.GetInstance().IsMusicPlayerAppExist = false;
                MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;

                MCLogger.E("clear musicplayer datalist!");
                contentViewModel.ClearDataList();

                MPMusicPlayerUtility.Instance.SetCalledAppName("");
                // When the content browser is still open, the player is only released and control
                // returns to its main view; otherwise the player is destroyed entirely.
                if (MCAppStatus.GetInstance().IsContentBrowserExist)
                {
                    MCLogger.E("release player");
                    MPMmplayerApi.GetInstance().ReleasePlayer();
                    EventMediator.Trigger("ShowMain", null);
                    MCLogger.E(" to disable menu when return to browser from musicplayer!");
                    MCAppControl.DisableMenu();
                }
                else
                {
                    MCLogger.E("content browser not exist, destroy mmplayer!");
                    MCAppStatus.GetInstance().IsAVControlAppExist = false;
                    MPMmplayerApi.GetInstance().Destroy();
                }

                RemoveListener();

                MCAppStatus.GetInstance().IsContentMusicPlayerExist = false;
                // Uses the caller recorded in MCLaunchParamters, not the name stored through
                // SetCalledAppName, which was cleared above.
                if (MCLaunchParamters.GetInstance().CalledApp.Equals("org.tizen.usb-launcher-tv") ||
                    MCLaunchParamters.GetInstance().CalledApp.Equals("org.tizen.avcontrol-app"))
                {
                    MCAppStatus.GetInstance().IsMusicPlayerAppExist = false;
                }

                MPMusicPlayerUtility.Instance.adapter?.RemoveEqualize();

                // Child views are destroyed before DestroybgLayout disposes the layouts that host
                // them.
                if (thumbareaView != null)
                {
                    thumbareaView.DestroyView(null);
                    thumbareaView.Dispose();
                    thumbareaView = null;
                }
                MCLogger.E("Destroy play control view");
                if (playControlView != null)
                {
                    playControlView.DestroyView(null);
                    playControlView.Dispose();
                    playControlView = null;
                }

                MCLogger.E("Destroy musiclist View");
                if (musicListView != null)
                {
                    musicListView.DestroyView();
                    musicListView.Dispose();
                    musicListView = null;
                }

                DestroybgLayout();
                MCLogger.E("DestroyView remove each view finish");

                if (MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                {
                    MCAppStatus.GetInstance().IsSearchMusicPlayerExist = false;
                }

                MCDeviceProvider.GetInstance().UnregisterListener(null, onDeviceDisconnect, null);
            }
            catch (Exception e)
            {
                MCLogger.E("destroy musicplayer error: [" + e.ToString() + "]");
            }
            MCLogger.E(" DestroyView end !!!");
        }

        /// <summary>
        /// Restores focus to the control whose widget ID was saved when the page was left. An
        /// unknown or empty ID falls back to the pause button when it exists.
        /// </summary>
        public void ResumeView(ViewInfo viewInfo)
        {
            MCLogger.E("ResumeView focusWidgetID: [" + viewInfo.currentViewInfo.focusWidgetID + "]");
            switch (viewInfo.currentViewInfo.focusWidgetID)
            {
                case "preButton":
                    MCLogger.E("ResumeView set focus on previous button");
                    FocusManager.Instance.SetCurrentFocusView(playControlView.preiconBtn);
                    break;
                case "pauseButton":
                    MCLogger.E("ResumeView set focus on pause button");
                    FocusManager.Instance.SetCurrentFocusView(playControlView.pauseiconBtn);
                    break;
                case "nextButton":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.nexticonBtn);
                    break;
                case "pictureButton":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.screeniconBtn);
                    break;
                case "shuffleButton":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.shuffleiconBtn);
                    break;
                case "repeatButton":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.repeaticonBtn);
                    break;

                case "musicplayerSlide":
                    FocusManager.Instance.SetCurrentFocusView(playControlView.slider);
                    break;

                case "musicPlayerListView":
                    musicListView.setListViewFocus();
                    break;
                default:
                    MCLogger.E($"set default focus on pause button contentready: {MPMusicPlayerUtility.Instance.contentready}");

                    if (playControlView.pauseiconBtn != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(playControlView.pauseiconBtn);
                    }
                    break;
            }
        }

        /// <summary>
        /// Nothing is released here; pausing the UI work is handled through the
        /// "stopMusicUiOperation" event.
        /// </summary>
        public void PauseView(ViewInfo viewInfo = null)
        {
            MCLogger.E("PauseView in musicplayer!");
        }

        /// <summary>
        /// Disposes the inner layouts before the outer ones, ending with bgLayout.
        /// </summary>
        private void DestroybgLayout()
        {
            MCLogger.E("start");

            MCUtility.GetInstance().ComponentDispose(thumbLayout);

            MCUtility.GetInstance().ComponentDispose(playLayout);

            MCUtility.GetInstance().ComponentDispose(leftLayout);

            MCUtility.GetInstance().ComponentDispose(listBgLayout);

            MCUtility.GetInstance().ComponentDispose(bgLayout);
            MCLogger.E("end");
        }

        /// <summary>
        /// Reads the track length from the player and broadcasts it as "DurationDone" for the
        /// slider. errorCB sends 0 the same way.
        /// </summary>
        private void getDuration()
        {
            int totalTime = 0;
            totalTime = MPMmplayerApi.GetInstance().GetDuration();

            MCLogger.E($"totalTime = [{totalTime}]");
            EventMediator.Trigger("DurationDone", totalTime);
        }

        /// <summary>
        /// Maps a player error code to a message and shows the error popup. For example,
        /// "NoSuchFile" gives the file-not-found text with the skip option. "NOT_STABLE" gives the
        /// network text without skip and marks content ready so keys are handled. Any unrecognised
        /// code, including an empty one, gets the unsupported-format text.
        /// </summary>
        private void showErrMsgPopup(string param)
        {
            MCLogger.E("param = [" + param + "]");
            string strPopup = "";
            showSkip = true;
            if ("PLAY_FAILED".Equals(param) || "InvalidUri".Equals(param))
            {
                MCLogger.E("Unable to play this track");
                strPopup = Resources.TV_SID_UNABLE_TO_PLAY_THIS_TRACK;
            }
            else if ("NoSuchFile".Equals(param))
            {
                MCLogger.E("Can not find the file you are looking for");
                strPopup = Resources.COM_CANNOT_FIND_THE_FILE_YOURE_LOOKING_FOR;
            }
            else if ("NOT_STABLE".Equals(param) || "NETWORK_DISCONNECTED".Equals(param))
            {
                MCLogger.E("network not stable or network is disconnected");
                strPopup = Resources.COM_TV_PLEASE_CHECK_NETWORK_CONNECTION;
                showSkip = false;
                MPMusicPlayerUtility.Instance.contentready = true;
            }
            else if ("UNSUPPORTED_FORMAT".Equals(param) || "UNSUPPORTED_CONTAINER".Equals(param))
            {
                MCLogger.E("This file format not supported");
                strPopup = Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
            }
            else
            {
                MCLogger.E("Defaule case : this file format not supported");
                strPopup = Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
            }

            MCLogger.E("Show error Popup");
            // If no view had focus when the popup opens, the popup is hidden again right away
            // through "HidePopup".
            bool isTempFocusItem = false;
            if (null == FocusManager.Instance.GetCurrentFocusView())
            {
                isTempFocusItem = true;
                MCLogger.E("focus component is null");
            }
            MPMusicPlayerUtility.Instance.ShowErrorPopup(strPopup, showSkip);
            if (isTempFocusItem)
            {
                MCLogger.E("focus out, hide popup in mycontents");
                EventMediator.Trigger("HidePopup", null);
            }
        }

        /// <summary>
        /// Decides where list data comes from. Launches from the browser, USB launcher or AV
        /// control build a one-item list from the launch parameters at index 0. Every other caller
        /// cancels pending thumbnail work, clears the list and requests data through
        /// makeDataSource; keys stay blocked until onContentDataReady.
        /// </summary>
        private void checkCalledApp()
        {
            string calledApp = MPMusicPlayerUtility.Instance.GetCalledAppName();
            MCLogger.E("called app name is: [" + calledApp + "]");
            if (calledApp == "org.tizen.browser" ||
                calledApp == "org.tizen.usb-launcher-tv" ||
                calledApp == "org.tizen.avcontrol-app")
            {
                MCLogger.E("USB Launch ");
                MPMusicPlayerUtility.Instance.contentready = true;
                contentViewModel.setUsbLaunchItem(param);
                List<object> dataList = contentViewModel.GetDataList();
                if (dataList == null)
                {
                    MCLogger.E("dataList is null !!! return");
                    return;
                }
                playControlView.UpdateView(dataList);
                playControlView.InitPlayView(0);
                MCLogger.E("to create single item for usb launcher");
                CreateMusicListView(0);
            }
            else
            {
                MCLogger.E("Normal MakeDataSource!");
                MPMusicPlayerUtility.Instance.contentready = false;
                // Trace 90 is closed in onContentDataReady when the requested data arrives.
                StreamLineLog.Start(90, AnnotateColor.Red, "MusicPlayerView.MakeDataSource");
                MCLogger.E("to cancel all thumbnail request before reqesting music datas");
                contentViewModel.CancelRequestFolderThumb();
                contentViewModel.CancelAllThumbnailRequest();
                MCLogger.E(" to clear data");
                contentViewModel.ClearDataList();
                makeDataSource();
            }
        }

        /// <summary>
        /// Player error callback. It always clears blockPlay, but it does nothing more while a
        /// popup is showing or when the status machine is not in InitPlayerError, since another key
        /// may already have moved playback on. Otherwise it shows the error, resets the duration to
        /// 0, ensures the right-side buttons exist, and marks the failed track unsupported.
        /// </summary>
        private void errorCB(object retValue)
        {
            MCLogger.E($" retValue: [{retValue}]");
            if (MPMusicPlayerUtility.Instance.blockPlay)
            {
                MCLogger.E("release block");
                MPMusicPlayerUtility.Instance.blockPlay = false;
            }

            if (MPMusicPlayerUtility.Instance.GetPopupShow())
            {
                MCLogger.E("Popup is Showing!");
                return;
            }

            string rspVal = "";
            if (retValue != null)
            {
                rspVal = retValue as string;
            }
            MCLogger.E("rsp : [" + rspVal + "]");
            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerError)
            {
                MCLogger.E("Not error status, maybe new key is pressed, return");
                return;
            }

            showErrMsgPopup(rspVal);
            EventMediator.Trigger("DurationDone", 0);

            if (playControlView != null)
            {
                if (null == playControlView.shuffleiconBtn)
                {
                    MCLogger.E(" ....  to create right area Btn");
                    playControlView.createRightAreaBtn();
                }
            }

            MCLogger.E("SetItemValue");
            // No list yet: checkCalledApp either builds the single-item list or requests data.
            // disable makes CreateMusicListView mark the item when the list is built, and the
            // model entry for contentId is set to -1 now if it is found.
            if (null == musicListView)
            {
                checkCalledApp();
                MCLogger.E("ErrorCB, MusicListView = null");
                disable = true;
                int index = contentViewModel.GetPageIndex(contentId);
                MCLogger.E($"ErrorCB index : [{index}]");
                if (index == -1)
                {
                    return;
                }
                contentViewModel.SetItemValueForMusic(index, -1);
            }
            else
            {
                int id = musicListView.GetPlayingIndex();
                MCLogger.E($"MusicListView GetPlayingIndex, index = [{id}]");

                // The item view is null when that row is not loaded. The model is then left
                // unchanged, but the row is still refreshed and given the unsupported icon.
                TextTileSingleLine itemExtend = musicListView.listView.GetLoadedItemView(0, id) as TextTileSingleLine;
                if (itemExtend != null)
                {
                    if (!itemExtend.Disabled)
                    {
                        MCLogger.E("Change to unsupported music");
                        contentViewModel.SetItemValueForMusic(id, -1);
                        support_change = true;
                    }
                }
                else
                {
                    MCLogger.E("ErrorCB itemView is null");
                }
                musicListView.ItemUpdate(id, false, false);
                musicListView.SetUnsupportIcon(id, new Color(1, 1, 1, 1));
            }
        }

        /// <summary>
        /// Builds the music request from the launch fields and issues it by assigning
        /// RequestListOption after clearing the list. The JSON string is only logged. The local
        /// named param hides the launch-parameter field inside this method.
        /// </summary>
        private void makeDataSource()
        {
            /*init data source & init display data*/
            MCLogger.E("start");
            MCRequestOption param = default(MCRequestOption);
            param.param_scan_path = scanPath;
            param.param_sort_category = SortType;
            param.param_content_type = "CONTENT-MUSIC";
            param.param_is_uhd = false;
            param.param_selected = select_play;
            param.param_prepare_data = prepareData;

            param.param_source_name = deviceType;
            param.param_type = "requestDataForMusicplayer";

            if (deviceType == "SOURCE_DLNA")
            {
                param.param_folder_id = folderId;
            }
            string para = JsonHelper.Convert2Json<MCRequestOption>(param);
            MCLogger.E("para: [" + para + "]");
            MCLogger.E($"isRequestingData: [{isRequestingData}]");
            // Returns without clearing the list when a request is already in flight.
            if (isRequestingData)
            {
                MCLogger.E("player is requesting data, no need to request again");
                return;
            }

            isRequestingData = true;
            contentViewModel.ClearDataList();
            contentViewModel.RequestListOption = param;
            MCLogger.E("end");
        }

        /// <summary>
        /// Handler for "MusicPlayerDataReady". It marks content ready, so all keys are handled from
        /// now on, and loads the list into the play controls. It then builds the track list at the
        /// launch item's position. A contentId that is not found gives -1, which becomes 0, so the
        /// first track is highlighted.
        /// </summary>
        private void onContentDataReady(object o)
        {
            StreamLineLog.End(90);

            MCLogger.E("start ");
            StreamLineLog.Start(91, AnnotateColor.Red, "MusicPlayerView.onContentDataReady");
            MPMusicPlayerUtility.Instance.contentready = true;
            List<object> dataList = contentViewModel.GetDataList();
            // Without data, contentready goes back to false and key handling stays limited to the
            // arrow keys.
            if (dataList == null)
            {
                MCLogger.E("dataReady dataList == null, return");
                MPMusicPlayerUtility.Instance.contentready = false;
                return;
            }

            playControlView.UpdateView(dataList);

            int index = 0;
            index = contentViewModel.GetPageIndex(contentId);

            MCLogger.E("index:" + index);
            if (index < 0)
            {
                index = 0;
            }
            playControlView.InitPlayView(index);
            CreateMusicListView(index);

            MCLogger.E("end");
            StreamLineLog.End(91);
        }

        /// <summary>
        /// Thumbnail file name is the music thumbnail base path plus mediaId plus ".jpg"; for
        /// example, mediaId "42" gives base path + "42.jpg". onRequestThumbnail rejects IDs with
        /// separators or dots before calling this.
        /// </summary>
        protected virtual string getThumbnailSavePath(string mediaId)
        {
            string thumbnailPath = "";

            thumbnailPath = MCThumbStorageUtil.GetMusicPlayerThumbnailBasePath() + mediaId + ".jpg";

            MCLogger.E("..... savePath = " + thumbnailPath);
            return thumbnailPath;
        }

        /// <summary>
        /// "SOURCE_DLNA" maps to CSF_EX_FACEBOOK_ID, and every other device type, including an
        /// empty one, maps to CSF_EX_USB_ID.
        /// </summary>
        private MCCommonDefine.CSFSourceType getCurrentSourceInt(string deviceType)
        {
            MCCommonDefine.CSFSourceType sourceType = MCCommonDefine.CSFSourceType.CSF_EX_USB_ID;
            if (deviceType == "SOURCE_DLNA")
            {
                sourceType = MCCommonDefine.CSFSourceType.CSF_EX_FACEBOOK_ID;
            }

            return sourceType;
        }

        /// <summary>
        /// Saves the playing track as JSON under the DB_PLAYER_SHAREINFO vconf key, with app_name
        /// "musicplayer", its content ID and need_update. It writes nothing when the list is
        /// missing, the playing index is out of range, or the item has no content ID.
        /// </summary>
        private void SetPlayingItemVconf()
        {
            MCLogger.E("set play item vconf start");
            if (null == musicListView)
            {
                MCLogger.E("SetPlayingItemVconf, null musicList, return");
                return;
            }

            int playingIndex = musicListView.GetPlayingIndex();
            MCLogger.E("playingIndex = " + playingIndex);
            if (!IsIndexValid(playingIndex))
            {
                MCLogger.E("Invalid playingIndex, return");
                return;
            }


            MCContentBaseModel itembase = (MCContentBaseModel)contentViewModel.GetDataList()[playingIndex];
            if (null == itembase)
            {
                MCLogger.E("itembase is null, return");
                return;
            }
            MCLogger.E(" get item");
            MCContentModel musicItem = itembase.ItemData;
            if (musicItem != null)
            {
                if (musicItem.ContentId != null && musicItem.ContentId != "")
                {
                    MCLogger.E("set vconf");
                    VconfPlayInfoParam vconfPlayInfoParam = default(VconfPlayInfoParam);
                    vconfPlayInfoParam.app_name = "musicplayer";
                    vconfPlayInfoParam.media_id = musicItem.ContentId;
                    MCLogger.E("set musicItem.ContentId: " + musicItem.ContentId);

                    // The DLNA test reads the device type from MCLaunchParamters, not the
                    // deviceType field set from this view's launch parameters.
                    if (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA)
                    {
                        vconfPlayInfoParam.need_update = false;
                    }
                    else
                    {
                        vconfPlayInfoParam.need_update = support_change;
                    }
                    MCLogger.E("Save VconfPlayInfoParam :" + vconfPlayInfoParam.ToString());
                    string strInfo = JsonHelper.Convert2Json<VconfPlayInfoParam>(vconfPlayInfoParam);
                    Runtime_Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, strInfo);
                }
            }
            else
            {
                MCLogger.E("musicItem = null");
            }
        }

        /// <summary>
        /// Device-disconnect listener. It acts only when the removed device's mount path equals the
        /// mount path of the music being played: it moves the status machine, releases the player
        /// and exits the page. Null or non-device arguments are ignored.
        /// </summary>
        private void onDeviceDisconnect(object obj)
        {
            MCLogger.E("");
            MCDeviceModel device = null;
            if (obj != null)
            {
                device = obj as MCDeviceModel;
            }
            else
            {
                return;
            }

            if (null == device)
            {
                MCLogger.E("null device, return");
                return;
            }
            string deviceMountPath = device.MountPath;
            MCLogger.E(" deviceMountPath: [" + deviceMountPath + "]");
            MCLogger.E(" mountPathForMusic: [" + MCLaunchParamters.GetInstance().MountPathForMusic + "]");
            if (deviceMountPath == MCLaunchParamters.GetInstance().MountPathForMusic)
            {
                MCLogger.E(" current play device");
                MCStatusMachine.ChangeStatus(StatusMachine_Action.DISCONNECT_CURRENT_PLAY_DEVICE);

                MPMmplayerApi.GetInstance().ReleasePlayer();
                onExit(null);
            }
        }

        /// <summary>
        /// Handler for "UpdateThumbnail" with a track index, which must be a boxed int or the cast
        /// throws. It shows the track's thumbnail, or the default image while requesting one, fills
        /// in the title and artist, moves the list highlight, and fires "UrlChange" with the file
        /// path, which starts that track.
        /// </summary>
        private void onUpdateThumbnail(object o)
        {
            int index = (int)o;
            MCLogger.E($"start index = [{index}]");
            MCContentBaseModel itemBase = contentViewModel.GetItem(index, false);
            if (null == itemBase)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }

            MCContentModel itemData = itemBase.ItemData;
            if (null == itemData)
            {
                MCLogger.E("Itemdata is null");
                return;
            }

            if (itemData.ThumbDone)
            {
                MCLogger.E("UpdateMaskView");

                try
                {
                    thumbareaView.UpdateMaskView(itemData.ThumbnailPath);
                }
                catch (Exception e)
                {
                    MCLogger.E("update mask view error : [" + e.Message + "]");
                }
            }
            else
            {
                MCLogger.E("itemData.ThumbDone = false");
                try
                {
                    thumbareaView.UpdateMaskView(MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png");

                    EventMediator.Trigger("MusicPlayerRequestThumbnail", index);
                }
                catch (Exception e)
                {
                    MCLogger.E("Update mask view with default thumbnail error: [" + e.Message + "]");
                }
            }

            // An empty title or artist shows the localized "unknown" text.
            if (null != itemData.ContentTitle && "" != itemData.ContentTitle)
            {
                thumbareaView.titleText.Text = itemData.ContentTitle;
            }
            else
            {
                MCLogger.E("title unknown!!");
                thumbareaView.titleText.Text = Resources.COM_SID_UNKNOWN;
            }
            if (null != itemData.Artist && "" != itemData.Artist)
            {
                thumbareaView.artistText.Text = itemData.Artist;
            }
            else
            {
                MCLogger.E("artist unknown!!");
                thumbareaView.artistText.Text = Resources.COM_SID_UNKNOWN;
            }
            // LineCount is read after this first layout update; once the weights change, the text
            // layout and thumbnail layout are updated again.
            thumbareaView.UpdateThumbLayout();
            MCLogger.E($"titleText LineCount : [{thumbareaView.titleText.LineCount}]");
            MCLogger.E("to update thumbnail text line weight");
            // One line uses the single-line title and bottom weights, more than one uses the
            // multiline pair, and a count of 0 leaves the weights unchanged.
            if (thumbareaView.titleText.LineCount == 1)
            {
                thumbareaView.titleText.LayoutParam.Weight = MCOSDDefines.TITLE_WEIGHT;
                thumbareaView.bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOM_PADDING_WEIGHT;
            }
            else if (thumbareaView.titleText.LineCount > 1)
            {
                thumbareaView.titleText.LayoutParam.Weight = MCOSDDefines.TITLE_MULTILINE_WEIGHT;
                thumbareaView.bottomLayout.LayoutParam.Weight = MCOSDDefines.BOTTOMPADDING_MULTILINE_WEIGHT;
            }
            MCCommonFunction.UpdateLayout(thumbareaView.textLayout);
            thumbareaView.UpdateThumbLayout();
            MCLogger.E($"after update weight, the thumbnail title height = [{thumbareaView.titleText.UnitSizeHeight}]");
            MCLogger.E("prepare_play itemData.FilePath: [" + itemData.FilePath + "]");
            playControlView.InitPlayView(index);
            if (musicListView != null)
            {
                musicListView.SetPlayingIndex(index);
                MCLogger.E($"playing index: [{index}]");
            }
            MCToastPopupView.Instance.HideView();

            if (!string.IsNullOrEmpty(itemData.FilePath))
            {
                MCLogger.E("To init url");
                EventMediator.Trigger("UrlChange", itemData.FilePath);
            }
            else
            {
                MCLogger.E("error: null filePath, can not set url");
            }

            MCLogger.E("end");
        }

        /// <summary>
        /// Handler for "UrlChange". It stores the URL, clears blockPlay, and chooses how to start
        /// from the player status. After a predecode error it recovers and initializes at once.
        /// While an async init is pending (outside select-play) it only marks that init failed. If
        /// the prepare callback was already reached (outside select-play) it runs playerPrepareCB
        /// directly. Every other case starts the 50 ms init timer.
        /// </summary>
        private void onUrlChange(object o)
        {
            StreamLineLog.Start(101, AnnotateColor.Red, "MusicPlayerView.onUrlChangeToPlayerPrepareCB");
            url = o as string;
            MCLogger.E("Url Change to : [" + url + "]");
            if (MPMusicPlayerUtility.Instance.blockPlay)
            {
                MCLogger.E(" to unblock");
                MPMusicPlayerUtility.Instance.blockPlay = false;
            }

            // An empty URL is stored as "" so a pending InitPlayMusic also returns early.
            if (string.IsNullOrEmpty(url))
            {
                MCLogger.E("Null url string");
                url = "";
                return;
            }

            MusicPlayerStatusMachine_Status status = MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus();
            MCLogger.E($"current status: [{status}]");
            DateTime cur = DateTime.Now;
            string curStr = cur.ToString("yyyy-MM-dd hh:mm:ss fff");
            if (status == MusicPlayerStatusMachine_Status.Predecode_Error)
            {
                MCLogger.E(" current status is predecode error");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.ReturnFrom_PredecodeError);
                InitPlayMusic();
            }
            else if (status == MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync && !select_play)
            {
                MCLogger.E(" current status is in initialPlayerAsync status");
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Fail);
            }
            else if (status == MusicPlayerStatusMachine_Status.MusicPlayer_PlayerPrepareCB && !select_play)
            {
                Tracer.TraceValue(0, "MYCONTENTS:IsPlayerPrepareComplete");
                MCLogger.E(" current status is : playerPrepareCB!");
                playerPrepareCB(0);
            }
            else
            {
                MCLogger.E("To init player manully");
                MCLogger.E("to add timer to intialize the interface");
                StartTimer(50);
            }
        }
        /// <summary>
        /// Delay to init musicplayer.
        /// </summary>
        /// <param name="millisecond"></param>
        public void StartTimer(uint millisecond = 50)
        {
            // Moves the seek machine to playing first, so a pause left by seeking does not block
            // the new track. Stopping the old timer restarts the delay: two URL changes within 50
            // ms initialize the player once, with the later URL, because InitPlayMusic reads the
            // url field when the timer fires.
            MCLogger.E("Start init player timer");
            MCLogger.E(" ... change seekMachine to playing status, if it is in set pause timer in seek");
            MPMusicPlayerSeekStatusMachine.changeStatus(SeekAction.ACTION_PLAY);
            StopTimer();

            MCLogger.E("Create init timer! ");

            timerInitPlayer = new Timer(millisecond);
            timerInitPlayer.Tick += InitTimerTick;

            timerInitPlayer.Start();
        }

        /// <summary>
        /// Safe to call when no timer exists. It detaches the tick handler before disposing.
        /// </summary>
        public void StopTimer()
        {
            MCLogger.E("Stop init player Timer! ");
            if (timerInitPlayer != null)
            {
                timerInitPlayer.Stop();
                timerInitPlayer.Tick -= InitTimerTick;
                timerInitPlayer.Dispose();
                timerInitPlayer = null;
            }
        }

        /// <summary>
        /// Returning false stops the NUI Timer after this tick, so each StartTimer leads to at most
        /// one InitPlayMusic.
        /// </summary>
        public bool InitTimerTick(object source, EventArgs e)
        {
            MCLogger.E("Init TimerTick");
            InitPlayMusic();
            return false;
        }

        /// <summary>
        /// Hands the stored URL to the player. It does nothing while the app is paused or the URL
        /// is empty. The status machine moves to InitPlayerAsync before the seek check, so if a
        /// seek is in progress the method returns with that status held until the seek completes.
        /// Otherwise the URL passes through HttpChangeToDlna, is set on the player, and the status
        /// moves to success.
        /// </summary>
        private void InitPlayMusic()
        {
            MCLogger.E(" Init play music url = [" + url + "]");
            if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
            {
                MCLogger.E("current pause status, return");
                return;
            }

            Tracer.TraceValue(0, "MYCONTENTS:onUrlChange");
            if (string.IsNullOrEmpty(url))
            {
                MCLogger.E(" null url, return");
                return;
            }

            MCLogger.E(" change to status: MusicPlayer_InitPlayerAsync");
            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.PlayNewMusic_InitPlayerAsync);

            if (MPMusicPlayerSeekStatusMachine.getStatus() == SeekMachineStatus.STATUS_DO_SEEK)
            {
                MCLogger.E("In seek status, not playing status, wait seek complete back, return");
                return;
            }
            MPMmplayerApi.GetInstance().SetUrl(MCUtility.GetInstance().HttpChangeToDlna(url));
            MCLogger.E(" after set url, if success, to update machine status");
            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Success);
        }

        /// <summary>
        /// Leaves the page: it records the exit in the status machine, stops the content panel,
        /// logs the KPI record, then navigates back or asks the whole process to exit. Disconnects,
        /// resource conflicts and end of playback all end here.
        /// </summary>
        private void onExit(object o)
        {
            MCLogger.E("start");
            MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.ExitMusicPlayer);

            MCLogger.E("CalledApp: [" + MCLaunchParamters.GetInstance().CalledApp + "]");
            MCLogger.E("GetCalledAppName(): [" + MPMusicPlayerUtility.Instance.GetCalledAppName() + "]");

            MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Stopped, 0);

            MCLogger.E("to stop content panel");
            MPContentPanelController.GetInstance().Stop();

            //kpi
            int du = 4;// default
            int pl = 0;
            if (contentViewModel.GetDataList() != null)
            {
                pl = contentViewModel.GetDataList().Count;
            }

            MCLogger.I($"pl: [{pl}]");

            pageEndTime = DateTime.Now;
            MCLogger.I($"pageEndTime = [{pageEndTime}]");
            MCLogger.I("endTimeStr = [" + pageEndTime.ToString() + "]");

            TimeSpan stayTimeSpan = pageEndTime - pageStartTime;
            double seconds = stayTimeSpan.TotalSeconds;

            int sec = (int)seconds;
            MCLogger.I($"seconds = [{seconds}], sec = [{sec}]");
            if (seconds > sec)
            {
                du = sec + 1;
            }
            else
            {
                du = sec;
            }

            MCLogger.I($"du = [{du}]");
            // KPI record: caller app, track count, start and end time strings, and duration in
            // seconds, all as strings.
            JsonObject kpi_param = new JsonObject();
            kpi_param["pp"] = MCLaunchParamters.GetInstance().CalledApp;
            kpi_param["pl"] = pl.ToString();
            kpi_param["st"] = startTimeStr;
            kpi_param["et"] = pageEndTime.ToString();
            kpi_param["du"] = du.ToString();
            MCKpiLogger.AddEventLog("MP_HOME", kpi_param);

            // Outside termination the popup is hidden and the router goes back one page. During
            // termination, only a search-launched player goes back first, and then the process
            // exit is requested.
            if (!MCGlobal.GetInstance().GetTerminateStatus())
            {
                MCLogger.E("to EXIT_MUSICPLAYER");
                EventMediator.Trigger("HidePopup", null);

                MCRouter.GetInstance().Back();
            }
            else
            {
                MCLogger.E("to EXIT_MYCONTENTS_PROCESS");
                if (MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
                {
                    MCLogger.E("search musicplayer exist, to exit musicplayer");
                    MCRouter.GetInstance().Back();
                }
                EventMediator.Trigger("ExitMycontentsProcess", null);
            }
        }

        /// <summary>
        /// Handler for "MusicplayerResume". It resumes the player, reports Playing to the content
        /// panel and switches the play button icon.
        /// </summary>
        private void onUpdatePlayIcon(object o)
        {
            MCLogger.E("start");
            MPMmplayerApi.GetInstance().Resume();
            MCLogger.E("to set contentpanel play state");
            MPContentPanelController.GetInstance().SetPlaybackState(MCCommonDefine.ContentPlayState.Playing, 0);
            playControlView.UpdateButtonPlayIcon();
        }

        /// <summary>
        /// Player prepared. It completes a pending async init in the status machine and starts the
        /// player; a player still Idle afterwards ends the method before any UI work. Otherwise it
        /// sets up the slider, duration and right-side buttons, and marks the playing track
        /// supported. onUrlChange also calls it directly when the status is already
        /// PlayerPrepareCB.
        /// </summary>
        private void playerPrepareCB(object RetValue)
        {
            Tracer.TraceValue(0, "MYCONTENTS:playerPrepareCB");
            MCLogger.E("");
            if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() == MusicPlayerStatusMachine_Status.MusicPlayer_InitPlayerAsync)
            {
                MPMusicplayerStatusMachine.MusicPlayerChangeStatus(MusicPlayerStatusMachine_Action.InitPlayerAsync_Success);
            }
            MPMmplayerApi.GetInstance().Start();
            if (MPMmplayerApi.GetInstance().player.State == Tizen.Multimedia.PlayerState.Idle)
            {
                MCLogger.E("Invalid player status, return");
                return;
            }

            playControlView?.SetSliderFocusRule();
            MCLogger.E("to update total time of slider");
            getDuration();


            if (null != playControlView)
            {
                if (null == playControlView.shuffleiconBtn)
                {
                    MCLogger.E(" ....  to create right area Btn");
                    playControlView.createRightAreaBtn();
                }
            }

            // No list yet: checkCalledApp supplies the data, and enable makes CreateMusicListView
            // mark the launch item available once the list is built, but only when contentId maps
            // to a valid index.
            if (null == musicListView)
            {
                checkCalledApp();
                MCLogger.E("... null musiclist , music list not exit now, write the status of current index to CSF");
                int index = contentViewModel.GetPageIndex(contentId);
                MCLogger.E($"index : [{index}]");
                if (IsIndexValid(index))
                {
                    MCLogger.E(" Valid index, to write item status into CSF");
                    enable = true;
                }
            }
            else
            {
                int index = musicListView.GetPlayingIndex();
                MCLogger.E($"... musiclist exist, current playing musicListView index : [{index}]");
                // A playing row not loaded in the list view ends the method here, so the spoken
                // announcement is skipped.
                TextTileSingleLine itemExtend = musicListView.listView.GetLoadedItemView(0, index) as TextTileSingleLine;
                if (null == itemExtend)
                {
                    MCLogger.E("itemView is null , return");
                    return;
                }
                if (itemExtend.Disabled)
                {
                    MCLogger.E("Change to supported music");
                    contentViewModel.SetItemValueForMusic(index, 0);
                    support_change = true;
                }
                musicListView.ItemUpdate(index, true, true);
            }
            playVoice();
        }

        /// <summary>
        /// Speaks the playing track for text-to-speech: title, then artist, then the focused
        /// button's name with "button" when focus is on one of the six control buttons. For
        /// example, with focus on pause it reads title, artist, then pause followed by button, all
        /// from localized resources.
        /// </summary>
        private void playVoice()
        {
            MCLogger.E("");
            string voiceStr = "";
            string currentFocusName = SAFFocusMgr.GetInstance().GetFocus()?.Name;
            MCLogger.E("...... currentFocusName = [" + currentFocusName + "]");
            switch (currentFocusName)
            {
                case "preButton":
                    voiceStr = ", " + Resources.COM_SID_PREVIOUS + " " + Resources.TV_SID_BUTTON;
                    break;
                case "pauseButton":
                    voiceStr = ", " + Resources.COM_SID_PAUSE + " " + Resources.TV_SID_BUTTON;
                    break;
                case "nextButton":
                    voiceStr = ", " + Resources.COM_SID_NEXT + " " + Resources.TV_SID_BUTTON;
                    break;
                case "repeatButton":
                    voiceStr = ", " + Resources.COM_SID_REPEAT + " " + Resources.TV_SID_BUTTON;
                    break;
                case "shuffleButton":
                    voiceStr = ", " + Resources.SID_SHUFFLE + " " + Resources.TV_SID_BUTTON;
                    break;
                case "pictureButton":
                    voiceStr = ", " + Resources.COM_SID_PICTURE_OFF + " " + Resources.TV_SID_BUTTON;
                    break;
            }
            voiceStr = thumbareaView.titleText.Text + ", " + thumbareaView.artistText.Text + voiceStr;
            MCLogger.I(" ...... music playing voiceText: [" + voiceStr + "]");
            MCTts.Play(voiceStr, false);

        }

        /// <summary>
        /// End of a track: the play controls advance when they can. Otherwise the finish is
        /// recorded and "ExitMusicplayer" routes to onExit.
        /// </summary>
        private void streamCompletedCB(object o)
        {
            MCLogger.E("start");
            EventMediator.Trigger("HidePopup", null);

            if (playControlView.AutoPlayNext() == false)
            {
                MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                EventMediator.Trigger("ExitMusicplayer", null);
            }
        }

        /// <summary>
        /// Another client took the player resources. It is handled like the return key: blockPlay
        /// is cleared and the page exits.
        /// </summary>
        private void resourceConflict(object RetValue)
        {
            MCLogger.E("resource conflict");

            MCStatusMachine.ChangeStatus(StatusMachine_Action.RETURN_KEY);
            if (MPMusicPlayerUtility.Instance.blockPlay)
            {
                MPMusicPlayerUtility.Instance.blockPlay = false;
            }
            onExit(null);
        }

        /// <summary>
        /// A thumbnail finished loading. The list row icon is always refreshed, but the large
        /// thumbnail is replaced only when the index is the playing one.
        /// </summary>
        private void onThumbnailDone(object o)
        {
            StreamLineLog.Start(79, AnnotateColor.Red, "MusicPlayerView.onThumbnailDone");
            int index = (int)o;
            MCLogger.E($"start index: [{index}]");

            MCContentBaseModel itemBase = contentViewModel.GetItem(index, false);
            if (null == itemBase)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }

            MCContentModel itemData = itemBase.ItemData;
            MCLogger.E("the item display name is : [" + itemData?.DisplayName + "]");
            if (itemData != null)
            {
                if (itemData.ThumbDone)
                {
                    EventMediator.Trigger("UpdateListIcon", index);
                    if (musicListView != null && index == musicListView.GetPlayingIndex())
                    {
                        MCLogger.E($"GetPlayingIndex: [{index}]");
                        thumbareaView.UpdateMaskView(itemData.ThumbnailPath);
                    }
                }
            }
            StreamLineLog.End(79);
        }

        /// <summary>
        /// Loads the item at the given index into the model. A null argument is ignored; any other
        /// non-int value throws on the cast.
        /// </summary>
        private void onGetItem(object o)
        {
            MCLogger.E("start");
            if (o == null)
            {
                MCLogger.E("input object is null ");
                return;
            }
            int index = 0;
            index = (int)o;
            MCLogger.E($"index : [{index}]");
            contentViewModel.GetItem(index, false);
        }

        /// <summary>
        /// Requests a thumbnail for the item at index, saved under a file name built from its
        /// content ID. IDs containing '/', '\\' or '.' are rejected, since they would change the
        /// path built in getThumbnailSavePath. When ItemData is null, mediaId stays "" and the
        /// request still goes out with base path + ".jpg".
        /// </summary>
        private void onRequestThumbnail(object o)
        {
            StreamLineLog.Start(78, AnnotateColor.Red, "MusicPlayerView.onRequestThumbnail");
            int index = (int)o;
            string mediaId = "";
            MCLogger.E("start index:" + index);

            MCCommonDefine.CSFSourceType sourceType = getCurrentSourceInt(deviceType);
            MCContentBaseModel itemBase = contentViewModel.GetItem(index, false);
            if (null == itemBase)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }

            MCContentModel itemData = itemBase.ItemData;

            if (itemData != null)
            {
                mediaId = itemData.ContentId;

                if (mediaId.Contains("/") || mediaId.Contains("\\") ||
                    mediaId.Contains("."))
                {
                    MCLogger.E("mediaId has illegal character ： [" + mediaId + "]");
                    return;
                }
            }

            MCLogger.E("item display name is : " + itemData?.DisplayName);
            string thumbnailPath = getThumbnailSavePath(mediaId);
            MCLogger.E("...... thumbnailPath = " + thumbnailPath);

            contentViewModel.requestThumbnail(index, thumbnailPath, sourceType);
            StreamLineLog.End(78);
        }

        /// <summary>
        /// Key handler on bgLayout; returning true marks the key consumed. Until content is ready,
        /// only the four arrow keys pass and every other key is swallowed. Wheel detent keys map
        /// Left to previous and Right to next. Home releases the player and returns false so the
        /// key travels on. Other key-downs go to the play controls, and key-ups only for next and
        /// rewind, which end a seek.
        /// </summary>
        private bool onKeyPressedEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            MCLogger.E($"KeyPressedName = [{e.Key.KeyPressedName}], e.Key.State = [{e.Key.State}]");
            if (!MPMusicPlayerUtility.Instance.contentready)
            {
                MCLogger.E("contentReady false");
                if (!e.Key.KeyPressedName.Equals("Right") && !e.Key.KeyPressedName.Equals("Left")
                 && !e.Key.KeyPressedName.Equals("Up") && !e.Key.KeyPressedName.Equals("Down"))
                {
                    MCLogger.E("musicItem data not ready no handle key!");
                    return true;
                }
            }
            try
            {
                if (MCUtility.GetInstance().IsWheelSuppot())
                {
                    MCLogger.E("e.Key.DeviceName  : [" + e.Key.DeviceName + "]");
                    // Only key-down events from the detent device count as wheel turns; other
                    // arrow keys fall through to normal handling.
                    if (e.Key.State == Key.StateType.Down && "detent_key_device" == e.Key.DeviceName)
                    {
                        MCLogger.E("wheel left or right event");
                        if (e.Key.KeyPressedName.Equals("Left"))
                        {
                            MCLogger.E("show ark wheel left");
                            MPArkWheelView.Instance.InitState = false;
                            MPArkWheelView.Instance.ShowView("left");
                            playControlView.onButtonClick(playControlView.preiconBtn);
                        }
                        else if (e.Key.KeyPressedName.Equals("Right"))
                        {
                            MCLogger.E("show ark wheel right");
                            MPArkWheelView.Instance.InitState = false;
                            MPArkWheelView.Instance.ShowView("right");
                            playControlView.onButtonClick(playControlView.nexticonBtn);
                        }
                        else
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MCLogger.E("wheel behavior error  : [" + ex.Message + "]");
            }
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("key down e.KeyPressedName = [" + e.Key.KeyPressedName + "]");
                if (e.Key.KeyPressedName.Equals("XF86Home"))
                {
                    MCLogger.E("home key pressed, to release player");
                    MPMmplayerApi.GetInstance().ReleasePlayer();
                    MPMusicPlayerUtility.Instance.adapter?.RemoveEqualize();
                    stopUiInPauseStatus(null);
                    musicListView.GetCurrenPlayingIndex();
                    return false;
                }
                else
                {
                    return playControlView.OnKeyPressedEvent(source, e);
                }
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if ((e.Key.KeyPressedName == "XF86AudioNext") || (e.Key.KeyPressedName == "XF86AudioRewind"))
                {
                    MCLogger.E("key up e.KeyPressedName = XF86AudioNext/XF86AudioRewind up need seek");
                    return playControlView.OnKeyPressedEvent(source, e);
                }
            }
            MCLogger.E("return false");
            return false;
        }

        /// <summary>
        /// Valid means 0 ≤ itemIndex &lt; list count. For example, with 5 items, 4 is valid while 5
        /// and -1 are not. A missing model or a null list always gives false.
        /// </summary>
        public bool IsIndexValid(int itemIndex)
        {
            MCLogger.E($"IsIndexValid itemIndex = [{itemIndex}]");
            if ((itemIndex < 0))
            {
                MCLogger.E("itemIndex  is negative, invalid");
                return false;
            }
            if (contentViewModel != null && contentViewModel.GetDataList() != null)
            {
                MCLogger.E($" musiclist data count : {contentViewModel.GetDataList().Count}");
                if (itemIndex < contentViewModel.GetDataList().Count)
                {
                    MCLogger.E(" valid index");
                    return true;
                }
            }
            else
            {
                MCLogger.E("contentViewModel.GetDataList() is null, invalid data");
            }
            MCLogger.E("invalid index return false");
            return false;

        }
    }
}
