using System.Collections.Generic;
using Newtonsoft.Json;

namespace belreren.M3U.Xtream.Entities
{
    /// <summary>
    /// Answer of player_api.php without an action: the account and the server
    /// </summary>
    public sealed class XtreamPlayerApi
    {
        public MagUserInfo user_info { get; set; }

        public XtreamServerInfo server_info { get; set; }
    }

    public sealed class XtreamServerInfo
    {
        public string url { get; set; }

        public string port { get; set; }
    }

    /// <summary>
    /// Answer of panel_api.php
    /// </summary>
    public sealed class XtreamPanel
    {
    }

    public sealed class XtreamCategory
    {
        public string category_id { get; set; }

        public string category_name { get; set; }
    }

    /// <summary>
    /// A live channel or a film
    /// </summary>
    public sealed class XtreamChannels
    {
        public string name { get; set; }

        public int stream_id { get; set; }

        public string stream_icon { get; set; }

        public string container_extension { get; set; }

        [JsonProperty("stream_type")]
        public string MediaType { get; set; }
    }

    public sealed class XtreamSeries
    {
        public string name { get; set; }

        public int series_id { get; set; }
    }

    public sealed class XtreamSeriesInfo
    {
        public Dictionary<string, List<XtreamEpisode>> episodes { get; set; }
    }

    public sealed class XtreamEpisode
    {
        public string id { get; set; }

        public string title { get; set; }

        public string container_extension { get; set; }

        public XtreamEpisodeInfo info { get; set; }
    }

    public sealed class XtreamEpisodeInfo
    {
        public string movie_image { get; set; }

        public string plot { get; set; }
    }

    public sealed class XtreamEpgListings
    {
        public string title { get; set; }

        public string description { get; set; }

        public string start { get; set; }

        public string end { get; set; }

        public long start_timestamp { get; set; }

        public long stop_timestamp { get; set; }
    }
}
