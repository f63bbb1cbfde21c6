/*
 * Maps a CompetitorStatus, not a lane status, to a status image. DNS, DNF and DSQ each have their
 * own key in FindImageDictionnary.Find, while OK keeps the empty name. A failed lookup is logged
 * and shown as an empty string.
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
    public class LaneStatusConverter : IValueConverter
    {
        /// <summary>CompetitorStatus to image converter.</summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }

            // The unboxing cast is outside the try, so a value of another type throws to the
            // binding without being logged.
            var valueCompetitorStatus = (CompetitorStatus) value;
            var imgName = "";

            // A status not listed here also keeps the empty name, and in either case that empty
            // name still goes through the lookup below.
            switch (valueCompetitorStatus)
            {
                case CompetitorStatus.OK:
                    imgName = "";
                    break;

                case CompetitorStatus.DNS:
                    imgName = "ISDNS";
                    break;

                case CompetitorStatus.DNF:
                    imgName = "ISDNF";
                    break;

                case CompetitorStatus.DSQ:
                    imgName = "ISDSQ";
                    break;
            }

            try
            {
                return FindImageDictionnary.Find[imgName];
            }
            catch (Exception ex)
            {
                // The failure is logged at Error level with this type's name, the method name and
                // a fixed 0, and an empty string stands in for the image.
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
