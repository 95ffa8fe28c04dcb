using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;
using belreren.Stubs;
using Xunit;

namespace belreren.Tests
{
    public class XtreamApiTests
    {
        /// <summary>
        /// Passed without a scheme. GetServerUrl must return it unchanged, and stream URLs take
        /// their scheme from a separate argument.
        /// </summary>
        private const string Host = "127.0.0.1";

        [Fact]
        public async Task LoginGivesLiveCategoriesFirstVodSecondSeriesThirdAndTheAccount()
        {
            using (var server = new StubServer())
            {
                // The stub's port is passed as a string, as the login form supplies it.
                var request = await XtreamApi.LoadXtreamPlaylistAsync(Host, server.Port.ToString(), "demo", "secret", CancellationToken.None);

                // 'X' marks a successful login. A failed one gives '0' and no lists.
                Assert.Equal('X', request.GetKindCode());
                // The lists come back untyped in a fixed order (live, then VOD, then series), so
                // each cast depends on that order.
                Assert.Equal(new[] { "News", "Sports" }, request.GetFirstList().Cast<XtreamCategory>().Select(category => category.category_name));
                Assert.Equal(new[] { "Films", "Documentaries" }, request.GetSecondList().Cast<XtreamCategory>().Select(category => category.category_name));
                Assert.Equal(3001, request.GetThirdList().Cast<XtreamSeries>().Single().series_id);
                Assert.Equal(Host, request.GetServerUrl());
                Assert.Equal(server.Port.ToString(), request.GetServerPort());
                Assert.Equal("Active", request.GetUserInfo().status);
                // Account fields stay strings as the server sends them, and the expiry is compared
                // raw, not converted.
                Assert.Equal("1893456000", request.GetUserInfo().exp_date);
                Assert.Equal("2", request.GetUserInfo().max_connections);
            }
        }

        /// <summary>
        /// A JSON refusal and an HTTP 401 must end the same way, with kind '0' and a null list,
        /// instead of throwing.
        /// </summary>
        [Theory]
        [InlineData("demo", "wrong")] // the server answers {"user_info":{"auth":0}}
        [InlineData("", "")] // the server answers 401
        public async Task LoginWithoutValidCredentialsFails(string user, string password)
        {
            using (var server = new StubServer())
            {
                var request = await XtreamApi.LoadXtreamPlaylistAsync(Host, server.Port.ToString(), user, password, CancellationToken.None);

                Assert.Equal('0', request.GetKindCode());
                Assert.Null(request.GetFirstList());
            }
        }

        [Fact]
        public async Task StreamsAreFilteredByCategory()
        {
            using (var server = new StubServer())
            {
                var port = server.Port.ToString();

                // Category ids are passed as strings, and each call must return only that
                // category's items.
                var live = await XtreamApi.GetLiveStreamsByCategoryAsync(Host, port, "demo", "secret", "1", CancellationToken.None);
                var vod = await XtreamApi.GetVodStreamsByCategoryAsync(Host, port, "demo", "secret", "11", CancellationToken.None);
                var series = await XtreamApi.GetSeriesByCategoryAsync(Host, port, "demo", "secret", "20", CancellationToken.None);
                var seriesCategories = await XtreamApi.GetSeriesCategoriesAsync(Host, port, "demo", "secret", CancellationToken.None);

                Assert.Equal(new[] { 1001, 1002 }, live.Select(channel => channel.stream_id));
                // MediaType is what tells live entries from movie entries.
                Assert.Equal("live", live[0].MediaType);
                Assert.Equal(2002, vod.Single().stream_id);
                Assert.Equal("movie", vod[0].MediaType);
                Assert.Equal("mkv", vod[0].container_extension);
                Assert.Equal("Harbour Lights", series.Single().name);
                Assert.Equal("Drama", seriesCategories.Single().category_name);
            }
        }

        [Fact]
        public async Task SeriesInfoListsTheEpisodesOfEachSeason()
        {
            using (var server = new StubServer())
            {
                var info = await XtreamApi.GetSeriesInfoAsync(Host, server.Port.ToString(), "demo", "secret", "3001", CancellationToken.None);

                // Seasons are dictionary keys in server order. Episode ids are strings, while
                // stream ids are ints.
                Assert.Equal(new[] { "1", "2" }, info.episodes.Keys);
                Assert.Equal(new[] { "4001", "4002" }, info.episodes["1"].Select(episode => episode.id));
                Assert.Equal("A ship in the fog.", info.episodes["1"][1].info.plot);
                Assert.Equal("mp4", info.episodes["2"][0].container_extension);
            }
        }

        [Fact]
        public async Task EpgListingsOfAChannel()
        {
            using (var server = new StubServer())
            {
                var port = server.Port.ToString();

                var listings = await XtreamApi.GetEpgListingsAsync(Host, port, "demo", "secret", "1001", CancellationToken.None);
                // A channel with no listings gives an empty list, not null.
                var none = await XtreamApi.GetEpgListingsAsync(Host, port, "demo", "secret", "1003", CancellationToken.None);
                var shortEpg = await XtreamApi.GetShortEpgAsync(Host, port, "demo", "secret", "1001", CancellationToken.None);

                Assert.Equal(new[] { "Morning News", "Weather" }, listings.Select(listing => listing.title));
                // start_timestamp arrives as a number and end as text, and both are kept as sent.
                Assert.Equal(1735718400, listings[0].start_timestamp);
                Assert.Equal("2025-01-01 09:00:00", listings[0].end);
                Assert.Empty(none);
                Assert.Equal("Morning News", shortEpg[0].title);
            }
        }

        [Fact]
        public void StreamUrlsOfLiveAndVod()
        {
            // as the player page passes them: host, port, user, password, the entry's Url as streamId, kind, StreamType as streamType, "ts" or the extension, "http" as scheme
            Assert.Equal("http://127.0.0.1:8090/live/demo/secret/1001.ts",
                XtreamApi.BuildStreamUrl(Host, "8090", "demo", "secret", "1001", ArcKind.Live, "live", "ts", "http"));
            // A null extension falls back to "ts" for live streams, giving the same URL as an
            // explicit "ts".
            Assert.Equal("http://127.0.0.1:8090/live/demo/secret/1001.ts",
                XtreamApi.BuildStreamUrl(Host, "8090", "demo", "secret", "1001", ArcKind.Live, "live", null, "http"));
            // VOD uses the streamType segment "movie" and the given extension.
            Assert.Equal("http://127.0.0.1:8090/movie/demo/secret/2001.mp4",
                XtreamApi.BuildStreamUrl(Host, "8090", "demo", "secret", "2001", ArcKind.Vod, "movie", "mp4", "http"));
            // A null host gives an empty string rather than a malformed URL or an exception.
            Assert.Empty(XtreamApi.BuildStreamUrl(null, "8090", "demo", "secret", "2001", ArcKind.Vod, "movie", "mp4", "http"));
        }
    }
}
