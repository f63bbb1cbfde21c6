/*
 * Formats an StTime for display, with the ConverterParameter as the format string, and parses
 * integer text back into a new StTime.
 */
using System;
using System.Windows;
using System.Windows.Data;

using DradeZa.Drc;

namespace DradeZa.Quantum.UILib.Converter
{
    public class StTimeConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = string.Empty;
            string sformat = parameter as string;
            StTime myTime = (StTime)value;

            if ((myTime != null) && (sformat != null))
            {
                // The parameter becomes the format item's format, e.g. "ss" gives "{0:ss}"; an
                // empty result shows as "0", and a null time or parameter gives UnsetValue.
                str = string.Format("{0:" + sformat + "}", myTime);
                if (str == string.Empty)
                {
                    str = "0";
                }

                return str;
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string s = value as string;

            if (s != null)
            {
                long val = 0;

                if (Int64.TryParse(s, out val))
                {
                    // The parsed number is multiplied by 1,000,000 before construction, e.g. "5"
                    // becomes 5000000; text that is not numeric gives UnsetValue.
                    val = val * (long)1e6;
                    return new StTime(2, val);
                }
            }

            return DependencyProperty.UnsetValue;
        }

        #endregion

    }
}
