/*
 * Shows an element only while a bound enum equals the member named by the ConverterParameter;
 * ConvertBack returns that member whatever the visibility is.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DradeZa.Quantum.UILib.Converter
{
    public class EnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;

            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Unnamed enum values and a missing parameter give UnsetValue.
            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            if (Enum.Parse(value.GetType(), parameterString).Equals(value))
            {
                return Visibility.Visible;
            }
            // Values that do not match give Hidden, not Collapsed, so the element keeps its layout
            // space.
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string parameterString = parameter as string;
            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            return Enum.Parse(targetType, parameterString);
        }
    }
}
