using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// A query on the service database: the fields to fetch, the conditions a service must meet,
    /// and the sort keys. Fields are ServiceDataTag numbers.
    /// On the wire it is a branch of leaves, one per clause: the leaf's tag is the clause kind, its
    /// payload the field (int), an argument (int: sort order, or 1 for a text value), the value count
    /// (int) and the values (64-bit each, or UTF-8 text).
    /// </summary>
    public partial class CriteriaHelper : ISpecialMarshal
    {
        internal enum Clause : short
        {
            Fetch = 1,
            Where = 2,
            WhereNot = 3,
            WhereIn = 4,
            OrderBy = 5,
            GroupBy = 6,
            WhereBit = 7,
        }

        private class Item
        {
            internal Clause clause;
            internal int field;
            internal int argument;
            internal List<object> values = new List<object>();
        }

        private readonly List<Item> items = new List<Item>();

        private void Add(Clause clause, int field, int argument, IEnumerable values)
        {
            var item = new Item { clause = clause, field = field, argument = argument };
            if (values != null)
            {
                foreach (var value in values)
                {
                    item.values.Add(value);
                }
            }
            items.Add(item);
        }

        private void Remove(Clause clause, int field)
        {
            items.RemoveAll(item => item.clause == clause && item.field == field);
        }

        public void Fetch(int field)
        {
            Remove(Clause.Fetch, field);
            Add(Clause.Fetch, field, 0, null);
        }

        public void Fetch(CriteriaField field)
        {
            Fetch((int)field);
        }

        /// <summary>Fetch a result format field (the count, ...).</summary>
        public void Fetch(SearchRetFormatField field)
        {
            Fetch((int)field);
        }

        /// <summary>The field must equal the value (a number, bool, enum or text).</summary>
        public void Where(int field, object value)
        {
            Add(Clause.Where, field, 0, new[] { value });
        }

        public void Where(CriteriaField field, object value)
        {
            Where((int)field, value);
        }

        public void WhereNot(int field, object value)
        {
            Add(Clause.WhereNot, field, 0, new[] { value });
        }

        /// <summary>The field must equal one of the values.</summary>
        public void WhereIn<T>(int field, IEnumerable<T> values)
        {
            Add(Clause.WhereIn, field, 0, values);
        }

        public void WhereIn<T>(CriteriaField field, IEnumerable<T> values)
        {
            WhereIn((int)field, values);
        }

        /// <summary>Drops every condition on the field.</summary>
        public void RemoveWhere(int field)
        {
            Remove(Clause.Where, field);
            Remove(Clause.WhereNot, field);
            Remove(Clause.WhereIn, field);
            Remove(Clause.WhereBit, field);
        }

        public void OrderBy(int field, SortOrder order = SortOrder.Ascending)
        {
            Remove(Clause.OrderBy, field);
            Add(Clause.OrderBy, field, (int)order, null);
        }

        public void RemoveOrderBy(int field)
        {
            Remove(Clause.OrderBy, field);
        }

        public void RemoveAllOrderBy()
        {
            items.RemoveAll(item => item.clause == Clause.OrderBy);
        }

        /// <summary>One service per distinct value of the field.</summary>
        public void GroupBy(int field)
        {
            Add(Clause.GroupBy, field, 0, null);
        }

        /// <summary>The field, a set of flags, must have the given bit set.</summary>
        internal void WhereBit(int field, ulong bit)
        {
            Add(Clause.WhereBit, field, 0, new object[] { bit });
        }

        void ISpecialMarshal.Serialize(Serializer serializer, TagAttribute tag)
        {
            serializer.WriteHeader(Formatter.TreeNodeType.BranchList, tag);
            long position = serializer.GetStreamPosition();
            serializer.WriteDummyLength();
            foreach (var item in items)
            {
                serializer.WriteHeader(Formatter.TreeNodeType.LeafVariable, new TagAttribute((short)item.clause));
                long leaf = serializer.GetStreamPosition();
                serializer.WriteDummyLength();
                serializer.WriteStructedObject(item.field);
                string text = item.values.Count == 1 ? item.values[0] as string : null;
                serializer.WriteStructedObject(text != null ? 1 : item.argument);
                serializer.WriteStructedObject(item.values.Count);
                if (text != null)
                {
                    serializer.WriteStringUTF8(text);
                }
                else
                {
                    foreach (var value in item.values)
                    {
                        serializer.WriteStructedObject(ToLong(value));
                    }
                }
                serializer.Writelenth(leaf, serializer.GetStreamLength() - (int)leaf - 4);
            }
            serializer.Writelenth(position, serializer.GetStreamLength() - (int)position - 4);
        }

        void ISpecialMarshal.Deserialize(Deserializer deserializer)
        {
            throw new NotSupportedException("CriteriaHelper is only sent");
        }

        private static long ToLong(object value)
        {
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            if (value is ulong)
            {
                return unchecked((long)(ulong)value);
            }
            return Convert.ToInt64(value);
        }
    }

    /// <summary>
    /// Builds the criteria of a navigation mode (which services channel up/down and the lists
    /// step through).
    /// </summary>
    public static class NavigationModeHelper
    {
        /// <summary>
        /// Adds the conditions of the mode (deleted services are never in a navigation) and the
        /// sort by channel number. Favorite without a list number selects the services any favourite
        /// list may hold (callers narrow it by the favourite flags). Returns false for a mode that needs a parameter.
        /// </summary>
        public static bool GetNavigationCriteria(NavigationMode mode, ref CriteriaHelper criteria, NavigationSortMode sortMode = NavigationSortMode.VirtualchMajor)
        {
            if (mode == NavigationMode.SourceID || mode == NavigationMode.Satellite)
            {
                return false;
            }
            return GetNavigationCriteria(mode == NavigationMode.Favorite ? NavigationMode.All : mode, 0, ref criteria);
        }

        /// <summary>
        /// As above, with the mode's parameter: the favourite list number (1 to 5), the source id or
        /// the satellite id.
        /// </summary>
        public static bool GetNavigationCriteria(NavigationMode mode, ulong param, ref CriteriaHelper criteria)
        {
            if (criteria == null)
            {
                criteria = new CriteriaHelper();
            }
            criteria.Where((int)ServiceDataTag.Deleted, 0);
            switch (mode)
            {
                case NavigationMode.Tv:
                    criteria.Where((int)ServiceDataTag.ServiceType, (int)ServiceType.TV);
                    break;
                case NavigationMode.Favorite:
                    if (param < 1 || param > 5)
                    {
                        return false;
                    }
                    criteria.WhereBit((int)ServiceDataTag.FavoriteFlags, 1UL << (int)(param - 1));
                    // In a query of one favourite list, ordering by the favourite field orders by the list's own order
                    // (the order MoveFavorites changes).
                    criteria.OrderBy((int)ServiceDataTag.FavoriteFlags);
                    break;
                case NavigationMode.SourceID:
                    criteria.Where((int)ServiceDataTag.SourceId, param);
                    break;
                case NavigationMode.Satellite:
                    criteria.Where((int)ServiceDataTag.SatelliteID, param);
                    break;
                case NavigationMode.TVPLUS_BROADCAST:
                    criteria.Where((int)ServiceDataTag.CHANNEL_TYPE, (int)ChannelType.NETWORK_TVPLUS);
                    break;
            }
            criteria.OrderBy((int)ServiceDataTag.ServiceNumber);
            criteria.OrderBy((int)ServiceDataTag.Minor);
            return true;
        }
    }
}
