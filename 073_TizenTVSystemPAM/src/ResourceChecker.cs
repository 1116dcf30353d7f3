/*
 * Tracks whether video scaler and graphics resources from the TV resource manager are free, and
 * raises OnAvailable when one becomes free. GetResourceList queries the native resource list once
 * and caches each device's overlay, resolution and sampling capabilities for GetResourceInfo.
 * RegisterStateChangeCallback subscribes the native state-change callback for the resource's
 * category and seeds StateDic from the resource's current state. ResourceStateChangeCB then
 * updates StateDic, and GetAvailability reads it. UnregisterStateChangeCallback removes the
 * subscription, and Dispose clears the tracked state.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.System.RscMgr;

namespace Tizen.TV.System.PAM
{
    internal class ResourceChecker : IDisposable
    {
        /// <summary>
        /// Capabilities of one device as reported by the resource manager, filled once per device
        /// in GetResourceList.
        /// </summary>
        public struct ResourceInfo
        {
            public bool overlay;
            public RmResolution resolution;
            public RmSamplingFormat format;

            public ResourceInfo(bool _overlay, RmResolution _resolution, RmSamplingFormat _format)
            {
                overlay = _overlay;
                resolution = _resolution;
                format = _format;
            }
        }

        /// <summary>
        /// Static cache keyed by device, built together with priorityList in GetResourceList and
        /// read by GetResourceInfo.
        /// </summary>
        private static Dictionary<PAMResource, ResourceInfo> InfoDic;
        /// <summary>
        /// Per-instance availability, where true means released and usable and false means taken or
        /// not available. Entries come from RegisterStateChangeCallback and are updated by the
        /// callback.
        /// </summary>
        private Dictionary<PAMResource, bool> StateDic;

        /// <summary>
        /// Held in a field so the delegate stays reachable while native code may call it, and so
        /// the same instance is passed to both subscribe and unsubscribe.
        /// </summary>
        private readonly RscManager.StateChangeCb stateChangeCB;
        private readonly IntPtr resourceState;

        private static string chipset;

        public event EventHandler OnConflict;
        public event EventHandler OnAvailable;

        /// <summary>
        /// Native callback for state changes in any subscribed category. A zero handle is ignored.
        /// </summary>
        private void ResourceStateChangeCB(IntPtr rmResource, IntPtr data)
        {
            if (rmResource == IntPtr.Zero)
            {
                return;
            }

            PAMResource devId = (PAMResource)RscManager.ResourceStateGetDeviceId(rmResource);
            RmResourceState state = (RmResourceState)RscManager.ResourceStateGetState(rmResource);

            Log.Error(Define.LogTag, "state change : [categoryId]" + RscManager.ConflictGetCategoryId(rmResource) + " [deviceId]" + devId + " [state]" + state);

            // The chipset is read again on each call rather than taken from the static field.
            string currentChipset = Config.system_info.GetCustomString("com.quavilor/featureconf/product.chipset");

            // On this chipset a released main scaler does not update its own entry. Instead it
            // triggers a check of SubScaler1, and the method returns whether or not that check
            // succeeds.
            if (currentChipset == "OSCARS" && devId == PAMResource.MainScaler && state == RmResourceState.RmResourceStateReleased)     // if main is available
            {
                Log.Error(Define.LogTag, "Main is free now, need to check state of subscaler");

                RscManager.GetResourceState(RmDevice.RmDeviceSubScaler1, out state);
                if (state == RmResourceState.RmResourceStateReleased)    // if sub is also available, shows AVAILABLE
                {
                    StateDic[PAMResource.SubScaler1] = true;

                    ResourceEventArgs e = new ResourceEventArgs();
                    e.PAMResource = PAMResource.SubScaler1;

                    Log.Error(Define.LogTag, "sub is free too");

                    OnAvailable?.Invoke(this, e);
                }

                return;
            }

            // Assigning through the indexer also creates an entry when devId had none, so a
            // high-priority takeover starts tracking that device as unavailable.
            if (state == RmResourceState.RmResourceStateAcquiredByHighPriority)
            {
                StateDic[devId] = false;
            }
            // A devId with no entry in StateDic is ignored. OnAvailable fires only on
            // a false-to-true change, so repeated releases raise it once.
            if (StateDic.ContainsKey(devId) && StateDic[devId] == false)
            {
                if (state == RmResourceState.RmResourceStateReleased)
                {
                    StateDic[devId] = true;

                    ResourceEventArgs e = new ResourceEventArgs();
                    e.PAMResource = devId;

                    OnAvailable?.Invoke(this, e);
                }
            }
        }

        public ResourceChecker()
        {
            stateChangeCB = ResourceStateChangeCB;
            StateDic = new Dictionary<PAMResource, bool>();

            chipset = Config.system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
            Log.Info(Define.LogTag, "chipset= " + chipset);
        }


        private static List<PAMResource> priorityList;
        /// <summary>
        /// Builds the list and InfoDic only on the first call, and later calls return the same
        /// cached list. If the native query fails, the list stays empty but non-null, so nothing is
        /// retried until Dispose clears it. Entries keep the order of the native list.
        /// </summary>
        public static List<PAMResource> GetResourceList()
        {
            if (priorityList == null)
            {
                priorityList = new List<PAMResource>();
                InfoDic = new Dictionary<PAMResource, ResourceInfo>();

                var queryVideoResource = RmRscCategory.RmVideoResource | RmRscCategory.RmVideoVpuResource;
                IntPtr rscList;

                if (RscManager.GetResourceList(queryVideoResource, out rscList) != 0)
                {
                    Log.Info(Define.LogTag, "empty list");
                }
                else
                {
                    IntPtr res = RscManager.ResourceListGetFirst(rscList);
                    if (res == IntPtr.Zero)
                    {
                        Log.Info(Define.LogTag, "first resource is null");
                    }
                    else
                    {
                        while (res != IntPtr.Zero)
                        {
                            PAMResource devId = (PAMResource)RscManager.ResourceGetId(res);

                            bool overlay = RscManager.ResourceSupportOverlay(res);
                            RmSamplingFormat format = RscManager.ResourceMaxSamplingFormat(res);
                            RmResolution resolution = RscManager.ResourceGetMaxResolution(res);

                            Log.Info(Define.LogTag, "[" + devId + "]supportOverlay(" + overlay + ") format(" + format + ") resolution (" + resolution + ")");

                            ResourceInfo info = new ResourceInfo(overlay, resolution, format);

                            // Add throws if the native list reports the same device id twice.
                            InfoDic.Add(devId, info);
                            priorityList.Add(devId);

                            res = RscManager.ResourceListGetNext(rscList);
                        }
                    }
                }

                // The native list is released once its entries have been copied into managed
                // structures.
                if (rscList != IntPtr.Zero)
                {
                    RscManager.FreeResourceList(rscList);
                }
            }

            Log.Info(Define.LogTag, priorityList.Count.ToString());

            return priorityList;
        }

        /// <summary>
        /// Only devices found by GetResourceList are present, so calling this before it, or for an
        /// unlisted device, throws.
        /// </summary>
        public static ResourceInfo GetResourceInfo(PAMResource resource)
        {
            return InfoDic[resource];
        }

        /// <summary>
        /// Subscribes by category, so SubScaler1 to SubScaler3 share one subscription. It then
        /// seeds StateDic: released maps to true and not available maps to false. Any other state
        /// leaves no entry, so GetAvailability reports false until the callback sets one.
        /// Registering the same resource a second time throws from Add if the first call created an
        /// entry.
        /// </summary>
        public void RegisterStateChangeCallback(PAMResource resource)
        {
            RmRscCategory cateId;

            switch (resource)
            {
                case PAMResource.MainScaler:
                    cateId = RmRscCategory.RmVideoMain;
                    break;
                case PAMResource.SubScaler1:
                case PAMResource.SubScaler2:
                case PAMResource.SubScaler3:
                    cateId = RmRscCategory.RmVideoSub; // contains also sub2
                    break;
                case PAMResource.Graphics:
                    cateId = RmRscCategory.RmGraphicVideoScale;
                    break;
                default:
                    Log.Error(Define.LogTag, "unsupported device");
                    return;
            }

            // The return code is only logged, and the state is seeded even when subscribing
            // failed.
            int ret = RscManager.SubscribeResourceStateChange(cateId, stateChangeCB, IntPtr.Zero);
            Log.Info(Define.LogTag, "register cb " + cateId + " with res = " + ret);

            RmResourceState state;
            RscManager.GetResourceState(resource, out state);

            if (state == RmResourceState.RmResourceStateReleased)
            {
                StateDic.Add(resource, true);
            }
            else if (state == RmResourceState.RmResourceStateNotAvailable)
            {
                StateDic.Add(resource, false);
            }
            else
            {
                Log.Error(Define.LogTag, "not supported state : " + state);
            }

            Log.Info(Define.LogTag, "done");
        }

        /// <summary>
        /// Maps resources to categories the same way as registration and leaves StateDic unchanged.
        /// Exceptions from the native unsubscribe are logged and swallowed.
        /// </summary>
        public void UnregisterStateChangeCallback(PAMResource resource)
        {
            RmRscCategory cateId;

            switch (resource)
            {
                case PAMResource.MainScaler:
                    cateId = RmRscCategory.RmVideoMain;
                    break;
                case PAMResource.SubScaler1:
                case PAMResource.SubScaler2:
                case PAMResource.SubScaler3:
                    cateId = RmRscCategory.RmVideoSub;
                    break;
                case PAMResource.Graphics:
                    cateId = RmRscCategory.RmGraphicVideoScale;
                    break;
                default:
                    Log.Error(Define.LogTag, "unsupported device");
                    return;
            }

            try
            {
                RscManager.UnsubscribeResourceStateChange(cateId, stateChangeCB);
                Log.Info(Define.LogTag, "unregister cb " + cateId);
            }
            catch (Exception e)
            {
                Log.Info(Define.LogTag, "unregister cb " + cateId + ": " + e.Message);
            }
        }

        /// <summary>
        /// Returns false for a resource with no entry, which looks the same to a caller as a
        /// tracked but unavailable one.
        /// </summary>
        public bool GetAvailability(PAMResource resource)
        {
            if (StateDic.ContainsKey(resource) == false)
            {
                Log.Error(Define.LogTag, "unsupported device");
                return false;
            }

            return StateDic[resource];
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// StateDic is cleared only on an explicit Dispose. priorityList is static, so clearing it
        /// affects every instance and makes the next GetResourceList query the resource manager
        /// again and rebuild InfoDic.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    StateDic?.Clear();
                    StateDic = null;
                }

                priorityList?.Clear();
                priorityList = null;

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        ~ResourceChecker()
        {
            // Finalizer path, where disposing is false, so StateDic is not touched.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
