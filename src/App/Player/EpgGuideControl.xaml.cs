/*
 * Displays a channel's programme guide from a bindable item collection and channel name. Closing
 * is not handled here: the close button raises a bubbling routed event so that a containing
 * element decides what to do.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using belreren.M3U.Xtream.Entities;

namespace App.Player
{
    public sealed partial class EpgGuideControl : UserControl
    {
        public EpgGuideControl()
        {
            InitializeComponent();
        }

        public ObservableCollection<MagEpgItem> GuideSource
        {
            get => (ObservableCollection<MagEpgItem>)GetValue(GuideSourceProperty);
            set => SetValue(GuideSourceProperty, value);
        }
        /// <summary>
        /// Registered as a dependency property so XAML can bind to it; the default is null until a
        /// source is set.
        /// </summary>
        public static readonly DependencyProperty GuideSourceProperty =
            DependencyProperty.Register("GuideSource", typeof(ObservableCollection<MagEpgItem>), typeof(EpgGuideControl), new PropertyMetadata(null));

        public string EpgChannelName
        {
            get => (string)GetValue(EpgChannelNameProperty);
            set => SetValue(EpgChannelNameProperty, value);
        }
        public static readonly DependencyProperty EpgChannelNameProperty =
            DependencyProperty.Register("EpgChannelName", typeof(string), typeof(EpgGuideControl), new PropertyMetadata(null));

        public event RoutedEventHandler CancelEpgClick
        {
            add { AddHandler(CancelEpgClickEvent, value); }
            remove { RemoveHandler(CancelEpgClickEvent, value); }
        }

        /// <summary>
        /// Bubble routing lets any ancestor handle CancelEpgClick without holding a reference to
        /// this control.
        /// </summary>
        public static readonly RoutedEvent CancelEpgClickEvent = System.Windows.EventManager.RegisterRoutedEvent("CancelEpgClick", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(EpgGuideControl));
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new System.Windows.RoutedEventArgs(CancelEpgClickEvent, this));
        }
    }
}
