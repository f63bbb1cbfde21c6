/*
 * Turns a race status into a short translated label for display. Each named status is looked up
 * through TranslateProvider with its own key and a one-letter second argument; Started, for
 * example, uses "RaceStatusStarted" and "S". Null becomes an empty string, any unnamed status
 * value becomes "?", and converting back is not supported.
 */
using System;
using System.Text;

using DradeZa.Drc.Data.QuantumAQ;
using System.Windows.Data;
using System.Globalization;
using DradeZa.Quantum.Translation;

namespace SyreDor.Converters
{
    /// <summary>
    /// converter to display status
    /// </summary>

    public class RaceStatusconverter : IValueConverter
    {
        #region IValueConverter Members

        Object IValueConverter.Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }
            // This unboxing cast throws if value is not a boxed RacesStatus.
            RacesStatus racesStatus = (RacesStatus)value;
            switch (racesStatus)
            {
                case RacesStatus.Idle:
                    return TranslateProvider.GetTranslation("RaceStatusIdle", "I");
                case RacesStatus.WaitingForStart:
                    return TranslateProvider.GetTranslation("RaceStatusWaitingForStart", "W");
                case RacesStatus.Started:
                    return TranslateProvider.GetTranslation("RaceStatusStarted", "S");
                case RacesStatus.Unfinished:
                    return TranslateProvider.GetTranslation("RaceStatusUnFinished", "U");
                case RacesStatus.Finished:
                    return TranslateProvider.GetTranslation("RaceStatusFinished", "F");
                case RacesStatus.Official:
                    return TranslateProvider.GetTranslation("RaceStatusOfficial", "O");
                // Numeric values that match no named RacesStatus member end up here.
                default:
                    return "?";
            }
        }

        Object IValueConverter.ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }


}
