using System.Diagnostics;
using System.Runtime.CompilerServices;
using Tizen.TV.Broadcast.TVService.API.Bridges;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    /// <summary>
    /// The TVService API provides APIs that are used to control the TV broadcast and the broadcast signal in the Tizen TV domain.
    /// </summary>
    public partial class TVServiceAPI
    {
        /// <summary>
        /// Connection shared by every object the factory methods create; they all receive this same
        /// instance, so it must exist before any Create call and outlives them all.
        /// </summary>
        private TVServiceAPIConnection pTVSConnection;
        /// <summary>
        /// Decided once in the constructor from the presence of /etc/debug; when true, every
        /// session open and close also sends a debug trace to the session bridge.
        /// </summary>
        private bool isDebugImage;

        // ProcessName ProcessId
        private static string processName;
        /// <summary>
        /// Zero means "not yet read", so a lookup that yields process id 0 would be repeated on
        /// every access.
        /// </summary>
        private static int processId;

        /// <summary>
        /// One session bridge for the whole process; each TVSDisposable opens and closes a session
        /// through it.
        /// </summary>
        private SessionControlBridge sessionControl = new SessionControlBridge();

        /// <summary>
        /// Runs once, through the Nested holder, so the privilege check and the connection setup
        /// happen a single time per process.
        /// </summary>
        internal TVServiceAPI()
        {
            var privilege = new Privilege();
            // The privilege check runs before any connection is made; only after it completes are
            // the bus name and object path used.
            privilege.Check();
            privilege.CynaraFinish();

            string name = "com.quavilor.TVService.SignalIFace";
            string path = "/com/quavilor/TVService/SignalObject";

            // initialize TVServiceAPIConnection for DBus connection and signal connection
            pTVSConnection = new TVServiceAPIConnection(name, path, true);

            // runtime check for Debug or Release image
            isDebugImage = System.IO.File.Exists("/etc/debug");
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread when the singleton is collected, normally at
        /// process teardown, so it must not depend on other managed objects still being usable.
        /// </summary>
        ~TVServiceAPI()
        {
            // Callbacks are unset before the connection is destroyed, so no signal reaches a
            // callback while or after the connection is torn down.
            SignalSubscriber.UnsetCallback();

            if (pTVSConnection != null)
            {
                Logger.Info("pTVSConnection.Destroy(), release the connection");
                pTVSConnection.Destroy();
                pTVSConnection = null;
            }

            if (sessionControl != null)
            {
                sessionControl = null;
            }
        }

        /// <summary>
        /// Gets the TVServiceAPI instance.
        /// </summary>
        public static TVServiceAPI Instance()
        {
            // Reading Nested.instance triggers construction on first use; the runtime runs the
            // static initializer once, so concurrent first calls still get one instance.
            return Nested.instance;
        }

        internal static string ProcessName
        {
            get
            {
                // Lazy fill on first read; GetProcessInformation sets both name and id together,
                // so either property fills the other.
                if (processName == null)
                {
                    GetProcessInformation();
                }

                return processName;
            }
        }

        internal static int ProcessId
        {
            get
            {
                if (processId == 0)
                {
                    GetProcessInformation();
                }

                return processId;
            }
        }

        /// <summary>
        /// Not locked: two threads may both query the process at once, but they write the same
        /// values, so the result is the same either way.
        /// </summary>
        private static void GetProcessInformation()
        {
            Logger.Debug("");

            // Process wraps an OS handle, so it is disposed as soon as the name and id are copied
            // out.
            using (Process process = Process.GetCurrentProcess())
            {
                processName = process.ProcessName;
                processId = process.Id;
            }
        }

        private class Nested
        {
            /// <summary>
            /// An explicit static constructor stops the type being marked beforefieldinit, so the
            /// instance is built on first access to Nested, not earlier.
            /// </summary>
            static Nested()
            {
            }

            internal static readonly TVServiceAPI instance = new TVServiceAPI();
        }

        /// <summary>
        /// Creates navigation of the service.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="subId">Subid that is used.</param>
        /// <returns>IServiceNavigation.</returns>
        public IServiceNavigation CreateServiceNavigation(Profile profileId, ushort subId)
        {
            Logger.Debug(string.Format("Create ServiceNavigation profileId={0}, subid={1}", profileId, subId));

            ServiceNavigation serviceNavigation = new ServiceNavigation(pTVSConnection, profileId, subId);

            return serviceNavigation;
        }

        /// <summary>
        /// Creates an object for retrieving the service guide.
        /// </summary>
        /// <returns>ServiceGuide.</returns>
        public IServiceGuide CreateServiceGuide()
        {
            Logger.Debug("Create ServiceGuide");

            ServiceGuide serviceGuide = new ServiceGuide(pTVSConnection);
            return serviceGuide;
        }

        /// <summary>
        /// Creates the source control.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="subId">Subid that is used.</param>
        /// <returns>ISourceControl.</returns>
        public ISourceControl CreateSourceControl(Profile profileId, ushort subId)
        {
            Logger.Debug(string.Format("Create SourceControl profileId={0}, subId={1}", profileId, subId));

            SourceControl sourceControl = new SourceControl(pTVSConnection, profileId, subId);

            return sourceControl;
        }

        /// <summary>
        /// Creates the service.
        /// </summary>
        /// <returns>Service.</returns>
        public IService CreateService()
        {
            Logger.Debug("Create Service");

            Service service = new Service(pTVSConnection);

            return service;
        }

        /// <summary>
        /// Creates the satellite.
        /// </summary>
        /// <returns>ISatellite.</returns>
        public ISatellite CreateSatellite()
        {
            Logger.Debug("Create Satellite");

            Satellite satellite = new Satellite(pTVSConnection);

            return satellite;
        }

        /// <summary>
        /// Creates the satellite settings.
        /// </summary>
        /// <returns>ISatelliteSettings.</returns>
        public ISatelliteSettings CreateSatelliteSettings()
        {
            Logger.Debug("Create SatelliteSettings");

            SatelliteSettings satelliteSettings = new SatelliteSettings(pTVSConnection);
            return satelliteSettings;
        }

        /// <summary>
        /// Creates the util.
        /// </summary>
        /// <returns>Util.</returns>
        public IUtil CreateUtil()
        {
            Logger.Debug("Create Util");

            Util util = new Util(pTVSConnection);

            return util;
        }

        /// <summary>
        /// Creates the signal subscriber.
        /// </summary>
        /// <param name="callbackobj">Callback object to handle signals.</param>
        /// <returns>ISignalSubscriber.</returns>
        public ISignalSubscriber CreateSignalSubscriber(SignalCallbackObject callbackobj)
        {
            Logger.Debug("Create SignalSubscriber");

            // SignalSubscriber is process-wide: each call rebinds its connection and replaces any
            // earlier callback object, and all callers get the same instance back.
            SignalSubscriber.InitTVSConnection(pTVSConnection);
            SignalSubscriber.SetCallback(callbackobj);

            return SignalSubscriber.Instance();
        }

        /// <summary>
        /// Creates video control.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IVideoControl.</returns>
        public IVideoControl CreateVideoControl(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create VideoControl profileId={0}, screenId={1}", profileId, screenId));

            VideoControl videoControl = new VideoControl(pTVSConnection, profileId, screenId);

            return videoControl;
        }

        /// <summary>
        /// Creates zoom control.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IZoomControl.</returns>
        public IZoomControl CreateZoomControl(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create ZoomControl profileId={0}, screenId={1}", profileId, screenId));

            ZoomControl zoomControl = new ZoomControl(pTVSConnection, profileId, screenId);

            return zoomControl;
        }

        /// <summary>
        /// Creates the reference count.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IReferenceCount.</returns>
        public IReferenceCount CreateReferenceCount(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create ReferenceCount profileId={0}, screenId={1}", profileId, screenId));

            ReferenceCount referenceCount = new ReferenceCount(pTVSConnection, profileId, screenId);

            return referenceCount;
        }

        /// <summary>
        /// Creates AV control.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IAVControl.</returns>
        public IAVControl CreateAVControl(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create AVControl profileId={0}, screenId={1}", profileId, screenId));

            AVControl avControl = new AVControl(pTVSConnection, profileId, screenId);

            return avControl;
        }

        /// <summary>
        /// Creates the data control.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IDataControl.</returns>
        public IDataControl CreateDataControl(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create DataControl profileId={0}, screenId={1}", profileId, screenId));

            DataControl dataControl = new DataControl(pTVSConnection, profileId, screenId);

            return dataControl;
        }

        /// <summary>
        /// Creates service operator specific control.
        /// </summary>
        /// <returns>IServiceOperatorSpecControl.</returns>
        public IServiceOperatorSpecControl CreateServiceOperatorSpecControl()
        {
            Logger.Debug("Create ServiceOperatorSpecControl");

            ServiceOperatorSpecControl serviceOperatorSpecControl = new ServiceOperatorSpecControl(pTVSConnection);

            return serviceOperatorSpecControl;
        }

        /// <summary>
        /// Creates service operator specific App.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IServiceOperatorSpecApp.</returns>
        public IServiceOperatorSpecApp CreateServiceOperatorSpecApp(Profile profileId, ushort screenId)
        {
            Logger.Debug($"Create ServiceOperatorSpecApp profileId={profileId}, screenId={screenId}");

            ServiceOperatorSpecApp serviceOperatorSpecApp = new ServiceOperatorSpecApp(pTVSConnection, profileId, screenId);

            return serviceOperatorSpecApp;
        }

        internal IServiceOperatorSpecAppAnalog CreateServiceOperatorSpecAppAnalog()
        {
            Logger.Debug("Create ServiceOperatorSpecApp");

            ServiceOperatorSpecAppAnalog serviceOperatorSpecApp = new ServiceOperatorSpecAppAnalog(pTVSConnection);

            return serviceOperatorSpecApp;
        }

        /// <summary>
        /// Creates service data auxiliary.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IServiceDataAux.</returns>
        public IServiceDataAux CreateServiceDataAux(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create ServiceDataAux profileId={0}, screenId={1}", profileId, screenId));

            ServiceDataAux serviceDataAux = new ServiceDataAux(pTVSConnection, profileId, screenId);

            return serviceDataAux;
        }

        /// <summary>
        /// Creates the service data utility.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IServiceDataUtility.</returns>
        public IServiceDataUtility CreateServiceDataUtility(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create ServiceDataUtility profileId={0}, screenId={1}", profileId, screenId));

            // Unlike the other factories, this one passes neither the connection nor the profile
            // and screen id; they are only logged.
            ServiceDataUtility serviceDataUtil = new ServiceDataUtility();
            return serviceDataUtil;
        }

        /// <summary>
        /// Creates the service utility.
        /// </summary>
        /// <returns>IServiceUtility.</returns>
        public IServiceUtility CreateServiceUtility()
        {
            Logger.Debug("Create ServiceUtility");

            // Returns a shared instance, not a new object, despite the Create prefix.
            return ServiceUtility.Instance();
        }

        /// <summary>
        /// Creates rating util.
        /// </summary>
        /// <param name="profileId">Profile.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>IRatingUtil.</returns>
        public IRatingUtil CreateRatingUtil(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create RatingUtil profileId={0}, screenId={1}", profileId, screenId));

            RatingUtil ratingUtil = new RatingUtil(pTVSConnection, profileId, screenId);

            return ratingUtil;
        }

        /// <summary>
        /// Creates the tuner control.
        /// </summary>
        /// <param name="profileId">Profile that is used.</param>
        /// <param name="screenId">Screen ID that is used.</param>
        /// <returns>ITunerControl.</returns>
        public ITunerControl CreateTunerControl(Profile profileId, ushort screenId)
        {
            Logger.Debug(string.Format("Create TunerControl profileId={0}, screenId={1}", profileId, screenId));

            TunerControl tunerControl = new TunerControl(pTVSConnection, profileId, screenId);

            return tunerControl;
        }

        /// <summary>
        /// Called when a TVSDisposable is created; each call opens one session and must be matched
        /// by RemoveTVSDisposable.
        /// </summary>
        internal void AddTVSDisposable(TVSDisposable tvsDisposable)
        {
            if (isDebugImage)
            {
                Logger.Debug("Getting debug data");
                // The stack is captured here so the debug trace records who opened the session;
                // false skips file and line info to keep the capture cheaper.
                var strStackTrace = new StackTrace(false).ToString();
                Logger.Debug(string.Format("processName={0}, processId={1}, traceId=0x{2:X}", ProcessName, ProcessId, tvsDisposable.traceId));
                Logger.Verbose("stacktrace=" + strStackTrace);

                // On debug images the trace is opened before the session, the reverse of the close
                // order in RemoveTVSDisposable, so the trace covers the whole session.
                sessionControl.OpenDebugTrace(tvsDisposable.traceId, ProcessName, ProcessId.ToString(), strStackTrace);
            }

            Logger.Verbose("Open Session");

            sessionControl.Open();
        }

        /// <summary>
        /// Closes the session first and then the debug trace keyed by the same traceId given to
        /// AddTVSDisposable.
        /// </summary>
        internal void RemoveTVSDisposable(TVSDisposable tvsDisposable)
        {
            Logger.Verbose("CloseSession");

            sessionControl.Close();
            if (isDebugImage)
            {
                Logger.Debug("UpdateSession -> CloseDebugTrace");
                sessionControl.CloseDebugTrace(tvsDisposable.traceId);
            }
        }
    }
}
