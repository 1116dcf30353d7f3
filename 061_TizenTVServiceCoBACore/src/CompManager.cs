/*
 * Declares the shared vocabulary that core components pass between each other. It covers a
 * delegate that builds a child component from a parent and an instance id, and the numeric codes
 * for component notifications, events and list changes. It also covers the callback interfaces
 * that report app-list changes, config values, install progress and home add/remove actions.
 * Several enum members are aliases that share a value with another member, so code that compares
 * values cannot tell the aliased names apart.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public delegate Component DelegateFork(Component parent, string instanceId);

    public enum CompNotifyType
    {
        /// <summary>
        /// Numbering starts at 11, so Exit is 12, MenuSelected 13, Create 14 and Max 15; these
        /// codes do not overlap CompEventType's 1 to 11.
        /// </summary>
        Run = 11,
        Exit,
        MenuSelected,
        Create,

        Max,
        /// <summary>
        /// End equals Max, so both name the value one past Create and give the same bound in a
        /// range check.
        /// </summary>
        End = Max,
        // The names the CoBA 2.0 core (022) notifies a created/destroyed component with.
        NotifyTypeAdd = Run,
        NotifyTypeRemove = Exit,
        // The name the home app (005) uses.
        Added = Create,
    }

    public enum CompEventType
    {
        Begin = 1,
        Focused = Begin,    //1
        Unfocused,          //2
        Selected,           //3
        Run,                //4
        MenuSet,            // 5
        AddItem,            // 6
        UpdateItem,         // 7
        InsertItem,         // 8
        Show,               // 9
        Hide,               // 10

        /// <summary>
        /// Max is one past Hide, so a loop from Begin while below Max visits each of the ten events
        /// once.
        /// </summary>
        Max,                //11
    }

    public enum ChangeType
    {
        Clear = 0,
        Init = 1,
        Add = 2,
        Insert = 3,
        Move = 4,
        Remove = 5,
        Rename = 6,
        // 009: the names the home components use; a child's ready notice, a migrated app and
        // pending installs are their own kinds.
        Reset = Init,
        ADD = Add,
        REMOVE = Remove,
        CHANGE = Rename,
        /// <summary>
        /// The kinds after Rename are numbered explicitly from 7, so they do not collide with
        /// Rename's alias CHANGE, which is 6.
        /// </summary>
        ChildReadyDone = 7,
        MIGRATE = 8,
        PENDING_ADD = 9,
        PENDING_REPLACE = 10,
    }

    public interface IChangeApp
    {
        void OnAddApp(string id);
        void OnRemoveApp(string id);
        void OnMoveApp(string id);
    }

    public interface IChangeValue
    {
        void OnChangeValue(Vdb.StringKey key, string value);
        void OnChangeValue(Vdb.IntegerKey key, int value);
        void OnChangeValue(string key, object value);
    }

    public interface IAppSync
    {
        void OnProgress(bool dim, int percent, string progress_img);
        void OnInstallcomplete();
    }

    internal interface IAppListHandler
    {
        void SetAppListComponent(Component componentFirstScreen);

        Component GetAppListComponent(AppListManager.Type type);

        bool AddComponent(string id, bool move, object userdata = null);

        Component InsertComponent(string previous, string id, bool move, object userdata);

        void RemoveComponent(string id);

        void RenameComponent(string oldname, string newname);

        string MoveComponent(int from, int to);

        bool CheckComponent(string id);

        List<string> Components();

        int VisibleChildCount(AppListManager.Type type);

        void LauncherReset();

        void SetLauncherLayer(ComponentAppLayerBase appLayer);
        void ReloadAppLayer(List<string> list);
    }

    internal interface IAddToHome
    {
        void OnAddToHome(FSEventManager.Object context);
        void OnRemoveFromHome(FSEventManager.Object context);
    }
}
