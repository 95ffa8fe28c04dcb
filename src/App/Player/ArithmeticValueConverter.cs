/*
 * A WPF value converter that combines the bound value with the converter parameter using the
 * operation chosen in Operation. Conversion back to the source is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace App.Player
{
    public enum ArithmeticOperation
    {
        Add, Divide, Multiply, Subtract
    }

    /// <summary>
    /// Represents a converter that applies an arithmetic operation to the bound value, using the converter parameter as the second operand
    /// </summary>
    public sealed class ArithmeticValueConverter : IValueConverter
    {
        public ArithmeticOperation Operation { get; set; }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both operands are parsed with the invariant culture, whatever culture the binding
            // passes in. So a parameter of "0.5" always means one half: with Multiply, a bound
            // value of 200 gives 100.
            double left = System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
            double right = System.Convert.ToDouble(parameter, System.Globalization.CultureInfo.InvariantCulture);
            switch (this.Operation)
            {
                case ArithmeticOperation.Add: return left + right;
                // Dividing doubles by zero does not throw. A value of 5 with a parameter of "0"
                // yields positive infinity.
                case ArithmeticOperation.Divide: return left / right;
                case ArithmeticOperation.Multiply: return left * right;
                case ArithmeticOperation.Subtract: return left - right;
            }
            // This line is reached only if Operation holds a value outside the four named members.
            // It tells the binding to leave the target unchanged.
            return Binding.DoNothing;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
