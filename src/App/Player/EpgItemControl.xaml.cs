/*
 * Code-behind for a WPF user control that loads its markup in the constructor and exposes one
 * dependency property holding a MagEpgItem, which defaults to null.
 */
using belreren.M3U.Xtream.Entities;
using System.Windows;
using System.Windows.Controls;

namespace App.Player
{
    /// <summary>
    /// Interaction logic for EpgItemControl.xaml
    /// </summary>
    public sealed partial class EpgItemControl : UserControl
    {
        public EpgItemControl()
        {
            this.InitializeComponent();
        }
        public static readonly DependencyProperty EpgSourceProperty = DependencyProperty.Register(StringResolver.ResolveString(2108078819), typeof(MagEpgItem), typeof(EpgItemControl), new PropertyMetadata(null));
        public MagEpgItem EpgSource
        {
            // The wrapper only forwards to GetValue and SetValue, because bindings and styles set
            // the property directly and bypass it.
            get { return (MagEpgItem)GetValue(EpgSourceProperty); }
            set { SetValue(EpgSourceProperty, value);  }
        }
    }
}
