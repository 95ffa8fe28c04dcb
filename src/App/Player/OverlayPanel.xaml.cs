using System.Windows.Controls;

namespace App.Player
{
    /// <summary>
    /// Interaction logic for OverlayPanel.xaml: the on-screen notification of the player page
    /// </summary>
    public sealed partial class OverlayPanel : UserControl
    {
        public OverlayPanel()
        {
            // Loads the XAML layout; the control is empty until this runs.
            this.InitializeComponent();
        }
    }
}
