using System;
using System.Collections.Generic;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.App.ChannelList.Common.TVS2025NameSpace;
using BroadcastTVStandard = Tizen.TV.App.ChannelList.Common.TVS2025NameSpace.BroadcastTVStandard;
using Tizen.TV.System.Information;
using Xunit;

namespace ChannelList.Tests
{
    /// <summary>
    /// The channel jobs of the common library over the TV service stand-in's database (tvs-channels.txt: services
    /// 1001-1008 with numbers 1, 2, 3, 4, 5, 7, 9, 12; 1001 and 1003 in favourite list 1). One class, so the
    /// changes to the shared database happen one after the other.
    /// </summary>
    [Collection("TV service")]
    public class ChannelDatabaseTests
    {
        [Fact]
        public void AllCategoryListsTheServicesInNumberOrder()
        {
            var ids = TVSUtil.GetServicesFromTVS(Category.CategoryAll, true);
            Assert.Equal(new ulong[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008 }, ids);
            Assert.Equal(8, TVSUtil.GetAllCategoryServiceCount());
        }

        [Fact]
        public void FavouritesAreAddedAndRemoved()
        {
            Assert.False(TVSUtil.IsServiceIdInFavorite(1002, 1));
            Assert.True(TVSUtil.UpdateFavorites(true, new List<ulong> { 1002 }, 1));
            Assert.True(TVSUtil.IsServiceIdInFavorite(1002, 1));
            Assert.Contains(1002UL, TVSUtil.GetServicesFromTVS(Category.CategoryFavorite(1), true));
            Assert.True(TVSUtil.UpdateFavorites(false, new List<ulong> { 1002 }, 1));
            Assert.False(TVSUtil.OnFirstFavoriteList(1002));
        }

        [Fact]
        public void CanadaIsAnAtscCountry()
        {
            SystemSettings.SetValueInt(SystemSettingsKey.LocationCountry, (int)SystemSettingsCountry.Canada);
            TVConfig.Instance.Initialization();
            try
            {
                var spec = (SpecInfo)Activator.CreateInstance(typeof(SpecInfo), true);
                Assert.Equal(BroadcastTVStandard.ATSC, spec.BroadcastTVStandard);
            }
            finally
            {
                SystemSettings.SetValueInt(SystemSettingsKey.LocationCountry, (int)SystemSettingsCountry.Unknown);
                TVConfig.Instance.Initialization();
            }
        }
    }
}
