using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public partial class LauncherVconfManager
    {
        // The singleton's construction: empty category, value and info tables, no listeners, no timer yet.
        private LauncherVconfManager()
        {
            autolock = new object();
            cloudbackuplock = new object();
            categoryVconf = new Dictionary<string, List<string>>();
            vconfValue = new Dictionary<string, string>();
            categoryInfos = new Dictionary<string, CategoryInfo>();
            listListener = new List<WeakReference<ILauncherVconfChanged>>();
        }

        /// <summary>
        /// The launcher's app list changed: every watched key is read again, and listeners hear
        /// the keys whose value changed.
        /// </summary>
        public void UpdateLauncherVconf()
        {
            lock (autolock)
            {
                foreach (string key in new List<string>(vconfValue.Keys))
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(key, out string value);
                    if (vconfValue[key] != value)
                    {
                        vconfValue[key] = value;
                        NotifyVconfChanged(key, value);
                    }
                }
            }
        }
    }
}
