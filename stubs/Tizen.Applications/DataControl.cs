// Stand-in for the platform's data control provider (Tizen.Applications.DataControl): a provider runs under
// its data id; its request handlers are the program's own. No consumer application is here, so a data
// change it sends reaches nobody and is printed as one line ("data-change: <data id> <type> key=value ...").
using System;
using System.Collections.Generic;

namespace Tizen.Applications.DataControl
{
    public enum ResultType
    {
        Success = 0,
        OutOfMemory = -12,
        IoError = -5,
        InvalidParameter = -22,
        PermissionDenied = -13,
    }

    public enum ChangeType
    {
        Update = 0,
        Insert,
        Delete,
        MapSet,
        MapAdd,
        MapRemove,
    }

    public class BulkData : IDisposable
    {
        private readonly List<Bundle> data = new List<Bundle>();

        public int GetCount() => data.Count;

        public Bundle GetData(int index) => data[index];

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    public class BulkResultData : IDisposable
    {
        private readonly List<(Bundle Data, int Result)> data = new List<(Bundle, int)>();

        public void Add(Bundle bundle, int result) => data.Add((bundle, result));

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    public class InsertResult
    {
    }

    public class UpdateResult
    {
    }

    public class DeleteResult
    {
    }

    public class SelectResult
    {
    }

    public class MapGetResult
    {
        public MapGetResult(string[] valueList, bool result)
        {
            ValueList = valueList;
            Result = result;
        }

        internal string[] ValueList { get; }
        internal bool Result { get; }
    }

    public class MapSetResult
    {
        public MapSetResult(bool result)
        {
            Result = result;
        }

        internal bool Result { get; }
    }

    public class MapAddResult
    {
        public MapAddResult(bool result)
        {
            Result = result;
        }

        internal bool Result { get; }
    }

    public class MapRemoveResult
    {
        public MapRemoveResult(bool result)
        {
            Result = result;
        }

        internal bool Result { get; }
    }

    public class MapBulkAddResult
    {
        public MapBulkAddResult(BulkResultData bulkResultData, bool result)
        {
            BulkResultData = bulkResultData;
            Result = result;
        }

        internal BulkResultData BulkResultData { get; }
        internal bool Result { get; }
    }

    public class DataChangeListenResult
    {
        public DataChangeListenResult(ResultType result)
        {
            Result = result;
        }

        internal ResultType Result { get; }
    }

    public abstract class Provider : IDisposable
    {
        private static readonly List<Provider> running = new List<Provider>();

        protected Provider(string dataID)
        {
            DataID = dataID ?? throw new ArgumentNullException(nameof(dataID));
        }

        public string DataID { get; }

        /// <summary>Starts serving requests for the data id; InvalidOperationException when a provider of that id already runs.</summary>
        public void Run()
        {
            lock (running)
            {
                if (running.Exists(p => p.DataID == DataID))
                {
                    throw new InvalidOperationException("A provider of " + DataID + " already runs");
                }
                running.Add(this);
            }
        }

        public void Stop()
        {
            lock (running)
            {
                running.Remove(this);
            }
        }

        public void SendDataChange(ChangeType type, Bundle changedData)
        {
            if (changedData == null)
            {
                throw new ArgumentException("No changed data", nameof(changedData));
            }
            Console.WriteLine("data-change: " + DataID + " " + type + changedData.Describe());
        }

        protected abstract InsertResult OnInsert(string query, Bundle insertData);
        protected abstract SelectResult OnSelect(string query, string where, string[] columList, int columnCount, string order, int pageNum, int countPerPage);
        protected abstract UpdateResult OnUpdate(string query, string where, Bundle updateData);
        protected abstract DeleteResult OnDelete(string query, string where);

        protected virtual MapGetResult OnMapGet(string key) => new MapGetResult(null, false);
        protected virtual MapSetResult OnMapSet(string key, string oldValue, string newValue) => new MapSetResult(false);
        protected virtual MapAddResult OnMapAdd(string key, string value) => new MapAddResult(false);
        protected virtual MapRemoveResult OnMapRemove(string key, string value) => new MapRemoveResult(false);
        protected virtual MapBulkAddResult OnMapBulkAdd(BulkData bulkData) => new MapBulkAddResult(null, false);
        protected virtual DataChangeListenResult OnDataChangeListenRequest(string requestAppID) => new DataChangeListenResult(ResultType.Success);

        public void Dispose()
        {
            Stop();
            GC.SuppressFinalize(this);
        }
    }
}
