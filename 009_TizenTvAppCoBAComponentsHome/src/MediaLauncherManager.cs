using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The launcher list of the media category: the launcher layer mirrors every add, insert, move,
    /// rename and remove here, and the list (LauncherList) is cached for the next boot.
    /// </summary>
    internal class MediaLauncherManager : LauncherManagerBase
    {
        /// <summary>Most tiles the launcher row holds.</summary>
        private const int MAX_LAUNCHER_COUNT = 100;

        private static MediaLauncherManager instance = null;
        private readonly LauncherList list;

        private MediaLauncherManager() : base(CompMediaCategory.CLASS_ID, DB.PATH_DATA + ".mediaLauncherCache")
        {
            cachePath = DB.PATH_DATA + ".mediaLauncherCache";
            list = new LauncherList(cachePath);
        }

        public static MediaLauncherManager GetInstance()
        {
            return instance ??= new MediaLauncherManager();
        }

        public override bool IsExist(string id)
        {
            return list.Components().Contains(id);
        }

        public override List<string> GetCurrentList()
        {
            return list.Components();
        }

        public override void Add(string id, bool move = true, object userdata = null)
        {
            if (IsExist(id))
            {
                FSLogger.DebugC("Already exist %s1", id);
                return;
            }
            list.Add(id);
            Notify(ChangeType.Add, id, move);
        }

        public override void Insert(string previous, string id, bool move, object userdata)
        {
            int index = previous == null ? 0 : list.Components().IndexOf(previous) + 1;
            Insert(index, id, move, userdata);
        }

        public override void Insert(int index, string id, bool move, object userdata)
        {
            if (IsExist(id))
            {
                FSLogger.DebugC("Already exist %s1", id);
                return;
            }
            list.Insert(index < 0 ? 0 : index, id);
            Notify(ChangeType.Insert, id, move);
        }

        public override void Remove(string id)
        {
            if (list.Remove(id))
            {
                Notify(ChangeType.Remove, id);
            }
        }

        public override void Rename(string oldname, string newname)
        {
            list.Rename(oldname, newname);
            Notify(ChangeType.Rename, oldname, false, newname);
        }

        public override string Move(int from, int to)
        {
            string id = list.Move(from, to);
            Notify(ChangeType.Move, id);
            return id;
        }

        public override void ClearLauncherList()
        {
            list.Clear();
            Notify(ChangeType.Clear);
        }

        public override void SetLauncherList(string[] apps)
        {
            list.SetLauncher(apps);
            Notify(ChangeType.Init);
        }

        /// <summary>True when the row is full and id is not in it yet.</summary>
        public bool CheckMax(string id)
        {
            return !IsExist(id) && list.Components().Count >= MAX_LAUNCHER_COUNT;
        }

        /// <summary>The app layer was reloaded with this list: it becomes the launcher list.</summary>
        public void ReloadAppLayer(List<string> apps)
        {
            list.SetLauncher(apps?.ToArray());
        }
    }

    /// <summary>Which top banner the home shows (CompTopBanner picks the cache's children by it).</summary>
    public enum TopBannerType
    {
        Setup,
        Default,
        ADLayer,
        Immersive,
    }

    /// <summary>Told when all icons of one restored launcher app are downloaded.</summary>
    internal interface ILauncherIconResult
    {
        void OnIconDownloadComplete(object key, string focused, string normal);
    }
}
