using System;
using System.Globalization;
using System.Windows.Data;
//Converts an int into a bool that is true when the value is positive.
namespace App.Player
{
    [ValueConversion(typeof(int), typeof(bool))]
    public sealed class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value != null && (int)value > 0;
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { 
            return value != null && (bool)value ? parameter : System.Windows.DependencyProperty.UnsetValue; }
    }
}
