/*
 * Picks the right-lane image for a LaneStatus. The split image matches the left-lane converter,
 * while the start and finish names differ. The chosen name is the key into
 * FindImageDictionnary.Find, and a failed lookup is logged through Misc.LogException and replaced
 * by an empty string instead of reaching the binding.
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
    public class FirstLaneStatusImageConverterRight : IValueConverter
    {
        /// <summary>LaneStatus to image converter.</summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }

            // The unboxing cast sits outside the try, so a value that is not a LaneStatus throws
            // to the binding unlogged.
            var valueLaneStatus = (LaneStatus) value;
            var imgName = "";

            // With no default branch, Finished, FinishedSplit and any unlisted status keep the
            // empty name, and the lookup below still runs with it.
            switch (valueLaneStatus)
            {
                case LaneStatus.WaitingStart:
                    imgName = "OSBM";
                    break;

                case LaneStatus.WaitingSplit:
                    imgName = "OCP_BMP";
                    break;

                case LaneStatus.WaitingFinish:
                    imgName = "FINISHFLAGR";
                    break;

                case LaneStatus.Finished:
                    imgName = "";
                    break;

                case LaneStatus.FinishedSplit:
                    imgName = "";
                    break;
            }

            try
            {
                return FindImageDictionnary.Find[imgName];
            }
            catch (Exception ex)
            {
                // The failure is logged at Error level with this type's name, the method name and
                // a fixed 0, and an empty string is shown instead.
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
