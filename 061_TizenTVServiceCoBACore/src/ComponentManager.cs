/*
 * Declares the state that ComponentManager shares across its partial parts: the metadata keys, the
 * package event handlers, the semaphores that order start-up, the component table cvm with its
 * cache, and the lists that track loaded, requested, ordered and blocked packages. It also adds a
 * private singleton constructor, a destructor that calls Stop, direct component registration and
 * the block-list accessors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Tizen.TV.Application.Fiber;
using Tizen.TV.Dotnet;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class ComponentManager : Singleton<ComponentManager>, ITimer
    {
        #region Attribute
        private static readonly string EXTERNAL_COMPONENT_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-external-component";
        private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";
        private EventHandler<Tizen.Applications.PackageManagerEventArgs> packageEventHandler = null;
        private EventHandler<Tizen.Applications.PackageManagerEventArgs> packageUninstallEventHandler = null;
        private EventHandler<Tizen.Applications.PackageManagerEventArgs> packageUpdateEventHandler = null;
        private static readonly string UPDATE_IN_REALTIME = "http://developer.quavilor.com/tizen/metadata/update-in-realtime";
        /// <summary>
        /// Passed to GetTimer when PreStart creates the recheck timer.
        /// </summary>
        private static readonly uint TIMER_RECHECK = 1 * 1000;
        #endregion

        #region Member Variable
        /// <summary>
        /// sem is released by m_LoadDllComponents and waited on by Sync. semFilter goes from
        /// m_GetInstalledApplication to m_LoadDllComponents. semDelay, with a maximum count of 1,
        /// is released by Finish to end the wait at the close of m_LoadDllComponents.
        /// </summary>
        private Semaphore sem = new Semaphore(0, 5);
        private Semaphore semFilter = new Semaphore(0, 5);
        private Semaphore semDelay = new Semaphore(0, 1);
        private bool escape = false;

        private CSTimer recheckTimer = null;

        /// <summary>
        /// Set when compCache.Load succeeds.
        /// </summary>
        private bool cacheExist = false;
        /// <summary>
        /// Package IDs that LoadExtComponent has handled. Instance and UnloadComponent add and
        /// remove entries, and every access locks the list itself.
        /// </summary>
        List<string> loadPackageID = new List<string>();
        Tizen.Applications.ApplicationInfoMetadataFilter filter = new Tizen.Applications.ApplicationInfoMetadataFilter();
        IEnumerable<Tizen.Applications.ApplicationInfo> listApp = null;
        List<string> listPackage = new List<string>();
        ComponentVersionManager cvm = new ComponentVersionManager();
        ComponentManagerCache compCache = null;
        private static readonly object lockForCompCache = new object();
        private bool complete = false;
        /// <summary>
        /// Set to the number of packages before the load tasks start, and decremented as each task
        /// ends. Instance and m_LoadDllComponents poll it for zero.
        /// </summary>
        private int compLoadingCount = 0;
        /// <summary>
        /// Agents in the order their package was first returned by Module. dicPackageId prevents
        /// duplicates, and SaveHistory writes this order to the "cobaorder" file.
        /// </summary>
        List<ComponentAgent> listRequest = new List<ComponentAgent>();
        Dictionary<string, ComponentAgent> dicPackageId = new Dictionary<string, ComponentAgent>();
        bool dirty = false;
        List<string> listBlocklist; //  all of contents in these packages will not be affected by CoBA
        List<string> listLoadingOrder; // it is a test purpose only
        List<string> listOrder = new List<string>(); // last package list
        object OnDemandingInvokeLock = new object();
        List<string> unloadPackage = new List<string>(); // only for updation
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// Creating the instance also creates the ComponentManagerLogger singleton, which Stop
        /// later disposes.
        /// </summary>
        private ComponentManager() {
            Singleton<ComponentManagerLogger>.GetInstance();
        }

        ~ComponentManager()
        {
            FSLogger.Debug("Destructor");
            Stop();
        }
        #endregion

        #region Internal Method
        /// <summary>
        /// Releases semDelay so that m_LoadDllComponents can finish without waiting out its
        /// timeout.
        /// </summary>
        internal void Finish() { escape = true; semDelay.Release(); }
        #endregion

        #region Public Method
        /// <summary>
        /// Adds a component factory to cvm under the given ID with the given version, which
        /// defaults to 1, and returns the result of cvm.Add.
        /// </summary>
        public bool AddComponent(string id, DelegateFork callback, int version = 1)
        {
            return cvm.Add(id, new ComponentAgent(callback, version));
        }

        public bool AvailableClassID(string id)
        {
            lock (cvm.hashs)
            {
                return cvm.hashs.ContainsKey(id);
            }
        }
        #endregion

        #region Public Method - CoBA Method
        public void SetBlackList(List<string> listPackage)
        {
            lock (this)
            {
                listBlocklist = listPackage;
            }
        }
        /// <summary>
        /// Returns a copy so callers cannot change the stored block list. Returns null when no
        /// block list has been set.
        /// </summary>
        internal List<string> GetBlackList()
        {
            lock (this)
            {
                if (listBlocklist == null) return null;
                return new List<string>(listBlocklist);
            }
        }
        public void SetLoadingOrder(List<string> listPackage)
        {
            FSLogger.Error( "Loading dll files on demand, SetLoadingOrder is not necessary");
        }
        #endregion
    }
}
