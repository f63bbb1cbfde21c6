/*
 * Chooses an image for one pulse record from its contact type. TouchPad, Platform and the three B
 * contacts map to keys in FindImageDictionnary.Find, with B1, B2 and B3 sharing one key. Failed
 * lookups are logged and shown as an empty string.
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
    public class NullImageConverter : IValueConverter
    {
        /// <summary>Pulse contact type to image converter.</summary>
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as MvvmExtCstPoolEventsOnePulse;
            // Non-pulse values and pulses whose time is 0 return an empty string before
            // ContactType is read.
            if (data == null || data.TimeOfPulse.Value.Time == 0)
            {
                return "";
            }

            string imgName = "";

            // ContactType.Value is read outside the try, so any exception from it reaches the
            // binding unlogged.
            var valueContact = data.ContactType.Value;
            switch (valueContact)
            {
                case Contact.TouchPad:
                    imgName = "OCP_BMP";
                    break;

                case Contact.Platform:
                    imgName = "OSB_BMP";
                    break;

                case Contact.B1:
                    imgName = "OIT_BMP";
                    break;

                case Contact.B2:
                    imgName = "OIT_BMP";
                    break;

                case Contact.B3:
                    imgName = "OIT_BMP";
                    break;

                // Start, Backup and Invalid leave the name empty, as does any contact not listed,
                // and the lookup below still runs with that empty name.
                case Contact.Start:
                    break;

                case Contact.Backup:
                    break;

                case Contact.Invalid:
                    break;
            }

            try
            {
                return FindImageDictionnary.Find[imgName];
            }
            catch (Exception ex)
            {
                // The failure is logged at Error level with this type's name and the method name,
                // and an empty string replaces the image.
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
