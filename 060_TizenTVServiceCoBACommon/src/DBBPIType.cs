/*
 * Names database operations, from item edits to child-list changes and transaction bounds, with
 * None as zero.
 */
using System.Collections.Concurrent;

using SQLite;

namespace Tizen.TV.Service.CoBA.Common
{
    public enum DBBPIType
    {
        None = 0,
        AddItem,
        InsertItem,
        UpdateItem,
        RemoveItem,
        MoveItem,
        UpdateChild,
        ClearChild,
        SyncChildList,
        TransactionBegin,
        TransactionEnd
    }
}
