/*
 * Builds and drives the package list page. A worker thread gathers installed TPK and WGT packages,
 * then web-app-store records, server versions and app-sync or auto-update results are merged in,
 * and one of four filtered pages is shown, chosen by color keys. LoadPackagePostCallback, the
 * RefreshInstallState family and RemovePackage keep three things in step: the master
 * dotnetAppList, the filtered CurrentList and the list view's bridge. An index into CurrentList is
 * therefore also a bridge index. Watchers, vconf boot-status notifications and AppManager list
 * callbacks post to the captured UI context, while package-manager progress events call
 * RefreshInstallState directly. Debug-only keys open popups whose focus moves through enum-ordered
 * button tables; PopupDelete tears down whichever popup flags are set and hands focus back to this
 * view.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Application.Android;

using Tizen.TV.DownloadableApplications;
using Tizen.TV.System;

namespace AppInfoViewer
{
    /// <summary>
    /// Owns the master app list, the page-filtered list and every popup opened from the list. Most
    /// list and view changes reach it on the UI thread through posts to mainContext. The
    /// package-manager and BIU status handlers are the exception: they call into the list directly.
    /// </summary>
    class ListAreaView : View
    {
        private const string LogTag = "AppInfoViewer";

        /// <summary>
        /// Membership test for one page. LoadPackagePostCallback, AddNewPackage,
        /// UpdateCurrentPackage and RefreshUpdateProgressbar call it on single apps to decide
        /// whether an app enters or stays in CurrentList.
        /// </summary>
        private delegate bool CheckFunc(DotNetApp info);

        /// <summary>
        /// Per-page behaviour bundle. createFunc rebuilds CurrentList from dotnetAppList and
        /// redraws the view. checkFunc decides membership for one app. setEmptyTextFunc fills the
        /// label shown on an empty page. name is appended to the info line by SetInfoText.
        /// </summary>
        private class ListData
        {
            public Action createFunc;
            public CheckFunc checkFunc;
            public Action setEmptyTextFunc;
            public string name;
        }

        /// <summary>
        /// Page selector, chosen in CreateNewList: red gives All, green BuiltinDownloadable, yellow
        /// BuiltinDownloadableCandidate and blue WAS. All is mapped to the TPK list data, so that
        /// page holds only apps whose IsTPKApp is set.
        /// </summary>
        private enum ListType
        {
            All,
            BuiltinDownloadable,
            WAS,
            BuiltinDownloadableCandidate,
        }

        /// <summary>
        /// The declaration order is the focus order of the app-store popup. WASAppOnKeyPressed
        /// moves focus by adding or subtracting one from the current value and stops at Reinstall.
        /// Past RestoreForOSU, focus moves into the auto-update radio row. Reordering or inserting
        /// members changes navigation, and the entry from RestoreForOSU into the radio row.
        /// </summary>
        private enum WASButtonType
        {
            Reinstall,
            Update,
            Uninstall,
            Launch,
            SpecialUpdate,
            MoveForOSU,
            RestoreForOSU,
        }

        /// <summary>
        /// Focus order for the native popup. NativeAppOnKeyPressed steps through these values by
        /// plus or minus one and clamps at Launch and RestoreForOSU, so the order must match the
        /// wanted button traversal.
        /// </summary>
        private enum NativeButtonType
        {
            Launch,
            Uninstall,
            MoveForOSU,
            RestoreForOSU,
        }

        /// <summary>
        /// Left and Right in the install popup walk Country, ModelId, AppId and Install in this
        /// order, clamped at both ends. Down from AppId jumps straight to the next value, Install.
        /// </summary>
        private enum DropdownType
        {
            Country,
            ModelId,
            AppId,
            Install,
        }

        private ListView listView;
        /// <summary>
        /// Bridge handed to listView when it is created. ProcessKeyDown reads the focused app
        /// through this field, while list edits go through listView.GetBridge().
        /// </summary>
        private DotnetAppListBridge listBridge;
        private ScrollBar scrollVS;
        private TextLabel loadingText;
        private TextLabel emptyText;
        private TextLabel msgText;
        /// <summary>
        /// Ten-second timer started by CreateTextMsg. Its tick removes msgText through
        /// StopMsgTimer.
        /// </summary>
        private Tizen.NUI.Timer msgTimer;
        private View infoView;
        private TextLabel listInfoText;
        /// <summary>
        /// Key into listData for the page on screen. It starts at All and changes only in
        /// CreateNewList, which ignores a request for the page already shown.
        /// </summary>
        private ListType currentListType;
        /// <summary>
        /// Watches the read-write app directory for background-install marker files. Each change is
        /// posted to OnFileSystemChangedPostCallback, which reads a package id from the file.
        /// </summary>
        private FileSystemWatcher fileSystemWatcher;
        /// <summary>
        /// Captured in Initialize from the constructing thread. Every Post in this class goes
        /// through it, so the constructor must run on the UI thread for it to be non-null.
        /// </summary>
        private SynchronizationContext mainContext;
        private Popup popupCtr;
        /// <summary>
        /// App whose popup is or was last open. The popup option handlers read it on Return, and
        /// InstallNotify reads it when an uninstall succeeds during a reinstall.
        /// </summary>
        private DotNetApp currentApp;
        private RadioButtonGroup autoUpdateItemGroup;
        /// <summary>
        /// The two auto-update radio items, built by WASAppPopup. Index 0 is On and index 1 is Off;
        /// autoUpdateIndex holds which one has focus while radioButton is true.
        /// </summary>
        private RadioItem[] autoUpdateItems;
        private int autoUpdateIndex;
        /// <summary>
        /// True while focus is inside the auto-update radio row. WASAppOnKeyPressed then moves
        /// between the two items instead of the buttons, and WASPopupOptions treats Return as an
        /// auto-update toggle.
        /// </summary>
        private bool radioButton;
        private Popup InstallAppRegardlessModelAndCountrypopupCtr;
        private Popup UpdateAppWithSpecificVersionpopupCtr;
        private Dropdown VersionsButton;
        private Button InstallButton;
        /// <summary>
        /// Set by SetDownloadableCandidateCount once the first candidate count exists.
        /// ShowProgressBar only creates the progress bar after this is true.
        /// </summary>
        public bool bLoadDownloadableCandidateList;
        private TextLabel OSUResult;

        /// <summary>
        /// Master list of every known app, installed or server-only. Pages are filtered copies of
        /// it built with FindAll, and SortList sorts it with the same comparer as CurrentList so
        /// GetNewPackageIndex can binary-search it.
        /// </summary>
        private List<DotNetApp> dotnetAppList = new List<DotNetApp>();
        /// <summary>
        /// Filled once by CreateListData with all four ListType keys; every
        /// listData[currentListType] lookup depends on that.
        /// </summary>
        private Dictionary<ListType, ListData> listData = new Dictionary<ListType, ListData>();
        /// <summary>
        /// App-store records keyed by PackageName, filled by LoadWASList during the initial load.
        /// LoadPackageList looks packages up here by their package id.
        /// </summary>
        private Dictionary<string, WASAppInfoJson> WASAppList = new Dictionary<string, WASAppInfoJson>();
        /// <summary>
        /// Buttons of the open app-store popup, keyed by type so key navigation can reach each one.
        /// PopupDelete clears it so the next popup can Add the same keys again.
        /// </summary>
        private Dictionary<WASButtonType, Button> WASButtonData = new Dictionary<WASButtonType, Button>();
        private Dictionary<NativeButtonType, Button> NativeButtonData = new Dictionary<NativeButtonType, Button>();
        /// <summary>
        /// Store ids with auto update switched off. It is loaded from and saved to a vconf string
        /// as a comma-separated list, and it sets the initial On/Off state in WASAppPopup.
        /// </summary>
        private List<string> appNotAutoUpdate = new List<string>();
        /// <summary>
        /// Holds all four focusable controls of the install popup: the country dropdown, the two
        /// input fields and the Install button, keyed by DropdownType.
        /// </summary>
        private Dictionary<DropdownType, View> DropdownButtonData = new Dictionary<DropdownType, View>();
        public List<string> AppVersions { get; private set; } = new List<string>();
        /// <summary>
        /// Country name to country code, filled by ReadCountryFile2. At Install the chosen name is
        /// looked up here to send the code.
        /// </summary>
        private Dictionary<string, string>CountryListDictionary = new Dictionary<string, string>();

        /// <summary>
        /// The apps on the current page, in display order. It is replaced wholesale by each page's
        /// createFunc and edited in place by the add, update and remove paths. The bridge must hold
        /// the same items in the same order.
        /// </summary>
        public List<DotNetApp> CurrentList
        {
            get;
            private set;
        }

        /// <summary>
        /// Number of update candidates. It stays -1 until SetDownloadableCandidateCount stores the
        /// real count. RefreshUpdateProgressbar then adds one for each candidate that appears
        /// later.
        /// </summary>
        public int AllAppUpdateCount = -1;

        /// <summary>
        /// Initialize runs first so the event handlers and mainContext exist before
        /// LoadPackageListAsync starts the worker thread. That method returns at its first await,
        /// and the list, attributes and info strip are built after it. Posted callbacks run on this
        /// same thread only after the constructor returns, so listView exists by the time they use
        /// it.
        /// </summary>
        public ListAreaView()
        {
            Initialize();
            LoadPackageListAsync();
            SetAttrs();
            CreateListView();
            CreateInfoView();
        }

        ~ListAreaView()
        {
            // The handlers are removed with new delegate instances. This works because delegate
            // removal matches on target and method, not on instance identity.
            Tizen.Applications.PackageManager.InstallProgressChanged -= new EventHandler<Tizen.Applications.PackageManagerEventArgs>(PackageManagerInstallProgressChanged);
            Tizen.Applications.PackageManager.UpdateProgressChanged -= new EventHandler<Tizen.Applications.PackageManagerEventArgs>(PackageManagerUpdateProgressChanged);
            Tizen.Applications.PackageManager.UninstallProgressChanged -= new EventHandler<Tizen.Applications.PackageManagerEventArgs>(PackageManagerUninstallProgressChanged);
            fileSystemWatcher?.Dispose();
            fileSystemWatcher = null;
        }

        /// <summary>
        /// File watcher created by each WASAppPopup call. Its Changed event rebuilds the
        /// specific-version popup through the UI context.
        /// </summary>
        private FileSystemWatcher AppVersionsWatcher;

        /// <summary>
        /// Watches a single named file in the temp directory without subdirectories. On a change,
        /// AppVersionsFileChanged posts a call that rebuilds the specific-version popup from
        /// ServerAdapter.Instance.AppVersionList.
        /// </summary>
        private void AppVersionsFileWatcher()
        {
            Tizen.Log.Info(LogTag, "1");

            AppVersionsWatcher = new FileSystemWatcher("/tmp/");
            AppVersionsWatcher.Filter = "appinfoviewer_appversions";
            AppVersionsWatcher.Changed += AppVersionsFileChanged;
            AppVersionsWatcher.EnableRaisingEvents = true;
            AppVersionsWatcher.IncludeSubdirectories = false;

            Tizen.Log.Info(LogTag, "2");
        }

        #region Initialize UI
        /// <summary>
        /// Set true by MonitorAppSync's list callback once a sync list has arrived. An
        /// InvalidArgument or NotAvailableInProgressByAutoUpdate result resets it. While it is
        /// true, MonitorAppSync subscribes its callbacks but does not call AppSync again.
        /// </summary>
        bool AppSyncListGot = false;
        /// <summary>
        /// Order matters. The package-manager events and the file watcher are hooked first, then
        /// the UI context is captured, then the page defaults are set. The package-manager handlers
        /// do not post, so they can run before the list view exists.
        /// </summary>
        private void Initialize()
        {
            CountryListDictionary.Clear();

            Tizen.Applications.PackageManager.InstallProgressChanged += new EventHandler<Tizen.Applications.PackageManagerEventArgs>(PackageManagerInstallProgressChanged);
            Tizen.Applications.PackageManager.UpdateProgressChanged += new EventHandler<Tizen.Applications.PackageManagerEventArgs>(PackageManagerUpdateProgressChanged);
            Tizen.Applications.PackageManager.UninstallProgressChanged += new EventHandler<Tizen.Applications.PackageManagerEventArgs>(PackageManagerUninstallProgressChanged);

            RegisterEventHandler();

            // Must be captured before LoadPackageListAsync starts, because the worker posts every
            // loaded package through this context.
            mainContext = SynchronizationContext.Current;

            CurrentList = new List<DotNetApp>();
            currentListType = ListType.All;
            CreateListData();
        }

        /// <summary>
        /// Builds one ListData per page. Each page's createFunc rebuilds CurrentList with the same
        /// predicate that checkFunc uses for single apps, so bulk rebuilds and incremental adds
        /// agree on membership.
        /// </summary>
        private void CreateListData()
        {
            ListData appListData = new ListData()
            {
                createFunc = CreateTpkList,
                checkFunc = IsTpkPackage,
                setEmptyTextFunc = SetNoTpkText,
                name = "TPK list"
            };

            ListData wasListData = new ListData()
            {
                createFunc = CreateWASList,
                checkFunc = IsWASPackage,
                setEmptyTextFunc = SetNoWASText,
                name = "WAS list"
            };

            ListData builtinDownloadableListData = new ListData()
            {
                createFunc = CreateBuiltinDownloadableList,
                checkFunc = IsBuiltinDownloadabePackage,
                setEmptyTextFunc = SetNoBuiltinDownloadableText,
                name = "builtin downloadable list"
            };

            ListData downloadableListData = new ListData()
            {
                createFunc = CreateBuiltinDownloadableCandidateList,
                checkFunc = IsBuiltinDownloadableCandidatePackage,
                setEmptyTextFunc = SetNoBuiltinDownloadableCandidateText,
                name = "downloadable UPGRADE CANDIDATE list"
            };

            // Dictionary.Add throws on a repeated key, so this method may run only once;
            // Initialize is its only caller here.
            listData.Add(ListType.All, appListData);
            listData.Add(ListType.BuiltinDownloadable, builtinDownloadableListData);
            listData.Add(ListType.WAS, wasListData);
            listData.Add(ListType.BuiltinDownloadableCandidate, downloadableListData);
        }
        #endregion Initialize UI

        #region Popup
        /// <summary>
        /// Adds each line of the model id resource file to the dropdown as one entry, including
        /// empty lines.
        /// </summary>
        public void ReadModelIDFile(Dropdown ModelIdButton)
        {
            StreamReader sr = new StreamReader(Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/model_id.txt");
            while (!sr.EndOfStream)
            {
                var value = sr.ReadLine();
                Tizen.Log.Info(LogTag, "read modelid file: " + value);
                ModelIdButton.AddListData(value);
            }
            sr.Close();
        }

        /// <summary>
        /// Fills a dropdown from the plain country resource file, one entry per line.
        /// </summary>
        public void ReadCountryFile(Dropdown CountryButton)
        {
            StreamReader sr = new StreamReader(Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/country.txt");
            while (!sr.EndOfStream)
            {
                var value = sr.ReadLine();
                Tizen.Log.Info(LogTag, "read country file: " + value);
                CountryButton.AddListData(value);
            }
            sr.Close();
        }

        /// <summary>
        /// Each line of countryjson.txt is a separate JSON document. The name-to-code map keeps
        /// the names of every line, as the dropdown does. A repeated name keeps its last code.
        /// </summary>
        public void ReadCountryFile2(Dropdown CountryButton)
        {
            StreamReader sr = new StreamReader(Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/countryjson.txt");
            CountryListDictionary.Clear();
            while (!sr.EndOfStream)
            {
                var value = sr.ReadLine();
                // A line holding the JSON literal null makes the method throw and stop reading. A
                // blank or malformed line makes JsonSerializer throw instead. Either exception
                // reaches the caller, InstallAppRegardlessModelAndCountry.
                CountryListResponse response = JsonSerializer.Deserialize<CountryListResponse>(value);
                if (response == null)
                {
                    throw new Exception("Failed to deserialize server response");
                }
                foreach (var item in response.Response.CountryList)
                {
                    CountryListDictionary[item.countryname] = item.countrycode;
                    CountryButton.AddListData(item.countryname);
                }
            }
            sr.Close();
        }

        /// <summary>
        /// Rebuilds the specific-version popup. It is reached from the posted versions-file change,
        /// so it may run while an earlier copy is still open. The version list is read from
        /// ServerAdapter.Instance.AppVersionList at call time. Focus goes to the popup, whose
        /// FocusGained handler moves it on to the versions dropdown.
        /// </summary>
        public void UpdateAppWithSepcificVersion()
        {
            Tizen.Log.Info(LogTag, "UpdateAppWithSepcificVersion start");

            // Tears down an open copy the same way PopupDelete does, but leaves version untouched.
            // The key handlers are removed before Dispose so a disposed control cannot call back
            // into this class.
            if (bUpdateSpecificVerionPopup)
            {
                Tizen.Log.Info(LogTag, "delete UpdateAppWithSpecificVersionpopupCtr 1");
                VersionsButton.KeyEvent -= UpdateAppWithSpecificVersionOnKeyPressed;
                VersionsButton.Hide();
                VersionsButton.Dispose();

                InstallButton.KeyEvent -= UpdateAppWithSpecificVersionOnKeyPressed;
                InstallButton.Hide();
                InstallButton.Dispose();

                UpdateAppWithSpecificVersionpopupCtr.Hide();
                UpdateAppWithSpecificVersionpopupCtr.Dispose();
                UpdateAppWithSpecificVersionpopupCtr = null;
                FocusManager.Instance.SetCurrentFocusView(this);
                bUpdateSpecificVerionPopup = false;
                specific_update_clicked = false;
                Tizen.Log.Info(LogTag, "delete UpdateAppWithSpecificVersionpopupCtr 2");
            }

            // The new popup becomes a child of this view; the popups built below follow the same
            // pattern.
            UpdateAppWithSpecificVersionpopupCtr = new Popup("C_PopupBasic_WhiteRight");
            Add(UpdateAppWithSpecificVersionpopupCtr);

            TextLabel VersionsText = new TextLabel()
            {
                Text = "Version:",
                TextColor = Tizen.NUI.Color.White,
                PointSize = 30.0f,
                SizeHeight = 45.0f,
                SizeWidth = 130.0f,

                Position2D = new Position2D(-390, -12),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            UpdateAppWithSpecificVersionpopupCtr.Add(VersionsText);

            VersionsButton = new Dropdown("C_Dropdown_WhiteDown")
            {
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(-90.0f, -25.0f, 0.0f),
                Size = new Size(420, 45, 0.0f),
                Name = "VersionsButton",
                ButtonText = "Down",
                SetListSize = new Size(420, 300, 0.0f),
                ListItemHeight = 80,
                Focusable = true,
                PositionUsesPivotPoint = true,
            };
            // One dropdown entry per version string. An empty version list leaves the dropdown
            // with no entries, and Return on it then stores its ButtonText.
            foreach (var version in ServerAdapter.Instance.AppVersionList)
            {
                VersionsButton.AddListData(version);
            }
            VersionsButton.KeyEvent += UpdateAppWithSpecificVersionOnKeyPressed;
            UpdateAppWithSpecificVersionpopupCtr.Add(VersionsButton);

            InstallButton = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(250, 90, 0.0f),
                Text = "Install",
                Name = "InstallButton",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(320.0f, -12.0f, 0.0f),
            };
            InstallButton.KeyEvent += UpdateAppWithSpecificVersionOnKeyPressed;
            UpdateAppWithSpecificVersionpopupCtr.Add(InstallButton);

            // Both arrow directions jump to the other control, so focus wraps between the two.
            // UpdateAppWithSpecificVersionOnKeyPressed does the same by control Name.
            VersionsButton.LeftFocusableView = InstallButton;
            VersionsButton.RightFocusableView = InstallButton;
            InstallButton.LeftFocusableView = VersionsButton;
            InstallButton.RightFocusableView = VersionsButton;

            UpdateAppWithSpecificVersionpopupCtr.Size = new Size(1000, 230, 0.0f);
            UpdateAppWithSpecificVersionpopupCtr.TitleText = " ";
            UpdateAppWithSpecificVersionpopupCtr.PositionUsesPivotPoint = true;
            UpdateAppWithSpecificVersionpopupCtr.ParentOrigin = ParentOrigin.Center;
            UpdateAppWithSpecificVersionpopupCtr.PivotPoint = PivotPoint.Center;
            UpdateAppWithSpecificVersionpopupCtr.Focusable = true;
            // TheKeyEvent returns false, so the popup itself consumes no keys and the child
            // controls' handlers do the work.
            UpdateAppWithSpecificVersionpopupCtr.KeyEvent += TheKeyEvent;
            UpdateAppWithSpecificVersionpopupCtr.FocusChangedEvent += FocusChangedHandler;
            UpdateAppWithSpecificVersionpopupCtr.FocusGained += UpdateAppWithSpecificVersionFocusGained;

            UpdateAppWithSpecificVersionpopupCtr.Name = "UpdateAppWithSpecificVersionpopupCtr";

            // Read by SetFocus to return focus to this popup and by PopupDelete to decide what to
            // dispose.
            bUpdateSpecificVerionPopup = true;
            FocusManager.Instance.SetCurrentFocusView(UpdateAppWithSpecificVersionpopupCtr);
        }

        /// <summary>
        /// Builds the debug install popup. It has a country dropdown, model id and app id input
        /// fields, and an Install button, laid out left to right on a 1700-wide panel. PopupDelete
        /// runs first so DropdownButtonData is empty before the four Add calls, which throw on an
        /// existing key.
        /// </summary>
        public void InstallAppRegardlessModelAndCountry()
        {
            PopupDelete();
            // Clears values left from an earlier popup. A field the user never confirms therefore
            // stays empty when Install is pressed.
            appid = modelid = country = "";

            InstallAppRegardlessModelAndCountrypopupCtr = new Popup("C_PopupBasic_WhiteRight");
            Add(InstallAppRegardlessModelAndCountrypopupCtr);

            TextLabel AvailableCountrysText = new TextLabel()
            {
                Text = "Country:",
                TextColor = Tizen.NUI.Color.White,
                PointSize = 30.0f,
                SizeHeight = 45.0f,
                SizeWidth = 120.0f,

                Position2D = new Position2D(-720, -25),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            InstallAppRegardlessModelAndCountrypopupCtr.Add(AvailableCountrysText);

            Dropdown CountryButton = new Dropdown("C_Dropdown_WhiteDown")
            {
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(-425.0f, -50.0f, 0.0f),
                Size = new Size(350, 45, 0.0f),
                Name = "Dropdown_WhiteDown",
                ButtonText = "Down",
                SetListSize = new Size(350, 300, 0.0f),
                ListItemHeight = 80,
                Focusable = true,
                PositionUsesPivotPoint = true,
            };

            // Fills both the dropdown and CountryListDictionary. It must run before Install is
            // reachable, because Install looks the chosen country name up in that map. Its
            // exceptions propagate out of this method.
            ReadCountryFile2(CountryButton);
            CountryButton.KeyEvent += InstallAppRegardlessModelAndCountryOnKeyPressed;
            InstallAppRegardlessModelAndCountrypopupCtr.Add(CountryButton);
            DropdownButtonData.Add(DropdownType.Country, CountryButton);

            TextLabel ModelIdText = new TextLabel()
            {
                Text = "Model ID:",
                TextColor = Tizen.NUI.Color.White,
                PointSize = 30.0f,
                SizeHeight = 45.0f,
                SizeWidth = 130.0f,

                Position2D = new Position2D(-130, -25),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            InstallAppRegardlessModelAndCountrypopupCtr.Add(ModelIdText);

            InputField ModelIdInputField = new InputField("C_InputField_White")
            {
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(-50.0f, -50.0f, 0.0f),
                Size2D = new Size2D(320 , 45),
                HintText = "",
                Text = "",
                Focusable = true,
            };
            ModelIdInputField.KeyEvent += InstallAppRegardlessModelAndCountryOnKeyPressed;
            // Activating the field opens the on-screen keyboard, text changes are only logged, and
            // the text is stored only when the keyboard's Done key is pressed.
            ModelIdInputField.StateChangedEvent += Inputfield_StateChangedEvent;
            ModelIdInputField.TextChangedEvent += Inputfield_TextChangedEvent;
            ModelIdInputField.InputPanelInputEvent += Inputfield_ModelID_InputPanelInputEvent;
            InstallAppRegardlessModelAndCountrypopupCtr.Add(ModelIdInputField);
            DropdownButtonData.Add(DropdownType.ModelId, ModelIdInputField);

            TextLabel AppIdText = new TextLabel()
            {
                Text = "App ID:",
                TextColor = Tizen.NUI.Color.White,
                PointSize = 30.0f,
                SizeHeight = 45.0f,
                SizeWidth = 120.0f,

                Position2D = new Position2D(390, -25),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            InstallAppRegardlessModelAndCountrypopupCtr.Add(AppIdText);

            InputField AppIdInputField = new InputField("C_InputField_White")
            {
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(450.0f, -50.0f, 0.0f),
                Size2D = new Size2D(320 , 45),
                HintText = "",
                Text = "",
                Focusable = true,
            };
            AppIdInputField.KeyEvent += InstallAppRegardlessModelAndCountryOnKeyPressed;
            AppIdInputField.StateChangedEvent += Inputfield_StateChangedEvent;
            AppIdInputField.TextChangedEvent += Inputfield_TextChangedEvent;
            AppIdInputField.InputPanelInputEvent += Inputfield_AppID_InputPanelInputEvent;
            InstallAppRegardlessModelAndCountrypopupCtr.Add(AppIdInputField);
            DropdownButtonData.Add(DropdownType.AppId, AppIdInputField);

            Button Install = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(300, 90, 0.0f),
                Text = "Install",
                Name = "Install",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(0.0f, 100.0f, 0.0f),
            };
            Install.KeyEvent += InstallAppRegardlessModelAndCountryOnKeyPressed;
            InstallAppRegardlessModelAndCountrypopupCtr.Add(Install);
            DropdownButtonData.Add(DropdownType.Install, Install);

            InstallAppRegardlessModelAndCountrypopupCtr.Size = new Size(1700, 460, 0.0f);
            InstallAppRegardlessModelAndCountrypopupCtr.TitleText = " ";
            InstallAppRegardlessModelAndCountrypopupCtr.PositionUsesPivotPoint = true;
            InstallAppRegardlessModelAndCountrypopupCtr.ParentOrigin = ParentOrigin.Center;
            InstallAppRegardlessModelAndCountrypopupCtr.PivotPoint = PivotPoint.Center;
            InstallAppRegardlessModelAndCountrypopupCtr.Focusable = true;

            // WASPopupKeyEventHandler only logs popup events, so this popup's actions come from
            // the children's KeyEvent handlers.
            InstallAppRegardlessModelAndCountrypopupCtr.PopupEvent += WASPopupKeyEventHandler;
            InstallAppRegardlessModelAndCountrypopupCtr.KeyEvent += TheKeyEvent;
            InstallAppRegardlessModelAndCountrypopupCtr.FocusChangedEvent += FocusChangedHandler;
            InstallAppRegardlessModelAndCountrypopupCtr.FocusGained += InstallAppRegardlessModelAndCountryFocusGained;

            // Set before moving focus so that SetFocus, which other list updates call, keeps focus
            // on this popup.
            bInstallAppRegardlessModelAndCountrypopup = true;
            // Focusing the popup fires InstallAppRegardlessModelAndCountryFocusGained, which moves
            // focus to the country dropdown and resets the navigation index to Country.
            FocusManager.Instance.SetCurrentFocusView(InstallAppRegardlessModelAndCountrypopupCtr);
        }
        /// <summary>
        /// Values collected by the install popup: appid and modelid from the keyboard's Done key,
        /// country from Return on the dropdown. Install sends them as they stand, including empty
        /// strings.
        /// </summary>
        string appid;
        string modelid;
        string country;
        /// <summary>
        /// Version chosen in the specific-version popup by Return on the dropdown. PopupDelete
        /// resets it to empty.
        /// </summary>
        string version;

        /// <summary>
        /// Only the Done meta key copies the field text into appid. Text typed and left without
        /// Done is not sent by Install. Cancel hides the keyboard and keeps the previous value.
        /// </summary>
        private void Inputfield_AppID_InputPanelInputEvent(object sender, InputField.InputPanelInputEventArgs e)
        {
            var inputField = sender as InputField;
            if (null == inputField)
            {
                Tizen.Log.Info(LogTag, "null == inputField");
                return;
            }
            switch (e.MetaKey)
            {
                case InputField.InputPanelMetaKey.Done:
                    appid = inputField.Text;
                    Tizen.Log.Info(LogTag, "appid " + appid);
                    inputField.HideInputPanel();
                    break;
                case InputField.InputPanelMetaKey.Cancel:
                    Tizen.Log.Info(LogTag, "InputPanel Cancel metaKey is pressed");
                    inputField.HideInputPanel();
                    break;
                case InputField.InputPanelMetaKey.LanguageChanged:
                    Tizen.Log.Info(LogTag, "InputPanel LanguageChanged metaKey is pressed");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same flow as the app id handler, but Done stores the text in modelid.
        /// </summary>
        private void Inputfield_ModelID_InputPanelInputEvent(object sender, InputField.InputPanelInputEventArgs e)
        {
            var inputField = sender as InputField;
            if (null == inputField)
            {
                Tizen.Log.Info(LogTag, "null == inputField");
                return;
            }
            switch (e.MetaKey)
            {
                case InputField.InputPanelMetaKey.Done:
                    modelid = inputField.Text;
                    Tizen.Log.Info(LogTag, "modelid " + modelid);
                    inputField.HideInputPanel();
                    break;
                case InputField.InputPanelMetaKey.Cancel:
                    Tizen.Log.Info(LogTag, "InputPanel Cancel metaKey is pressed");
                    inputField.HideInputPanel();
                    break;
                case InputField.InputPanelMetaKey.LanguageChanged:
                    Tizen.Log.Info(LogTag, "InputPanel LanguageChanged metaKey is pressed");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens the keyboard whenever the field becomes Activated; other state changes are
        /// ignored.
        /// </summary>
        private void Inputfield_StateChangedEvent(object sender, InputField.StateChangedEventArgs e)
        {
            var inputField = sender as InputField;
            if (null == inputField)
            {
                Tizen.Log.Info(LogTag, "null == inputField");
                return;
            }
            if (e.CurrentState == InputField.States.Activated)
            {
                inputField.ShowInputPanel();
            }
        }
        /// <summary>
        /// Logs the length and content of the field text on every change.
        /// </summary>
        private void Inputfield_TextChangedEvent(object sender, InputField.TextChangedEventArgs e)
        {
            var inputField = sender as InputField;

            if (null != inputField)
            {
                Tizen.Log.Info(LogTag, "Length[" + inputField.Text.Length + "] inputfield text : " + inputField.Text);
            }
        }

        /// <summary>
        /// Logs the popup's internal focus move as from and to indexes.
        /// </summary>
        private void FocusChangedHandler(object sender, Popup.FocusChangedEventArgs e)
        {
            Tizen.Log.Info(LogTag, e.FromIndex.ToString() + "->" + e.ToIndex.ToString());
        }

        /// <summary>
        /// Builds the popup for a non-store app. Launch and Uninstall sit on the top row, Move and
        /// Restore for OSU on the second, and a result label sits below them. A null app, such as
        /// the bridge returns for no focused item, only logs. PopupDelete runs first so
        /// NativeButtonData is empty before its four Add calls.
        /// </summary>
        private void NativeAppPopup(DotNetApp AppInfo)
        {
            if (AppInfo == null)
            {
                Tizen.Log.Info(LogTag, "null == AppInfo");
                return;
            }

            PopupDelete();
            // Stored so that NativePopupOptions acts on this app when Return is pressed.
            currentApp = AppInfo;

            popupCtr = new Popup("C_PopupBasic_WhiteRight");
            Add(popupCtr);
            popupCtr.Size = new Size(800, 500, 0.0f);
            popupCtr.TitleText = AppInfo.Title;
            popupCtr.PositionUsesPivotPoint = true;
            popupCtr.ParentOrigin = ParentOrigin.Center;
            popupCtr.PivotPoint = PivotPoint.Center;

            Button Launch = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(200, 60, 0.0f),
                Text = "Launch",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(-200.0f, -20.0f, 0.0f),
            };
            Launch.KeyEvent += NativeAppOnKeyPressed;
            popupCtr.Add(Launch);
            NativeButtonData.Add(NativeButtonType.Launch, Launch);

            Button Uninstall = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(200, 60, 0.0f),
                Text = "Uninstall",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(200.0f, -20.0f, 0.0f),
            };
            Uninstall.KeyEvent += NativeAppOnKeyPressed;
            popupCtr.Add(Uninstall);
            NativeButtonData.Add(NativeButtonType.Uninstall, Uninstall);

            Button MoveForOSU = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(300, 60, 0.0f),
                Text = "Move for OSU",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(-200.0f, 100.0f, 0.0f),
            };
            MoveForOSU.KeyEvent += NativeAppOnKeyPressed;
            popupCtr.Add(MoveForOSU);
            NativeButtonData.Add(NativeButtonType.MoveForOSU, MoveForOSU);

            Button RestoreForOSU = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(300, 60, 0.0f),
                Text = "Restore for OSU",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(200.0f, 100.0f, 0.0f),
            };
            RestoreForOSU.KeyEvent += NativeAppOnKeyPressed;
            popupCtr.Add(RestoreForOSU);
            NativeButtonData.Add(NativeButtonType.RestoreForOSU, RestoreForOSU);

            // add OSUResult
            OSUResult = new TextLabel()
            {
                Text = "",
                TextColor = Tizen.NUI.Color.White,
                PointSize = 15.0f,

                Position2D = new Position2D(0, 220),
                MultiLine = true,
                EnableAutoScroll = true,
                Size2D = new Size2D(700, 90),

                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            popupCtr.Add(OSUResult);

            popupCtr.Focusable = true;
            // The PopupEvent handler only logs and TheKeyEvent consumes nothing, so button actions
            // come from NativeAppOnKeyPressed on each button.
            popupCtr.PopupEvent += NativePopupKeyEventHandler;
            popupCtr.KeyEvent += TheKeyEvent;
            popupCtr.FocusGained += NativePopupFocusGained;

            // Focusing the popup fires NativePopupFocusGained, which moves focus to Launch. bPopup
            // is set right after so SetFocus and PopupDelete treat this popup as open.
            FocusManager.Instance.SetCurrentFocusView(popupCtr);
            bPopup = true;
        }

        /// <summary>
        /// Builds the app-store popup. It holds six action buttons in three rows, the auto-update
        /// On/Off radio pair and a result label. PopupDelete runs first so WASButtonData is empty
        /// before the Add calls. A fresh versions watcher is started on every call.
        /// </summary>
        private void WASAppPopup(DotNetApp AppInfo)
        {
            if (AppInfo == null)
            {
                Tizen.Log.Info(LogTag, "null == AppInfo");
                return;
            }

            PopupDelete();
            // create watcher here so AppVersionsFileChanged() can catch the response
            AppVersionsFileWatcher();

            // Refreshes IsNeedUpdate from the app database by store id. If the lookup throws, the
            // flag keeps the value loaded from the app-store JSON list.
            AppDB appDB = new AppDB();
            DownloadableApp app;
            try
            {
                app = appDB.GetDownloadableApp(AppInfo.StoreID);
                AppInfo.IsNeedUpdate = app.IsNeedUpdate;
            } catch
            {
                Tizen.Log.Info(LogTag, "GetDownloadableApp return fail");
            }

            currentApp = AppInfo;

            popupCtr = new Popup("C_PopupBasic_WhiteRight");
            Add(popupCtr);
            popupCtr.Size = new Size(800, 700, 0.0f);
            popupCtr.TitleText = AppInfo.Title;
            popupCtr.PositionUsesPivotPoint = true;
            popupCtr.ParentOrigin = ParentOrigin.Center;
            popupCtr.PivotPoint = PivotPoint.Center;

            // The local variable names do not match the labels. This button is keyed Reinstall,
            // the next one Update and the one after Uninstall. Only the dictionary keys and enum
            // order decide behaviour in WASAppOnKeyPressed and WASPopupOptions.
            Button Update = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(200, 60, 0.0f),
                Text = "Reinstall",
                Name = "Reinstall",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(-230.0f, -90.0f, 0.0f),
            };
            Update.KeyEvent += WASAppOnKeyPressed;
            popupCtr.Add(Update);
            WASButtonData.Add(WASButtonType.Reinstall, Update);

            Button Install = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(200, 60, 0.0f),
                Text = "Update",
                Name = "Update",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(0.0f, -90.0f, 0.0f),

                StateEnable = AppInfo.IsNeedUpdate,
            };
            Install.KeyEvent += WASAppOnKeyPressed;
            popupCtr.Add(Install);
            WASButtonData.Add(WASButtonType.Update, Install);

            Button Reinstall = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(200, 60, 0.0f),
                Text = "Uninstall",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(230.0f, -90.0f, 0.0f),
            };
            Reinstall.KeyEvent += WASAppOnKeyPressed;
            popupCtr.Add(Reinstall);
            WASButtonData.Add(WASButtonType.Uninstall, Reinstall);

            Button Launch = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(200, 60, 0.0f),
                Text = "Launch",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(-230.0f, 10.0f, 0.0f),
            };
            Launch.KeyEvent += WASAppOnKeyPressed;
            popupCtr.Add(Launch);
            WASButtonData.Add(WASButtonType.Launch, Launch);

            Button SpecialUpdate = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(250, 60, 0.0f),
                Text = "SpecificUpdate",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(0.0f, 10.0f, 0.0f),
            };
            SpecialUpdate.KeyEvent += WASAppOnKeyPressed;
            popupCtr.Add(SpecialUpdate);
            WASButtonData.Add(WASButtonType.SpecialUpdate, SpecialUpdate);

            Button MoveForOSU = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(300, 60, 0.0f),
                Text = "Move for OSU",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(-180.0f, 100.0f, 0.0f),
            };
            MoveForOSU.KeyEvent += WASAppOnKeyPressed;
            popupCtr.Add(MoveForOSU);
            WASButtonData.Add(WASButtonType.MoveForOSU, MoveForOSU);

            Button RestoreForOSU = new Button("C_ButtonBasic_WhiteText")
            {
                Size = new Size(300, 60, 0.0f),
                Text = "Restore for OSU",
                Focusable = true,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Position = new Position(180.0f, 100.0f, 0.0f),
            };
            RestoreForOSU.KeyEvent += WASAppOnKeyPressed;
            popupCtr.Add(RestoreForOSU);
            WASButtonData.Add(WASButtonType.RestoreForOSU, RestoreForOSU);

            TextLabel AutoUpdateText = new TextLabel()
            {
                Text = "Auto Update",
                TextColor = Tizen.NUI.Color.White,
                PointSize = 30.0f,
                SizeHeight = 50.0f,
                SizeWidth = 180.0f,

                Position2D = new Position2D(-240, 190),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            popupCtr.Add(AutoUpdateText);

            // The two radio items join one group, so only one can be checked. They start at x 0
            // and step by 100, placing On at (0, 190) and Off at (100, 190) relative to the popup
            // centre.
            autoUpdateItemGroup = new RadioButtonGroup();
            autoUpdateItems = new RadioItem[2];

            int AutoUpdatewidth = 0;
            int height = 190;
            for (int i = 0; i < autoUpdateItems.Length; i++)
            {
                // Each item gets its own attribute set from the style. The four text-attribute
                // entries are set to white, so the style must provide at least four of them or the
                // indexer throws.
                RadioButton.Attributes attr = RadioItemStyle.GetAttributes();
                attr.TextAttributes[0].TextColor = Color.White;
                attr.TextAttributes[1].TextColor = Color.White;
                attr.TextAttributes[2].TextColor = Color.White;
                attr.TextAttributes[3].TextColor = Color.White;
                autoUpdateItems[i] = new RadioItem(attr)
                {
                    Size = new Size(90, 40, 0.0f),
                    Position = new Position(AutoUpdatewidth, height, 0.0f),
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center,
                };
                autoUpdateItems[i].KeyEvent += WASAppOnKeyPressed;
                popupCtr.Add(autoUpdateItems[i]);
                autoUpdateItemGroup.Add(autoUpdateItems[i]);

                AutoUpdatewidth += 100;
            }

            autoUpdateItems[0].Text = " On";
            autoUpdateItems[1].Text = " Off";

            // On's left neighbour and Off's right neighbour are themselves, so arrow keys cannot
            // leave the row through the focus manager. WASAppOnKeyPressed handles leaving the row.
            autoUpdateItems[0].LeftFocusableView = autoUpdateItems[0];
            autoUpdateItems[0].RightFocusableView = autoUpdateItems[1];
            autoUpdateItems[1].LeftFocusableView = autoUpdateItems[0];
            autoUpdateItems[1].RightFocusableView = autoUpdateItems[1];

            // Exactly one item is checked, Off when the store id is in appNotAutoUpdate and On
            // otherwise.
            autoUpdateItems[0].CheckState = !appNotAutoUpdate.Contains(AppInfo.StoreID);
            autoUpdateItems[1].CheckState = appNotAutoUpdate.Contains(AppInfo.StoreID);
            Tizen.Log.Info(LogTag, "CheckState " + autoUpdateItems[0].CheckState + " " + autoUpdateItems[1].CheckState);

            OSUResult = new TextLabel()
            {
                Text = "",
                TextColor = Tizen.NUI.Color.White,
                PointSize = 15.0f,

                Position2D = new Position2D(0, 280),
                MultiLine = true,
                EnableAutoScroll = true,
                Size2D = new Size2D(700, 90),

                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            popupCtr.Add(OSUResult);

            popupCtr.Focusable = true;
            // Key actions come from WASAppOnKeyPressed on the buttons and radio items; the
            // popup-level handlers only log or pass keys on.
            popupCtr.PopupEvent += WASPopupKeyEventHandler;
            popupCtr.KeyEvent += TheKeyEvent;
            popupCtr.FocusGained += WASPopupFocusGained;

            // Focusing the popup fires WASPopupFocusGained, which moves focus to Reinstall.
            FocusManager.Instance.SetCurrentFocusView(popupCtr);
            bPopup = true;
        }

        /// <summary>
        /// Runs each time the popup itself gains focus. It moves focus to Reinstall and resets
        /// currentWASButtonType, so navigation restarts at the first button.
        /// </summary>
        private void WASPopupFocusGained(object sender, EventArgs e)
        {
            Tizen.Log.Info(LogTag, "Popup FocusGained");
            FocusManager.Instance.SetCurrentFocusView(WASButtonData[WASButtonType.Reinstall]);
            currentWASButtonType = WASButtonType.Reinstall;
        }

        /// <summary>
        /// Moves focus to Launch and resets the native index, so NativeAppOnKeyPressed steps from
        /// the first button.
        /// </summary>
        private void NativePopupFocusGained(object sender, EventArgs e)
        {
            Tizen.Log.Info(LogTag, "Popup FocusGained");
            FocusManager.Instance.SetCurrentFocusView(NativeButtonData[NativeButtonType.Launch]);
            currentNativeButtonType = NativeButtonType.Launch;
        }

        /// <summary>
        /// Moves focus to the country dropdown and resets the index that Left and Right step
        /// through.
        /// </summary>
        private void InstallAppRegardlessModelAndCountryFocusGained(object sender, EventArgs e)
        {
            Tizen.Log.Info(LogTag, "Popup FocusGained");
            FocusManager.Instance.SetCurrentFocusView(DropdownButtonData[DropdownType.Country]);
            currentDropdownButtonType = DropdownType.Country;
        }

        /// <summary>
        /// Moves focus into the versions dropdown. That popup's key handler finds the focused
        /// control by Name, not by an index.
        /// </summary>
        private void UpdateAppWithSpecificVersionFocusGained(object sender, EventArgs e)
        {
            Tizen.Log.Info(LogTag, "Popup FocusGained");
            FocusManager.Instance.SetCurrentFocusView(VersionsButton);
        }

        /// <summary>
        /// Returns false for every key, so the popups it is attached to never consume keys
        /// themselves.
        /// </summary>
        private bool TheKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Only logs popup events; the native popup acts through NativeAppOnKeyPressed on its
        /// buttons.
        /// </summary>
        private void NativePopupKeyEventHandler(object sender, Popup.PopupEventArgs e)
        {
            Tizen.Log.Info(LogTag, "ButtonSample KeyEventHandler " + popupCtr.FocusedButtonIndex);

            switch (e.PopupEventType)
            {
                case Popup.EventType.PopupKeyFocusChanged:
                    Tizen.Log.Info(LogTag, "now  focus index :" + popupCtr.FocusedButtonIndex);
                    break;
                case Popup.EventType.KeyButtonClicked:
                    Tizen.Log.Info(LogTag, "now  focus index :" + popupCtr.FocusedButtonIndex);

                    break;
                case Popup.EventType.PopupButtonClicked:
                case Popup.EventType.PopupHided:
                    break;
                case Popup.EventType.ToastHided:
                    Tizen.Log.Info(LogTag, "now  focus index :" + popupCtr.FocusedButtonIndex);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only logs popup events for the app-store and install popups. Their actions come from the
        /// children's key handlers.
        /// </summary>
        private void WASPopupKeyEventHandler(object sender, Popup.PopupEventArgs e)
        {
            Tizen.Log.Info(LogTag, "ButtonSample KeyEventHandler " + popupCtr.FocusedButtonIndex);

            switch (e.PopupEventType)
            {
                case Popup.EventType.PopupKeyFocusChanged:
                    Tizen.Log.Info(LogTag, "now  focus index :" + popupCtr.FocusedButtonIndex);
                    break;
                case Popup.EventType.KeyButtonClicked:
                    Tizen.Log.Info(LogTag, "now  focus index :" + popupCtr.FocusedButtonIndex);

                    break;
                case Popup.EventType.PopupButtonClicked:
                case Popup.EventType.PopupHided:
                    break;
                case Popup.EventType.ToastHided:
                    Tizen.Log.Info(LogTag, "now  focus index :" + popupCtr.FocusedButtonIndex);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Three independent sections, one per popup flag. Each one detaches the key handlers,
        /// hides and disposes the children and the popup, clears its lookup table, resets its flag
        /// and focuses this view. ViewFocusGained then passes focus on to listView. The popup
        /// builders call this first so their dictionary Add calls cannot meet a leftover key.
        /// </summary>
        public void PopupDelete()
        {
            if (bInstallAppRegardlessModelAndCountrypopup)
            {
                foreach(var DropdownButtonNode in DropdownButtonData)
                {
                    // Removed from the popup before disposal so the popup holds no child that has
                    // already been disposed.
                    InstallAppRegardlessModelAndCountrypopupCtr.Remove(DropdownButtonNode.Value);
                    DropdownButtonNode.Value.KeyEvent -= InstallAppRegardlessModelAndCountryOnKeyPressed;
                    DropdownButtonNode.Value.Hide();
                    DropdownButtonNode.Value.Dispose();
                }
                DropdownButtonData.Clear();

                InstallAppRegardlessModelAndCountrypopupCtr.Hide();
                InstallAppRegardlessModelAndCountrypopupCtr.Dispose();
                InstallAppRegardlessModelAndCountrypopupCtr = null;
                FocusManager.Instance.SetCurrentFocusView(this);
                bInstallAppRegardlessModelAndCountrypopup = false;
            }

            if (bUpdateSpecificVerionPopup)
            {
                Tizen.Log.Info(LogTag, "delete UpdateAppWithSpecificVersionpopupCtr 1");

                VersionsButton.KeyEvent -= UpdateAppWithSpecificVersionOnKeyPressed;
                VersionsButton.Hide();
                VersionsButton.Dispose();

                InstallButton.KeyEvent -= UpdateAppWithSpecificVersionOnKeyPressed;
                InstallButton.Hide();
                InstallButton.Dispose();

                UpdateAppWithSpecificVersionpopupCtr.Hide();
                UpdateAppWithSpecificVersionpopupCtr.Dispose();
                UpdateAppWithSpecificVersionpopupCtr = null;
                FocusManager.Instance.SetCurrentFocusView(this);
                bUpdateSpecificVerionPopup = false;
                // Resetting these allows SpecialUpdate to request versions again, and stops a
                // later install from sending a stale version.
                specific_update_clicked = false;
                version = "";

                Tizen.Log.Info(LogTag, "delete UpdateAppWithSpecificVersionpopupCtr 2");
            }

            if (bPopup)
            {
                Tizen.Log.Info(LogTag, "delete popupCtr 1");
                // Both button tables are emptied under the same flag, because the native popup and
                // the app-store popup share popupCtr and bPopup.
                foreach (var WASButtonnNode in WASButtonData)
                {
                    popupCtr.Remove(WASButtonnNode.Value);
                    WASButtonnNode.Value.KeyEvent -= WASAppOnKeyPressed;
                    Tizen.Log.Info(LogTag, WASButtonnNode.Value.Text);
                    WASButtonnNode.Value.Hide();
                    WASButtonnNode.Value.Dispose();
                }
                WASButtonData.Clear();

                foreach (var NativeButtonNode in NativeButtonData)
                {
                    popupCtr.Remove(NativeButtonNode.Value);
                    NativeButtonNode.Value.KeyEvent -= WASAppOnKeyPressed;
                    Tizen.Log.Info(LogTag, NativeButtonNode.Value.Text);
                    NativeButtonNode.Value.Hide();
                    NativeButtonNode.Value.Dispose();
                }
                NativeButtonData.Clear();

                popupCtr.Hide();
                popupCtr.Dispose();
                popupCtr = null;
                FocusManager.Instance.SetCurrentFocusView(this);
                bPopup = false;

                Tizen.Log.Info(LogTag, "delete popupCtr 2");
            }
        }

        /// <summary>
        /// Index of the focused app-store popup button, stepped by WASAppOnKeyPressed.
        /// InstallNotify also reads it when an uninstall succeeds, to decide whether to install
        /// again.
        /// </summary>
        WASButtonType currentWASButtonType = WASButtonType.Reinstall;

        /// <summary>
        /// Drives focus and actions in the app-store popup. Down or Right step forward and Up or
        /// Left step back. Example: from Reinstall, six Down presses reach RestoreForOSU, the
        /// seventh enters the radio row on On, the eighth moves to Off, and further presses stay on
        /// Off. Up from On returns to RestoreForOSU. The method returns true for every key, so no
        /// key passes beyond the focused control.
        /// </summary>
        public bool WASAppOnKeyPressed(object source, View.KeyEventArgs e)
        {

            if (radioButton)
            {
                Tizen.Log.Info(LogTag, "WASAppOnKeyPressed radioButton " + autoUpdateIndex + " " + e.Key.KeyPressedName);
            }
            else
            {
                Tizen.Log.Info(LogTag, "WASAppOnKeyPressed " + currentWASButtonType + " " + e.Key.KeyPressedName);
            }

            // Only key-down events act. Key-up events still reach the final return true and are
            // consumed.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Down" || e.Key.KeyPressedName == "Right")
                {
                    if (!radioButton)
                    {
                        if (currentWASButtonType != WASButtonType.RestoreForOSU)
                        {
                            currentWASButtonType = currentWASButtonType + 1;
                        }
                        else
                        {
                            // Entering the radio row always starts on On, and the button index
                            // stays at RestoreForOSU while the row has focus.
                            radioButton = true;
                            autoUpdateIndex = 0;
                            FocusManager.Instance.SetCurrentFocusView(autoUpdateItems[0]);
                            return true;
                        }
                        FocusManager.Instance.SetCurrentFocusView(WASButtonData[currentWASButtonType]);
                    }
                    else
                    {
                        if (0 == autoUpdateIndex)
                        {
                            autoUpdateIndex += 1;
                            FocusManager.Instance.SetCurrentFocusView(autoUpdateItems[autoUpdateIndex]);
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(autoUpdateItems[autoUpdateIndex]);
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Left")
                {
                    if (!radioButton)
                    {
                        if (WASButtonType.Reinstall != currentWASButtonType)
                        {
                            currentWASButtonType = currentWASButtonType - 1;
                        }
                        FocusManager.Instance.SetCurrentFocusView(WASButtonData[currentWASButtonType]);
                    }
                    else
                    {
                        // Leaving the row from On returns to the last button. The early return
                        // skips the button-table focus call below.
                        if (0 == autoUpdateIndex)
                        {
                            radioButton = false;
                            FocusManager.Instance.SetCurrentFocusView(WASButtonData[WASButtonType.RestoreForOSU]);
                            return true;
                        }
                        else
                        {
                            autoUpdateIndex -= 1;
                            FocusManager.Instance.SetCurrentFocusView(autoUpdateItems[autoUpdateIndex]);
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    // Back closes the popup and clears the radio state, so the next popup starts
                    // in button mode.
                    PopupDelete();
                    radioButton = false;
                    autoUpdateIndex = 0;
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    // While the radio row has focus, currentWASButtonType is still RestoreForOSU.
                    // WASPopupOptions uses that together with radioButton to apply the auto-update
                    // choice.
                    WASPopupOptions(currentWASButtonType);
                }
            }
            return true;
        }

        NativeButtonType currentNativeButtonType = NativeButtonType.Launch;
        /// <summary>
        /// Drives the native popup's focus through the enum order, clamped at both ends without
        /// wrapping. Example: from Launch, three Down presses reach RestoreForOSU and a fourth
        /// stays there. Every key is consumed.
        /// </summary>
        public bool NativeAppOnKeyPressed(object source, View.KeyEventArgs e)
        {
            Tizen.Log.Info(LogTag, "NativeAppOnKeyPressed " + currentNativeButtonType + " " + e.Key.KeyPressedName + " " + e.Key.State);

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Down" || e.Key.KeyPressedName == "Right")
                {
                    if (currentNativeButtonType != NativeButtonType.RestoreForOSU)
                    {
                        currentNativeButtonType = currentNativeButtonType + 1;
                    }
                    FocusManager.Instance.SetCurrentFocusView(NativeButtonData[currentNativeButtonType]);
                }
                else if (e.Key.KeyPressedName == "Up" || e.Key.KeyPressedName == "Left")
                {
                    if (NativeButtonType.Launch != currentNativeButtonType)
                    {
                        currentNativeButtonType = currentNativeButtonType - 1;
                    }
                    FocusManager.Instance.SetCurrentFocusView(NativeButtonData[currentNativeButtonType]);
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    PopupDelete();
                }
                else if (e.Key.KeyPressedName == "Return")
                {
                    NativePopupOptions(currentNativeButtonType);
                }
            }
            return true;
        }

        DropdownType currentDropdownButtonType = DropdownType.Country;
        /// <summary>
        /// Drives the install popup. Left and Right step through the four controls, clamped at the
        /// ends. Return on the dropdown stores its ButtonText as the country. Return on Install
        /// sends the install request and closes the popup. Down from the app id field jumps to
        /// Install.
        /// </summary>
        public bool InstallAppRegardlessModelAndCountryOnKeyPressed(object source, View.KeyEventArgs e)
        {
            Tizen.Log.Info(LogTag, e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Right")
                {
                    if (DropdownType.Install != currentDropdownButtonType)
                    {
                        currentDropdownButtonType = currentDropdownButtonType + 1;
                    }
                    FocusManager.Instance.SetCurrentFocusView(DropdownButtonData[currentDropdownButtonType]);
                }
                else if (e.Key.KeyPressedName == "Left")
                {
                    if (DropdownType.Country != currentDropdownButtonType)
                    {
                        currentDropdownButtonType = currentDropdownButtonType - 1;
                    }
                    FocusManager.Instance.SetCurrentFocusView(DropdownButtonData[currentDropdownButtonType]);
                }
                else
                {
                    if (e.Key.KeyPressedName == "Return")
                    {
                        if (DropdownType.Country == currentDropdownButtonType)
                        {
                            // The country slot is typed as View in the table, so it is checked to
                            // be a Dropdown before ButtonText is read.
                            if (DropdownButtonData[currentDropdownButtonType] is not Dropdown view)
                            {
                                Tizen.Log.Info(LogTag, "null == view");
                                return true;
                            }
                            country = view.ButtonText;
                            Tizen.Log.Info(LogTag, "country text : " + country);
                        }
                        else if (DropdownType.Install == currentDropdownButtonType)
                        {
                            try
                            {
                                AppManager appManager = new AppManager();
                                AppControl appControl = new AppControl();
                                appControl.ExtraData.Add("id", appid);
                                appControl.ExtraData.Add("model_id", modelid);
                                // The lookup throws KeyNotFoundException when country holds a name
                                // not in the map, including the empty string left when Return was
                                // never pressed on the dropdown. The catch below only logs, and
                                // the popup is still closed.
                                appControl.ExtraData.Add("country_code", CountryListDictionary[country]);
                                appControl.ExtraData.Add("skip_install_noti", "true");
                                appManager.InstallApp(appControl, InstallNotify, IntPtr.Zero);

                                Tizen.Log.Info(LogTag, "install " + appid);
                            }
                            catch
                            {
                                Tizen.Log.Info(LogTag, "InstallApp returns fail " + appid);
                            }

                            // Runs whether or not the request was accepted, so the popup closes on
                            // both outcomes.
                            PopupDelete();
                        }

                        // Return yields false so the focused dropdown or input field also receives
                        // the key and can open its list or keyboard.
                        return false;
                    }
                    else if (e.Key.KeyPressedName == "Down")
                    {
                        if (DropdownType.AppId == currentDropdownButtonType)
                        {
                            currentDropdownButtonType = currentDropdownButtonType + 1;
                            FocusManager.Instance.SetCurrentFocusView(DropdownButtonData[currentDropdownButtonType]);
                        }
                    }
                    else if (e.Key.KeyPressedName == "XF86Back")
                    {
                        PopupDelete();
                    }
                    else if (e.Key.KeyPressedName == "BackSpace")
                    {
                        // BackSpace is not consumed, so an input field can delete characters.
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Handles keys for the two controls of the specific-version popup, told apart by their
        /// Name values. Left or Right switch between them. Return on the dropdown stores the
        /// version, and Return on Install sends it. Back closes the popup.
        /// </summary>
        public bool UpdateAppWithSpecificVersionOnKeyPressed(object source, View.KeyEventArgs e)
        {
            Tizen.Log.Info(LogTag, e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                View currentView = source as View;
                if (null == currentView)
                {
                    Tizen.Log.Info(LogTag, "null == currentView");
                    return true;
                }
                if (e.Key.KeyPressedName == "Right" || e.Key.KeyPressedName == "Left")
                {
                    if ("VersionsButton" == currentView.Name)
                    {
                        FocusManager.Instance.SetCurrentFocusView(InstallButton);
                    }
                    else if ("InstallButton" == currentView.Name)
                    {
                        FocusManager.Instance.SetCurrentFocusView(VersionsButton);
                    }
                }
                else
                {
                    if (e.Key.KeyPressedName == "Return")
                    {
                        if ("VersionsButton" == currentView.Name)
                        {
                            if (currentView is Dropdown view)
                            {
                                // The dropdown's ButtonText is taken as the chosen version; a
                                // later Return on Install sends whatever was stored last.
                                version = view.ButtonText;
                            }
                            Tizen.Log.Info(LogTag, "selected version : " + version);
                        }
                        else if ("InstallButton" == currentView.Name)
                        {
                            try
                            {
                                AppManager mgr = new AppManager();
                                AppControl appControl = new AppControl();

                                appControl.ExtraData.Add("id", currentApp.StoreID);
                                // Sent as stored; if Return was never pressed on the dropdown,
                                // this is the empty string or the value left by an earlier
                                // selection.
                                appControl.ExtraData.Add("version", version);
                                Tizen.Log.Info(LogTag, "install " + currentApp.StoreID + ", version " + version);
                                mgr.InstallApp(appControl, InstallNotify, IntPtr.Zero);

                            }
                            catch
                            {
                                Tizen.Log.Info(LogTag, "InstallApp retruns fail");
                            }
                            PopupDelete();
                        }
                        // Return is passed on so the dropdown can still open or close its list.
                        return false;
                    }
                    else if (e.Key.KeyPressedName == "XF86Back")
                    {
                        PopupDelete();
                    }
                    else if (e.Key.KeyPressedName == "BackSpace")
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Progress callback for AppManager install, update and uninstall requests. It turns each
        /// event type into a status text and posts it to OnInstallProgress, whose body is empty, so
        /// the text has no visible effect. It can also start the follow-up install of a reinstall.
        /// </summary>
        private void InstallNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            AppManager.ErrorCodeEnum err = errorcode;
            Tizen.Log.Info(LogTag, "ID " + storeId + ", Progress " + progress + " Type " + type);

            string progressType = "";
            // Event types without a case leave update false and post nothing.
            bool update = true;
            switch (type)
            {
                case AppManager.CallBackEventType.Type_Download_Success:
                    progressType = "downloading...[" + progress + "%]";
                    break;
                case AppManager.CallBackEventType.Type_Install_Start:
                    progressType = "installing...[" + progress + "%]";
                    break;
                case AppManager.CallBackEventType.Type_Install_Success:
                    progressType = "app[" + storeId + "]install success.";
                    break;
                case AppManager.CallBackEventType.Type_Download_Failed:
                    progressType = "app download failed, code[" + err.ToString() + "]";
                    break;
                case AppManager.CallBackEventType.Type_Install_Failed:
                    progressType = "app install failed, code[" + err.ToString() + "]";
                    break;
                case AppManager.CallBackEventType.Type_Uninstall_Start:
                    progressType = "uninstalling...[" + progress + "%]";
                    break;
                case AppManager.CallBackEventType.Type_Uninstall_Success:
                    progressType = "app[" + storeId + "]uninstall success.";
                    break;
                default:
                    update = false;
                    break;
            }
            if (update)
            {
                mainContext.Post(OnInstallProgress, progressType);
            }

            // reinstall: install again once the uninstall succeeded
            if (currentWASButtonType == WASButtonType.Reinstall && AppManager.CallBackEventType.Type_Uninstall_Success == type)
            {
                try
                {
                    AppManager mgr = new AppManager();
                    AppControl appControl = new AppControl();
                    appControl.ExtraData.Add("id", currentApp.StoreID);
                    mgr.InstallApp(appControl, InstallNotify, IntPtr.Zero);

                }
                catch
                {
                    Tizen.Log.Info(LogTag, "InstallApp retruns fail");
                }
            }
        }
        /// <summary>
        /// Shows msg in a toast for 3000 ms; the toast is added as a child of this view.
        /// </summary>
        private void ToastPopup(string msg)
        {
            var ToastPopup = new ToastPopup("C_PopupToast_White")
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };

            ToastPopup.Size = new Size(900, 130, 0.0f);
            ToastPopup.Text = msg;
            ToastPopup.Show(3000);
            Add(ToastPopup);
        }

        /// <summary>
        /// Copies the package's root directory into a fixed backup location through a native call,
        /// and writes the outcome to OSUResult. A return of 0 counts as success and any other value
        /// as failure. OSUResult is created by the popups, so this must only be called while one of
        /// them is open.
        /// </summary>
        private void MoveForOSU(string AppID)
        {
            Package pkg = null;
            try
            {
                // GetPackage throws ArgumentException for an unknown id; that and a null result
                // both end the move with a red message.
                pkg = PackageManager.GetPackage(AppID);
                if (pkg == null)
                {
                    OSUResult.Text = "[MOVE]can not get info from PackageManager";
                    OSUResult.TextColor = Tizen.NUI.Color.Red;
                    return;
                }
            }
            catch (ArgumentException e)
            {
                Tizen.Log.Info(LogTag, e.Message + " " + AppID);
                OSUResult.Text = "[MOVE]" + e.Message;
                OSUResult.TextColor = Tizen.NUI.Color.Red;
                return;
            }

            try
            {
                if (0 == Interop.WASMAnagerAPI.WASInnerCopyForOSU(pkg.RootPath, "/opt/usr/apps/webappservice"))
                {
                    OSUResult.Text = "[MOVE]Success";
                    OSUResult.TextColor = Tizen.NUI.Color.White;
                }
                else
                {
                    OSUResult.Text = "[MOVE]Failed";
                    OSUResult.TextColor = Tizen.NUI.Color.Red;
                }
            } catch (ArgumentException e)
            {
                Tizen.Log.Info(LogTag, e.Message);
                OSUResult.Text = "[MOVE]" + e.Message;
                OSUResult.TextColor = Tizen.NUI.Color.Red;
            }
        }

        // restore only support restore to original place, can not restore to a new place
        private void RestoreForOSU(string AppID)
        {
            // Restores from the backup copy. The backup directory for AppID must exist and the
            // original root path must not, otherwise a red message explains which check failed and
            // nothing is copied.
            string installPath = "";
            Package pkg = null;
            try
            {
                pkg = PackageManager.GetPackage(AppID);
                if (pkg == null)
                {
                    OSUResult.Text = "[MOVE]can not get info from PackageManager";
                    OSUResult.TextColor = Tizen.NUI.Color.Red;
                    return;
                }
            }
            catch (ArgumentException e)
            {
                Tizen.Log.Info(LogTag, e.Message + " " + AppID);
                OSUResult.Text = "[RESTORE]" + e.Message;
                OSUResult.TextColor = Tizen.NUI.Color.Red;
                return;
            }

            if (!Directory.Exists("/opt/usr/apps/webappservice/" + AppID))
            {
                OSUResult.Text = "[RESTORE]no files to Restore, click \"Move for OSU\" first";
                OSUResult.TextColor = Tizen.NUI.Color.Red;
                return;
            }

            if (Directory.Exists(pkg.RootPath))
            {
                OSUResult.Text = "[RESTORE]app directory " + pkg.RootPath + " already exists, can not restore. remove this directory first";
                OSUResult.TextColor = Tizen.NUI.Color.Red;
                return;
            }

            try
            {
                // Chooses the copy target from the package's root path. Example: a root under
                // ComDef.RW_APP_PATH restores into that base, and any other root restores into
                // ComDef.RO_APP_PATH.
                if (pkg.RootPath.StartsWith(ComDef.RW_APP_PATH))
                {
                    installPath = ComDef.RW_APP_PATH;
                }
                else
                {
                    installPath = ComDef.RO_APP_PATH;
                }

                if (0 == Interop.WASMAnagerAPI.WASInnerCopyForOSU("/opt/usr/apps/webappservice/" + AppID, installPath))
                {
                    OSUResult.Text = "[RESTORE]Success";
                    OSUResult.TextColor = Tizen.NUI.Color.White;
                }
                else
                {
                    OSUResult.Text = "[RESTORE]Failed";
                    OSUResult.TextColor = Tizen.NUI.Color.Red;
                }
            }
            catch (ArgumentException e) {
                Tizen.Log.Info(LogTag, e.Message);
                OSUResult.Text = "[RESTORE]" + e.Message;
                OSUResult.TextColor = Tizen.NUI.Color.Red;
            }
        }

        /// <summary>
        /// Acts on the focused native-popup button for currentApp, using its package id. Launch and
        /// Uninstall close the popup. Move and Restore keep it open so OSUResult can show their
        /// outcome.
        /// </summary>
        private void NativePopupOptions(NativeButtonType currentNativeButtonType)
        {
            Tizen.Log.Info(LogTag, "NativePopupOptions");

            switch (currentNativeButtonType)
            {
                case NativeButtonType.Launch:
                    AppControl extra = new AppControl();
                    // Launches by application id, which is the package id of this entry.
                    extra.ApplicationId = currentApp.AppID;
                    try
                    {
                        AppControl.SendLaunchRequest(extra);
                        Tizen.Log.Info(LogTag, "ID " + currentApp.StoreID + " ready to be launched");
                    } catch
                    {
                        Tizen.Log.Info(LogTag, "SendLaunchRequest returns fail");
                    }
                    PopupDelete();
                    break;
                case NativeButtonType.Uninstall:
                    try
                    {
                        AppManager appManager = new AppManager();
                        AppControl appControl = new AppControl();
                        appControl.ExtraData.Add("id", currentApp.AppID);
                        appControl.ExtraData.Add("built_in_app", "true");
                        appControl.ExtraData.Add("force_uninstall", "true");
                        Tizen.Log.Info(LogTag, "uninstall " + currentApp.AppID);
                        // No progress callback is passed, so this uninstall reports nothing
                        // through InstallNotify. The package-manager uninstall events still update
                        // the list.
                        appManager.UninstallApp(appControl, null, IntPtr.Zero);
                    }
                    catch
                    {
                        Tizen.Log.Info(LogTag, "InstallApp retruns fail");
                    }
                    PopupDelete();
                    break;
                case NativeButtonType.MoveForOSU:
                    MoveForOSU(currentApp.AppID);
                    break;
                case NativeButtonType.RestoreForOSU:
                    RestoreForOSU(currentApp.AppID);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Acts on the focused app-store popup button. The launch, install-control and AppManager
        /// objects are built from currentApp.StoreID before the switch, but Move and Restore use
        /// AppID. Reinstall is an uninstall whose success event makes InstallNotify install again.
        /// Update runs only when IsNeedUpdate is set. Otherwise a toast is shown and the popup
        /// stays open.
        /// </summary>
        private void WASPopupOptions(WASButtonType currentWASButtonType)
        {
            AppControl extra = new AppControl();
            extra.ApplicationId = currentApp.StoreID;
            AppLaunch appLaunch = new AppLaunch();
            InstallControl InstallId = new InstallControl(currentApp.StoreID);

            AppManager mgr = new AppManager();
            switch (currentWASButtonType)
            {
                case WASButtonType.Reinstall:
                    try
                    {
                        mgr.Uninstall(InstallId, InstallNotify);
                    }
                    catch
                    {
                        Tizen.Log.Info(LogTag, "Uninstall returns fail");
                    }
                    PopupDelete();
                    break;
                case WASButtonType.Update:
                    if (currentApp.IsNeedUpdate)
                    {
                        try
                        {
                            mgr.Update(InstallId, InstallNotify);
                        }
                        catch
                        {
                            Tizen.Log.Info(LogTag, "Update returns fail");
                        }
                        PopupDelete();
                    }
                    else
                    {
                        ToastPopup("It is already the latest version.");
                    }

                    break;
                case WASButtonType.Uninstall:
                    try
                    {
                        mgr.Uninstall(InstallId, InstallNotify);
                    }
                    catch
                    {
                        Tizen.Log.Info(LogTag, "Uninstall returns fail");
                    }
                    PopupDelete();
                    break;
                case WASButtonType.SpecialUpdate:
                    if (!specific_update_clicked)
                    {
                        // Asks the server adapter for the version list once.
                        // specific_update_clicked blocks repeat requests until a popup teardown
                        // clears it. The popup itself is built when the watched versions file
                        // changes.
                        ServerAdapter.Instance.GetAppVersionsAsync(currentApp.StoreID);
                        specific_update_clicked = true;
                    }
                    break;
                case WASButtonType.Launch:
                    try
                    {
                        extra.ExtraData.Add("Operation", "com.quavilor.tv.appinfoviewer");

                        appLaunch.SendLaunchRequest(extra);
                    }
                    catch
                    {
                        Tizen.Log.Info(LogTag, "SendLaunchRequest returns fail");
                    }
                    PopupDelete();
                    break;
                case WASButtonType.MoveForOSU:
                    MoveForOSU(currentApp.AppID);
                    break;
                case WASButtonType.RestoreForOSU:
                    // Return inside the radio row arrives here as RestoreForOSU with radioButton
                    // set. Off, index 1, adds the store id to appNotAutoUpdate and On, index 0,
                    // removes it. vconf is written only when the list actually changes. The popup
                    // stays open and no restore runs.
                    if (radioButton)
                    {
                        if (1 == autoUpdateIndex)
                        {
                            Tizen.Log.Info(LogTag, "ID " + currentApp.StoreID + "is set to not auto update");
                            if (!appNotAutoUpdate.Contains(currentApp.StoreID))
                            {
                                appNotAutoUpdate.Add(currentApp.StoreID);
                                SetAppIdNotAutoUpdate();
                                Tizen.Log.Info(LogTag, "appNotAutoUpdate Add " + currentApp.StoreID);
                            }
                        }
                        else
                        {
                            if (appNotAutoUpdate.Contains(currentApp.StoreID))
                            {
                                appNotAutoUpdate.Remove(currentApp.StoreID);
                                SetAppIdNotAutoUpdate();
                                Tizen.Log.Info(LogTag, "appNotAutoUpdate Remove " + currentApp.StoreID);
                            }
                        }
                        return;
                    }
                    RestoreForOSU(currentApp.AppID);
                    break;
                default:
                    break;
            }
        }
        #endregion Popup

        #region Call APIs
        /// <summary>
        /// Places this view below the title area at the list-area size and makes it focusable. Its
        /// focus always passes on to listView through ViewFocusGained.
        /// </summary>
        private void SetAttrs()
        {
            Name = "ListArea View";

            BackgroundColor = Color.Transparent;
            Position2D = new Position2D((int)0, ComData.TITLEAREA_H);
            Size2D = new Size2D(ComData.LISTAREA_W, ComData.LISTAREA_H);

            Focusable = true;
            FocusGained += ViewFocusGained;
        }

        /// <summary>
        /// Parses the comma-separated vconf string into appNotAutoUpdate. Example: "a,b,c" adds a
        /// and b in the loop and c after it. An empty string leaves the list empty. "a,,b" yields
        /// a, an empty entry and b.
        /// </summary>
        private void LoadAppIdNotAutoUpdate()
        {
            appNotAutoUpdate.Clear();

            string res = Vconf.GetString("db/appinfoviewer/auto_update_off_applist");
            if(0 == res.Length)
            {
                return;
            }

            int index = res.IndexOf(",");
            string appid;
            while (-1 != index)
            {
                appid = res.Substring(0, index);
                appNotAutoUpdate.Add(appid);
                Tizen.Log.Info(LogTag, "find " + appid);
                res = res.Substring(index + 1);
                index = res.IndexOf(",");
            }

            // The loop only exits when index is -1, so the text after the last comma, or the whole
            // string when there is no comma, is always added.
            if (-1 == index)
            {
                appid = res;
                appNotAutoUpdate.Add(appid);
                Tizen.Log.Info(LogTag, "find " + appid);
            }
        }

        /// <summary>
        /// Joins appNotAutoUpdate with commas and stores it. Example: ["a", "b"] becomes "a,b", and
        /// an empty list becomes "". LoadAppIdNotAutoUpdate reads "" back as an empty list. Entries
        /// are only added when absent, so comparing with Last() by value marks only the final item.
        /// </summary>
        private void SetAppIdNotAutoUpdate()
        {
            string notAutoUpdateAppList = "";
            foreach (string appid in appNotAutoUpdate)
            {
                if (appid != appNotAutoUpdate.Last())
                {
                    notAutoUpdateAppList += appid + ",";
                }
                else
                {
                    notAutoUpdateAppList += appid;
                }
            }
            Tizen.Log.Info(LogTag, "The list " + notAutoUpdateAppList);
            Vconf.SetString("db/appinfoviewer/auto_update_off_applist", notAutoUpdateAppList);
        }

        /// <summary>
        /// Queries the app database for the app-store app list as JSON and deserializes it. Blank
        /// JSON leaves the empty list set at the start. Any exception is logged and the method
        /// returns whatever appList holds at that point, so callers get a result even on failure.
        /// </summary>
        private void GetWASList(out List<WASAppInfoJson> appList)
        {
            appList = new List<WASAppInfoJson>();

            AppDB appDB = new AppDB();
            try
            {
                AppControl appControl = new AppControl();
                appControl.ExtraData.Add("app_featured", 65535.ToString());
                string jsonData = appDB.GetAppListJson(appControl);
                if (!string.IsNullOrWhiteSpace(jsonData))
                {
                    WASAppListJson res = JsonSerializer.Deserialize<WASAppListJson>(jsonData);
                    if (res == null)
                    {
                        throw new Exception("Failed to deserialize applistJson");
                    }

                    appList = res.appList;
                }
                Tizen.Log.Info(LogTag, "GetWASList end");
            }
            catch (Exception e)
            {
                Tizen.Log.Info(LogTag, e.Message);
            }
        }

        /// <summary>
        /// Indexes the app-store list by PackageName for the initial load. A repeated PackageName
        /// makes Add throw an ArgumentException out of this method.
        /// </summary>
        private void LoadWASList()
        {
            GetWASList(out List<WASAppInfoJson> appList);

            foreach (var item in appList)
            {
                WASAppList.Add(item.PackageName, item);
            }
        }

        /// <summary>
        /// Runs on a worker thread after the initial load. For each TPK or WGT package it blocks on
        /// the size query, stores the app and data sizes on the matching list entry, and posts a
        /// redraw of that entry. A failure for one package is logged and the loop moves on to the
        /// next.
        /// </summary>
        private void LoadPackageSize()
        {
            // If the returned collection is not a List<Package>, the cast yields null and the
            // method returns without sizes.
            var pkgList = PackageManager.GetPackages() as List<Package>;
            if (pkgList == null)
            {
                Tizen.Log.Info(LogTag, "CreateList - failed to get packges");
                return;
            }

            foreach (var pkg in pkgList)
            {
                if (pkg.PackageType == PackageType.Tpk || pkg.PackageType == PackageType.Wgt)
                {
                    try
                    {
                        var si = pkg.GetSizeInformationAsync().Result;

                        var app = dotnetAppList.Find(x => (x.AppID == pkg.Id));
                        if (app != null)
                        {
                            app.UpdateAppSize((si.AppSize + si.ExternalAppSize).ToString());
                            app.UpdateDataSize((si.DataSize + si.CacheSize + si.ExternalDataSize + si.ExternalDataSize).ToString());

                            mainContext.Post(LoadPackageSizePostCallback, app);
                        }
                        else
                        {
                            Tizen.Log.Info(LogTag, "can not find " + pkg.Id);
                        }
                    }
                    catch (Exception e)
                    {
                        Tizen.Log.Info(LogTag, e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// IndexOf gives -1 when the app is not on the current page, and that value is passed to
        /// UpdateItem as it is.
        /// </summary>
        private void LoadPackageSizePostCallback(Object obj)
        {
            DotNetApp info = obj as DotNetApp;
            listView.UpdateItem(CurrentList.IndexOf(info));
        }
        
        /// <summary>
        /// Worker-thread load. It reads the app-store list and the auto-update-off list, then wraps
        /// each TPK or WGT package as a DotNetApp. Matching store data is copied in, and each app
        /// is posted to LoadPackagePostCallback, which does the list and view updates on the UI
        /// thread.
        /// </summary>
        private void LoadPackageList()
        {
            Tizen.Log.Info(LogTag, "WASAppList start");
            LoadWASList();

            LoadAppIdNotAutoUpdate();

            var pkgList = PackageManager.GetPackages() as List<Package>;
            if (pkgList == null)
            {
                Tizen.Log.Info(LogTag, "CreateList - failed to get packges");
                return;
            }
            foreach (var pkg in pkgList)
            {
                if (pkg.PackageType == PackageType.Tpk || pkg.PackageType == PackageType.Wgt)
                {
                    DotNetApp temp = new DotNetApp(pkg);
                    temp.IsTPKApp = pkg.PackageType == PackageType.Tpk ? true : false;
                    // App-store records are keyed by package name, so a package counts as an
                    // app-store app only when its package id equals some record's PackageName.
                    if (WASAppList.ContainsKey(temp.AppID))
                    {
                        temp.IsWASApp = true;
                        temp.StoreID = WASAppList[temp.AppID].StoreId;
                        temp.Title = WASAppList[temp.AppID].Title;
                        temp.AppVersion = WASAppList[temp.AppID].AppVersion;
                        // Only the string "1" marks an update as needed; any other value,
                        // including empty, gives false.
                        temp.IsNeedUpdate = WASAppList[temp.AppID].IsNeedUpdate == "1" ? true : false;
                        temp.RunTitle = WASAppList[temp.AppID].RunTitle;
                        temp.AppDRM = WASAppList[temp.AppID].AppDRM;
                        Tizen.Log.Info(LogTag, "SotoreID[" + temp.StoreID + "], Title[" + temp.Title + "], AppVersion[" + temp.AppVersion + "], IsNeedUpdate[" + temp.IsNeedUpdate + "], RunTitle[" + temp.RunTitle + "], AppDRM[" + temp.AppDRM + "]");
                    }
                    // On AOT products the Android version name is read for Android apps. The three
                    // listed exception types are logged and leave ApkVersion unset.
                    if (ComUtils.IsAOTProduct() && ComUtils.IsAndroidApp(temp.AppID))
                    {
                        try
                        {
                            temp.ApkVersion = PackageService.GetPackageVersionName(temp.AppID);
                            Tizen.Log.Info(LogTag, temp.AppID + " ApkVersion: [" + temp.ApkVersion + "]");
                        } catch (NotImplementedException)
                        {
                            Tizen.Log.Info(LogTag, "Android API is not supported");
                        } catch(InvalidOperationException e)
                        {
                            Tizen.Log.Info(LogTag, e.Message);
                        } catch(ArgumentException e)
                        {
                            Tizen.Log.Info(LogTag, e.Message);
                        }
                    }
                    mainContext.Post(LoadPackagePostCallback, temp);
                }
            }
        }

        /// <summary>
        /// UI-thread step that adds one app. It skips any AppID already in dotnetAppList, so the
        /// first arrival wins. Otherwise it appends the app to the master list and, when the
        /// current page accepts it, to the end of CurrentList and the bridge, not at a sorted
        /// position. It then updates the candidate count and the info line.
        /// </summary>
        private void LoadPackagePostCallback(Object obj)
        {
            var app = obj as DotNetApp;
            if (app == null)
            {
                return;
            }

            if (dotnetAppList.Find(x => (x.AppID == app.AppID)) != null)
            {
                Tizen.Log.Info(LogTag, app.AppID + " is already added in the list");
                return;
            }

            // Repeats the Android version query here so entries posted by the sync, auto-update
            // and server lists, which skip it, get one as well.
            if (ComUtils.IsAOTProduct() && ComUtils.IsAndroidApp(app.AppID))
            {
                try
                {
                    app.ApkVersion = PackageService.GetPackageVersionName(app.AppID);
                    Tizen.Log.Info(LogTag, app.AppID + " ApkVersion: [" + app.ApkVersion + "]");
                }
                catch (NotImplementedException)
                {
                    Tizen.Log.Info(LogTag, "Android API is not supported");
                }
                catch (InvalidOperationException e)
                {
                    Tizen.Log.Info(LogTag, e.Message);
                }
                catch (ArgumentException e)
                {
                    Tizen.Log.Info(LogTag, e.Message);
                }
            }

            dotnetAppList.Add(app);
            // The current page decides visibility, but the app is already in dotnetAppList, so a
            // later page switch can show it.
            if (listData[currentListType].checkFunc(app))
            {
                if (ListType.BuiltinDownloadableCandidate == currentListType)
                {
                    app.IsUpdateCandidate = true;
                }
                CurrentList.Add(app);
                listView.GetBridge().Add(app);

                RefreshUpdateProgressbar(app);

                SetInfoText();
            }
        }

        /// <summary>
        /// Posted after the AddDownloadableList items, so with a first-in-first-out queue the count
        /// includes them. It overwrites AllAppUpdateCount with the number of candidates. The
        /// progress bar is created only when the update marker file exists and at least one
        /// candidate is found.
        /// </summary>
        private void SetDownloadableCandidateCount(Object obj)
        {
            var candidates = dotnetAppList.FindAll(x => IsBuiltinDownloadableCandidatePackage(x));
            Tizen.Log.Info(LogTag, $"all count {candidates.Count}");
            AllAppUpdateCount = candidates.Count;

            bLoadDownloadableCandidateList = true;
            if (File.Exists(ComDef.WAS_UPDATE_APP) && AllAppUpdateCount > 0)
            {
                var panelView = this.GetParent() as PanelView;
                if (panelView == null)
                {
                    return;
                }
                panelView.InfoArea.CreateProgressBar();
            }

        }

        /// <summary>
        /// Startup sequence. After the worker load, the continuation runs on the captured context.
        /// It applies server versions, posts server-only entries and posts the candidate count,
        /// then removes the loading label and sizes the packages on a second worker.
        /// </summary>
        private async void LoadPackageListAsync()
        {
            await Task.Run(() => LoadPackageList());
            Tizen.Log.Info(LogTag, "LoadPackageList finished");

            SetServerInfo();
            AddDownloadableList();
            mainContext.Post(SetDownloadableCandidateCount, null);

            Remove(loadingText);
            SetInfoText();

            await Task.Run(() => LoadPackageSize());
        }
        #endregion Call APIs

        #region Call UI functions
        /// <summary>
        /// Creates the list inset by 20 on each side. Its height stops 45 above the bottom, leaving
        /// room for the info strip placed 40 above the bottom. The bridge starts from a copy of
        /// CurrentList, which is empty at this point.
        /// </summary>
        private void CreateListView()
        {
            listView = new ListView(GetListViewAttributes())
            {
                BackgroundColor = new Tizen.NUI.Color(0.75f, 0.74f, 0.74f, 0.8f),
                Position2D = new Position2D(20, 0),
                Size2D = new Size2D(ComData.LISTAREA_W - 40, ComData.LISTAREA_H - 45),
                ItemSpace = 1,
                Focusable = true
            };
            listView.KeyEvent += OnListViewKeyEvent;

            listBridge = new DotnetAppListBridge(new List<object>(CurrentList));
            listView.SetBridge(listBridge);

            scrollVS = new ScrollBar("C_ScrollBar_BlackV")
            {
                Size2D = new Size2D(4, ComData.LISTAREA_H),
                ParentOrigin = ParentOrigin.TopRight,
                PivotPoint = PivotPoint.TopRight,

                PositionUsesPivotPoint = true
            };

            listView.AttachScrollBar(scrollVS);

            Add(listView);

            // Added after the list, so the loading and empty labels are drawn above it.
            CreateLoadingText();
            CreateEmptyText();
        }

        private void CreateLoadingText()
        {
            // Centred label: x is half the width minus 200 for a 400-wide box, and y is half the
            // height minus 40 for an 80-high box.
            loadingText = new TextLabel()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Text = "Loading...",
                PointSize = 30,
                Position2D = new Position2D(ComData.LISTAREA_W / 2 - 200, ComData.LISTAREA_H / 2 - 40),
                Size2D = new Size2D(400, 80),
                BackgroundColor = Color.White
            };
            Add(loadingText);
        }
        private void CreateEmptyText()
        {
            // An 800-wide centred label at x = width/2 - 400. It stays hidden until SetEmptyText
            // finds the current page empty.
            emptyText = new TextLabel()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                PointSize = 30,
                Position2D = new Position2D(ComData.LISTAREA_W / 2 - 400, ComData.LISTAREA_H / 2 - 40),
                Size2D = new Size2D(800, 80),
                TextColor = Color.Black,
                BackgroundColor = new Tizen.NUI.Color(0.52f, 0.52f, 0.52f, 1.0f)
            };
            Add(emptyText);
            emptyText.Hide();
        }

        /// <summary>
        /// Shows a centred 1200 by 200 message for ten seconds. StopMsgTimer runs first, so a new
        /// message replaces any earlier one together with its timer.
        /// </summary>
        public void CreateTextMsg(string text)
        {
            StopMsgTimer();
            msgText = new TextLabel()
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Text = text,
                PointSize = 20,
                Position2D = new Position2D(ComData.LISTAREA_W / 2 - 600, ComData.LISTAREA_H / 2 - 100),
                Size2D = new Size2D(1200, 200),
                BackgroundColor = Color.White,
                MultiLine = true
            };
            Add(msgText);

            msgTimer = new Tizen.NUI.Timer(10000);
            msgTimer.Tick += OnMsgTimer;
            msgTimer.Start();
        }

        /// <summary>
        /// The if tests use the NUI handle's bool conversion. They remove the label from this view
        /// and stop and dispose the timer when each exists.
        /// </summary>
        private void StopMsgTimer()
        {
            if (msgText)
            {
                Remove(msgText);
            }

            if (msgTimer)
            {
                msgTimer.Stop();
                msgTimer.Dispose();
                msgTimer = null;
            }
        }

        /// <summary>
        /// Returning false from a NUI timer tick stops the timer; the message is removed first.
        /// </summary>
        private bool OnMsgTimer(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            StopMsgTimer();
            return false;
        }

        /// <summary>
        /// Transparent, unfocusable strip under the list that holds the info line.
        /// </summary>
        private void CreateInfoView()
        {
            infoView = new View()
            {
                Position2D = new Position2D(0, ComData.LISTAREA_H - 40),
                Size2D = new Size2D(ComData.LISTAREA_W - 40, 25),
                Focusable = false,
                BackgroundColor = Tizen.NUI.Color.Transparent,
            };
            Add(infoView);

            CreateInfoText();
        }

        private void CreateInfoText()
        {
            listInfoText = new TextLabel()
            {
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Top,
                PointSize = 20,
                SizeHeight = 30,
                Position2D = new Position2D(25, 0),
            };
            Style.SetFontStyle(listInfoText, FontStyle.R_BLACKTEXT_INFO_MINI);
            infoView.Add(listInfoText);
        }
        #endregion Call UI functions

        #region Set List
        /// <summary>
        /// Shows the page-specific empty message when CurrentList is empty and hides the label
        /// otherwise.
        /// </summary>
        private void SetEmptyText()
        {
            if (CurrentList.Count == 0)
            {
                listData[currentListType].setEmptyTextFunc();
                emptyText.Show();
            }
            else
            {
                emptyText.Hide();
            }
        }
        /// <summary>
        /// Writes the totals line. Example: 10 apps with 3 of AppType "capp" shows 7 dotnet and 3
        /// capp. On the candidate page, WAS entries are those NotInstalled or NotUpdated that have
        /// a store id, and the rest count as built-in. So 5 entries with 2 such give WAS 2 and
        /// Builtin 3.
        /// </summary>
        public void SetInfoText()
        {
            int appCount = CurrentList.Count;
            int capp = CurrentList.Count(x => (x.AppType == "capp"));
            int dotnet = appCount - capp;

            listInfoText.Text = string.Format("[ total: {0} Packages ( dotnet: {1} / capp: {2} ) ] - {3}", appCount, dotnet, capp, listData[currentListType].name);

            if (ListType.BuiltinDownloadableCandidate == currentListType)
            {
                int appWASCount = CurrentList.Count(x => ((x.InstallState.Equals(InstallStates.NotInstalled)
                        || x.InstallState.Equals(InstallStates.NotUpdated))
                        && !String.IsNullOrEmpty(x.StoreID)));
                int appBuiltInCount = appCount - appWASCount;

                listInfoText.Text = string.Format("[ total: {0} Packages ( WAS app: {1} / Builtin app: {2} ) ] - {3}", appCount, appWASCount, appBuiltInCount, listData[currentListType].name);

                int update_status = 0;
                Vconf.GetInt("memory/was/boot_status", out update_status);
                // When the boot-status key reads E_DONE and candidates remain, a reboot hint is
                // appended to the line.
                if( ( (int)BootingStatus.E_DONE == update_status ) && ( 0 < appCount ) )
                {
                    listInfoText.Text += "    [some apps may not be able to update, please reboot TV and perform Update All again.]";
                }

                // On the candidate page the empty label is managed only when there is a PanelView
                // parent and no progress bar. Without a parent the method returns and the label is
                // left as it was.
                var panelView = this.GetParent() as PanelView;
                if (panelView == null)
                {
                    return;
                }
                if (!panelView.InfoArea.IsProgressBarCreated)
                {
                    SetEmptyText();
                }
            }
            else
            {
                SetEmptyText();
            }
        }

        /// <summary>
        /// Starts the background-install marker watcher. A failure to create it is logged and no
        /// marker changes are seen.
        /// </summary>
        private void RegisterEventHandler()
        {
            try
            {
                fileSystemWatcher = new FileSystemWatcher(ComDef.RW_APP_PATH + "/");
                fileSystemWatcher.Filter = ComDef.BACKGROUND_INSTALL_PREFIX + "*";
                fileSystemWatcher.Changed += OnFileSystemChanged;
                fileSystemWatcher.EnableRaisingEvents = true;
                fileSystemWatcher.IncludeSubdirectories = false;

            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, e.Message);
            }
        }

        /// <summary>
        /// Reacts to a boot-status change on the UI thread. E_WAS_LAUNCH_DONE starts app sync and
        /// E_AUTO_UPDATE starts auto-update monitoring. Each call creates a new AppManager with new
        /// callbacks.
        /// </summary>
        void OnWASBootStatusChangedPostCallback(object obj)
        {
            Tizen.Log.Info(LogTag, $"OnWASBootStatusChangedPostCallback");

            int updateProgress = 0;
            Vconf.GetInt("memory/was/boot_status", out updateProgress);
            if ((int)BootingStatus.E_WAS_LAUNCH_DONE == updateProgress)
            {
                MonitorAppSync();
            }
            // for auto update
            if((int)BootingStatus.E_AUTO_UPDATE == updateProgress)
            {
                MonitorAppAutoUpdate();
            }
        }

        /// <summary>
        /// vconf change callback; it does no work itself and posts the status check to the UI
        /// thread.
        /// </summary>
        unsafe public void WASBootStatusChanged(IntPtr node, IntPtr userData)
        {
            Tizen.Log.Info(LogTag, $"WASBootStatusChanged");
            mainContext.Post(OnWASBootStatusChangedPostCallback, null);
        }

        /// <summary>
        /// The current status is read and the key is also watched. A status already at
        /// E_WAS_LAUNCH_DONE starts the sync at once, without waiting for a change that may never
        /// come.
        /// </summary>
        unsafe private void GetAppSyncList()
        {
            Tizen.Log.Info(LogTag, $"GetAppSyncList");
            int updateProgress = 0;
            Vconf.GetInt("memory/was/boot_status", out updateProgress);
            Vconf.NotifyKeyChanged("memory/was/boot_status", WASBootStatusChanged, ((IntPtr)0));

            if ((int)BootingStatus.E_WAS_LAUNCH_DONE == updateProgress)
            {
                MonitorAppSync();
            }
        }

        /// <summary>
        /// Subscribes to auto-update results and lists, then starts monitoring. A Success,
        /// AlreadyUpToDate or Failed result removes that store id from the list. Each listed app is
        /// posted as a NotUpdated placeholder whose AppID is its store id. That lets RemovePackage
        /// find it later by the same id.
        /// </summary>
        private void MonitorAppAutoUpdate()
        {
            Tizen.Log.Info(LogTag, $"MonitorAppAutoUpdate");
            AppManager mgr = new AppManager();
            AppManager.AutoUpdateEventHandler autoResultCallback = new AppManager.AutoUpdateEventHandler((source, eventArgs) =>
            {
                AppManager.AutoUpdateResultEventArgs results = eventArgs;
                if (AppManager.AutoUpdateResult.Success == results.Result
                    || AppManager.AutoUpdateResult.AlreadyUpToDate == results.Result
                    || AppManager.AutoUpdateResult.Failed == results.Result)
                {
                    mainContext.Post(RemovePackage, results.StoreId);
                }
                if (AppManager.AutoUpdateResult.InvalidArgument == results.Result)
                {
                    Tizen.Log.Info(LogTag, $"autoupdate result {results.Result}");
                }
            });
            AppManager.AutoUpdateListEventHandler autoListCallback = new AppManager.AutoUpdateListEventHandler((source, eventArgs) =>
            {
                AppManager.MgrListEventArgs results = eventArgs;
                Tizen.Log.Info(LogTag, $"autoupdate list count {results.Count}.");
                for (int i = 0; i < results.Count; i++)
                {
                    Tizen.Log.Info(LogTag, $"StoreId={results.AppsList[i].StoreId}, State={results.AppsList[i].State}, Title={results.AppsList[i].Title}, AppIcon={results.AppsList[i].AppIcon}, AppPanelIcon={results.AppsList[i].AppPanelIcon}, FirstScreenIcon={results.AppsList[i].FirstScreenIcon} Version={results.AppsList[i].Version},UpdateDate={results.AppsList[i].UpdateDate}, Size={results.AppsList[i].Size}, Featured={results.AppsList[i].Featured}, IconClorPick={results.AppsList[i].IconClorPick}, FontClorPick={results.AppsList[i].FontClorPick}, IsDisplay={results.AppsList[i].IsDisplay}, FirstScreenIconDir={results.AppsList[i].FirstScreenIconDir}, HiddenInstall={results.AppsList[i].IsHiddenInstall}");

                    DotNetApp temp = new DotNetApp();
                    temp.AppID = results.AppsList[i].StoreId;
                    AppDB appDB = new AppDB();
                    DownloadableApp downloadApp = appDB.GetDownloadableApp(temp.AppID);
                    // The installed version comes from the app database and the server version
                    // from the list, so the candidate check compares the two.
                    temp.AppVersion = downloadApp.Version;
                    temp.Title = results.AppsList[i].Title;
                    temp.RunTitle = "";
                    temp.ServerVersion = results.AppsList[i].Version;
                    temp.InfoLinkVersion = "";
                    temp.ApiVersion = "";
                    temp.InstallArea = " RW";
                    temp.InstallState = InstallStates.NotUpdated;
                    temp.AppType = " ";
                    temp.AOTType = AOTTypes.None;
                    temp.Description = "";
                    temp.IsWASApp = false;
                    temp.IsTPKApp = false;
                    temp.StoreID = results.AppsList[i].StoreId;
                    temp.IsUpdateCandidate = true;// fake data for list candidate
                    temp.IsNeedUpdate = false;
                    temp.BgUpdateMode = "";
                    mainContext.Post(LoadPackagePostCallback, temp);
                }
            });

            mgr.AutoUpdateResultNotify += autoResultCallback;
            mgr.AutoUpdateListNotify += autoListCallback;
            try
            {
                // A failure to start monitoring is logged; the callbacks stay subscribed on this
                // AppManager.
                mgr.MonitorAppAutoUpdate(IntPtr.Zero);
            }
            catch (Exception e)
            {
                Tizen.Log.Info(LogTag, $"{e.Message}");
            }
        }

        /// <summary>
        /// Subscribes to sync results and lists, then requests a sync unless a list has already
        /// arrived. ScanFailed, SyncByApp, NotSupportByBIU and SyncDone remove the store id from
        /// the list. InvalidArgument and NotAvailableInProgressByAutoUpdate clear AppSyncListGot so
        /// a later call asks again.
        /// </summary>
        private void MonitorAppSync()
        {
            Tizen.Log.Info(LogTag, $"MonitorAppSync");
            AppManager mgr = new AppManager();
            AppManager.SyncEventHandler syncResultCallback = new AppManager.SyncEventHandler((source, eventArgs) =>
            {
                AppManager.SyncResultEventArgs results = eventArgs;

                Tizen.Log.Info(LogTag, $"appid {results.StoreId} , result {results.Result}");

                if (AppManager.SyncResult.ScanFailed == results.Result ||
                    AppManager.SyncResult.SyncByApp == results.Result ||
                    AppManager.SyncResult.NotSupportByBIU == results.Result ||
                    AppManager.SyncResult.SyncDone == results.Result)
                {
                    mainContext.Post(RemovePackage, results.StoreId);
                }

                if (results.Result == AppManager.SyncResult.InvalidArgument || results.Result == AppManager.SyncResult.NotAvailableInProgressByAutoUpdate)
                {
                    Tizen.Log.Info(LogTag, $"sync result {results.Result}");
                    AppSyncListGot = false;
                }
            });

            AppManager.SyncListEventHandler syncListCallback = new AppManager.SyncListEventHandler((source, eventArgs) =>
            {
                AppManager.MgrListEventArgs results = eventArgs;
                Tizen.Log.Info(LogTag, $"sync list count {results.Count}");
                for (int i = 0; i < results.Count; i++)
                {
                    Tizen.Log.Info(LogTag, $"StoreId={results.AppsList[i].StoreId}, State={results.AppsList[i].State}, Title={results.AppsList[i].Title}, AppIcon={results.AppsList[i].AppIcon}, AppPanelIcon={results.AppsList[i].AppPanelIcon}, FirstScreenIcon={results.AppsList[i].FirstScreenIcon} Version={results.AppsList[i].Version},UpdateDate={results.AppsList[i].UpdateDate}, Size={results.AppsList[i].Size}, Featured={results.AppsList[i].Featured}, IconClorPick={results.AppsList[i].IconClorPick}, FontClorPick={results.AppsList[i].FontClorPick}, IsDisplay={results.AppsList[i].IsDisplay}, FirstScreenIconDir={results.AppsList[i].FirstScreenIconDir}, HiddenInstall={results.AppsList[i].IsHiddenInstall}");

                    DotNetApp temp = new DotNetApp();
                    // State 1 is treated as not installed, with the version text set to "not
                    // installed". Any other state counts as installed at the listed version.
                    if (1 == results.AppsList[i].State)
                    {
                        temp.AppVersion = "not installed";
                        temp.InstallState = InstallStates.NotInstalled;
                    }
                    else
                    {
                        temp.AppVersion = results.AppsList[i].Version;
                        temp.InstallState = InstallStates.Installed;
                    }
                    temp.ServerVersion = results.AppsList[i].Version;
                    temp.AppID = results.AppsList[i].StoreId;
                    temp.Title = results.AppsList[i].Title;
                    temp.RunTitle = "";
                    temp.InfoLinkVersion = "";
                    temp.ApiVersion = "";
                    temp.InstallArea = " RW";
                    temp.AppType = " ";
                    temp.AOTType = AOTTypes.None;
                    temp.Description = "";
                    temp.IsWASApp = false;
                    temp.IsTPKApp = false;
                    temp.StoreID = results.AppsList[i].StoreId;
                    temp.IsUpdateCandidate = true;// fake data for list candidate
                    temp.IsNeedUpdate = false;
                    temp.BgUpdateMode = "";
                    mainContext.Post(LoadPackagePostCallback, temp);
                }
                AppSyncListGot = true;
            });

            mgr.SyncResultNotify += syncResultCallback;
            mgr.SyncListNotify += syncListCallback;

            // The callbacks are subscribed either way, but AppSync itself runs only until the
            // first list has arrived.
            if (!AppSyncListGot)
            {
                Tizen.Log.Info(LogTag, $"call appsync");
                try
                {
                    mgr.AppSync(IntPtr.Zero);
                }
                catch (Exception e)
                {
                    Tizen.Log.Info(LogTag, $"{e.Message}");
                }
            }
        }

        /// <summary>
        /// Reads the changed marker file and takes its third line as the package id to refresh as
        /// installed. A file with fewer than three lines, or one that cannot be read, throws. The
        /// exception is caught and logged.
        /// </summary>
        void OnFileSystemChangedPostCallback(Object obj)
        {
            var args = obj as FileSystemEventArgs;
            Tizen.Log.Info(LogTag, $"type: {args.ChangeType}");
            Tizen.Log.Info(LogTag, "path: " + args.FullPath);

            try
            {
                string[] lines = File.ReadAllLines(args.FullPath);
                RefreshInstallState(lines[2], InstallStates.Installed);
            }
            catch (Exception e)
            {
                Tizen.Log.Error(LogTag, e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the specific-version popup on the UI thread from the version list held by the
        /// server adapter.
        /// </summary>
        void OnAppsVersionFileChangedPostCallback(Object obj)
        {
            UpdateAppWithSepcificVersion();
        }

        /// <summary>
        /// Target of the progress-text posts from InstallNotify and the uninstall handler. Its body
        /// is empty, so the text is dropped.
        /// </summary>
        void OnInstallProgress(Object obj)
        {
        }

        /// <summary>
        /// Watcher events arrive on a thread-pool thread, so the work is posted to the UI context.
        /// </summary>
        private void OnFileSystemChanged(object source, FileSystemEventArgs args)
        {
            mainContext.Post(OnFileSystemChangedPostCallback, args);
        }

        /// <summary>
        /// Posted for the same reason; the event arguments are not used by the callback.
        /// </summary>
        private void AppVersionsFileChanged(object source, FileSystemEventArgs args)
        {
            mainContext.Post(OnAppsVersionFileChangedPostCallback, args);
        }

        /// <summary>
        /// Maps install events onto list states. This handler does not post, so it runs on the
        /// thread that raises the event. Pending and Processing show Installing with "Started" or
        /// the percentage. Completed and Failed both go through the Installed path, which re-reads
        /// the package, so the progress text is not used there.
        /// </summary>
        private void PackageManagerInstallProgressChanged(object sender, Tizen.Applications.PackageManagerEventArgs e)
        {
            Tizen.Log.Info(LogTag, $"state: {e.State}, package ID: {e.PackageId}, progress: {e.Progress}, type: {e.PackageType}");
            if (e.State == Tizen.Applications.PackageEventState.Pending)
            {
                RefreshInstallState(e.PackageId, InstallStates.Installing, "Started");
            }
            else if (e.State == Tizen.Applications.PackageEventState.Processing)
            {
                RefreshInstallState(e.PackageId, InstallStates.Installing, e.Progress.ToString());
            }
            else if (e.State == Tizen.Applications.PackageEventState.Completed)
            {
                RefreshInstallState(e.PackageId, InstallStates.Installed, "Completed");
            }
            else if (e.State == Tizen.Applications.PackageEventState.Failed)
            {
                RefreshInstallState(e.PackageId, InstallStates.Installed, "Failed");
            }
        }

        /// <summary>
        /// Same mapping as install, and it also records which package is updating. The id is set
        /// while Pending or Processing and cleared to empty on Completed or Failed.
        /// </summary>
        private void PackageManagerUpdateProgressChanged(object sender, Tizen.Applications.PackageManagerEventArgs e)
        {
            Tizen.Log.Info(LogTag, $"state: {e.State}, package ID: {e.PackageId}, progress: {e.Progress}, type: {e.PackageType}");
            if (e.State == Tizen.Applications.PackageEventState.Pending)
            {
                ComUtils.SetUpdatingPackageId(e.PackageId);
                RefreshInstallState(e.PackageId, InstallStates.Installing, "Started");
            }
            else if (e.State == Tizen.Applications.PackageEventState.Processing)
            {
                ComUtils.SetUpdatingPackageId(e.PackageId);
                RefreshInstallState(e.PackageId, InstallStates.Installing, e.Progress.ToString());
            }
            else if (e.State == Tizen.Applications.PackageEventState.Completed)
            {
                ComUtils.SetUpdatingPackageId("");
                RefreshInstallState(e.PackageId, InstallStates.Installed, "Completed");
            }
            else if (e.State == Tizen.Applications.PackageEventState.Failed)
            {
                ComUtils.SetUpdatingPackageId("");
                RefreshInstallState(e.PackageId, InstallStates.Installed, "Failed");
            }
        }

        /// <summary>
        /// Pending marks the entry Uninstalling and Completed removes it. Failed re-reads the
        /// package as installed. Processing only builds a progress text, which is posted with the
        /// completion text.
        /// </summary>
        private void PackageManagerUninstallProgressChanged(object sender, Tizen.Applications.PackageManagerEventArgs e)
        {
            Tizen.Log.Info(LogTag, $"state: {e.State}, package ID: {e.PackageId}, progress: {e.Progress}, type: {e.PackageType}");

            string progressType = "";
            if (e.State == Tizen.Applications.PackageEventState.Pending)
            {
                RefreshInstallState(e.PackageId, InstallStates.Uninstalling);
            }
            else if (e.State == Tizen.Applications.PackageEventState.Processing)
            {
                progressType = "uninstalling...[" + e.Progress + "%]";
            }
            else if (e.State == Tizen.Applications.PackageEventState.Completed)
            {
                RefreshInstallState(e.PackageId, InstallStates.Uninstalled);
                progressType = "app[" + e.PackageId + "]uninstall success.";
            }
            else if (e.State == Tizen.Applications.PackageEventState.Failed)
            {
                RefreshInstallState(e.PackageId, InstallStates.Installed);
            }
            if ("" != progressType)
            {
                mainContext.Post(OnInstallProgress, progressType);
            }
        }

        /// <summary>
        /// Finds the sorted insert position using the title area's current sort column and
        /// direction. BinarySearch returns the bitwise complement of the insert point when the item
        /// is absent. Example: inserting D into [A, C, E] returns ~2, and ~(~2) = 2, before E. The
        /// list must already be sorted with the same comparer.
        /// </summary>
        private int GetNewPackageIndex(List<DotNetApp> appList, DotNetApp appInfo)
        {
            PanelView ParentView = (PanelView)(this.GetParent());

            if (ParentView == null)
            {
                return 0;
            }

            var headerItem = ParentView.TitleArea.CurrentSelectedItem;
            var comparer = headerItem.IsSortedAscending ? headerItem.ComparerAscending : headerItem.ComparerDescending;
            int found = appList.BinarySearch(appInfo, comparer);
            return found < 0 ? ~found : found;
        }

        /// <summary>
        /// Only logs its name.
        /// </summary>
        void RemoveAllWASCandidatePackge()
        {
            Tizen.Log.Info(LogTag, $"RemoveAllWASCandidatePackge");
        }

        /// <summary>
        /// Builtin downloadable means the server reports a version and the app is not an app-store
        /// app.
        /// </summary>
        private bool IsBuiltinDownloadabePackage(DotNetApp info)
        {
            return !string.IsNullOrEmpty(info.ServerVersion) && !IsWASPackage(info);
        }

        /// <summary>
        /// Removes an entry by the store id posted from the sync or auto-update callbacks, matched
        /// against AppID. It drops the entry from the master list, the bridge and CurrentList. On
        /// the candidate page it also refreshes the progress bar, then updates the info line and
        /// focus.
        /// </summary>
        void RemovePackage(Object obj)
        {
            string AppID = obj as string;
            Tizen.Log.Info(LogTag, $"RemovePackage: {AppID}");

            DotNetApp app = null;
            app = dotnetAppList.Find(x => x.AppID == AppID);
            if (app == null)
            {
                return;
            }

            Tizen.Log.Info(LogTag, $"packge is installed: {AppID}");
            dotnetAppList.Remove(app);

            // remove item and refresh view
            int index = CurrentList.IndexOf(app);
            Tizen.Log.Info(LogTag, $"index in {Enum.GetName(typeof(ListType), currentListType)} list: {index}");
            listView.GetBridge().Remove(index, 1);
            CurrentList.Remove(app);
            if (currentListType == ListType.BuiltinDownloadableCandidate)
            {
                var panelView = this.GetParent() as PanelView;
                if (panelView == null)
                {
                    return;
                }
                panelView.InfoArea.RefreshProgress();
            }

            SetInfoText();
            SetFocus();
        }

        /// <summary>
        /// Uses the candidate predicate whatever page is shown. AllAppUpdateCount rises only when
        /// the app is a candidate and a PanelView parent exists.
        /// </summary>
        private void RefreshUpdateProgressbar(DotNetApp tmpInfo)
        {
            if (listData[ListType.BuiltinDownloadableCandidate].checkFunc(tmpInfo))
            {
                var panelView = this.GetParent() as PanelView;
                if (panelView == null)
                {
                    return;
                }
                AllAppUpdateCount += 1;
                panelView.InfoArea.RefreshProgress();
            }
        }

        /// <summary>
        /// Refreshes the app's package type and app-store fields from fresh queries. It then
        /// inserts the app into CurrentList at its sorted position and into the bridge at the same
        /// index. A failed query is logged and the app keeps its existing fields. An app the
        /// current page rejects is not inserted.
        /// </summary>
        void AddNewPackage(DotNetApp appInfo)
        {
            Tizen.Log.Info(LogTag, $"AddNewPackage: {appInfo.AppID}");
            DotNetApp tmpInfo = appInfo;
            try
            {
                List<WASAppInfoJson> appList;
                GetWASList(out appList);

                var pkgList = PackageManager.GetPackages() as List<Package>;
                if (pkgList == null)
                {
                    Tizen.Log.Info(LogTag, "CreateList - failed to get packges");
                    return;
                }
                foreach (var pkg in pkgList)
                {
                    if (pkg.Id == appInfo.AppID)
                    {
                        tmpInfo.IsTPKApp = pkg.PackageType == PackageType.Tpk ? true : false;
                        break;
                    }
                }
                foreach (var app in appList)
                {
                    if (app.PackageName == appInfo.AppID)
                    {
                        tmpInfo.IsWASApp = true;
                        tmpInfo.StoreID = app.StoreId;
                        tmpInfo.Title = app.Title;
                        tmpInfo.RunTitle = app.RunTitle;
                        tmpInfo.AppVersion = app.AppVersion;
                        tmpInfo.IsNeedUpdate = app.IsNeedUpdate == "1" ? true : false;
                        tmpInfo.AppDRM = app.AppDRM;
                        Tizen.Log.Info(LogTag, "test2 " + app.PackageName + " " + app.Title);
                        break;
                    }
                }
            }
            catch
            {
                Tizen.Log.Info(LogTag, "GetAllAppList return fail");
            }

            if(!listData[currentListType].checkFunc(tmpInfo))
            {
                Tizen.Log.Info(LogTag, "App is not for " + Enum.GetName(typeof(ListType), currentListType) + " list.");
                return;
            }

            try
            {
                int index = GetNewPackageIndex(CurrentList, tmpInfo);
                Tizen.Log.Info(LogTag, $"index in {Enum.GetName(typeof(ListType), currentListType)} list: {index}");

                CurrentList.Insert(index, tmpInfo);

                RefreshUpdateProgressbar(tmpInfo);

                // Insert at the bridge's count is done with Add, which is the bridge's way of
                // appending.
                if (index == listView.GetBridge().GetCount())
                {
                    listView.GetBridge().Add(tmpInfo);
                }
                else
                {
                    listView.GetBridge().Insert(index, tmpInfo);
                }
            }
            catch
            {
                Tizen.Log.Info(LogTag, "the new package is not added in current list");
            }
        }

        /// <summary>
        /// Re-reads the auto-update list, package type and app-store fields for an entry already on
        /// the page. If the page still accepts it, the entry is redrawn in place. Otherwise it is
        /// removed from the bridge and CurrentList, and on the candidate page the progress bar is
        /// refreshed.
        /// </summary>
        void UpdateCurrentPackage(DotNetApp appInfo)
        {
            Tizen.Log.Info(LogTag, $"UpdateCurrentPackage: {appInfo.AppID}");
            LoadAppIdNotAutoUpdate();

            List<WASAppInfoJson> appList;
            GetWASList(out appList);

            var pkgList = PackageManager.GetPackages() as List<Package>;
            if (pkgList == null)
            {
                Tizen.Log.Info(LogTag, "CreateList - failed to get packges");
                return;
            }
            DotNetApp tmpInfo = appInfo;
            foreach (var pkg in pkgList)
            {
                if (pkg.Id == appInfo.AppID)
                {
                    tmpInfo.IsTPKApp = pkg.PackageType == PackageType.Tpk ? true : false;
                }
            }
            foreach (var app in appList)
            {
                if (app.PackageName == appInfo.AppID)
                {
                    tmpInfo.IsWASApp = true;
                    tmpInfo.StoreID = app.StoreId;
                    tmpInfo.Title = app.Title;
                    tmpInfo.RunTitle = app.RunTitle;
                    tmpInfo.AppVersion = app.AppVersion;
                    tmpInfo.IsNeedUpdate = app.IsNeedUpdate == "1" ? true : false;
                    tmpInfo.AppDRM = app.AppDRM;
                    Tizen.Log.Info(LogTag, "test2 " + app.PackageName + " " + app.Title);
                    break;
                }
            }
            if (listData[currentListType].checkFunc(tmpInfo))
            {
                Tizen.Log.Info(LogTag, CurrentList.IndexOf(tmpInfo).ToString());
                if (ListType.BuiltinDownloadableCandidate == currentListType)
                {
                    // Candidate entries are flagged so their list item shows the candidate view.
                    tmpInfo.IsUpdateCandidate = true;
                }
                listView.UpdateItem(CurrentList.IndexOf(tmpInfo));
            }
            else
            {
                Tizen.Log.Info(LogTag, "App " + tmpInfo.AppID + " is not for " + Enum.GetName(typeof(ListType), currentListType) + " list.");
                // The bridge entry is removed first, at the index it has in CurrentList, because
                // that index is lost once CurrentList.Remove runs.
                listView.GetBridge().Remove(CurrentList.IndexOf(tmpInfo), 1);
                CurrentList.Remove(tmpInfo);
                if (currentListType == ListType.BuiltinDownloadableCandidate)
                {
                    var panelView = this.GetParent() as PanelView;
                    if (panelView == null)
                    {
                        return;
                    }
                    panelView.InfoArea.RefreshProgress();
                }
            }
        }

        /// <summary>
        /// Reads one package's sizes on a worker thread, blocking on the size query. It then stores
        /// the sizes and posts a redraw of the entry. Errors are logged.
        /// </summary>
        async void UpdateSize(DotNetApp app, Package pkg)
        {
            await Task.Run(() =>
            {
                try
                {
                    var si = pkg.GetSizeInformationAsync().Result;
                    if (app != null)
                    {
                        Tizen.Log.Info(LogTag, pkg.Id + " AppSize " + (si.AppSize + si.ExternalAppSize).ToString() + " DataSize " + (si.DataSize + si.CacheSize + si.ExternalDataSize + si.ExternalDataSize).ToString());
                        app.UpdateAppSize((si.AppSize + si.ExternalAppSize).ToString());
                        app.UpdateDataSize((si.DataSize + si.CacheSize + si.ExternalDataSize + si.ExternalDataSize).ToString());
                        mainContext.Post(LoadPackageSizePostCallback, app);
                    }
                }
                catch (Exception e)
                {
                    Tizen.Log.Info(LogTag, e.Message);
                }
            });
        }
    
        /// <summary>
        /// Main path for an Installed state. An unknown package id returns early. An existing entry
        /// is refreshed in place; otherwise a new entry is inserted into dotnetAppList at its
        /// sorted position. The page entry is then updated or added, sizes are loaded in the
        /// background, and the info line and focus are refreshed.
        /// </summary>
        void UpdateInstalledPackage(string packageId)
        {
            Package pkg = null;

            try
            {
                pkg = PackageManager.GetPackage(packageId);
                if (pkg == null)
                {
                    return;
                }
            }
            catch (ArgumentException e)
            {
                Tizen.Log.Info(LogTag, e.Message);
                return;
            }

            DotNetApp existApp = null;
            existApp = dotnetAppList.Find(x => x.AppID == packageId);
            if (existApp != null)
            {
                existApp.UpdateAppInfo(pkg, InstallStates.Installed);
            }
            else
            {
                existApp = new DotNetApp(pkg);
                dotnetAppList.Insert(GetNewPackageIndex(dotnetAppList, existApp), existApp);
            }

            DotNetApp tmpInfo = CurrentList.Find(x => x.AppID == packageId);
            if (tmpInfo != null)
            {
                UpdateCurrentPackage(tmpInfo);
            }
            else
            {
                AddNewPackage(existApp);
            }

            UpdateSize(existApp, pkg);
            SetInfoText();
            SetFocus();
        }


        /// <summary>
        /// Removes an uninstalled package from dotnetAppList, the bridge and CurrentList. On the
        /// candidate page it refreshes the progress bar, then updates the info line and focus.
        /// </summary>
        void UpdateUninstalledPackage(string packageId)
        {
            DotNetApp app = null;
            app = dotnetAppList.Find(x => x.AppID == packageId);
            if (app == null)
            {
                return;
            }

            Tizen.Log.Info(LogTag, $"packge is uninstalled: {packageId}");
            dotnetAppList.Remove(app);

            // remove item and refresh view
            int index = CurrentList.IndexOf(app);
            Tizen.Log.Info(LogTag, $"index in {Enum.GetName(typeof(ListType), currentListType)} list: {index}");
            listView.GetBridge().Remove(index, 1);
            CurrentList.Remove(app);
            if (currentListType == ListType.BuiltinDownloadableCandidate)
            {
                var panelView = this.GetParent() as PanelView;
                if (panelView == null)
                {
                    return;
                }
                panelView.InfoArea.RefreshProgress();
            }

            SetInfoText();
            SetFocus();
        }

        /// <summary>
        /// Stores a transient state and its progress text on the entry and redraws it. Packages not
        /// in the master list are ignored.
        /// </summary>
        void UpdateInstallState(string packageId, InstallStates installState, string progress)
        {
            DotNetApp app = null;
            app = dotnetAppList.Find(x => x.AppID == packageId);
            if (app == null)
            {
                return;
            }
            app.UpdateInstallState(installState);
            app.UpdateInstallProgress(progress);

            listView.UpdateItem(CurrentList.IndexOf(app));
        }

        /// <summary>
        /// Routes a state change. Installed and Uninstalled restructure the lists, the transient
        /// states only redraw one entry, and other states skip the list. In every case the info
        /// area is told about the change when the parent has one.
        /// </summary>
        void RefreshInstallState(string packageId, InstallStates installState, string progress = "")
        { 
            switch(installState)
            {
                case InstallStates.Installed:
                    UpdateInstalledPackage(packageId);
                    break;
                case InstallStates.Uninstalled:
                    UpdateUninstalledPackage(packageId);
                    break;
                case InstallStates.Installing:
                case InstallStates.Uninstalling:
                case InstallStates.Download:
                case InstallStates.Downloading:
                case InstallStates.Downloaded:
                case InstallStates.PreUpdate:
                    UpdateInstallState(packageId, installState, progress);
                    break;
            }

            PanelView ParentView = (PanelView)(this.GetParent());
            if (null != ParentView?.InfoArea)
            {
                ParentView?.InfoArea.UpdatePackageInfo(packageId, installState);
            }
        }
        #endregion Set List

        #region Refresh List
        /// <summary>
        /// Sorts CurrentList and dotnetAppList with the same comparer and rebuilds the bridge from
        /// CurrentList. GetNewPackageIndex relies on both lists being sorted this way.
        /// </summary>
        public void SortList(IComparer<DotNetApp> comparer)
        {
            CurrentList.Sort(comparer);

            listView.GetBridge().Clear();
            listView.GetBridge().AddAll(new List<object>(CurrentList));

            dotnetAppList.Sort(comparer);
        }

        /// <summary>
        /// Refreshes server version and background update mode on every master entry. On the
        /// candidate page it rebuilds the page from the candidate predicate and starts sync and
        /// auto-update monitoring. On other pages it redraws the current page's items.
        /// </summary>
        public void SetServerInfo()
        {
            foreach (var app in dotnetAppList)
            {
                app.UpdateServerVersion();
                app.UpdateBgUpdateMode();
                listView.UpdateItem(dotnetAppList.IndexOf(app));
            }
            if (currentListType == ListType.BuiltinDownloadableCandidate)
            {
                CurrentList = dotnetAppList.FindAll(x => IsBuiltinDownloadableCandidatePackage(x));
                ShowCurrentList();

                GetAppSyncList();
                MonitorAppAutoUpdate();
            }
            else
            {
                foreach (var app in CurrentList)
                {
                    app.UpdateServerVersion();
                    app.UpdateBgUpdateMode();
                    listView.UpdateItem(CurrentList.IndexOf(app));
                }
            }
        }

        /// <summary>
        /// Posts a server-only entry for each server package whose id is not yet in dotnetAppList.
        /// Its version is "not installed", so the candidate check always lists it.
        /// </summary>
        public void AddDownloadableList()
        {
            foreach (var serverAppInfo in ServerAdapter.Instance.AppInfoList)
            {
                if (dotnetAppList.Find(x => x.AppID == serverAppInfo.PackageId) != null)
                {
                    continue;
                }
                DotNetApp app = new DotNetApp();
                app.AppVersion = "not installed";
                app.InstallState = InstallStates.NotInstalled;
                app.ServerVersion = serverAppInfo.Version;
                app.AppID = serverAppInfo.PackageId;
                // set default values
                app.Title = "";
                app.RunTitle = "";
                app.InfoLinkVersion = "";
                app.ApiVersion = "";
                app.InstallArea = " RW";
                app.AppType = " ";
                app.AOTType = AOTTypes.None;
                app.Description = "";
                app.IsWASApp = false;
                app.IsTPKApp = false;
                app.IsUpdateCandidate = true;// fake data for list candidate
                app.IsNeedUpdate = false;
                app.BgUpdateMode = serverAppInfo.BgUpdateMode;

                mainContext.Post(LoadPackagePostCallback, app);
            }
        }

        /// <summary>
        /// Rebuilds the current page through its createFunc.
        /// </summary>
        private void UpdateCurrentList()
        {
            listData[currentListType].createFunc();
        }

        /// <summary>
        /// An empty page sends focus to the title area. Otherwise focus goes to the first open item
        /// in this order: specific-version popup, install popup, app popup, info-area popup, and
        /// finally the list.
        /// </summary>
        private void SetFocus()
        {
            if (CurrentList.Count == 0)
            {
                PanelView ParentView = (PanelView)(this.GetParent());
                if (ParentView == null)
                {
                    return;
                }

                // No item, So, Sets the focus to TitleArea.
                FocusManager.Instance.SetCurrentFocusView(ParentView.TitleArea);
            }
            else
            {
                PanelView ParentView = (PanelView)(this.GetParent());

                bool InfoAreaPopCtrIsOn = false;

                if (null != ParentView?.InfoArea)
                {
                    InfoAreaPopCtrIsOn = ParentView.InfoArea.bPopup;
                }

                if (bUpdateSpecificVerionPopup)
                {
                    FocusManager.Instance.SetCurrentFocusView(UpdateAppWithSpecificVersionpopupCtr);
                }
                else if (bInstallAppRegardlessModelAndCountrypopup)
                {
                    FocusManager.Instance.SetCurrentFocusView(InstallAppRegardlessModelAndCountrypopupCtr);
                }
                else if (bPopup)
                {
                    // Sets the focus to popup.
                    FocusManager.Instance.SetCurrentFocusView(popupCtr);
                }
                else if (InfoAreaPopCtrIsOn == true)
                {
                    Tizen.Log.Info(LogTag, "1");
                    FocusManager.Instance.SetCurrentFocusView(ParentView.InfoArea.popupCtr);
                }
                else
                {
                    Tizen.Log.Info(LogTag, "2");
                    FocusManager.Instance.SetCurrentFocusView(listView);
                }
            }
        }

        /// <summary>
        /// Replaces the bridge content with a copy of CurrentList, then refreshes the info line and
        /// focus.
        /// </summary>
        private void ShowCurrentList()
        {
            listView.GetBridge().Clear();
            listView.GetBridge().AddAll(new List<object>(CurrentList));

            SetInfoText();
            SetFocus();
        }

        /// <summary>
        /// Maps a color key name to a page and rebuilds it. Enum.Parse throws ArgumentException for
        /// a name that is not a KeyName member, so callers must pass a defined name. Other keys, or
        /// the page already shown, leave everything unchanged.
        /// </summary>
        public void CreateNewList(string keyName)
        {
            object obj = Enum.Parse(typeof(KeyName), keyName);
            if (!(obj is KeyName))
            {
                return;
            }

            ListType newListType;
            switch ((KeyName)obj)
            {
                case KeyName.XF86Red:
                    newListType = ListType.All;
                    break;
                case KeyName.XF86Green:
                    newListType = ListType.BuiltinDownloadable;
                    break;
                case KeyName.XF86Yellow:
                    newListType = ListType.BuiltinDownloadableCandidate;
                    break;
                case KeyName.XF86Blue:
                    newListType = ListType.WAS;
                    break;
                default:
                    return;
            }

            if (newListType == currentListType)
            {
                return;
            }
            currentListType = newListType;
            listData[currentListType].createFunc();
        }
        #endregion Refresh List

        #region Check Package Type
        private bool IsTpkPackage(DotNetApp info)
        {
            return info.IsTPKApp;
        }

        private bool IsWASPackage(DotNetApp info)
        {
            return info.IsWASApp;
        }

        /// <summary>
        /// Candidate when the server version beats the installed one. Example: server 2.1.0 against
        /// app 2.0.9 gives true, and equal versions give false. Text outside digits, '@' and '.'
        /// counts as a candidate, so "not installed" entries always qualify. '@' is removed before
        /// parsing, so "1.2@3" becomes "1.23". A single number such as "3" fails Version.TryParse
        /// and also counts as a candidate.
        /// </summary>
        private bool IsBuiltinDownloadableCandidatePackage(DotNetApp info)
        {
            if(string.IsNullOrEmpty(info.ServerVersion))
            {
                return false;
            }

            string pattarn = "^[0-9@.]*$";
            if(!Regex.IsMatch(info.ServerVersion, pattarn))
            {
                Tizen.Log.Info(LogTag, "not supported version, so we list it on page " + info.ServerVersion);
                return true;
            }

            if(!Regex.IsMatch(info.AppVersion, pattarn))
            {
                Tizen.Log.Info(LogTag, "not supported version, so we list it on page " + info.AppVersion);
                return true;
            }

            if (!Version.TryParse(info.ServerVersion.Replace("@", ""), out Version serverVersion)
                || !Version.TryParse(info.AppVersion.Replace("@", ""), out Version appVersion))
            {
                Tizen.Log.Info(LogTag, "not supported version, so we list it on page " + info.ServerVersion + " " + info.AppVersion);
                return true;
            }
            return serverVersion.CompareTo(appVersion) > 0;
        }
        #endregion Check Package Type

        #region Create List
        /// <summary>
        /// Open-popup flags for the app popup, the specific-version popup and the install popup.
        /// SetFocus and PopupDelete both read them.
        /// </summary>
        private bool bPopup = false;
        private bool bUpdateSpecificVerionPopup = false;
        private bool bInstallAppRegardlessModelAndCountrypopup = false;
        /// <summary>
        /// Set while a version request from SpecialUpdate is outstanding; popup teardown clears it.
        /// </summary>
        bool specific_update_clicked = false;
        /// <summary>
        /// Hides the info area's white progress view when it exists and is shown; non-candidate
        /// pages call this.
        /// </summary>
        private void HideProgressBar()
        {
            Tizen.Log.Info(LogTag, "HideProgressBar");
            var panelView = this.GetParent() as PanelView;
            if (panelView == null)
            {
                return;
            }
            if (panelView.InfoArea.IsProgressBarCreated && !panelView.InfoArea.viewWhiteHide)
            {
                panelView.InfoArea.viewWhite.Hide();
                panelView.InfoArea.viewWhiteHide = true;
            }
        }
        /// <summary>
        /// Shows the progress view again if it was hidden. If none exists yet, it is created only
        /// when four conditions hold: the update marker file exists, the candidate count is loaded,
        /// the count is positive, and a PanelView parent exists. A boot status of E_DONE also shows
        /// the result.
        /// </summary>
        private void ShowProgressBar()
        {
            Tizen.Log.Info(LogTag, "ShowProgressBar");
            var panelView = this.GetParent() as PanelView;
            if (panelView == null)
            {
                return;
            }
            if (panelView.InfoArea.IsProgressBarCreated && panelView.InfoArea.viewWhiteHide)
            {
                panelView.InfoArea.viewWhite.Show();
                panelView.InfoArea.viewWhiteHide = false;
            }
            else if (!panelView.InfoArea.IsProgressBarCreated && File.Exists(ComDef.WAS_UPDATE_APP) && bLoadDownloadableCandidateList && 0 < AllAppUpdateCount)
            {
                int updateProgress = 0;
                Vconf.GetInt("memory/was/boot_status", out updateProgress);
                panelView.InfoArea.CreateProgressBar();
                if ((int)BootingStatus.E_DONE == updateProgress)
                {
                    panelView.InfoArea.ShowResultOnProgressBar();
                }
            }
        }

        /// <summary>
        /// TPK page: filters the master list, hides the progress bar and redraws.
        /// </summary>
        private void CreateTpkList()
        {
            Tizen.Log.Info(LogTag, $"CreateTpkList");
            CurrentList = dotnetAppList.FindAll(x => IsTpkPackage(x));
            HideProgressBar();
            ShowCurrentList();
        }

        /// <summary>
        /// App-store page built from the IsWASApp flag.
        /// </summary>
        private void CreateWASList()
        {
            Tizen.Log.Info(LogTag, $"CreateWASList");
            CurrentList = dotnetAppList.FindAll(x => IsWASPackage(x));
            HideProgressBar();
            ShowCurrentList();
        }

        /// <summary>
        /// Builtin downloadable page: server version known and not an app-store app.
        /// </summary>
        private void CreateBuiltinDownloadableList()
        {
            Tizen.Log.Info(LogTag, $"CreateBuiltinDownloadableList");
            CurrentList = dotnetAppList.FindAll(x => IsBuiltinDownloadabePackage(x));
            HideProgressBar();
            ShowCurrentList();
        }

        /// <summary>
        /// vconf callback for BIU status. It is not posted to the UI thread. It reads the node's
        /// string value and parses it, then maps the status: download, with progress "success",
        /// gives Downloaded, otherwise Download. download_progress gives Downloading and pre_update
        /// gives PreUpdate. A start of update or uninstall records the updating package id. Any
        /// exception is swallowed.
        /// </summary>
        public void BIUStatusChanged(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode vconfKeyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string status = Marshal.PtrToStringAnsi(vconfKeyNode.strValue);
                BIUInstallStatus biuStatus = ServerAdapter.Instance.ParseBIUStatus(status);
                Tizen.Log.Info(LogTag, $"package:{biuStatus.PackageName},status:{biuStatus.Status},progress:{biuStatus.Progress},errorcode:{biuStatus.ErrorCode}");

                if ("download" == biuStatus.Status)
                {
                    RefreshInstallState(biuStatus.PackageName, "success" == biuStatus.Progress ? InstallStates.Downloaded : InstallStates.Download, biuStatus.Progress);
                }
                else if ("download_progress" == biuStatus.Status)
                {
                    RefreshInstallState(biuStatus.PackageName, InstallStates.Downloading, biuStatus.Progress);
                }
                else if ("pre_update" == biuStatus.Status)
                {
                    RefreshInstallState(biuStatus.PackageName, InstallStates.PreUpdate, biuStatus.Progress);
                }
                else if ("update" == biuStatus.Status || "uninstall" == biuStatus.Status)
                {
                    // for dynamic green dot
                    if ("start" == biuStatus.Progress)
                    {
                        ComUtils.SetUpdatingPackageId(biuStatus.PackageName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Registers the BIU status callback each time this page is built. It marks every candidate
        /// with IsUpdateCandidate, shows or creates the progress bar and redraws the page.
        /// </summary>
        private unsafe void CreateBuiltinDownloadableCandidateList()
        {
            // for Monitoring BIU Install Progress
            Vconf.NotifyKeyChanged("memory/was/internal/biu_app_status", BIUStatusChanged, ((IntPtr)0));

            try
            {
                CurrentList = dotnetAppList.FindAll(x => IsBuiltinDownloadableCandidatePackage(x));
                foreach(var app in CurrentList)
                {
                    app.IsUpdateCandidate = true;
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Info(LogTag, $"{e.Message} {e.StackTrace}");
            }

            ShowProgressBar();
            ShowCurrentList();
        }

        private void SetNoTpkText()
        {
            emptyText.Text = "No tpk package.";
        }

        private void SetNoWASText()
        {
            emptyText.Text = "No WAS package.";
        }

        /// <summary>
        /// Explains an empty page from the server adapter's last response. Response values not
        /// listed leave the previous text in place.
        /// </summary>
        private void SetNoBuiltinDownloadableText()
        {
            switch (ServerAdapter.Instance.Response)
            {
                case ServerAdapter.ResponseStatus.NetworkNotConnected:
                    emptyText.Text = "Network is not connected";
                    break;
                case ServerAdapter.ResponseStatus.Failed:
                    emptyText.Text = "Failed to get information from server";
                    break;
                case ServerAdapter.ResponseStatus.Ok:
                    emptyText.Text = "No downloadable package";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// With an Ok response, "No downloadable package" means the server list itself is empty,
        /// and "Nothing to upgrade" means none of its entries beat the installed version.
        /// </summary>
        private void SetNoBuiltinDownloadableCandidateText()
        {
            switch (ServerAdapter.Instance.Response)
            {
                case ServerAdapter.ResponseStatus.NetworkNotConnected:
                    emptyText.Text = "Network is not connected";
                    break;
                case ServerAdapter.ResponseStatus.Failed:
                    emptyText.Text = "Failed to get information from server";
                    break;
                case ServerAdapter.ResponseStatus.Ok:
                    if (ServerAdapter.Instance.AppInfoList.Count == 0)
                    {
                        emptyText.Text = "No downloadable package";
                    }
                    else
                    {
                        emptyText.Text = "Nothing to upgrade";
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// One item preloaded before and after the visible range, with no focus scaling. The
        /// focus-in, focus-out and scroll animations use fixed bezier points and durations of 300,
        /// 850 and 100 ms.
        /// </summary>
        private Tizen.TV.NUI.ListView.Attributes GetListViewAttributes()
        {
            var attributes = new Tizen.TV.NUI.ListView.Attributes()
            {
                PreloadFrontItemSize = 1,
                PreloadBackItemSize = 1,
                Margin = new Vector4(0, 0, 0, 0),
                FocusInScaleFactor = 1.0f,
                FocusInScaleAnimationAttrs = new AnimationAttributes
                {
                    BezierPoint1 = new Vector2(0.21f, 2.0f),
                    BezierPoint2 = new Vector2(0.14f, 1.0f),
                    Duration = 300
                },
                FocusOutScaleAnimationAttrs = new AnimationAttributes
                {
                    BezierPoint1 = new Vector2(0.19f, 1.0f),
                    BezierPoint2 = new Vector2(0.22f, 1.0f),
                    Duration = 850
                },
                ScrollAnimationAttrs = new AnimationAttributes
                {
                    BezierPoint1 = new Vector2(0.3f, 0.0f),
                    BezierPoint2 = new Vector2(0.15f, 1.0f),
                    Duration = 100
                },
            };
            return attributes;
        }
        #endregion Create List

        #region Handle Event
        /// <summary>
        /// Key-down handling for the list. Up on the first item and Down on the last move focus out
        /// of the list. Example: with 5 items, index 4 fails 4 &lt; 4 and leaves through
        /// DownFocusableView. Return opens a popup only when a debug or perf marker file exists.
        /// Pause opens the install popup only with the debug marker and when none is open.
        /// </summary>
        private bool ProcessKeyDown(string keyName)
        {
            Tizen.Log.Info(LogTag, keyName);

            if (keyName == "Up")
            {
                if (listView.FocusItemIndex == 0)
                {
                    FocusManager.Instance.SetCurrentFocusView(UpFocusableView);
                }
                else
                {
                    listView.MoveFocus(Direction.Up);
                }

                return true;
            }
            else if (keyName == "Down")
            {
                if (listView.FocusItemIndex < CurrentList.Count - 1)
                {
                    listView.MoveFocus(Direction.Down);
                }
                else
                {
                    FocusManager.Instance.SetCurrentFocusView(DownFocusableView);
                }

                return true;
            }
            else if (keyName == "Left")
            {
                FocusManager.Instance.SetCurrentFocusView(LeftFocusableView);
                return true;
            }
            else if (keyName == "Right")
            {
                FocusManager.Instance.SetCurrentFocusView(RightFocusableView);
                return true;
            }
            else if (keyName == "XF86AudioRewind")
            {
                listView.PageUp();
                return true;
            }
            else if (keyName == "XF86AudioNext")
            {
                listView.PageDown();
                return true;
            }
            else if (keyName == "Return")
            {
                if (File.Exists("/etc/debug") || File.Exists("/etc/perf"))
                {
                    // App-store page gets the app-store popup, and the All and builtin
                    // downloadable pages get the native popup. The candidate page consumes Return
                    // without opening anything.
                    if (currentListType == ListType.WAS)
                    {
                        Tizen.Log.Info(LogTag, "1");
                        WASAppPopup((listBridge as DotnetAppListBridge).GetApp(listView.FocusItemIndex));
                    }
                    else if (currentListType == ListType.BuiltinDownloadable || currentListType == ListType.All)
                    {
                        Tizen.Log.Info(LogTag, "2");
                        NativeAppPopup((listBridge as DotnetAppListBridge).GetApp(listView.FocusItemIndex));
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else if (keyName == "XF86AudioPause")
            {
                if (File.Exists("/etc/debug"))
                {
                    if (null == InstallAppRegardlessModelAndCountrypopupCtr)
                    {
                        InstallAppRegardlessModelAndCountry();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Key-up handling acts only when the page is empty, moving focus up or down out of the
        /// list; otherwise the key is not consumed.
        /// </summary>
        private bool ProcessKeyUp(string keyName)
        {
            if (CurrentList.Count > 0)
            {
                return false;
            }

            if (keyName == "Down")
            {
                FocusManager.Instance.SetCurrentFocusView(DownFocusableView);
                return true;
            }
            else if (keyName == "Up")
            {
                FocusManager.Instance.SetCurrentFocusView(UpFocusableView);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits list keys by state; keys that are neither down nor up are not consumed.
        /// </summary>
        private bool OnListViewKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Tizen.Log.Info(LogTag, $"{e.Key.KeyPressedName}");

            if (e.Key.State == Key.StateType.Down)
            {
                return ProcessKeyDown(e.Key.KeyPressedName);
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                return ProcessKeyUp(e.Key.KeyPressedName);
            }

            return false;
        }

        /// <summary>
        /// Any focus given to this view is passed to the list.
        /// </summary>
        private void ViewFocusGained(object sender, EventArgs e)
        {
            FocusManager.Instance.SetCurrentFocusView(listView);
        }

        /// <summary>
        /// Re-reads every current candidate through UpdateInstalledPackage. FindAll returns a
        /// separate list, so the loop is not disturbed when that call inserts into dotnetAppList.
        /// Entries with no installed package return early there.
        /// </summary>
        public void UpdateRemainAppsInDownloadableCandidateList()
        {
            try
            {
                var candidates = dotnetAppList.FindAll(x => IsBuiltinDownloadableCandidatePackage(x));
                foreach (var app in candidates)
                {
                    Tizen.Log.Info(LogTag, $"update remain apps {app.AppID}");
                    UpdateInstalledPackage(app.AppID);
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Info(LogTag, $"{e.Message} {e.StackTrace}");
            }
            
        }

        /// <summary>
        /// Lets callers check whether the candidate page is showing.
        /// </summary>
        public bool IsBuiltinDownloadableCandidatePage()
        {
            return currentListType == ListType.BuiltinDownloadableCandidate;
        }

        public void PageUp()
        {
            listView.PageUp();
        }

        public void PageDown()
        {
            listView.PageDown();
        }

        /// <summary>
        /// Saves the package-manager, app-store and COMSS logs. When all three messages are equal
        /// it is shown once; otherwise they are shown one per line.
        /// </summary>
        public void ExportLog()
        {
            string packageErrMsg;
            LogUtils.SavePackageManagerLogs(out packageErrMsg);
            
            string WasErrMsg;
            LogUtils.SaveWASLogs(out WasErrMsg);
            
            string ComSSErrMsg;
            LogUtils.SaveCOMSSLogs(out ComSSErrMsg);

            if (packageErrMsg == WasErrMsg && WasErrMsg == ComSSErrMsg)
            {
                CreateTextMsg(packageErrMsg);
                return;
            }
            CreateTextMsg(packageErrMsg + "\n\t" + WasErrMsg + "\n\t" + ComSSErrMsg);
        }
        #endregion Handle Event
    }
}
