/*
 * Converts between a pool length given as an integer and a display label taken from a translated
 * list. Each label is matched by the first run of digits it contains. Convert scans the list for
 * the label whose digits equal the integer's text, and ConvertBack returns the digits found in a
 * string.
 */
using System.Text.RegularExpressions;
using System.Windows.Data;
using DradeZa.Quantum.Translation;

namespace SyreDor.Converters
{
    /// <summary>
    /// extracts pool length from a translation key set of 2 values : intValue and string name
    /// </summary>
    public class ExtractPoolLenghtConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not an int, or an int with no matching label, is returned unchanged.
            if (value is int)
            {
                // Pool length display in POOL CONFIG (e.g 25m should be displayed)
                var translationValue = TranslationManager.Instance.Translate("PoolConfig_PoolLengthList", string.Empty);
                
                // The private string overload is reached through a fresh instance; it uses no
                // instance state, so the result is the same as calling it on this one.
                ExtractPoolLenghtConverter converter = new ExtractPoolLenghtConverter();

                foreach (var dispalyValue in translationValue as string[])
                {
                    var temp = converter.ConvertBack(dispalyValue);
                    // The match is by text, so 25 matches a label whose digits are "25" but not
                    // one whose digits are "025".
                    if (temp == value.ToString())
                    {
                        return dispalyValue;
                    }
                }
            }
            return value;
        }


        object IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
                return ConvertBack(value as string);
            }
            return value;
        }

        /// <summary>
        /// ConvertBack function 
        /// </summary>
        private string ConvertBack(string value)
        {
            // Only the first run of digits counts, and a label without digits gives an empty
            // string.
            var uploadData = Regex.Match(value, @"\d+").Value;
            return uploadData;
        }
    }
}
