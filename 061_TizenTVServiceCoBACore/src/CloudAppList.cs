/*
 * Collects store IDs into a backup app list and hands the serialized JSON to the Bnr backup
 * service under a fixed id. The expected order is Init to clear the list, AddApp for each app,
 * then Backup. Backup runs only when the WIZARD_MODE config string is exactly "OFF". It also skips
 * the request when the JSON matches the last payload that Bnr accepted, which is kept in
 * currentJsonSchema.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class CloudAppList : Singleton<CloudAppList>
    {
        /// <summary>
        /// Built once in the private constructor; Init clears only its apps and leaves
        /// currentJsonSchema alone, so rebuilding the same list gives identical JSON and Backup
        /// skips it.
        /// </summary>
        BackupAppList backupAppList;

        private readonly string OOBE_FIRSTSCREEN_ID = "B0sXZxGHZD";

        /// <summary>
        /// Updated only after Bnr.Backup returns OK, so a failed or thrown request leaves it
        /// unchanged and the same payload is tried again next time.
        /// </summary>
        private string currentJsonSchema = "";

        CloudAppList()
        {
            backupAppList = new BackupAppList();
        }


        ~CloudAppList()
        {
            FSLogger.Debug("~CloudAppList");
        }

        public void Init()
        {
            backupAppList.apps.Clear();
        }

        public void AddApp(string storeId)
        {
            FSLogger.Debug("AddApp : %s1", storeId);
            // No duplicate check: adding the same storeId twice puts it in the JSON twice.
            backupAppList.apps.Add(new BackupAppList.Apps(storeId));
        }

        public void Backup()
        {
            string wizardMode;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out wizardMode);
            FSLogger.Debug("wizardMode:%s1", wizardMode);
            // C# string != compares by value; any other value, including a null result, ends the
            // backup here.
            if ("OFF" != wizardMode)
            {
                return;
            }

            FSLogger.Debug("Backup :%d1", backupAppList.apps.Count);
            string jsonSchema = Tizen.TV.Service.CoBA.Common.JsonMap.Serialize(backupAppList);
            if (null == jsonSchema)
            {
                FSLogger.Debug("jsonSchema is null");
                return;
            }
            FSLogger.Debug("CloudAppList : %s1", jsonSchema);
            if (jsonSchema.Equals(currentJsonSchema))
            {
                FSLogger.Debug("This schema is same.");
                return;
            }
            try
            {
                // Initialize and Finalize bracket each Backup request for the same id.
                Bnr.Bnr.Initialize(OOBE_FIRSTSCREEN_ID, "OOBEFirstScreen");
                Bnr.Bnr.ErrorCode retErr = Bnr.Bnr.ErrorCode.OK;
                retErr = Bnr.Bnr.Backup(OOBE_FIRSTSCREEN_ID, jsonSchema, null);
                if (Bnr.Bnr.ErrorCode.OK == retErr)
                {
                    FSLogger.Debug("Backup requested successfully");
                    currentJsonSchema = jsonSchema;
                }
                else
                {
                    FSLogger.Debug("bnr backup error :%s1", FSLogger.GetEnumName(retErr));
                }
                Bnr.Bnr.Finalize(OOBE_FIRSTSCREEN_ID);

            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so callers never see a failure.
                FSLogger.Error(e);
            }
        }
    }
}
