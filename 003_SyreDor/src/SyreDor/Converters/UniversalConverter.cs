/*
 * Reads a '|'-separated converter parameter as a small command language: the first field picks a
 * mode, and the bound value and remaining fields go to one helper. Comparison modes go to a
 * Compare overload chosen by the value's runtime type, then to GetReturnVal, which returns field 1
 * or field 2. The keywords isnull, index, percent, gradient, invert and pc each have their own
 * branch. CompareValueToGradient builds evenly spaced colour stops and relies on the public
 * GetRelativeColor for the blend. Any exception on these paths is caught in Convert and turned
 * into null.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SyreDor.Converters
{
    /// <summary>
    /// Provides a way to apply triggers based on the various type handled by the Compare method.Binding
    /// Use the '|' character as a separator between fields.
    /// Example:
    /// "=This is my string|True|False" - Returns True when the bound string exactly matches "This is my string".
    /// ")This is my string|True|False" - Returns True when the bound string alphabetically follows "This is my string".
    /// "(This is my string|True|False" - Returns True when the bound string alphabetically precedes "This is my string".
    /// ")5|True|False" - Returns True when the bound integer is strictly greater than 5.
    /// ")=5|True|False" - Returns True when the bound integer is greater than or equal to 5.
    /// "IsNull|True|False" - Returns True when the bound object is null.
    /// 
    /// "Percent|5|10|2" - Returns the position of the bound value between 5 and 10 as a percentage, multiplied by 2 (optional, default 1).
    /// </summary>
    public class UniversalConverter : IValueConverter
    {
        #region Public

        /// <summary>Converts value according to the parameter string.</summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null parameter, a null value reaching ToString, a missing field index or a bad
            // colour all end in the catch below, so the binding receives null.
            try
            {
                // Splitting on '|' means no field can itself contain a '|'.
                String[] fields = parameter.ToString().Split('|');
                var count = fields.Count();
                // This test runs before the keyword tests and looks for '=', ')' or '(' anywhere
                // in the first field, not only at its start. A keyword field containing one of
                // those characters is therefore treated as a comparison.
                if ((fields[0].IndexOfAny(new char[] {'=', ')', '('})) >= 0)
                {
                    bool boolResult = false;
                    // Dispatch is on the runtime type. Anything that is not a string, int, double
                    // or bool, such as an enum, is compared by its ToString text, so '=Left|A|B'
                    // matches an enum value named Left.
                    if (value is String)
                        boolResult = this.Compare((String)value, fields);
                    else if (value is int)
                        boolResult = this.Compare((int)value, fields);
                    else if (value is double)
                        boolResult = this.Compare((double)value, fields);
                    else if (value is bool)
                        boolResult = this.Compare((bool)value, fields);
                    else
                        boolResult = this.Compare(value.ToString(), fields);

                    // The result is the raw text of field 1 or field 2; targetType plays no part.
                    return GetReturnVal(boolResult, fields, targetType);

                }
                else if (fields[0].ToLower().StartsWith("isnull"))
                {
                    return GetReturnVal(value == null, fields, targetType);
                }
                else if (fields[0].ToLower().StartsWith("index"))
                {
                    // Keyword tests are case-insensitive prefix matches, so 'INDEX' or 'Indexed'
                    // also select this mode.
                    return CompareIndexedValues(value.ToString(), fields, targetType);
                }
                else if (fields[0].ToLower().StartsWith("percent"))
                {
                    return CompareValueToPercent(value.ToString(), fields, targetType);
                }
                else if (fields[0].ToLower().StartsWith("gradient"))
                {
                    return CompareValueToGradient(value.ToString(), fields, targetType);
                }
                // Invert T/F, right/left, top,bottom
                else if (fields[0].ToLower().StartsWith("invert"))
                {
                    return InvertValue(value, fields, targetType);
                }
                else if (fields[0].ToLower().StartsWith("pc"))
                {
                    return PreparePCValues(value.ToString(), fields, targetType);
                }
                // A first field that matches no mode yields false rather than null.
                return false;
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Flips booleans, Visibility values and a fixed set of words; any other type comes back
        /// unchanged.
        /// </summary>
        private object InvertValue(object value, string[] fields, Type targetType)
        {
            if(value is bool)
            {
                return !(bool)value;
            }
            else if(value is Visibility)
            {
                // Only Visible becomes Collapsed, while both Collapsed and Hidden become Visible.
                return ((Visibility)value) == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
            else if(value is string)
            {
                string stringValue = (string)value;
                // Word matching ignores case, but the results are fixed capitalised words, so
                // 'LEFT' returns 'Right'. 'hidden' maps to 'Visible', and no input maps to
                // 'Hidden'.
                switch(stringValue.ToLower())
                {
                    case "left":
                        return "Right";
                    case "right":
                        return "Left";
                    case "top":
                        return "Bottom";
                    case "bottom":
                        return "Top";
                    case "true":
                        return "False";
                    case "false":
                        return "True";
                    case "visible":
                        return "Collapsed";
                    case "collapsed":
                        return "Visible";
                    case "hidden":
                        return "Visible";
                    default:
                        return stringValue;
                }
            }

            return value;
        }

        /// <summary>
        /// The parameter form is 'Gradient|lower|upper|colour:colour:...'. The bound number's
        /// position between the bounds, clamped to 0..1, is mapped onto colours spread evenly from
        /// offset 0 to offset 1.
        /// </summary>
        private object CompareValueToGradient(string v, string[] fields, Type targetType)
        {
            // Bindign value to compare
            double numberValue;
            // TryParse uses the current culture and sets 0 on failure, so an unparseable value or
            // bound silently counts as 0 here and in the two lines below.
            double.TryParse(v, out numberValue);
            // Lower boundary
            double lowerBoundary;
            double.TryParse(fields[1], out lowerBoundary);
            // Upper boundary
            double upperBoundary;
            double.TryParse(fields[2], out upperBoundary);

            double ratio = 0;

            // Calculate raio/percentage
            if (numberValue <= lowerBoundary)
                ratio = 0;
            else if (numberValue >= upperBoundary)
                ratio = 1;
            else
            {
                // adjust values according to boundaries
                numberValue = numberValue - lowerBoundary; //ex: 42 - 30 = 12
                upperBoundary = upperBoundary - lowerBoundary; //ex:  60-30 = 30

                // calculate percent
                ratio = numberValue / upperBoundary; //ex: 12/30 = .4
            }

            // Get gradient Set
            GradientStopCollection gsc = new GradientStopCollection(3);
            // Each colour is read by ColorConverter, so named colours and '#' hex forms work,
            // while an unreadable colour throws and Convert returns null.
            string[] rStr = fields[3].Split(':');
            // Stops are spaced by 1/(n-1), so three colours sit at 0, 0.5 and 1, putting the first
            // colour at the lower bound and the last at the upper bound.
            double percent = 1.0 / (rStr.Count() - 1);
            double currentpercentage = 0.0;
            for (int i = 0; i < rStr.Count(); i++)
            {
                Color col = (Color)(ColorConverter.ConvertFromString(rStr[i]));
                gsc.Add(new GradientStop(col, currentpercentage));
                currentpercentage += percent;
            }

            // With 'Gradient|30|60|Red:Yellow:Green' and the value 42, the ratio is 0.4. The stops
            // are Red 0, Yellow 0.5 and Green 1, so the result lies 0.4/0.5 = 0.8 of the way from
            // Red to Yellow.
            Color rsult = GetRelativeColor(gsc, ratio);

            // The colour is returned as its string form, not as a Color or a Brush.
            return rsult.ToString();
        }

        /// <summary>
        /// Interpolates every channel linearly between the nearest stops below and above the
        /// offset. If an offset lands exactly on a stop, that stop is used as the lower bracket
        /// and the result equals that stop's colour.
        /// </summary>
        public static Color GetRelativeColor(GradientStopCollection gsc, double offset)
        {
            // The starting brackets are the stops with the smallest and largest offsets, which
            // also act as the result when offset lies at or beyond either end.
            GradientStop gscFirst = gsc.Where(w => w.Offset == gsc.Min(m => m.Offset)).First();
            GradientStop gscLast  = gsc.Where(w => w.Offset == gsc.Max(m => m.Offset)).First();

            foreach (GradientStop gs in gsc)
            {
                // Raises the lower bracket to the highest stop at or below offset. The strict
                // comparisons keep it from landing on the current bracket or on the top stop.
                if (gs.Offset <= offset && gs.Offset > gscFirst.Offset && gs.Offset < gscLast.Offset)
                    gscFirst = gs;

                // Lowers the upper bracket to the lowest stop above offset. Together with the line
                // above, this means the stops need not arrive sorted.
                if (gs.Offset > offset && gs.Offset < gscLast.Offset)
                    gscLast = gs;
            }

            Color color = new Color();
            // All four channels use the same fraction, (offset - lower) / (upper - lower), and
            // blend the scRGB float values (ScA, ScR, ScG, ScB) rather than the 0–255 sRGB bytes.
            color.ScA = (float)(((offset-gscFirst.Offset)*(gscLast.Color.ScA - gscFirst.Color.ScA))/(gscLast.Offset-gscFirst.Offset) + gscFirst.Color.ScA);
            color.ScR = (float)(((offset-gscFirst.Offset)*(gscLast.Color.ScR - gscFirst.Color.ScR))/(gscLast.Offset-gscFirst.Offset) + gscFirst.Color.ScR);
            color.ScG = (float)(((offset-gscFirst.Offset)*(gscLast.Color.ScG - gscFirst.Color.ScG))/(gscLast.Offset-gscFirst.Offset) + gscFirst.Color.ScG);
            color.ScB = (float)(((offset-gscFirst.Offset)*(gscLast.Color.ScB - gscFirst.Color.ScB))/(gscLast.Offset-gscFirst.Offset) + gscFirst.Color.ScB);

            return color;
        }





        /// <summary>
        /// The parameter form is 'Percent|lower|upper|multiplier'. For example, 'Percent|30|60|2'
        /// with the value 42 gives 40 times 2, which is 80. At or below the lower bound the result
        /// is the int 0, and every other case returns a double.
        /// </summary>
        private object CompareValueToPercent(string v, string[] fields, Type targetType)
        {
            // Bindign value to compare
            double numberValue;
            double.TryParse(v, out numberValue);
            // Lower boundary
            double lowerBoundary;
            double.TryParse(fields[1], out lowerBoundary);
            // Upper boundary
            double upperBoundary;
            double.TryParse(fields[2], out upperBoundary);

            // An unparseable multiplier is set to 0 by TryParse, which makes every result 0.
            double multiplier = 1;
            // Optional multiplier
            if (fields.Count() > 3)
                double.TryParse(fields[3], out multiplier);

            // return Min offset
            if (numberValue <= lowerBoundary)
                return 0;

            // return Max offset
            else if (numberValue >= upperBoundary)
                return 100 * multiplier;

            // adjust values according to boundaries
            numberValue = numberValue - lowerBoundary; //ex: 42 - 30 = 12
            upperBoundary = upperBoundary - lowerBoundary; //ex:  60-30 = 30

            // calculate percent
            double percent = (numberValue * 100) / upperBoundary; //ex: 12*100/30 = 40

            // apply multiplier
            percent = percent * multiplier;

            // return value
            return percent;
        }

        /// <summary>
        /// The parameter form is 'Index|default|key:result|...'. The bound text is matched exactly
        /// and case-sensitively against each key from field 2 on, the first match wins, and field 1
        /// is returned when none matches. For example, 'Index|none|1:One|2:Two' with the value 2
        /// gives 'Two'.
        /// </summary>
        private object CompareIndexedValues(string v, string[] fields, Type targetType)
        {
            for (int i = 2; i < fields.Length; i++)
            {
                String[] val = fields[i].Split(':');
                if (val[0] == v)
                {
                    // Only the text between the first and second ':' is returned, so 'a:1:2'
                    // yields '1'. A field without ':' that equals the bound text has no val[1] and
                    // ends in Convert's catch.
                    return val[1];
                }
            }
            return fields[1];
        }



        #endregion

        #region Private

        /// <summary>
        /// Booleans support only '=' equality, as in '=True|A|B', and the parse ignores case. Forms
        /// starting with ')' or '(' always give false.
        /// </summary>
        private bool Compare(bool value, string[] fields)
        {
            bool fieldValue;
            return (fields[0].StartsWith("=") && bool.TryParse(fields[0].Substring(1), out fieldValue) && (value.CompareTo(fieldValue) == 0));
        }

        /// <summary>
        /// A parameter with only two fields makes a false result index past the end, and Convert
        /// turns that into null.
        /// </summary>
        private object GetReturnVal(bool res, string[] fields, Type targetType)
        {
            if (res)
                return fields[1];
            return fields[2];
        }

        /// <summary>
        /// Handles the prefixes ')=', '(=', ')', '(' and '=', meaning greater-or-equal,
        /// less-or-equal, greater, less and equal. The two-character forms must be tested first,
        /// because ')=5' also starts with ')' and its remainder '=5' would not parse. Numbers are
        /// parsed with the current culture.
        /// </summary>
        private bool Compare(double value, string[] fields)
        {
            if (fields[0].StartsWith(")="))
            {
                double fieldValue;
                return double.TryParse(fields[0].Substring(2), out fieldValue) && (value.CompareTo(fieldValue) >= 0);
            }
            else if (fields[0].StartsWith("(="))
            {
                double fieldValue;
                return double.TryParse(fields[0].Substring(2), out fieldValue) && (value.CompareTo(fieldValue) <= 0);
            }
            else if (fields[0].StartsWith(")"))
            {
                // An unparseable bound falls through to the final false.
                double fieldValue;
                if (double.TryParse(fields[0].Substring(1), out fieldValue))
                {
                    return (value.CompareTo(fieldValue) > 0);
                }
            }
            else if (fields[0].StartsWith("("))
            {
                double fieldValue;
                if (double.TryParse(fields[0].Substring(1), out fieldValue))
                {
                    return (value.CompareTo(fieldValue) < 0);
                }
            }
            else
            {
                double fieldValue;
                // Equality is exact on doubles, so '=0.3' does not match a computed 0.1 + 0.2.
                if (fields[0].StartsWith("=") && double.TryParse(fields[0].Substring(1), out fieldValue))
                {
                    return (value.CompareTo(fieldValue) == 0);
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same prefixes and test order as the double overload but parses an int, so a
        /// bound such as ')4.5' fails to parse and yields false for an int value.
        /// </summary>
        private bool Compare(int value, string[] fields)
        {
            if (fields[0].StartsWith(")="))
            {
                int fieldValue;
                return int.TryParse(fields[0].Substring(2), out fieldValue) && (value.CompareTo(fieldValue) >= 0);
            }
            else if (fields[0].StartsWith("(="))
            {
                int fieldValue;
                return int.TryParse(fields[0].Substring(2), out fieldValue) && (value.CompareTo(fieldValue) <= 0);
            }
            else if (fields[0].StartsWith(")"))
            {
                int fieldValue;
                if (int.TryParse(fields[0].Substring(1), out fieldValue))
                {
                    return (value.CompareTo(fieldValue) > 0);
                }
            }
            else if (fields[0].StartsWith("("))
            {
                int fieldValue;
                if (int.TryParse(fields[0].Substring(1), out fieldValue))
                {
                    return (value.CompareTo(fieldValue) < 0);
                }
            }
            else
            {
                int fieldValue;
                if (fields[0].StartsWith("=") && int.TryParse(fields[0].Substring(1), out fieldValue))
                {
                    return (value.CompareTo(fieldValue) == 0);
                }
            }
            return false;
        }

        /// <summary>
        /// string.CompareTo orders by the current culture and is case-sensitive. For example, ')=b'
        /// is true for 'c' and 'b' but false for 'a'.
        /// </summary>
        private bool Compare(string value, string[] fields)
        {
            if (fields[0].StartsWith(")="))
            {
                return value.CompareTo(fields[0].Substring(2)) >= 0;
            }
            else if (fields[0].StartsWith("(="))
            {
                return value.CompareTo(fields[0].Substring(2)) <= 0;
            }
            else if (fields[0].StartsWith(")"))
            {
                return value.CompareTo(fields[0].Substring(1)) > 0;
            }
            else if (fields[0].StartsWith("("))
            {
                return value.CompareTo(fields[0].Substring(1)) < 0;
            }
            else if (fields[0].StartsWith("="))
            {
                return value.CompareTo(fields[0].Substring(1)) == 0;
            }
            return false;
        }


        /// <summary>
        /// The parameter form is 'PC|date|format' or 'PC|time|format'. It returns the current local
        /// date or time as text, so the displayed value changes only when the binding is
        /// re-evaluated.
        /// </summary>
        private object PreparePCValues(string v, string[] fields, Type targetType)
        {
            System.Globalization.CultureInfo culture = null;
            if (fields.Count() > 2)
            {
                // Get culture of current user.
                Type type = typeof(System.Globalization.CultureInfo);
                // When a format field is present, the culture is read by reflection from
                // CultureInfo's non-public static UserDefaultCulture property. Otherwise it stays
                // null, and ToString then uses the current culture.
                PropertyInfo info = type.GetProperty("UserDefaultCulture", BindingFlags.NonPublic | BindingFlags.Static);
                object value = info.GetValue(null, null);
                culture = (System.Globalization.CultureInfo)value;
            }

            if (fields.Count() > 1)
            {
                // Get date
                if (fields[1].ToLower() == "date")
                {
                    // In the default 'd/M/yyyy' pattern, each '/' is replaced by the culture's
                    // date separator.
                    string format;
                    if (fields.Count() > 2)
                        format = fields[2];
                    else
                        format = "d/M/yyyy";
                    return DateTime.Now.ToString(format, culture);
                }
                // Get time
                else if (fields[1].ToLower() == "time")
                {
                    string format;
                    if (fields.Count() > 2)
                        format = fields[2];
                    else
                        format = "T";
                    // 'T' is the chosen culture's standard long-time pattern.
                    return DateTime.Now.ToString(format, culture);
                }
            }

            // A second field other than date or time, or no second field, gives an empty string.
            return "";
        }

        #endregion

        /// <summary>
        /// Conversion is one-way only, so a binding that writes a value back reaches this throw.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
