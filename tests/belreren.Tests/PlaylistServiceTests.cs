using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using belreren.M3U.Models;
using belreren.Stubs;
using Xunit;

namespace belreren.Tests
{
    public class PlaylistServiceTests
    {
        [Fact]
        public async Task PlaylistIsParsedIntoNumberedEntriesWithTitlesUrlsAndLogos()
        {
            using (var server = new StubServer())
            using (var client = new HttpClient())
            {
                // The cast relies on ParseStreamAsync returning a List, which the indexing below
                // needs. Entries are numbered from 1 in playlist order.
                var entries = (List<M3UEntry>)await PlaylistService.ParseStreamAsync(await client.GetStreamAsync(server.Address + "/playlist.m3u"), CancellationToken.None);

                Assert.Equal(new[] { 1, 2 }, entries.Select(entry => entry.No));
                Assert.Equal(new[] { "News One", "Sport One" }, entries.Select(entry => entry.Title));
                Assert.Equal(new[] { server.Address + "/streams/1001.ts", server.Address + "/streams/1003.ts" }, entries.Select(entry => entry.Url));
                Assert.Equal(server.Address + "/logos/news.png", entries[0].LogoUrl);
                Assert.Equal("sport.one", entries[1].Id);
                Assert.All(entries, entry => Assert.Equal(ArcKind.Live, entry.UrlType));
            }
        }

        /// <summary>
        /// All three must give an empty result and no exception: an empty file, an entry header
        /// with no URL line after it, and a page that is no playlist.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("#EXTM3U\n#EXTINF:-1,Channel without its URL\n")]
        [InlineData("<html><body>Not found</body></html>\n")]
        public async Task EmptyOrMalformedPlaylistGivesNoEntries(string text)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, text);

            var entries = await PlaylistService.LoadFromFileAsync(path, CancellationToken.None);

            // Deleted before asserting, so a failed check still removes the temp file.
            File.Delete(path);
            Assert.Empty(entries);
        }
    }
}
