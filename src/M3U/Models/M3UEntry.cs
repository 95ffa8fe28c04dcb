using System.ComponentModel;

namespace belreren.M3U.Models
{
    /// <summary>
    /// Kind of a playlist entry
    /// </summary>
    public enum ArcKind
    {
        /// <summary>
        /// ChannelService tags live, VOD and series lists with these values.
        /// </summary>
        Live = 0,
        Vod = 1,
        Series = 2
    }

    /// <summary>
    /// One entry of a playlist: a channel, a film or an episode
    /// </summary>
    public sealed class M3UEntry : INotifyPropertyChanged
    {
        private object logo;

        /// <summary>
        /// For plain playlist entries: no id, stream type or description, UseHttpTmpLink 0, and
        /// kind Live.
        /// </summary>
        public M3UEntry(int no, string title, string url, string logo, double logoSize)
            : this(no, title, url, logo, logoSize, null, null, null, 0, ArcKind.Live)
        {
        }

        /// <summary>
        /// no is the 1-based position the caller assigns; ChannelService counts it across pages.
        /// </summary>
        public M3UEntry(int no, string title, string url, string logo, double logoSize, string id, string streamType, string description, int useHttpTmpLink, ArcKind kind)
        {
            No = no;
            Title = title;
            Url = url;
            LogoUrl = logo;
            LogoSize = logoSize;
            Id = id;
            StreamType = streamType;
            Description = description;
            UseHttpTmpLink = useHttpTmpLink;
            UrlType = kind;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every member except Logo is set once in the constructor, so only Logo raises
        /// PropertyChanged.
        /// </summary>
        public int No { get; }

        public string Title { get; }

        public string Url { get; }

        public string LogoUrl { get; }

        public double LogoSize { get; }

        public string Id { get; }

        public string StreamType { get; }

        public string Description { get; }

        public int UseHttpTmpLink { get; }

        public ArcKind UrlType { get; }

        /// <summary>
        /// The loaded logo image, once it has been downloaded
        /// </summary>
        public object Logo
        {
            get => logo;
            // Raises PropertyChanged on every set, even when the value is unchanged, so bound
            // views refresh once the image has loaded.
            set
            {
                logo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Logo)));
            }
        }
    }
}
