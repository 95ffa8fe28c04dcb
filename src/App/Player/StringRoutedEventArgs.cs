using System.Windows;

namespace App.Player
{
    public delegate void DownloadedSubEventHandler(object sender, StringRoutedEventArgs e);

    /// <summary>
    /// Routed event data carrying one string (the downloaded subtitle's path)
    /// </summary>
    public sealed class StringRoutedEventArgs : RoutedEventArgs
    {
        private readonly string payload;

        /// <summary>
        /// The path is stored exactly as given, with no check for null or for the file existing.
        /// </summary>
        public StringRoutedEventArgs(RoutedEvent routedEvent, string payload) : base(routedEvent)
        {
            this.payload = payload;
        }

        public string GetPayload() => this.payload;
    }
}
