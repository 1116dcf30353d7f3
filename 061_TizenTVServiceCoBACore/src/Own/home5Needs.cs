using System;
using System.Collections.Generic;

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
    }
}
