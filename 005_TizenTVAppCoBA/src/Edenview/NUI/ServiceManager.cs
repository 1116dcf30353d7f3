/*
 * Sets up the app's services in phases and shows a power-on logo animation. PreInitialize brings
 * up the event manager, logger, debug support and database. Initialize and Start log through
 * FSLogger, so PreInitialize has to run before them. Initialize reads an animation flag file,
 * hands download-manager setup to a background task, and on Android TV waits for Waydroid and the
 * session bus. Start records the UI thread and context, initializes the FLUX components and DALI
 * thread pools, and installs the NUI BPI implementation, and Stop tears the plugins and components
 * down. PowerOnKnoxLogoView fades a logo in and out on a layer it is given, and Globals resolves
 * the package base path lazily.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application;
using Tizen.TV.Application.NativeCustom;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Extension;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using VirtualScreenLinker = Tizen.TV.Application.Window.VirtualScreenLinker;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.SysEvent;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CNMedia;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class PowerOnKnoxLogoView
    {
        /// <summary>
        /// True from the moment CreateAndShowAnimation starts playing until the animation finishes
        /// or Hide is called.
        /// </summary>
        public bool Visible { private set; get; } = false;

        /// <summary>
        /// Layer supplied by the caller; the loading layout is added to it only when the layout is
        /// created.
        /// </summary>
        private Layer bgLayer = null;

        private Layout loadingLayout = null;
        private FluxAnimation imageAnimation = null;
        private ImageBox image = null;

        public PowerOnKnoxLogoView(Layer layer)
        {
            this.bgLayer = layer;
        }

        /// <summary>
        /// Layout and image are built only when null, so they are reused across calls, but every
        /// call makes and plays a new animation.
        /// </summary>
        private void CreateAndShowAnimation()
        {
            if (loadingLayout == null)
            {
                loadingLayout = new Layout(LayoutTypes.Absolute);
                loadingLayout.Name = "loadingLayout";
                loadingLayout.UnitSize = new UnitSize(GUIDef.WINDOW_UNIT_WIDTH, GUIDef.WINDOW_UNIT_HEIGHT);
                loadingLayout.LayoutParam.ItemGap = 0;
                loadingLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                loadingLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                loadingLayout.LayoutParam.Align = Aligns.HCenter | Aligns.VCenter;

                bgLayer.Add(loadingLayout);
            }

            if (image == null)
            {
                image = new ImageBox();
                image.UnitSize = new UnitSize(84, 38);
                // Starts fully transparent, so the logo shows only as the animation raises its
                // opacity.
                image.Opacity = 0.0f;
            }

            // For example, an RTL UI on EUHD gives "i_logo_knox_poweron_rtl.webp", and an LTR UI
            // at any other resolution gives "i_logo_knox_poweron_2k.webp".
            string imageFileName = "i_logo_knox_poweron" +
                (SystemProperty.Instance.UIDirection == UIDirection.RTL ? "_rtl" : "") +
                (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.EUHD ? ".webp" : "_2k.webp");

            image.ResourceUrl = ResourceUtility.GetResourcePath(Globals.PACKAGE_ID, imageFileName);

            loadingLayout.Add(image);

            // Runs for 5000 ms: opacity goes to 1 between 0 and 1000 ms, stays there, then goes to
            // 0 between 4000 and 5000 ms.
            imageAnimation = new FluxAnimation(5000);
            imageAnimation.AnimateTo(image, "Opacity", 1, 0, 1000, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
            imageAnimation.AnimateTo(image, "Opacity", 0, 4000, 5000, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
            // The handler only clears Visible, so the layout, image and animation stay allocated
            // until DestroyItems or Hide runs.
            imageAnimation.Finished += ImageAnimation_Finished;

            loadingLayout.UpdateLayout();
            loadingLayout.RaiseToTop();
            imageAnimation.Play();

            Visible = true;
        }

        private void ImageAnimation_Finished(object sender, EventArgs e)
        {
            Visible = false;
        }

        /// <summary>
        /// The helpers take refs, so the fields end up reset and a later Show builds the layout and
        /// image again; the Finished handler is removed before the animation is disposed.
        /// </summary>
        public void DestroyItems()
        {
            EraseUtil.DisposeAndEraseLayout(ref loadingLayout);
            EraseUtil.DisposeAndEraseComponent(ref image);
            
            if (imageAnimation != null)
            {
                imageAnimation.Finished -= ImageAnimation_Finished;
                EraseUtil.DisposeAndEraseAni(ref imageAnimation);
            }
        }

        internal void Show()
        {
            CreateAndShowAnimation();
        }
        /// <summary>
        /// Call only after Show, because imageAnimation and image are used here without null
        /// checks.
        /// </summary>
        internal void Hide()
        {
            Visible = false;
            imageAnimation.Stop();
            image.Hide();
            DestroyItems();
        }
    }
    public class ServiceManager
    {
        public void PreInitialize()
        {
            FSEventManager.Initialize();
            FSLogger.Initialize(PACKAGE_ID, LOG_TAG, LOG_FILEPATH);
            FSDebug.Initialize();
            DB.Initialize(PACKAGE_ID);
        }

        /// <summary>
        /// Any exception is logged and swallowed, so a failure in one step skips the steps after it
        /// without stopping startup.
        /// </summary>
        public void Initialize()
        {
            try
            {
                //check animation
                CheckAnimation();

                // Limits default to 1 MiB per file and 50 MiB in total, with 20 MiB for the
                // Lifestyle image category.
                FSParallelThread.Task(
                    (object o) =>
                {
                    FSDownloadManager.FSInit arg = new FSDownloadManager.FSInit();
                    arg.MaxFileSize = 1048576;
                    arg.MaxSize = 52428800;//50MB
                    arg.UpdateCheck = false;
                    arg.CheckValidation = true;
                    arg.UseEnhance = (system_info.GetCustomBoolean("com.quavilor/featureconf/aifw.aie_support"));
                    Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("UseEnhancE: %s1", s1: arg.UseEnhance ? "T" : "F");
                    int sizeKnox = 20*1024*1024;
                    // EUHD raises the total to 100 MiB and the Lifestyle category to 70 MiB.
                    if(FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.EUHD)
                    {
                        arg.MaxFileSize = 1048576;
                        arg.MaxSize = 104857600;//100MB
                        sizeKnox = 70 * 1024 * 1024;
                    }
                    
                    // Runs after the EUHD check, so on Android TV its 800 KiB per-file and 270 MiB
                    // total limits win, while sizeKnox keeps any EUHD value.
                    if(GUIDef.ANDROID_TV_FLAG){
                        arg.MaxFileSize = 819200;
                        arg.MaxSize = 283115520;
                        int sizeAppList = 30 * 1024 * 1024;
                        // The fsdm category is capped at the full MaxSize.
                        arg.CategoryList = new Dictionary<string, int>()
                        {
                            {DB.PATH_SHARED_TRUSTED + "/data/image/fsdm/", arg.MaxSize},
                            {DB.PATH_SHARED_TRUSTED + "/data/image/Lifestyle/", sizeKnox},
                            {DB.PATH_SHARED_TRUSTED + "/data/image/themeResource/", sizeAppList}
                        };
                    }
                    else{
                        arg.CategoryList = new Dictionary<string, int>()
                        {
                            {DB.PATH_SHARED_TRUSTED + "/data/image/fsdm/", arg.MaxSize},
                            {DB.PATH_SHARED_TRUSTED + "/data/image/Lifestyle/", sizeKnox}
                        };
                    }
                    FSDownloadManager.Initialize(arg);
                    return null;
                }, null, false, 5000);

                // The Waydroid and D-Bus waits run in this order on the calling thread while the
                // download setup may still be running.
                CheckWaydroidReady();

                WaitForDBusReady();
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void Start()
        {
            // Start has to run on the UI thread, because its thread id and synchronization context
            // are captured here.
            CurrentState.MainThreadId = Thread.CurrentThread.ManagedThreadId;
            FSLogger.DebugC("MainThread ID: %d1", d1: (long)CurrentState.MainThreadId);

            // Installs the Tizen context only when none exists, so that Current is non-null before
            // it is captured.
            if (SynchronizationContext.Current == null)
            {
                TizenSynchronizationContext.Initialize();
            }
            uiSynchronizationContext = SynchronizationContext.Current;

            FSLogger.ErrorC("ComponentEntry.Initialize Start");
            ComponentEntry.Initialize();
            FSLogger.ErrorC("ComponentEntry.Initialize END");

            FSLogger.ErrorC("ComponentExtensionEntry.Initialize Start");
            ComponentExtensionEntry.Initialize();
            FSLogger.ErrorC("ComponentExtensionEntry.Initialize END");

            // For calibration
            VirtualScreenLinker.Instance().EnableAutoRemoveByRestack();

            //set DALI thread
            FSLogger.ErrorC("Set DALI Thread. Total : 12, hybrid : 4");
            // The exact key strings below are what gets set.
            // These calls happen after ComponentEntry initialization.
            EnvironmentVariable.SetEnvironmentVariable("DALI_ASYNC_MANAGER_THREAD_POOL_SIZE", "12");
            // Per the log line, this gives 12 threads in total, 4 of them low priority.
            EnvironmentVariable.SetEnvironmentVariable("DALI_ASYNC_MANAGER_LOW_PRIORITY_THREAD_POOL_SIZE", "4");

            // The NUI implementation is registered before the background task below starts.
            BPIFactory.SetInstance(new ImplNUI());

            // Creates the SourceManager singleton off the UI thread; voice interaction is created
            // only when the build is not Android TV.
            FSParallelThread.Task((object o) =>
            {
                SourceManager.GetInstance();
                if (!GUIDef.ANDROID_TV_FLAG)
                {
                    FSVoiceInteraction.Instance();
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Finishes the view plugins first and cleans up the component entries last, the reverse of
        /// the setup order in Start.
        /// </summary>
        public void Stop()
        {
            ViewPlugin.Finish();
            ViewPluginPage.Finish();
            ComponentEntry.CleanUp();
        }

        /// <summary>
        /// "on" is checked first, so a file containing both words enables animations; if the file
        /// has neither word, or does not exist, the variables are left untouched.
        /// </summary>
        private void CheckAnimation()
        {
            using (new CheckTime("Check Animation"))
            {
                //you can change this code if the animation test option is changed to another file
                const string animationCheckFileName = "/home/owner/share/animation";
                if (File.Exists(animationCheckFileName))
                {
                    string text = File.ReadAllText(animationCheckFileName);
                    if (text.Contains("on"))
                    {
                        Environment.SetEnvironmentVariable("NUI_ANIMATION_ENABLE_MODE", "1");
                        Environment.SetEnvironmentVariable("FLUX_ANIMATION_ENABLE_MODE", "1");
                    }
                    else if (text.Contains("off"))
                    {
                        Environment.SetEnvironmentVariable("NUI_ANIMATION_ENABLE_MODE", "0");
                        Environment.SetEnvironmentVariable("FLUX_ANIMATION_ENABLE_MODE", "0");
                    }
                }
            }
        }

        private static void CheckWaydroidReady()
        {
            if (GUIDef.ANDROID_TV_FLAG)
            {
                using (new CheckTime("Check Waydroid Ready"))
                {
                    // Example: OSCARP gives 480, PONTUSM gives 600, and every other chipset gives
                    // 720, which is passed to WaitingWaydroidReady.
                    var count = FSSystemProperty.Chipset == "OSCARP" ? 4 * 120 :
                                FSSystemProperty.Chipset == "PONTUSM" ? 5 * 120 :
                                                                        6 * 120;
                    FSLogger.ErrorC("Chipset == %s1, count = %d1", d1: count, s1: FSSystemProperty.Chipset);

                    CNMediaAPI.Instance().WaitingWaydroidReady(count);
                }
            }
        }

        private static void WaitForDBusReady()
        {
            if (GUIDef.ANDROID_TV_FLAG)
            {
                using (new CheckTime("CT:Wait SESSION_BUS ready"))
                {
                    try
                    {
                        // A result of 0 is only logged and startup continues; the following
                        // "dbus..." log runs either way.
                        if (SysEvent.WaitDbusReady(SysEvent.BusType.SESSION_BUS, 10000) == 0)
                        {
                            FSLogger.ErrorC("dbus is not ready");
                        }
                        FSLogger.ErrorC("dbus...");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }
            }
        }

        /// <summary>
        /// Used together with PACKAGE_ID in PreInitialize to set up FSLogger.
        /// </summary>
        const string LOG_TAG = "CSFS";
        const string LOG_FILEPATH = "/run/user/5001/csfs.log";

        private SynchronizationContext uiSynchronizationContext;

        private const string PACKAGE_ID = "com.quavilor.tv.csfs";
    }

    static internal partial class Globals
    {
        /// <summary>
        /// Caches the result only when it is non-null, so a null lookup is repeated on the next
        /// access.
        /// </summary>
        private static string basePath = null;
        public static readonly string PACKAGE_ID = "com.quavilor.tv.csfs";
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", s1: PACKAGE_ID, s2: basePath);
                }
                return basePath;
            }
        }
        /// <summary>
        /// Evaluated during static initialization and calls BASE_PATH at that point; it works only
        /// because PACKAGE_ID is declared above it in this part and so is already assigned.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = Globals.BASE_PATH + "/shared/res/";
    }
}
