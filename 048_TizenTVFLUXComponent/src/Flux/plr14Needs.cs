// FLUX core additions for part 029 (My Contents), branch plr14.
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public partial class GridH
    {
        private readonly Dictionary<EventHandler<ListEventArgs>, EventHandler<ListEventArgs>> fromToHandlers =
            new Dictionary<EventHandler<ListEventArgs>, EventHandler<ListEventArgs>>();

        /// <summary>The list events with a focus change given as 029's grid reads them:
        /// param = [from group, from item, to group, to item, layout index], data = [from view, to view].</summary>
        public new event EventHandler<ListEventArgs> ListEvent
        {
            add
            {
                EventHandler<ListEventArgs> handler = (s, e) =>
                {
                    if (e.EventType == ListEventType.FocusChanged)
                    {
                        e.param = new[] { e.param[2], e.param[3], e.param[0], e.param[1], e.param[4] };
                    }
                    value(s, e);
                };
                fromToHandlers[value] = handler;
                base.ListEvent += handler;
            }
            remove
            {
                if (fromToHandlers.Remove(value, out EventHandler<ListEventArgs> handler))
                {
                    base.ListEvent -= handler;
                }
            }
        }
    }
}
