/*
 * Picks the left-lane image for a LaneStatus. Each status sets an image name, and that name is
 * used as the key into FindImageDictionnary.Find. A failed lookup is logged through
 * Misc.LogException and replaced by an empty string, so it does not reach the binding.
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
    public class FirstLaneStatusImageConverterLeft : IValueConverter
    {
        /// <summary>LaneStatus to image converter.</summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return "";
            }

            // The unboxing cast sits outside the try, so a value that is not a LaneStatus throws
            // straight to the binding instead of being logged.
            var valueLaneStatus = (LaneStatus) value;
            var imgName = "";

            // There is no default branch, so a status not listed keeps the empty name, as Finished
            // and FinishedSplit do, and the empty name still goes through the lookup below.
            switch (valueLaneStatus)
            {
                case LaneStatus.WaitingStart:
                    imgName = "OSB";
                    break;

                case LaneStatus.WaitingSplit:
                    imgName = "OCP_BMP";
                    break;

                case LaneStatus.WaitingFinish:
                    imgName = "FINISHFLAGL";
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
                // a fixed 0, and the empty string then stands in for the image.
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
