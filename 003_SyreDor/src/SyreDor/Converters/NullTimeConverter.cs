/*
 * Formats a time for display. It accepts a bare StTime or either of two wrappers holding one, and
 * shows an empty string in place of a missing or zero time. All spaces are removed from the
 * AQFormated output.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Data;
using SyreDor.ExtensionMethod;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace SyreDor.Converters
{
    /// <summary>
    /// converter in time, for null value return empty string
    /// </summary>

    public class NullTimeConverter:IValueConverter
    {
        #region IValueConverter Members

        Object IValueConverter.Convert(Object value,Type targetType,Object parameter,System.Globalization.CultureInfo culture)
        {
            StTime t = value as StTime;
            CustomDataWrapper<StTime> customDataWrapper = value as CustomDataWrapper<StTime>;
            DrcSimpleDataWrapper<StTime> drcSimpleDataWrapper = value as DrcSimpleDataWrapper<StTime>;
            // Any other value, null included, yields an empty string.
            if (customDataWrapper == null && drcSimpleDataWrapper == null && t == null)
            {
                return "";
            }
            // A bare StTime is used as is. Otherwise the custom wrapper is read before the simple
            // one.
            if (t == null)
            {
                if (customDataWrapper != null)
                {
                    t = customDataWrapper.Value;
                }
                else if (drcSimpleDataWrapper != null)
                {
                    t = drcSimpleDataWrapper.Value;
                }

            }
            // A wrapper can still hold null, and a time of zero is treated the same as no time.
            if (t == null || t.Time == 0)
            {
                return "";
            }
            // Every space is removed, so a formatted "1 02" becomes "102".
            return Regex.Replace(t.AQFormated(), " ", "");
        }

        Object IValueConverter.ConvertBack(Object value,Type targetType,Object parameter,System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
