/*
 * Turns an HASide into a side-indicator image. Left and Right each pick their own key in
 * FindImageDictionnary.Find, and None keeps the empty name. Lookup failures are logged through
 * Misc.LogException and replaced by an empty string.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using SyreDor.Events;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.Converters
{
    public class LeftRightImageConverter : IValueConverter
    {
        /// <summary>LeftRight to image converter.</summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }

            // Unboxing happens before the try, so a value that is not an HASide throws to the
            // binding rather than being logged.
            var valueLeftRight = (HASide) value;
            var imgName = "";

            switch (valueLeftRight)
            {
                case HASide.Left:
                    imgName = "LEFTINDICATOR";
                    break;

                case HASide.Right:
                    imgName = "RIGHTINDICATOR";
                    break;

                // None, like any unlisted value, leaves the name empty, and the lookup below still
                // runs with it.
                case HASide.None:
                    break;
            }

            try
            {
                return FindImageDictionnary.Find[imgName];
            }
            catch (Exception ex)
            {
                // The failure is logged at Error level with this type and method name, and an
                // empty string is returned.
                Misc.LogException(
                    GetType().ToString(),
                    MethodBase.GetCurrentMethod().Name,
                    0,
                    ex.Message,
                    EventLogEntryType.Error
                );
                return "";
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
