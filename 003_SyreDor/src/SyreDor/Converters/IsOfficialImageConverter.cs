/*
 * Shows the official-pulse image for one pulse record. Pulses of type Manual, Burel or BureLap
 * share the "OFFICIAL" key of FindImageDictionnary.Find, and every other type keeps the empty
 * name. Failed lookups are logged and shown as an empty string.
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
    public class IsOfficialImageConverter : IValueConverter
    {
        /// <summary>Pulse type to official image converter.</summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as MvvmExtCstPoolEventsOnePulse;
            // A value that is not an MvvmExtCstPoolEventsOnePulse, or a pulse whose time is 0,
            // returns an empty string before PulseType is read or any lookup runs.
            if (data == null || data.TimeOfPulse.Value.Time == 0)
            {
                return "";
            }

            var imgName = "";

            switch (data.PulseType)
            {
                case P_Type.Manual:
                case P_Type.Burel:
                case P_Type.BureLap:
                    imgName = "OFFICIAL";
                    break;

                default:
                    imgName = "";
                    break;
            }

            try
            {
                return FindImageDictionnary.Find[imgName];
            }
            catch (Exception ex)
            {
                // The failure is logged at Error level with this type's name and the method name,
                // and the empty string replaces the image.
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
