using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Broadcast.Tests
{
    // The TV service stand-in starts from stubs/native/tvs-channels.txt (8 channels, 1001 "One HD" first).
    public class TVServiceTests
    {
        static List<ServiceData> AllChannels()
        {
            var criteria = new CriteriaHelper();
            Assert.True(NavigationModeHelper.GetNavigationCriteria(NavigationMode.All, ref criteria, NavigationSortMode.VirtualchMajor));
            var services = new List<ServiceData>();
            using (IService service = TVServiceAPI.Instance().CreateService())
                Assert.Equal(1, service.FindServiceList(criteria, ref services));
            return services;
        }

        [Fact]
        public void ChannelListIsReadInNumberOrderWithFetchedFields()
        {
            var criteria = new CriteriaHelper();
            criteria.Fetch(CriteriaField.ServiceName);
            criteria.Where(CriteriaField.SERVICE_TYPE, (int)ServiceType.TV);
            criteria.OrderBy((int)ServiceDataTag.ServiceName, SortOrder.Descending);
            var services = new List<ServiceData>();
            int count = 0;
            using (IService service = TVServiceAPI.Instance().CreateService())
            {
                Assert.Equal(1, service.FindServiceList(criteria, ref services));
                Assert.Equal(1, service.GetServiceCount(criteria, ref count));
            }
            Assert.Equal(services.Count, count);
            Assert.DoesNotContain(services, s => s.GetServiceName() == "Nine Radio");
            Assert.Equal(services.Select(s => s.GetServiceName()).OrderByDescending(n => n, System.StringComparer.Ordinal), services.Select(s => s.GetServiceName()));
            Assert.Null(services[0].Get(ServiceDataTag.ServiceNumber)); // not fetched

            var numbers = AllChannels().Select(s => s.GetMajor()).ToList();
            Assert.Equal(numbers.OrderBy(n => n), numbers);
        }

        [Fact]
        public void TuningChangesTheCurrentChannelAndAnUnknownOneIsRefused()
        {
            using (IServiceNavigation navigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
            {
                Assert.Equal(1, navigation.SetService(1003));
                var current = new ServiceData();
                Assert.Equal(1, navigation.GetCurrentServiceInfo(new CriteriaHelper(), current));
                Assert.Equal(1003UL, current.GetServiceId());
                Assert.Equal("Three News", current.GetServiceName());

                Assert.Equal(-1, navigation.SetService(999999));
                var still = new ServiceData();
                navigation.GetCurrentServiceInfo(new CriteriaHelper(), still);
                Assert.Equal(1003UL, still.GetServiceId());
            }
        }

        [Fact]
        public void FavouritesAreAddedReadAndListed()
        {
            var favourites = new Dictionary<byte, bool>();
            using (IService service = TVServiceAPI.Instance().CreateService())
            {
                Assert.Equal(1, service.UpdateFavorites(new List<System.Tuple<ulong, bool>> { System.Tuple.Create(1002UL, true) }, 4));
                Assert.Equal(1, service.GetFavorites(1002, ref favourites));
                Assert.True(favourites[4]);
                Assert.False(favourites[1]);

                var criteria = new CriteriaHelper();
                Assert.True(NavigationModeHelper.GetNavigationCriteria(NavigationMode.Favorite, 4, ref criteria));
                var list = new List<ServiceData>();
                service.FindServiceList(criteria, ref list);
                Assert.Equal(new ulong[] { 1002 }, list.Select(s => s.GetServiceId()));

                service.UpdateFavorites(new List<System.Tuple<ulong, bool>> { System.Tuple.Create(1002UL, false) }, 4);
                service.GetFavorites(1002, ref favourites);
                Assert.False(favourites[4]);
                // Lists are numbered 1 to 5.
                Assert.Equal(-1, service.UpdateFavorites(new List<System.Tuple<ulong, bool>>(), 6));
            }
        }

        [Fact]
        public void SubscribedSignalsReachTheCallbackWithTheirUserData()
        {
            var received = new List<(SignalType, Profile, object)>();
            object user = new object();
            ISignalSubscriber subscriber = TVServiceAPI.Instance().CreateSignalSubscriber((type, profile, screen, data, userData) =>
            {
                received.Add((type, profile, userData));
                return 1;
            });
            Assert.Equal(1, subscriber.Subscribe(SignalType.ChannelChanged, user, Profile.Main, 0));
            Assert.Equal(0, subscriber.Subscribe(SignalType.ChannelChanged, new object(), Profile.Main, 0));
            using (IServiceNavigation navigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
            {
                navigation.SetService(1005);
                Assert.Equal(new[] { (SignalType.ChannelChanged, Profile.Main, user) }, received);

                Assert.Equal(1, subscriber.Unsubscribe(SignalType.ChannelChanged, Profile.Main, 0));
                navigation.SetService(1001);
                Assert.Single(received);
            }
        }

        [Fact]
        public void RenamedAndRenumberedChannelsAreKept()
        {
            using (IService service = TVServiceAPI.Instance().CreateService())
            {
                var criteria = new CriteriaHelper();
                criteria.Where(CriteriaField.ServiceId, 1006UL);
                var channel = new ServiceData();
                Assert.Equal(1, service.FindService(criteria, channel, true));
                channel.Set(ServiceDataTag.ServiceName, "Movies+");
                channel.SetMajor(70);
                Assert.Equal(1, service.UpdateServiceList(new List<ServiceData> { channel }));

                var again = new ServiceData();
                service.FindService(criteria, again, true);
                Assert.Equal("Movies+", again.GetServiceName());
                Assert.Equal(70, again.GetMajor());
                string name = "";
                Assert.True(TVServiceAPI.Instance().CreateServiceDataUtility(Profile.Main, 0).GetServiceName(1006, ref name, false));
                Assert.Equal("Movies+", name);

                again.Set(ServiceDataTag.ServiceName, "Seven Movies");
                again.SetMajor(7);
                service.UpdateServiceList(new List<ServiceData> { again });
            }
        }

        [Fact]
        public void DeletedChannelsLeaveAnEmptyListAndCanBeInsertedAgain()
        {
            var all = AllChannels();
            using (IService service = TVServiceAPI.Instance().CreateService())
            {
                Assert.Equal(1, service.DeleteServiceList(new CriteriaHelper(), true));
                Assert.Empty(AllChannels());
                Assert.Equal(1, service.InsertServiceList(all));
            }
            Assert.Equal(all.Select(s => s.GetServiceName()), AllChannels().Select(s => s.GetServiceName()));
        }

        [Fact]
        public void TvModeAndSourceAreSetAndReadBack()
        {
            using (IServiceNavigation navigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
            using (ISourceControl source = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
            {
                Assert.Equal(1, navigation.SetTvMode(new TvMode(AntennaMode.Cable, ServiceMode.DVB)));
                var mode = new TvMode();
                Assert.Equal(1, navigation.GetTvMode(mode));
                Assert.Equal(AntennaMode.Cable, mode.antennaMode);
                Assert.Equal(ServiceMode.DVB, mode.serviceMode);

                Assert.Equal(1, source.SetSource(Source.HDMI2));
                Source current = Source.Undefined;
                Assert.Equal(1, source.GetCurrentSourceInfo(ref current));
                Assert.Equal(Source.HDMI2, current);
                source.SetSource(Source.Tv);
                navigation.SetTvMode(new TvMode(AntennaMode.Air, ServiceMode.DVB));
            }
        }
    }
}
