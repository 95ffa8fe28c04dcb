/*
 * Holds the player settings as plain auto-properties. Each default is written as a string in a
 * JsonDefaultValue attribute from libmpv.Json, even for the numeric and boolean properties. The
 * class has no logic of its own; checks and fallbacks live in the code that uses these values,
 * such as the settings page, which reads and writes members with these names.
 */
using libmpv.Json;
using System;
using System.Windows;

namespace belreren.Config
{
    /// <summary>
    /// Class for handling settings items
    /// </summary>
    public class SettingsItem
    {
        #region Properties 

        // Player

        [JsonDefaultValue("Dark")]
        public String Theme { get; set; }

        [JsonDefaultValue("750.0")]
        public Double Width { get; set; }

        [JsonDefaultValue("450.0d")]
        public Double Height { get; set; }

        [JsonDefaultValue("false")]
        public Boolean IsMaximized { get; set; }

        [JsonDefaultValue("true")]
        public Boolean AutoUpdate { get; set; }

        [JsonDefaultValue("false")]
        public Boolean IsLogging { get; set; }

        [JsonDefaultValue("0")]
        public Int32 SortType { get; set; }

        [JsonDefaultValue("200.0")]
        public Double AccountSize { get; set; }

        [JsonDefaultValue("false")]
        public Boolean AccountView { get; set; }

        [JsonDefaultValue("false")]
        public Boolean IsLogo { get; set; }

        [JsonDefaultValue("30.0")]
        public Double LogoSize { get; set; }

        [JsonDefaultValue("true")]
        public Boolean IsOsd { get; set; }

        [JsonDefaultValue("true")]
        public Boolean AutohidePlaylist { get; set; }

        [JsonDefaultValue("50.0")]
        public Double Volume { get; set; }

        [JsonDefaultValue("0.0")]
        public Double Contrast { get; set; }

        [JsonDefaultValue("0.0")]
        public Double Brightness { get; set; }

        [JsonDefaultValue("0.0")]
        public Double Saturation { get; set; }

        [JsonDefaultValue("0.0")]
        public Double Hue { get; set; }

        [JsonDefaultValue("0")]
        public Int32 RepeatMode { get; set; }

        [JsonDefaultValue("false")]
        public Boolean IsDigitalClock { get; set; }

        [JsonDefaultValue("640.0")]
        public Double PipWidth { get; set; }

        [JsonDefaultValue("360.0")]
        public Double PipHeight { get; set; }

        [JsonDefaultValue("0.0")]
        public Double PipTop { get; set; }

        [JsonDefaultValue("0.0")]
        public Double PipLeft { get; set; }

        [JsonDefaultValue("250.0")]
        public Double PlaylistWidth { get; set; }

        /// <summary>
        /// The default is a fractional size, which is why this property is a double rather than an
        /// integer.
        /// </summary>
        [JsonDefaultValue("12.667")]
        public Double PlaylistFontSize { get; set; }

        [JsonDefaultValue("Lavf/57.83.100")]
        public String PlayerUserAgent { get; set; }

        [JsonDefaultValue("Mozilla/5.0 (QtEmbedded; U; Linux; C) AppleWebKit/533.3 (KHTML, like Gecko) MAG200 stbapp ver: 2 rev: 250 Safari/533.3")]
        public String StbUserAgent { get; set; }

        [JsonDefaultValue("")]
        public String HeaderFields { get; set; }

        [JsonDefaultValue("")]
        public String Referrer { get; set; }

        /// <summary>
        /// Matches the value that SettingsPage.LoadSettings falls back to when the stored timezone
        /// is empty.
        /// </summary>
        [JsonDefaultValue("Europe/Berlin")]
        public String Timezone { get; set; }

        [JsonDefaultValue("MAG254")]
        public String StbModel { get; set; }

        [JsonDefaultValue("")]
        public String SerialNumber { get; set; }

        [JsonDefaultValue("60")]
        public Int32 NetworkTimeout { get; set; }

        /// <summary>
        /// Empty by default; SettingsPage.LoadSettings replaces an empty recording or snapshots
        /// location with a folder under the Personal folder and stores it.
        /// </summary>
        [JsonDefaultValue("")]
        public String RecordingLocation { get; set; }

        [JsonDefaultValue("")]
        public String SnapshotsLocation { get; set; }

        [JsonDefaultValue("")]
        public String Pin { get; set; }

        #endregion
    }
}
