using System;
using System.Collections.Generic;
using System.Linq;

namespace belreren.M3U.Xtream.Entities
{
    /// <summary>
    /// Account state of a portal or an Xtream server
    /// </summary>
    public sealed class MagUserInfo
    {
        public string username { get; set; }

        public string password { get; set; }

        public string status { get; set; }

        public string exp_date { get; set; }

        public string active_cons { get; set; }

        public string max_connections { get; set; }
    }

    public sealed class MagPlayerApi
    {
        public MagUserInfo user_info { get; set; }
    }

    /// <summary>
    /// A live genre of a portal
    /// </summary>
    public sealed class MagGenre
    {
        public string id { get; set; }

        public string title { get; set; }
    }

    /// <summary>
    /// A VOD or series category of a portal
    /// </summary>
    public sealed class MagCategory
    {
        public string id { get; set; }

        public string title { get; set; }
    }

    /// <summary>
    /// One programme of the electronic programme guide
    /// </summary>
    public sealed class MagEpgItem
    {
        public string name { get; set; }

        public string descr { get; set; }

        public string t_time { get; set; }

        public string t_time_to { get; set; }

        public long start_timestamp { get; set; }

        public long stop_timestamp { get; set; }
    }

    /// <summary>
    /// The playable link of an entry, with the session token and the guide that came with it
    /// </summary>
    public sealed class PlayEntry
    {
        public string Link { get; set; }

        public string Token { get; set; }

        public List<MagEpgItem> Epg { get; set; }

        public MagEpgItem EpgFirstOrDefault(Func<MagEpgItem, bool> predicate) => Epg?.FirstOrDefault(predicate);
    }
}
