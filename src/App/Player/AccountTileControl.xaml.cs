/*
 * Shows one account as a tile with its name and poster, a hover effect and proportional resizing.
 * Bind must be called after construction: it stores the account, sets the name, attaches the hover
 * handlers and starts loading the poster. Hovering expands the info border and starts the zoom-in
 * storyboard, and leaving reverses both. Size changes rescale the icon, font and edit/delete areas
 * from the new tile size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using belreren.Classes;

namespace App.Player
{
    /// <summary>
    /// Interaction logic for AccountTileControl.xaml
    /// </summary>
    public sealed partial class AccountTileControl : UserControl
    {

        private Account _account;

        public AccountTileControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The account is dereferenced right away, so it must not be null.
        /// </summary>
        public void Bind(Account account)
        {
            SetAccount(account);
            NameText.Text = account.Name;
            HoverGrid.MouseEnter += OnHoverGridMouseEnter;
            HoverGrid.MouseLeave += OnHoverGridMouseLeave;
            LoadPosterAsync(account.Poster);
        }
        /// <summary>
        /// Runs as fire-and-forget, so a failure is not seen by Bind. A null image leaves the
        /// default icon showing.
        /// </summary>
        private async void LoadPosterAsync(string path)
        {
            var image = await AccountStore.LoadImageAsync(path);
            if (image == null) return;
            PosterImage.Source = image;
            IconPath.Visibility = Visibility.Collapsed;
        }
        public Account GetAccount() => _account;
        public void SetAccount(Account account) => _account = account;
        private void ExpandInfoBorder()
        {
            // Expands to a sixth of the tile height over 500 ms; for example, a tile 300 high
            // grows the border to 50.
            var borderOriginalHeight = Height;
            var animation = new DoubleAnimation(borderOriginalHeight / 6d, new TimeSpan(0, 0, 0, 0, 500));                       
            animation.AccelerationRatio = animation.DecelerationRatio = 0.5;
            ExpandBorder.BeginAnimation(Border.HeightProperty, animation);
        }
        private void CollapseInfoBorder()
        {
            // Animates back to 0, the default for double, in 200 ms, so collapsing is faster than
            // expanding.
            var animation = new DoubleAnimation(default, new TimeSpan(0, 0, 0, 0, 200));
            animation.AccelerationRatio = animation.DecelerationRatio = 0.5;
            ExpandBorder.BeginAnimation(FrameworkElement.HeightProperty, animation);
        }

        // use some heuristic values to automatically resize the icon
        private void OnTileSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For example, a 180×240 tile gets a 135×190 icon, font size 18, edit and delete rows
            // 40 high and a 45-unit right margin on the delete row.
            var size = e.NewSize;
            IconPath.Width = size.Width - 45;       // left, right
            IconPath.Height = size.Height - 50;     // top, bottom
            NameText.FontSize = size.Width / 10;  // name font size            
            EditGrid.Height = size.Height / 6;
            DeleteGrid.Height = size.Height / 6;
            DeleteGrid.Margin = new Thickness(0, 0, size.Width / 4, 0);
            EditIcon.Height = size.Height / 10;
            EditIcon.Width = size.Width / 7;

            DeleteIcon.Height = size.Height / 10;
            DeleteIcon.Width = size.Width / 9;
        }


        private void OnHoverGridMouseEnter(object sender, MouseEventArgs e)
        {
            ExpandInfoBorder();
            ((Storyboard)FindResource("ZoomInStoryboard")).Begin(AnimatedGrid);
        }

        private void OnHoverGridMouseLeave(object sender, MouseEventArgs e)
        {
            CollapseInfoBorder();
            ((Storyboard)FindResource("ZoomOutStoryboard")).Begin(AnimatedGrid);
        }

    }
}
