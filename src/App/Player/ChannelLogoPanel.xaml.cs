using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace App.Player
{
    /// <summary>
    /// Interaction logic for ChannelLogoPanel.xaml: the logo and name of the playing channel
    /// </summary>
    public sealed partial class ChannelLogoPanel : UserControl
    {
        public static readonly DependencyProperty LogoSourceProperty = DependencyProperty.Register("LogoSource", typeof(ImageSource), typeof(ChannelLogoPanel), new PropertyMetadata(null));

        public static readonly DependencyProperty ChannelNameProperty = DependencyProperty.Register("ChannelName", typeof(string), typeof(ChannelLogoPanel), new PropertyMetadata(null));

        /// <summary>
        /// Bubbles, so any ancestor can handle CloseClick without holding a reference to the panel.
        /// </summary>
        public static readonly RoutedEvent CloseClickEvent = EventManager.RegisterRoutedEvent("CloseClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ChannelLogoPanel));

        public ChannelLogoPanel()
        {
            this.InitializeComponent();
        }

        public ImageSource LogoSource
        {
            get { return (ImageSource)GetValue(LogoSourceProperty); }
            set { SetValue(LogoSourceProperty, value); }
        }

        public string ChannelName
        {
            get { return (string)GetValue(ChannelNameProperty); }
            set { SetValue(ChannelNameProperty, value); }
        }

        /// <summary>
        /// The wrapper only forwards to AddHandler and RemoveHandler, so handlers live on the
        /// element, not in a delegate field.
        /// </summary>
        public event RoutedEventHandler CloseClick
        {
            add { AddHandler(CloseClickEvent, value); }
            remove { RemoveHandler(CloseClickEvent, value); }
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // The panel is the Source, so handlers see the panel rather than the inner button that
            // was clicked.
            RaiseEvent(new RoutedEventArgs(CloseClickEvent, this));
        }
    }
}
