/*
 * Maps a contact kind to the name of a background color for a WPF binding and returns the name as
 * a string; converting back is not supported. A contact with no case below keeps "White", while
 * Invalid becomes "Transparent".
 */
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace SyreDor.Converters
{
    public class ContactToBackGroundConverter : IValueConverter
    {

        #region IValueConverter Membres

        Object IValueConverter.Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // This unboxing cast throws if value is null or is not a boxed Contact.
            Contact contactValue = (Contact)value;

            // This default applies to any contact value that has no case in the switch.
            String color = "White";

                switch (contactValue)
                {
                    case Contact.TouchPad:
                        color = "Yellow";
                        break;
                    case Contact.Platform:
                        color = "Blue";
                        break;
                    case Contact.B1:
                        color = "Red";
                        break;
                    case Contact.B2:
                        color = "MediumvioletRed";
                        break;
                    case Contact.B3:
                        color = "PaleVioletRed";
                        break;
                    case Contact.Invalid:
                        color = "Transparent";
                        break;
                }
            return color;

        }

        Object IValueConverter.ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion


    }
}
