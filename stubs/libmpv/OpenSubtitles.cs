// Stand-in for the OpenSubtitles client of the outside library libmpv (libmpv.OSDB), whose public service is gone: it searches the subtitle server named by OSDB_SERVER over HTTP and fetches the chosen file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using libmpv.Json;

namespace libmpv.OSDB
{
    public interface ISubtitleSupplier
    {
        Task<IList<ISubtitleResultItem>> SearchAsync(string phrase);

        Task<string> DownloadAsync(ISubtitleResultItem item, string folder);
    }

    public interface ISubtitleResultItem
    {
        string SubLanguageID { get; }

        string MovieReleaseName { get; }
    }

    public sealed class OpenSubtitles : ISubtitleSupplier
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly string server = (Environment.GetEnvironmentVariable("OSDB_SERVER") ?? "http://127.0.0.1:8090/").TrimEnd('/');

        public async Task<IList<ISubtitleResultItem>> SearchAsync(string phrase)
        {
            string json = await Client.GetStringAsync(this.server + "/subtitles/search?query=" + Uri.EscapeDataString(phrase)).ConfigureAwait(false);
            return JsonParser.FromJson<List<SubtitleResultItem>>(json).ToList<ISubtitleResultItem>();
        }

        public async Task<string> DownloadAsync(ISubtitleResultItem item, string folder)
        {
            var result = (SubtitleResultItem)item;
            string path = Path.Combine(folder, Path.GetFileName(result.SubFileName));
            File.WriteAllBytes(path, await Client.GetByteArrayAsync(result.SubDownloadLink).ConfigureAwait(false));
            return path;
        }

        private sealed class SubtitleResultItem : ISubtitleResultItem
        {
            public string SubLanguageID { get; set; }

            public string MovieReleaseName { get; set; }

            public string SubFileName { get; set; }

            public string SubDownloadLink { get; set; }
        }
    }
}
