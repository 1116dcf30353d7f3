using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public abstract class PageEventArgs : EventArgs
    {
        public enum PageEventType
        {
            ModelDataChanged = 0,
            ModelChildInserted,

            ViewModelInsertItem,
            ViewModelUpdateItem,
            ViewModelRemoveItem,

            ViewModelInsertGroup,
            ViewModelUpdateGroup,
            ViewModelRemoveGroup,

            ViewModelDiffFinished,
            ViewModelReset,
            // Names the home app (005) uses.
            Update = ViewModelUpdateItem,
            Remove = ViewModelRemoveItem,
            Insert = ViewModelInsertItem,
            ResetView = ViewModelReset,
        }

        public PageEventType Type { get; private set; }

        public object[] Params { get; protected set; }

        public PageEventArgs(PageEventType type, params object[] args)
        {
            Type = type;
            Params = args;
        }

        public override string ToString()
        {
            return "Type=" + Type + ", Param Len=" + Params?.Length;
        }
    }

    /// <summary>A change of the page model: the changed tile and/or the parent whose children changed.</summary>
    public class PageModelEventArgs : PageEventArgs
    {
        public Tile Tile { get; private set; }
        public Tile Parent { get; private set; }
        public int GroupIndex { get; private set; }
        public int ItemIndex { get; private set; }

        public PageModelEventArgs(PageEventType type, object param1 = null, object param2 = null, object param3 = null,
            Tile tile = null, Tile parent = null, int groupIndex = -1, int itemIndex = -1)
            : base(type)
        {
            Params = new object[] { param1, param2, param3 };
            Tile = tile;
            Parent = parent;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
        }

        public override string ToString()
        {
            return base.ToString() + " parent=" + Parent?.ID + " (group,item)=(" + GroupIndex + "," + ItemIndex + ")";
        }
    }

    /// <summary>A change of a view model's lists, by group and item position.</summary>
    public class PageViewModelEventArgs : PageEventArgs
    {
        public TileViewModel Tile { get; private set; }
        public TileViewModel Parent { get; private set; }
        public int GroupIndex { get; private set; }
        public int ItemIndex { get; private set; }

        public PageViewModelEventArgs(PageEventType type, object param1 = null, object param2 = null, object param3 = null,
            TileViewModel tile = null, TileViewModel parent = null, int groupIndex = -1, int itemIndex = -1)
            : base(type)
        {
            Params = new object[] { param1, param2, param3 };
            Tile = tile;
            Parent = parent;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
        }

        public override string ToString()
        {
            return base.ToString() + " (group,item)=(" + GroupIndex + "," + ItemIndex + ")";
        }
    }

    public interface IModelObserver
    {
        void OnNotify(PageModelEventArgs args);
    }

    public interface IViewModelObserver
    {
        void OnNotify(PageViewModelEventArgs args);
    }

    /// <summary>
    /// The tile tree of the home screen, built from the presentation's entities; view models observe it.
    /// </summary>
    public abstract class PageModelBase
    {
        private readonly List<IModelObserver> observers = new List<IModelObserver>();

        public void AddObserver(IModelObserver observer)
        {
            lock (observers)
            {
                if (observer != null && !observers.Contains(observer))
                {
                    observers.Add(observer);
                }
            }
        }

        public void RemoveObserver(IModelObserver observer)
        {
            lock (observers)
            {
                observers.Remove(observer);
            }
        }

        /// <summary>Tells every observer, in the order they were added.</summary>
        protected void Notify(PageModelEventArgs args)
        {
            IModelObserver[] list;
            lock (observers)
            {
                list = observers.ToArray();
            }

            foreach (var observer in list)
            {
                observer.OnNotify(args);
            }
        }

        public abstract Tile AddItem(Entity parent, Entity entity, bool tryNotify = true);

        public abstract Tile AddItem(Entity parent, Entity entity, List<string> childList, bool force = false);

        public abstract void RemoveItem(Entity parent, Entity entity, bool tryNotify = true);

        public abstract Tile UpdateItem(Entity entity, Entity replace = null);

        public abstract Tile UpdateItem(Entity entity, bool tryNotify);

        public abstract void UpdateChild(Entity entity, List<string> childList);

        public abstract bool MoveItem(Tile parent, Tile previous, Tile curr);

        public abstract void NotifyDownloadDone(string url);

        public abstract IReadOnlyList<Tile> GetChildren(Tile parent);

        public abstract Entity MapEntity(Tile tile);
    }

    /// <summary>A view model over a page model: it hears the model's changes and tells its own observers (views).</summary>
    public abstract class PageViewModelBase : IModelObserver
    {
        protected PageModelBase refModel;

        private readonly List<IViewModelObserver> observers = new List<IViewModelObserver>();

        protected PageViewModelBase(PageModelBase model)
        {
            refModel = model;
        }

        public void AddObserver(IViewModelObserver observer)
        {
            if (observer != null && !observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        protected void Notify(PageViewModelEventArgs args)
        {
            foreach (var observer in observers.ToArray())
            {
                observer.OnNotify(args);
            }
        }

        /// <summary>A data change of the model is handled as a child insertion under the changed parent.</summary>
        public virtual void OnNotify(PageModelEventArgs args)
        {
            if (args.Type == PageEventArgs.PageEventType.ModelDataChanged)
            {
                OnNotify(new PageModelEventArgs(PageEventArgs.PageEventType.ModelChildInserted, tile: args.Tile, parent: args.Parent));
            }
        }
    }

    internal static class TileUtils
    {
        public static string Describe(IReadOnlyList<IReadOnlyList<TileViewModel>> list)
        {
            return string.Join("/", list.Select(sublist => Describe(sublist)));
        }

        public static string Describe(List<List<TileViewModel>> list)
        {
            return string.Join("/", list.Select(sublist => Describe(sublist)));
        }

        public static string Describe(IReadOnlyList<TileViewModel> list)
        {
            return "[" + string.Join("|", list.Select(t => t?.ToString())) + "]";
        }

        public static string Describe(List<TileViewModel> list, int from, int count)
        {
            return "... |" + string.Join("|", list.GetRange(from, count).Select(t => t?.ToString())) + "| ...";
        }
    }

    internal static class CollectionExtension
    {
        /// <summary>The value of key, or def when the key (or the key itself) is missing.</summary>
        public static TValue GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key, TValue def = default)
        {
            if (key == null)
            {
                return def;
            }

            return self.TryGetValue(key, out var value) ? value : def;
        }

        /// <summary>How many leading elements of both lists match.</summary>
        public static int FindCommonHeadLength<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals)
        {
            return FindCommonLength(self, that, equals, (list, index) => list[index]);
        }

        /// <summary>How many trailing elements of both lists match.</summary>
        public static int FindCommonTailLength<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals)
        {
            return FindCommonLength(self, that, equals, (list, index) => list[list.Count - index - 1]);
        }

        private static int FindCommonLength<T>(IReadOnlyList<T> self, IReadOnlyList<T> that, Func<T, T, bool> equals, Func<IReadOnlyList<T>, int, T> at)
        {
            int maxCount = Math.Min(self.Count, that.Count);
            for (int i = 0; i < maxCount; i++)
            {
                if (!equals(at(self, i), at(that, i)))
                {
                    return i;
                }
            }
            return maxCount;
        }
    }
}
