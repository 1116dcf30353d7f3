using System;
using System.IO;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    /// <summary>
    /// WiardFile Utility class
    /// </summary>
    internal class WizardFileUtil
    {
        /// <summary>
        /// These vconf key names are declared here but not read by any method of this class.
        /// </summary>
        private static readonly string keyNeedSetupWizard = "db/boot/need_setup_wizard";
        private static readonly string keyFirstBootAfterOTM = "db/boot/firstboot_after_otm";

        /// <summary>
        /// Make actual ready flag
        /// </summary>
        public static void MakeWizardActualReadyFlag()
        {
            // The same flag is written both under /tmp and under the per-user runtime directory,
            // so readers that look in either place see it.
            string path = "/tmp/.pnp_wizard_actual_ready";
            string runUserPath = "/run/user/5001/.pnp_wizard_actual_ready";
            FSLogger.Info("Make File /tmp/.pnp_wizard_actual_ready");
            MakeFile(path);
            FSLogger.Info("Make File /run/user/5001/.pnp_wizard_actual_ready");
            MakeFile(runUserPath);
        }

        /// <summary>
        /// file exist check
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        public static bool IsFileExist(string FilePath)
        {
            // Only true for an existing regular file; a directory at the path, a null or an
            // invalid path all give false rather than throwing.
            if (File.Exists(FilePath))
            {
                FSLogger.Info("File exit");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Make PNP AfterStart 
        /// </summary>
        public static void MakePNPAfterFlag()
        {
            string path = "/tmp/PNPAfterStart";
            FSLogger.Info("Make File /tmp/PNPAfterStart");
            MakeFile(path);
        }

        /// <summary>
        /// Wait Flag
        /// </summary>
        /// <param name="path"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static bool WaitFlag(string path, uint timeout)
        {
            // Returns true straight away when the flag already exists, and false only when it did
            // not appear during the wait.
            bool isFileExist = IsFileExist(path);
            FSLogger.Error(path + " flag creation value");
            if (isFileExist == false)
            {
                FSLogger.Error("start to wait " + path + " flag");
                // Polls every 100 ms and gives up once about timeout milliseconds have passed.
                for (long waited = 0; waited < timeout; waited += 100)
                {

                    if (IsFileExist(path))
                    {
                        return true;
                    }
                    Thread.Sleep(100);
                    FSLogger.Info("Waiting for " + path + "...");
                }
                FSLogger.Error("failed to wait flag.");
            }
            return isFileExist;
        }

        /// <summary>
        /// Make UI Ready Flag
        /// </summary>
        public static void MakeUIReadyFlag()
        {
            string path = "/tmp/.pnp_wizard_window_ready";
            FSLogger.Info("Make File /tmp/.pnp_wizard_window_ready");
            MakeFile(path);
            string runUserPath = "/run/user/5001/.pnp_wizard_window_ready";
            FSLogger.Info("Make File /run/user/5001/.pnp_wizard_window_ready");
            MakeFile(runUserPath);
        }

        /// <summary>
        /// Make LoadingFinish Flag
        /// </summary>
        public static void MakeLoadingFinishFlag()
        {
            string path = "/run/user/5001/.wizard_loading_finish";
            FSLogger.Error("Make File /run/user/5001/.wizard_loading_finish");
            MakeFile(path);
        }

        /// <summary>
        /// Make File
        /// </summary>
        /// <param name="path"></param>
        private static void MakeFile(string path)
        {
            FSLogger.Info("path :" + path);
            try
            {
                // File.Create truncates an existing file to zero length, so calling this again
                // just leaves an empty flag file. Dispose releases the handle so other processes
                // can open the file.
                File.Create(path).Dispose();
                // A fresh FileInfo re-reads the file system, so the log shows whether the file is
                // really there after creation.
                FileInfo info = new FileInfo(path);
                FSLogger.Info($"file exist? :{info.Exists}");
            }
            catch (Exception ex)
            {
                // Failures such as a missing directory or no permission are only logged; callers
                // get no sign that the flag was not written.
                FSLogger.Exception(ex);
            }
        }
    }
}
