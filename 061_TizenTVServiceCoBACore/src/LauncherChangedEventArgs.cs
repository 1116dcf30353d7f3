/*
 * Carries one launcher change to event handlers as public fields: the change type, the affected
 * id, a move flag and a second id.
 */
namespace Tizen.TV.Service.CoBA.Core
{
    using global::System;
    using Tizen.TV.Service.CoBA.Common;

    public class LauncherChangedEventArgs : EventArgs
    {
            public ChangeType type;
            public bool move;
            public string id, newID;
            /// <summary>
            /// Omitted arguments leave id and newID as empty strings, not null, and move false.
            /// </summary>
            public LauncherChangedEventArgs(ChangeType type, string id = "", bool move = false, string newID = "")
            {
                        this.type = type;
                        this.id = id;
                        this.move = move;
                        this.newID = newID;
            }
    }
}
