/*
 * Chooses a warning background from a time delta. It accepts either a StTime or a string that is
 * parsed into one. A non-negative delta above 200 gives "Yellow", a negative delta below -200
 * gives "Red", and anything else, including a value of neither type, gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DradeZa.Drc;

namespace SyreDor.Converters
{
    /// <summary>
    /// converter to display the background according to delta from recommend time
    /// </summary>

    public class DeltaTimeToBackgroungConverter : IValueConverter
    {
        #region IValueConverter Members

        Object IValueConverter.Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            StTime st = value as StTime;

            // used also for last lap comparison
            if (st == null)
            {
                String str = value as String;
                if (str == null)
                {
                    return "";
                }
                else
                {
                    // A string is turned into a StTime with the default precision, so the same
                    // thresholds apply to it.
                    st = new StTime(default(StPrecision), str);
                }
            }

            string color = "";
            // The Negative flag is checked alongside each comparison, so only a delta beyond 200
            // in either direction gets a color; 150 or -150 returns "".
            if ( ! st.Negative && st > new StTime(default(StPrecision), 200))
            {
                color = "Yellow";
            }
            else if (st.Negative && st < new StTime(default(StPrecision), -200))
            {
                color = "Red";
            }

            return color;
        }

        Object IValueConverter.ConvertBack(Object value, Type targetType,Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }


}
