using System;
using System.Windows;
using System.Windows.Data;
using SyreDor.DataAccess;

namespace SyreDor.Converters
{
    // logic to convert string to a category enum
    // category description must be unique

    public class StringToCategoryEnum:IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Returns the position of the description in the category list of the current meet. When
        /// the description is not found, or the list is empty, it returns 0, which is the same as a
        /// match at the first position.
        /// </summary>
        Object IValueConverter.Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // parameter is category description
            String parameterStr = parameter as String;
            // get current meetGlobalCtx
            // catch the right meet
            var myMeetCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            if (myMeetCtx.CategoriesList.Count != 0)
            {
                //retreive id by comparing categoryDesc
                for (int i = 0; i < myMeetCtx.CategoriesList.Count; i++)
                {
                    // Only the first match counts, so descriptions must be unique for the index to
                    // round-trip.
                    if (myMeetCtx.CategoriesList[i] == parameterStr)
                    {
                        return i;
                    }
                }
            }
            // return default value
            return 0;
        }

        Object IValueConverter.ConvertBack(Object value,Type targetType,Object parameter,System.Globalization.CultureInfo culture)
        {
            //parameter is category Id
            int intParameter = (int)parameter;            
            //get current MeetCtx list
            var myMeetCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            if (myMeetCtx.CategoriesList.Count != 0)
            {
                // An index outside 0..Count-1 gives an empty string instead of throwing.
                if (intParameter >= 0 && (myMeetCtx.CategoriesList.Count - 1) >= intParameter)
                {
                    return myMeetCtx.CategoriesList[intParameter];
                }
            }
            return "";
        }
        #endregion
    }
}
