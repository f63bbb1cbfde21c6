/*
 * Binds an enum property to a bool: Convert gives true when the value equals the member named by
 * the ConverterParameter, and a leading "!" inverts the result, e.g. value Idle with "!Idle" gives
 * false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DradeZa.Quantum.UILib.Converter
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            bool inverted = false;

            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // A value that is not a named member, such as a cast number, gives UnsetValue instead
            // of a bool.
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            if (parameterString.StartsWith("!"))
            {
                inverted = true;
                parameterString = parameterString.Remove(0, 1);
            }

            // Enum.Parse throws ArgumentException when the parameter, with any "!" stripped, names
            // no member.
            object parameterValue = Enum.Parse(value.GetType(), parameterString);

            if (inverted == true)
            {
                return !parameterValue.Equals(value);
            }
            else
            {
                return parameterValue.Equals(value);
            }
        }

        /// <summary>
        /// Returns the enum named by the parameter when the control is checked ("!Idle" when it is
        /// unchecked); otherwise the source keeps its value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            bool inverted = parameterString.StartsWith("!");
            if (inverted)
            {
                parameterString = parameterString.Remove(0, 1);
            }

            // A bool equal to the inverted flag is the unselected state, e.g. false for "Idle" or
            // true for "!Idle"; DoNothing then keeps a control being unset, as a radio button is
            // when a sibling is checked, from writing to the source.
            if (!(value is bool) || (bool)value == inverted)
            {
                return Binding.DoNothing;
            }

            return Enum.Parse(targetType, parameterString);
        }
    }
}
