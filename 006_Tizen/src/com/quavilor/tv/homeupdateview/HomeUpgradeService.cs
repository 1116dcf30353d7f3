/*
 * Decides whether a home update should be prepared, triggers it by creating an empty marker file
 * and then exits the running application. CompareHomeVersion reads the first line of the current
 * and completed version files. It calls DoPrepareUpdate when the two differ or either file is
 * missing, and exits without preparing when they match. UninstallPackages requests removal of a
 * fixed package list and is called on its own, ahead of DoPrepareUpdate.
 */
using System;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace com.quavilor.tv.homeupdateview
{
    class HomeUpgradeService
    {
        public static readonly string CURRENT_HOME_VERSION_FILE = "/opt/usr/apps/com.quavilor.tv.coba.homeversion/shared/res/Version.txt";
        public static readonly string COMPLETED_HOME_VERSION_FILE = "/home/owner/apps_rw/com.quavilor.tv.homeupdateview/shared/trusted/homeversion.txt";
        static readonly string triggerFile = "/opt/share/webappservice/common/.major_shu";

        public void CompareHomeVersion()
        {
            FSLogger.InfoC("CompareHomeVersion");
            try
            {
                string currentVersion = "";
                // Get Current Version
                using (Stream currentHandle = File.Open(CURRENT_HOME_VERSION_FILE, FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (StreamReader readFile = new StreamReader(currentHandle))
                    {
                        // Only the first line counts. An empty file yields null, and two empty
                        // files compare equal.
                        currentVersion = readFile.ReadLine();
                    }
                }

                string completedVersion = "";
                // Get Complete Version
                using (Stream completedHandle = File.Open(COMPLETED_HOME_VERSION_FILE, FileMode.Open, System.IO.FileAccess.Read))
                {
                    using (StreamReader readFile = new StreamReader(completedHandle))
                    {
                        completedVersion = readFile.ReadLine();
                    }
                }

                FSLogger.InfoC("current : %s1, complete : %s2", currentVersion, completedVersion);

                // The comparison is ordinal, so any difference in case or whitespace also prepares
                // an update.
                if (!string.Equals(currentVersion, completedVersion))
                {
                    DoPrepareUpdate();
                }
                else
                {
                    Application.Current?.Exit();
                }
            }
            catch (FileNotFoundException)
            {
                // A missing file on either side, such as a completed-version file that was never
                // written, is treated as a mismatch.
                DoPrepareUpdate();
            }
            catch (Exception e)
            {
                // Other read errors are only logged, and the app neither prepares the update nor
                // exits here.
                FSLogger.ErrorC(e.Message);
            }
        }

        public void DoPrepareUpdate()
        {
            FSLogger.InfoC("DoPrepareUpdate");

            try
            {
                // Create Trigger File 
                if (File.Exists(triggerFile))
                {
                    // An existing marker is left as it is and logged, but the app still exits
                    // below.
                    FSLogger.ErrorC("File.Exists[%s1]", triggerFile);
                }
                else
                {
                    FSLogger.CheckTimeC(triggerFile);
                    // The file is created empty, since the writer writes nothing and only the
                    // file's presence matters.
                    using (Stream stream = File.Open(triggerFile, FileMode.Create))
                    using (BinaryWriter writer = new BinaryWriter(stream))
                    {
                    }
                    FSLogger.InfoC("%s1 is generated", triggerFile);
                }
                // Exit is reached whether or not the file was created, but an exception before
                // this point skips it.
                Application.Current?.Exit();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

        }

        /// <summary>
        /// Requests removal of six packages one after another. If any call throws, the remaining
        /// ones are skipped and the exception reaches the caller's catch.
        /// </summary>
        public void UninstallPackages()
        {
            FSLogger.InfoC("UninstallPackages");

            // uninstall older home version packages
            Tizen.Applications.PackageManager.Uninstall("com.quavilor.tv.csfs");
            Tizen.Applications.PackageManager.Uninstall("com.quavilor.tv.home.media");
            Tizen.Applications.PackageManager.Uninstall("com.quavilor.tv.home.game");
            Tizen.Applications.PackageManager.Uninstall("com.quavilor.tv.home.art");
            Tizen.Applications.PackageManager.Uninstall("com.quavilor.tv.coba.newhome");
            Tizen.Applications.PackageManager.Uninstall("com.quavilor.tv.coba.viewdb");
        }
    }
}
