using libmpv.OSDB;

namespace belreren.Controls.Subtitles
{
    /// <summary>
    /// A subtitle language: the supplier's language code and its name
    /// </summary>
    public sealed class SubtitleLanguage
    {
        /// <summary>
        /// Code and Name are fixed once the object is made.
        /// </summary>
        public SubtitleLanguage(string code, string name)
        {
            this.Code = code;
            this.Name = name;
        }

        public string Code { get; }

        public string Name { get; }
    }

    /// <summary>
    /// One search result shown in the subtitle list
    /// </summary>
    public sealed class SubtitleEntry
    {
        public string FileName { get; set; }

        /// <summary>
        /// The result item behind this row, kept so a chosen row can be acted on without searching
        /// again.
        /// </summary>
        public ISubtitleResultItem SubtitleData { get; set; }
    }
}
