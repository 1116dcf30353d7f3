/*
 * Sends KPI event logs through the TV logger but holds them back until the default-disclaimer
 * vconf value is nonzero. The constructor subscribes to that key, and AddEventLog(KpiData) queues
 * entries while the value is zero or unreadable. Otherwise it forwards them to the string
 * overload, which fills in a default service name and calls AddEventLogAsync. When the key changes
 * to an agreed value, the queue is replayed in order and then cleared. SendKPILog only logs on
 * product type 0 and returns false without queuing otherwise.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.Wizard.Core
{
    internal class WizardLogManager : Singleton<WizardLogManager>
    {
        /// <summary>
        /// Used whenever the caller's service name is null or empty.
        /// </summary>
        private const string DEFAULT_KPI_SERVICE_NAME = "23_tvpnp";
        private const string KEY_DEFAULT_DISCLAIMER_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";

        /// <summary>
        /// Events held until the disclaimer is agreed; it is emptied only after a flush.
        /// </summary>
        private List<KpiData> KpiDataList = new List<KpiData>();

        public WizardLogManager()
        {
            FSLogger.Info("WizardLogManager");
            KpiDataList.Clear();
            // The subscription made here is removed in the finalizer.
            Vconf.NotifyKeyChanged(KEY_DEFAULT_DISCLAIMER_AGREE, DefaultDisclaimerAgreementChanged, IntPtr.Zero);
        }

        ~WizardLogManager()
        {
            FSLogger.Info("~WizardLogManager");
            Vconf.IgnoreKeyChanged(KEY_DEFAULT_DISCLAIMER_AGREE, DefaultDisclaimerAgreementChanged);
        }

        public bool AddEventLog(KpiData kpiData)
        {
            FSLogger.Info("AddEventLog");

            // A failed read counts as not agreed, so the event is queued rather than dropped.
            if (!IsDefaultDisclaimerAgreed())
            {
                KpiDataList.Add(kpiData);
                return true;
            }
            else
            {
                return AddEventLog(kpiData.event_name, kpiData.category_name, kpiData.value_string, kpiData.service_name);
            }
        }

        public bool AddEventLog(string event_name, string category_name, string value_string, string service_name)
        {
            FSLogger.Info($"service:{service_name} Event:{event_name} Category:{category_name} Value:{value_string}");

            if (string.IsNullOrEmpty(service_name))
            {
                service_name = DEFAULT_KPI_SERVICE_NAME;
            }

            // The service name goes in as the first logger argument and the caller's event name as
            // the second.
            string eventName = service_name;

            Logger.Logger.AddEventLogAsync(eventName, event_name, category_name, value_string, ErrorCodeReceived, IntPtr.Zero);

            // Returns true whatever the async outcome; the result arrives later in
            // ErrorCodeReceived, which only logs it.
            return true;
        }

        /// <summary>
        /// Callback passed to AddEventLogAsync.
        /// </summary>
        /// <param name="errorCode"> 1 on success </param>
        private void ErrorCodeReceived(int errorCode, IntPtr userData)
        {
            FSLogger.Info($"add event log sync:{errorCode}");
            // Any code other than 1 is logged as a failure; nothing is retried or re-queued.
            if (errorCode != 1)
            {
                FSLogger.Error("Could not send event log");
                return;
            }
        }

        private bool IsDefaultDisclaimerAgreed()
        {
            int disclaimerValue;
            int ret = Vconf.GetInt(KEY_DEFAULT_DISCLAIMER_AGREE, out disclaimerValue);
            // A nonzero return code means the read failed.
            if (ret != 0)
            {
                FSLogger.Error($"(r={ret} get defaultdisclaimeragree failed");
                return false;
            }
            FSLogger.Info($"defaultdisclaimeragree={disclaimerValue}");
            return disclaimerValue != 0 ? true : false;
        }

        private void ProcessDefaultDisclaimerAgreementChanged()
        {
            FSLogger.Info("ProcessDefaultDisclaimerAgreementChanged");

            if (IsDefaultDisclaimerAgreed() == false)
            {
                FSLogger.Error("user doesn't agree default disclaimer!");
                return;
            }
            else
            {
                // Each queued entry re-enters AddEventLog(KpiData), which checks agreement again
                // before forwarding.
                foreach (var kpiData in KpiDataList)
                {
                    AddEventLog(kpiData);
                }
                KpiDataList.Clear();
            }
        }

        private void DefaultDisclaimerAgreementChanged(IntPtr node, IntPtr userData)
        {
            FSLogger.Info("DefaultDisclaimerAgreementChanged");
            ProcessDefaultDisclaimerAgreementChanged();
        }

        public bool SendKPILog(KpiData kpiData)
        {
            int productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
            // Type 0 logs as a TV product; any other type drops the event and returns false.
            if (productType == 0)
            {
                FSLogger.Info("LogManager add event log");
                return AddEventLog(kpiData);
            }

            FSLogger.Info("Not TV product. Not send tvpnp log");
            return false;
        }
    }
}
