/*
 * Exposes service records to other applications through Tizen data control map providers.
 * ServiceIdProvider is a lazily created singleton with the data ID "_SERVICE_ID_"; it answers map
 * queries with the service IDs stored in ServiceDB. When IDs are added or removed it updates
 * ServiceManager, starts or stops one ServiceInfoProvider per ID and notifies listeners. Each
 * ServiceInfoProvider uses its service ID as its own data ID and reads, adds or edits that
 * service's fields through ServiceManager, pushing each change to listeners as a bundle. The
 * serviceInfoProviders dictionary, keyed by service ID, links the two and keeps at most one child
 * provider per ID.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.DataControl;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    internal class ServiceIdProvider : Provider
    {
        private static ServiceIdProvider serviceIdProvider;
        /// <summary>
        /// The first read creates the instance, and the constructor calls Run, so merely touching
        /// Instance starts serving this data ID.
        /// </summary>
        public static ServiceIdProvider Instance
        {
            get
            {
                if (serviceIdProvider == null)
                {
                    serviceIdProvider = new ServiceIdProvider();
                }
                return serviceIdProvider;
            }
        }

        /// <summary>
        /// Child providers keyed by service ID; entries are added by the Load, Add and Update
        /// methods and removed by DeleteServiceId and the finalizer.
        /// </summary>
        public Dictionary<string, ServiceInfoProvider> serviceInfoProviders = null;
        /// <summary>
        /// The dictionary is created before Run, so it exists for any later callback. Access or
        /// state failures from Run are logged and not rethrown, so Instance still returns an object
        /// even when it is not running.
        /// </summary>
        private ServiceIdProvider() : base("_SERVICE_ID_")
        {
            ComUtil.LOGI("init service id provider");
            serviceInfoProviders = new Dictionary<string, ServiceInfoProvider>();
            try
            {
                Run();
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Stops and disposes this provider, then stops every child provider before dropping the
        /// dictionary.
        /// </summary>
        ~ServiceIdProvider()
        {
            Stop();
            Dispose();

            if (serviceInfoProviders != null)
            {
                Dictionary<string, ServiceInfoProvider>.Enumerator enumerator = serviceInfoProviders.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    enumerator.Current.Value.StopProvider();
                }
                serviceInfoProviders.Clear();
                serviceInfoProviders = null;
            }
        }

        /// <summary>
        /// Starts a child provider for each stored ID that has none yet; a null or empty list from
        /// ServiceDB does nothing.
        /// </summary>
        public void LoadServiceInfoProvider()
        {
            IList<string> serviceIdList = ServiceDB.Instance.GetServiceIdList();
            if (serviceIdList != null && serviceIdList.Count > 0)
            {
                try
                {
                    foreach (string value in serviceIdList)
                    {
                        ComUtil.LOGI("load service info: " + value);
                        if (!serviceInfoProviders.ContainsKey(value))
                        {
                            serviceInfoProviders.Add(value, new ServiceInfoProvider(value));
                        }
                    }
                    // If an exception is thrown partway through the loop, it is logged, this
                    // clearing is skipped, and providers added before the failure stay in the
                    // dictionary.
                    serviceIdList.Clear();
                    serviceIdList = null;
                }
                catch (ArgumentException e)
                {
                    ComUtil.LOGE(e.Message);
                }
                catch (NotSupportedException e)
                {
                    ComUtil.LOGE(e.Message);
                }
            }
        }

        public void AddServiceInfoProvider(string serviceId)
        {
            // This provider's own data ID is refused, so no child can register "_SERVICE_ID_"; an
            // ID that already has a child is left unchanged.
            if(serviceId.Equals("_SERVICE_ID_"))
            {
                return;
            }
            try
            {
                ComUtil.LOGI("add service info: " + serviceId);
                if (!serviceInfoProviders.ContainsKey(serviceId))
                {
                    serviceInfoProviders.Add(serviceId, new ServiceInfoProvider(serviceId));
                }
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Acts only while ServiceDB still holds the ID: it creates the child if it is missing,
        /// then has the child broadcast the current on/off option.
        /// </summary>
        public void UpdateServiceInfoProvider(string serviceId)
        {
            try
            {
                ComUtil.LOGI("update service info: " + serviceId);
                if (ServiceDB.Instance.IsExistServiceId(serviceId))
                {
                    if (!serviceInfoProviders.ContainsKey(serviceId))
                    {
                        serviceInfoProviders.Add(serviceId, new ServiceInfoProvider(serviceId));
                    }

                    serviceInfoProviders[serviceId].UpdateOnOffOption();
                }
                else
                {
                    ComUtil.LOGI(serviceId + " does not exist");
                }

            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Only the key "service_id" is served. The reply is a flat array that alternates the key
        /// with one ID and is twice as long as the ID list: IDs ["a","b"] give
        /// ["service_id","a","service_id","b"]. A wrong key, a null or empty list, or a
        /// NotSupportedException all give a failed result with no values.
        /// </summary>
        protected override MapGetResult OnMapGet(string key)
        {
            using (ExitManager manager = new ExitManager(5))
            {
                ComUtil.LOGI("key:" + key);
                if(!key.Equals("service_id"))
                {
                    ComUtil.LOGE("key is not service_id");
                    return new MapGetResult(null, false);
                }
                try
                {
                    IList<string> serviceId = ServiceDB.Instance.GetServiceIdList();
                    if(serviceId != null && serviceId.Count > 0)
                    {
                        int dataCount = serviceId.Count * 2;
                        string[] serviceIdData = new string[dataCount];

                        // i advances by two for each j, so both bounds are reached together; the i
                        // bound also keeps writes inside the array.
                        for (int i = 0, j = 0; i < dataCount && j < serviceId.Count; j++)
                        {
                            serviceIdData[i++] = key;
                            serviceIdData[i++] = serviceId[j];
                            ComUtil.LOGI("/" + serviceId[j] + "/");
                        }
                        serviceId.Clear();
                        serviceId = null;
                        return new MapGetResult(serviceIdData, true);
                    }
                }
                catch (NotSupportedException e)
                {
                    ComUtil.LOGE("failed to get service id:" + e.Message);
                }
                return new MapGetResult(null, false);
            }
        }

        /// <summary>
        /// The ID is stored through ServiceManager first; only if that succeeds does a child
        /// provider start and listeners receive a MapAdd carrying the ID.
        /// </summary>
        protected override MapAddResult OnMapAdd(string key, string serviceId)
        {
            using (ExitManager manager = new ExitManager(5))
            {
                ComUtil.LOGI("key:" + key + ", value:" + serviceId);
                if(!key.Equals("service_id"))
                {
                    ComUtil.LOGE("key is not service_id");
                    return new MapAddResult(false);
                }
                if(ServiceManager.AddServiceId(serviceId))
                {
                    AddServiceInfoProvider(serviceId);
                    SendChangingData(ChangeType.MapAdd, serviceId);
                    return new MapAddResult(true);
                }
                return new MapAddResult(false);
            }
        }

        /// <summary>
        /// Once the key matches, the call always reports success. It deletes the service from
        /// ServiceManager, stops and removes any child, and sends MapRemove, whether or not this
        /// provider knew the ID.
        /// </summary>
        protected override MapRemoveResult OnMapRemove(string key, string serviceId)
        {
            using (ExitManager manager = new ExitManager(5))
            {
                ComUtil.LOGI("key:" + key + ", value:" + serviceId);
                if (!key.Equals("service_id"))
                {
                    ComUtil.LOGE("key is not service_id");
                    return new MapRemoveResult(false);
                }
                ServiceManager.DeleteService(serviceId);
                DeleteServiceId(serviceId);
                SendChangingData(ChangeType.MapRemove, serviceId);
                return new MapRemoveResult(true);
            }
        }

        /// <summary>
        /// Only map operations are handled; these SQL-style callbacks return null.
        /// </summary>
        protected override SelectResult OnSelect(string query, string where, string[] columList, int columnCount,
            string order, int pageNum, int countPerPage) { return null; }
        protected override InsertResult OnInsert(string query, Bundle insertData) { return null; }
        protected override UpdateResult OnUpdate(string query, string where, Bundle updateData) { return null; }
        protected override DeleteResult OnDelete(string query, string where) { return null; }

        /// <summary>
        /// Every listen request is accepted without checking the requesting application ID.
        /// </summary>
        protected override DataChangeListenResult OnDataChangeListenRequest(string requestAppID)
        {
            ComUtil.LOGI("add data change list request:" + requestAppID);
            return new DataChangeListenResult(ResultType.Success);
        }

        /// <summary>
        /// Wraps the ID in a bundle under "service_id" and sends it to listeners of this data ID.
        /// Send failures are logged and not thrown, so the calling map operation still returns its
        /// own result.
        /// </summary>
        private void SendChangingData(ChangeType type, string serviceId)
        {
            using (Bundle data = new Bundle())
            {
                try
                {
                    data.AddItem("service_id", serviceId);
                    SendDataChange(type, data);
                    ComUtil.LOGI($"SendDataChange to {this.DataID}: {"service_id"}, {serviceId}");
                }
                catch (ArgumentException e)
                {
                    ComUtil.LOGE(e.Message);
                }
                catch(InvalidOperationException e)
                {
                    ComUtil.LOGE(e.Message);
                }
                catch(UnauthorizedAccessException e)
                {
                    ComUtil.LOGE(e.Message);
                }
            }
        }

        /// <summary>
        /// The child is stopped before it is removed, so its data ID stops being served; an unknown
        /// ID is ignored.
        /// </summary>
        private void DeleteServiceId(string serviceId)
        {
            if (serviceInfoProviders.ContainsKey(serviceId))
            {
                ComUtil.LOGI("delete service id:" + serviceId);
                serviceInfoProviders[serviceId].StopProvider();
                serviceInfoProviders.Remove(serviceId);
            }
        }
    }

    /// <summary>
    /// Each instance serves one service ID, registered as its data ID, and every operation reads or
    /// writes only that service in ServiceManager.
    /// </summary>
    internal class ServiceInfoProvider : Provider
    {
        private string ServiceId { get; set; } = null;

        /// <summary>
        /// As in ServiceIdProvider, Run failures are only logged, so construction does not throw
        /// for those two exception types.
        /// </summary>
        public ServiceInfoProvider(string serviceId) : base(serviceId)
        {
            ServiceId = serviceId;
            ComUtil.LOGI("start service id: " + ServiceId);
            try
            {
                Run();
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Stops and disposes on finalization as well, covering instances that were never passed to
        /// StopProvider.
        /// </summary>
        ~ServiceInfoProvider()
        {
            StopProvider();
        }

        public void StopProvider()
        {
            Stop();
            Dispose();
        }

        /// <summary>
        /// Sends the current on/off flag as a MapSet under "service_onoff_option". The flag is
        /// converted by BooleanToString here and passed through StringToStringBoolean again in the
        /// key/value overload. A service unknown to ServiceManager only logs an error.
        /// </summary>
        public void UpdateOnOffOption()
        {
            ComUtil.LOGI("service id: " + ServiceId);

            if (ServiceManager.IsExistService(ServiceId))
            {
                bool isChecked = ServiceManager.GetOnOffOption(ServiceId);
                SendChangingData(ChangeType.MapSet, "service_onoff_option"
                    , ServiceManager.BooleanToString(isChecked));
            }
            else
            {
                ComUtil.LOGE(ServiceId + " does not exist in service_info list");
            }
        }

        /// <summary>
        /// The key "service_id" returns the whole record as eight key/value pairs in a fixed order,
        /// with booleans converted by BooleanToString. Any other key returns that key paired with
        /// its stored value passed through StringToStringBoolean. A missing service, or a null or
        /// empty value, gives a failed result.
        /// </summary>
        protected override MapGetResult OnMapGet(string key)
        {
            using (ExitManager manager = new ExitManager(5))
            {
                ComUtil.LOGI("key:" + key);
                if (key.Equals("service_id"))
                {
                    ServiceInfo info = ServiceManager.GetService(ServiceId);
                    if (info != null)
                    {
                        string[] serviceInfoData = {
                            "service_id", info.service_id,
                            "service_name", info.service_name,
                            "service_name_sid", info.service_name_sid,
                            "service_icon", info.service_icon,
                            "service_default_option", ServiceManager.BooleanToString(info.service_default_option),
                            "service_onoff_option", ServiceManager.BooleanToString(info.service_onoff_option),
                            "service_show_popup", ServiceManager.BooleanToString(info.service_show_popup),
                            "service_popup_name", info.service_popup_name};

                        // The array always holds pairs, so stepping by two logs each key with its
                        // value.
                        for(int i = 0; i < serviceInfoData.Length; i += 2)
                        {
                            ComUtil.LOGI("key:" + serviceInfoData[i] + ", value:" + serviceInfoData[i + 1]);
                        }
                        return new MapGetResult(serviceInfoData, true);
                    }
                }
                else
                {
                    string value = ServiceManager.GetItem(ServiceId, key);
                    if (!string.IsNullOrEmpty(value))
                    {
                        string[] serviceInfoData = { key, ServiceManager.StringToStringBoolean(value) };
                        ComUtil.LOGI("/" + value + "/");
                        return new MapGetResult(serviceInfoData, true);
                    }
                }
                return new MapGetResult(null, false);
            }
        }

        /// <summary>
        /// Builds a ServiceInfo from each bundle using only the seven listed keys and ignoring all
        /// others; "service_onoff_option" is never read from the bundle. Each record goes to
        /// AddService, the incoming bundle is sent to listeners as MapAdd and echoed into the
        /// result at its index, and the overall flag stays true.
        /// </summary>
        protected override MapBulkAddResult OnMapBulkAdd(BulkData bulkAddData)
        {
            using (ExitManager manager = new ExitManager(5))
            {
                ComUtil.LOGI("item num:" + bulkAddData.GetCount().ToString());
                bool result = true;
                BulkResultData bulkResultData = new BulkResultData();
                for (int i = 0; i < bulkAddData.GetCount(); i++)
                {
                    ServiceInfo info = new ServiceInfo();
                    Bundle data = bulkAddData.GetData(i);
                    IEnumerable<string> keys = data.Keys;
                    foreach (string key in keys)
                    {
                        ComUtil.LOGI($"key:{key}, value:{data.GetItem(key)}");
                        switch (key)
                        {
                            case "service_id":
                                info.service_id = data.GetItem(key) as string;
                                break;
                            case "service_name":
                                info.service_name = data.GetItem(key) as string;
                                break;
                            case "service_name_sid":
                                info.service_name_sid = data.GetItem(key) as string;
                                break;
                            case "service_icon":
                                info.service_icon = data.GetItem(key) as string;
                                break;
                            case "service_default_option":
                                // Boolean fields arrive as strings and are converted with
                                // StringToBoolean.
                                info.service_default_option = ServiceManager.StringToBoolean(data.GetItem(key) as string);
                                break;
                            case "service_show_popup":
                                info.service_show_popup = ServiceManager.StringToBoolean(data.GetItem(key) as string);
                                break;
                            case "service_popup_name":
                                info.service_popup_name = data.GetItem(key) as string;
                                break;
                            default:
                                break;
                        }
                    }
                    ServiceManager.AddService(info);
                    SendChangingData(ChangeType.MapAdd, data);
                    bulkResultData.Add(data, i);
                }
                return new MapBulkAddResult(bulkResultData, result);
            }
        }

        /// <summary>
        /// "service_id" is refused because it is this provider's data ID. Any other key is written
        /// through UpdateItem and broadcast as MapSet with the new value, and success is reported
        /// without checking the write.
        /// </summary>
        protected override MapSetResult OnMapSet(string key, string oldValue, string newValue)
        {
            using (ExitManager manager = new ExitManager(5))
            {
                ComUtil.LOGI("key:" + key + ", oldValue:" + oldValue + ", newValue:" + newValue);
                if(key.Equals("service_id"))
                {
                    ComUtil.LOGE("service id can't be updated");
                    return new MapSetResult(false);
                }
                ServiceManager.UpdateItem(ServiceId, key, newValue);
                SendChangingData(ChangeType.MapSet, key, newValue);
                return new MapSetResult(true);
            }
        }

        /// <summary>
        /// Listen requests are accepted for any application ID.
        /// </summary>
        protected override DataChangeListenResult OnDataChangeListenRequest(string requestAppID)
        {
            ComUtil.LOGI("add data change list request:" + requestAppID);
            return new DataChangeListenResult(ResultType.Success);
        }

        protected override DeleteResult OnDelete(string query, string where) { return null; }
        protected override UpdateResult OnUpdate(string query, string where, Bundle updateData) { return null; }
        protected override InsertResult OnInsert(string query, Bundle insertData) { return null; }
        protected override SelectResult OnSelect(string query, string where, string[] columList, int columnCount,
            string order, int pageNum, int countPerPage)
        { return null; }

        /// <summary>
        /// Send step shared by the other overloads; ArgumentException, InvalidOperationException
        /// and UnauthorizedAccessException are logged and not rethrown.
        /// </summary>
        private void SendChangingData(ChangeType type, Bundle bundle)
        {
            try
            {
                SendDataChange(type, bundle);

                ComUtil.LOGI("SendDataChange to " + this.DataID);
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Packs all eight fields in the same order and format as the full OnMapGet reply, then
        /// sends them through the bundle overload.
        /// </summary>
        private void SendChangingData(ChangeType type, ServiceInfo service)
        {
            using (Bundle data = new Bundle())
            {
                data.AddItem("service_id", service.service_id);
                data.AddItem("service_name", service.service_name);
                data.AddItem("service_name_sid", service.service_name_sid);
                data.AddItem("service_icon", service.service_icon);
                data.AddItem("service_default_option", ServiceManager.BooleanToString(service.service_default_option));
                data.AddItem("service_onoff_option", ServiceManager.BooleanToString(service.service_onoff_option));
                data.AddItem("service_show_popup", ServiceManager.BooleanToString(service.service_show_popup));
                data.AddItem("service_popup_name", service.service_popup_name);

                SendChangingData(type, data);
            }
        }

        /// <summary>
        /// Sends a bundle with a single entry whose value is normalized with StringToStringBoolean,
        /// the same conversion OnMapGet applies to single keys.
        /// </summary>
        private void SendChangingData(ChangeType type, string key, string value)
        {
            using (Bundle data = new Bundle())
            {
                data.AddItem(key, ServiceManager.StringToStringBoolean(value));

                SendChangingData(type, data);
                ComUtil.LOGI(key + ", " + value);
            }
        }
    }
}
