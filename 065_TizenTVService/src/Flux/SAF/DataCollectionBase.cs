/*
 * Holds an ordered list of arbitrary model objects and reports inserts, removals and moves to
 * subscribers through the standard INotifyCollectionChanged event. InsertModel, RemoveModel and
 * MoveModel build NotifyCollectionChangedEventArgs and pass them to RaiseCollectionChanged, which
 * invokes the privately stored handler chain. AddModel, ClearAll, OrderBy and the DataList setter
 * change the list without raising that event. The list is also handed out by reference through
 * DataList and GetDataList, so edits made through it raise no event either.
 */
using System.Collections.Specialized;

namespace Tizen.TV.Service.Flux.SAF;

public class DataCollectionBase : ModelBase, INotifyCollectionChanged
{
    private string classType;

    public DataCollectionBase()
    {
        classType = GetType().FullName;
        SAFLogger.Log($"###################DatacollectionBase, collectionType = {classType}");
    }

    /// <summary>
    ///     Notify collection item changed event.
    /// </summary>
    private event NotifyCollectionChangedEventHandler collectionChanged;

    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        add
        {
            collectionChanged += value;
        }

        remove
        {
            collectionChanged -= value;
        }
    }

    /// <summary>
    ///     Collection items.
    /// </summary>
    private List<object> dataList = new List<object>();

    /// <summary>
    ///     Gets or sets data source list.
    /// </summary>
    public List<object> DataList
    {
        get => dataList;

        set => SetProperty(ref dataList, value);
    }

    /// <summary>
    /// Returns null instead of throwing when index is at or past the end, for example index 3 on a
    /// three-item list.
    /// </summary>
    public object GetModel(int index)
    {
        object selectedObject = null;
        if (index < dataList.Count)
            selectedObject = dataList[index];
        return selectedObject;
    }

    public void AddModel(object item)
    {
        dataList.Add(item);
    }

    public int ModelSize => dataList.Count;

    public void InsertModel(int index, object item, bool sendEvent = true)
    {
        dataList.Insert(index, item);
        // Passing sendEvent false inserts silently, leaving the caller to notify subscribers later
        // through RaiseCollectionChanged.
        if (sendEvent)
        {
            SAFLogger.Log($"RaiseCollectionChanged, Insert");
            var eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index);
            RaiseCollectionChanged(eventArgs);
        }
    }

    public void RemoveModel(int index, bool sendEvent = true, int needAni = 0)
    {
        if (index < 0 || index >= dataList.Count)
        {
            SAFLogger.Log($"Index out of range.");
            return;
        }

        // The Remove event is raised while the item is still in the list, so handlers see the old
        // contents at the reported index; an out-of-range index returns before anything changes.
        if (sendEvent)
        {
            SAFLogger.Log($"RaiseCollectionChanged, Remove.");
            var removeItem = dataList[index];

            var eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removeItem, index);
            RaiseCollectionChanged(eventArgs);
        }

        dataList.RemoveAt(index);
    }

    public void MoveModel(int oldIndex, int newIndex)
    {
        if (oldIndex < 0 || oldIndex >= ModelSize || newIndex < 0 || newIndex >= ModelSize)
        {
            return;
        }

        // Example: with [A, B, C], MoveModel(0, 2) removes A to get [B, C], inserts it at 2 to
        // give [B, C, A], then reports a Move with new index 2 and old index 0.
        var theModel = GetModel(oldIndex);
        dataList.RemoveAt(oldIndex);
        dataList.Insert(newIndex, theModel);
        var eventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, theModel, newIndex, oldIndex);
        RaiseCollectionChanged(eventArgs);
    }

    public void ClearAll()
    {
        dataList.Clear();
    }

    public List<object> GetDataList() => dataList;

    //raise interface
    public void RaiseCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
    {
        SAFLogger.Log($"RaiseCollectionChanged, NotifyCollectionChangedEventArgs");
        if (null != collectionChanged)
        {
            SAFLogger.Log("RaiseCollectionChanged, Invoke callback.");
            // A handler exception is logged and swallowed, so the calling insert, remove or move
            // still completes.
            try

            {
                SAFLogger.Log($"Invoke callback. this: {this},eventArgs:{eventArgs}");
                SAFLogger.Log($"collectionChanged: {collectionChanged}");
                collectionChanged(this, eventArgs);

            }
            catch (Exception e)
            {
                SAFLogger.Log($"e = {e.Message}");
            }
        }
    }

    public void OrderBy()
    {
        // Sorts by the Type of each ModelBase item, with a null key for any other item, and the
        // sorted copy replaces the list without an event.
        var tmpDataList = dataList.OrderBy(s =>(s as ModelBase)?.Type)?.ToList();
        dataList = tmpDataList;
    }

}
