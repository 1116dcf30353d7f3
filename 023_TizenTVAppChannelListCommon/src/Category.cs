using System;
using Tizen.TV.Broadcast.BroadcastAppUtil;
using CCCategory = Tizen.TV.Broadcast.BroadcastAppUtil.Category;
using CCSortMode = Tizen.TV.Broadcast.BroadcastAppUtil.SortMode;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// A channel-list category (tab): the TV service's navigation category (eCategory, subID) with its shown name
    /// and icon, and the kind the apps switch on (id). Two categories are equal when category and sub id match.
    /// </summary>
    public class Category
    {
        public enum ID
        {
            All,
            Favorite,
            Favorites = Favorite,
            FAVORITES = Favorite,
            // The channel manager's names of a favourite list tab (its favourite buttons: add, remove, order, rename).
            ALL_FAVORITES = Favorite,
            MyChannels = Favorite,
            Genre,
            ChannelType,
            TVPlus,
            Search,
            HotelGenre,
            HotelLanguage,
        }

        /// <summary>Favourite flags of the TV service: lists FAV_1 up to (not including) FAV_6.</summary>
        public const int FAV_1 = 1;
        public const int FAV_6 = 6;

        public static readonly Category CategoryAll =
            new Category(new CCNavigationModeInfo(CCCategory.ALL_CHANNELS, 0, CCSortMode.Default), "", "");

        public static Category CategoryFavorite(ulong favoriteId) =>
            new Category(new CCNavigationModeInfo(CCCategory.FAVORITE_LIST, favoriteId, CCSortMode.BY_FAVORITE), "", "");

        public ID id;
        public ulong subID;
        public int eCategory;
        public string categoryName;
        public string categoryIcon;

        public Category(CCNavigationModeInfo info, string name, string icon)
        {
            eCategory = (int)info.getCategory();
            subID = info.getSubID();
            categoryName = name;
            categoryIcon = icon;
            id = ToId(info.getCategory());
        }

        private static ID ToId(CCCategory c)
        {
            switch (c)
            {
                case CCCategory.FAVORITE_LIST: return ID.Favorite;
                case CCCategory.GENRE_SUB:
                case CCCategory.VIEWMODE_SUB: return ID.Genre;
                case CCCategory.CATEGORY_HYBRIDCAST: return ID.TVPlus;
                case CCCategory.SERVICETYPE:
                case CCCategory.ANALOG_SYSTEM:
                case CCCategory.DTV_PROVIDER:
                case CCCategory.SATELLITE_LCN_GROUP_ID:
                case CCCategory.SATELLITE_CH:
                case CCCategory.SATELLITE_TP:
                case CCCategory.CATEGORY_AIR_ANTENNA: return ID.ChannelType;
                default: return ID.All;
            }
        }

        public override bool Equals(object obj) =>
            obj is Category other && other.id == id && other.eCategory == eCategory && other.subID == subID;

        public override int GetHashCode() => HashCode.Combine(id, eCategory, subID);

        public static bool operator ==(Category a, Category b) => ReferenceEquals(a, b) || (a is not null && a.Equals(b));

        public static bool operator !=(Category a, Category b) => !(a == b);

        public override string ToString() => $"{id}/{(CCCategory)eCategory}/{subID} '{categoryName}'";
    }
}
