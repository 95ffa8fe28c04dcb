/*
 * Maps a numeric value to a Visibility so that only doubles from 0 to 100 inclusive show the
 * element. Non-double input and converting back are handled as fixed fallbacks.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace App.Player
{
    [ValueConversion(typeof(double), typeof(Visibility))]
    public sealed class DoubleToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double aDouble)
            {
                // Both ends are inclusive: 0 and 100 give Visible, while 100.5 or -0.1 give
                // Hidden.
                return (aDouble > 100 || aDouble < 0) ? Visibility.Hidden : Visibility.Visible;
            }
            else
            {
                // Anything that is not a boxed double, including null or an int, hides the
                // element.
                return Visibility.Hidden;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns 0.0 no matter which Visibility comes in, so a two-way binding always writes
            // zero back.
            return 0.0;
        }
    }
}
