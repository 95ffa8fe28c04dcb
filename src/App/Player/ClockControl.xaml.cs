/*
 * Shows a clock whose font size, hours, minutes and seconds are dependency properties, so they can
 * be bound, styled or animated. The defaults are 40 for the font size and 0 for each time part,
 * and no range is enforced on the time values. The constructor makes the control its own
 * DataContext so its XAML can bind straight to these properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Player
{
    /// <summary>
    /// Interaction logic for ClockControl.xaml
    /// </summary>
    public sealed partial class ClockControl : UserControl
    {
        public static readonly DependencyProperty ClockFontSizeProperty = DependencyProperty.Register("ClockFontSize"
            , typeof(double)
            , typeof(ClockControl), new PropertyMetadata(40.0));

        /// <summary>
        /// No coercion or validation callback is registered, so any int is accepted, including
        /// values outside a normal clock range.
        /// </summary>
        public static readonly DependencyProperty HoursProperty = DependencyProperty.Register("Hours"
            , typeof(int)
            , typeof(ClockControl), new PropertyMetadata(0));

        public static readonly DependencyProperty MinutesProperty = DependencyProperty.Register("Minutes"
            , typeof(int)
            , typeof(ClockControl), new PropertyMetadata(0));

        public static readonly DependencyProperty SecondsProperty = DependencyProperty.Register("Seconds"
            , typeof(int)
            , typeof(ClockControl), new PropertyMetadata(0));

        /// <summary>
        /// The CLR wrappers go only through GetValue and SetValue, so values set by bindings or
        /// styles are seen the same way as direct assignments.
        /// </summary>
        public double ClockFontSize
        {
            get
            {
                return (double)GetValue(ClockFontSizeProperty);
            }
            set
            {
                SetValue(ClockFontSizeProperty, value);
            }
        }
        public int Hours
        {
            get
            {
                return (int)GetValue(HoursProperty);
            }
            set
            {
                SetValue(HoursProperty, value);
            }
        }
        public int Minutes
        {
            get
            {
                return (int)GetValue(MinutesProperty);
            }
            set
            {
                SetValue(MinutesProperty, value);
            }
        }
        public int Seconds
        {
            get
            {
                return (int)GetValue(SecondsProperty);
            }
            set
            {
                SetValue(SecondsProperty, value);
            }
        }

        public ClockControl()
        {
            InitializeComponent();
            // Setting DataContext to itself replaces any inherited one. Bindings placed on this
            // control in a parent's XAML will therefore resolve against the control, not against
            // the parent's data.
            DataContext = this;
        }
    }
}
