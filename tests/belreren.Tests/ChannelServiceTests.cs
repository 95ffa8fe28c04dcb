using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using belreren.Config;
using belreren.M3U.Models;
using belreren.M3U.Xtream.Entities;
using belreren.Stubs;
using Xunit;

namespace belreren.Tests
{
    // ChannelService remembers the portal it opened last; the tests of this class run one after another.
    public class ChannelServiceTests
    {
        private const string Mac = "00:1A:79:00:00:01";

        public ChannelServiceTests()
        {
            // the program's settings (MainWindow2.Settings) can't be loaded here: the STB values are given directly
            ChannelService.Settings = new SettingsItem { StbUserAgent = "MAG200 stbapp", StbModel = "MAG254", SerialNumber = "0123456789ABC", Timezone = "Europe/Berlin", LogoSize = 30 };
        }

        [Fact]
        public async Task OpeningThePortalLoadsGenresCategoriesAndAccount()
        {
            using (var server = new StubServer())
            {
                var request = await ChannelService.LoadPortalAsync(server.Address + "/c/", Mac, CancellationToken.None);

                // 'M' marks an opened portal, and a refused MAC gives '0'.
                Assert.Equal('M', request.GetKindCode());
                Assert.False(string.IsNullOrEmpty(request.GetSessionToken()));
                Assert.Equal(new[] { "*", "1", "2" }, request.GetFirstList().Cast<MagGenre>().Select(genre => genre.id));
                Assert.Equal("Films", request.GetSecondList().Cast<MagCategory>().Single().title);
                Assert.Equal("Drama", request.GetThirdList().Cast<MagCategory>().Single().title);
                Assert.Equal("2030-01-01", request.GetUserInfo().exp_date);
                Assert.Equal(Mac, request.GetUserInfo().username);

                // The stub makes a new token at every handshake, so this one differs from the one
                // LoadPortalAsync got.
                var token = await ChannelService.HandshakeAsync(Mac, CancellationToken.None);

                Assert.False(string.IsNullOrEmpty(token));
                Assert.NotEqual(request.GetSessionToken(), token);
            }
        }

        [Fact]
        public async Task UnknownMacIsRefused()
        {
            using (var server = new StubServer())
            {
                var request = await ChannelService.LoadPortalAsync(server.Address + "/c/", "00:1A:79:FF:FF:FF", CancellationToken.None);

                Assert.Equal('0', request.GetKindCode());
                Assert.Null(await ChannelService.HandshakeAsync("00:1A:79:FF:FF:FF", CancellationToken.None));
            }
        }

        [Fact]
        public async Task ChannelsFilmsAndSeriesAreListedPageByPage()
        {
            using (var server = new StubServer())
            {
                await ChannelService.LoadPortalAsync(server.Address + "/c/", Mac, CancellationToken.None);

                // An empty token still works. The stub refuses every call without a token it
                // issued, so the service must handshake first, and the token it got is read back
                // from news below.
                var all = await ChannelService.LoadAllChannelsAsync("*", Mac, string.Empty, CancellationToken.None);
                var news = await ChannelService.LoadGenreChannelsAsync("1", Mac, string.Empty, CancellationToken.None);
                var films = await ChannelService.LoadVodCategoryAsync("10", Mac, news.GetSessionToken(), CancellationToken.None);
                var series = await ChannelService.LoadSeriesCategoryAsync("20", Mac, news.GetSessionToken(), CancellationToken.None);
                // An already cancelled token ends in kind code '0', not an exception.
                var cancelled = await ChannelService.LoadGenreChannelsAsync("1", Mac, news.GetSessionToken(), new CancellationToken(true));

                // The stub does not page get_all_channels, so all four come in one answer.
                Assert.Equal(4, all.GetFirstList().Count);
                var channels = news.GetFirstList().Cast<M3UEntry>().ToList();
                Assert.Equal(new[] { "News One", "News Two", "News Three" }, channels.Select(entry => entry.Title));
                Assert.Equal(new[] { 1, 2, 3 }, channels.Select(entry => entry.No));
                // Url keeps the portal's cmd as it is, "ffmpeg " prefix included, because
                // create_link finds the channel by an exact match on cmd.
                Assert.Equal("ffmpeg http://localhost/ch/1001_", channels[0].Url);
                Assert.Equal("1001", channels[0].Id);
                Assert.Equal(1, channels[0].UseHttpTmpLink);
                Assert.Equal(server.Address + "/logos/news.png", channels[0].LogoUrl);
                Assert.Equal(ArcKind.Live, channels[0].UrlType);
                Assert.False(string.IsNullOrEmpty(news.GetSessionToken()));
                var film = films.GetFirstList().Cast<M3UEntry>().Single();
                Assert.Equal(("Night Train", "/media/2001.mpg", ArcKind.Vod, "A journey by night."), (film.Title, film.Url, film.UrlType, film.Description));
                Assert.Equal(server.Address + "/logos/film.png", film.LogoUrl);
                var show = series.GetFirstList().Cast<M3UEntry>().Single();
                Assert.Equal(("Harbour Lights", ArcKind.Series), (show.Title, show.UrlType));
                Assert.Equal(news.GetSessionToken(), series.GetSessionToken());
                Assert.Equal('0', cancelled.GetKindCode());
            }
        }

        [Fact]
        public async Task PlayableLinksOfAChannelWithItsGuideAndOfAFilm()
        {
            using (var server = new StubServer())
            {
                var token = (await ChannelService.LoadPortalAsync(server.Address + "/c/", Mac, CancellationToken.None)).GetSessionToken();

                var channel = await ChannelService.GetPlayEntryAsync(ArcKind.Live, Mac, "ffmpeg http://localhost/ch/1001_", "1001", token, CancellationToken.None);
                // A null token still yields a link and a token, so the service handshakes for it.
                var film = await ChannelService.GetPlayEntryAsync(ArcKind.Vod, Mac, "/media/2001.mpg", "2001", null, CancellationToken.None);
                // The stub never issued this token and answers 401, and the service then gives
                // null instead of handshaking again.
                var expired = await ChannelService.GetPlayEntryAsync(ArcKind.Live, Mac, "ffmpeg http://localhost/ch/1001_", "1001", "expired", CancellationToken.None);

                // create_link answers "ffmpeg <link>?play_token=...", and Link comes without the
                // prefix.
                Assert.StartsWith(server.Address + "/streams/1001.ts?play_token=", channel.Link);
                Assert.Equal(token, channel.Token);
                Assert.Equal("Morning News", channel.Epg.Single().name);
                Assert.StartsWith(server.Address + "/streams/2001.mp4?play_token=", film.Link);
                Assert.False(string.IsNullOrEmpty(film.Token));
                // Only a live channel gets its guide.
                Assert.Null(film.Epg);
                Assert.Null(expired);
            }
        }
    }
}
