/*
 * Custom formatter that pads, cuts or wraps text when a value is formatted through it. The format
 * letter picks the mode, and the digits after it give the width. Formats that match no mode fall
 * back to the value's own IFormattable formatting.
 */
using System;

namespace SyreDor.Converters {
    public sealed class StringTruncateFormatInfo : IFormatProvider, ICustomFormatter {
        /// <summary>
        /// Returning this for ICustomFormatter is what makes String.Format hand each item to Format
        /// below.
        /// </summary>
        public object GetFormat(Type formatType) {
            if (typeof(ICustomFormatter).Equals(formatType))
                return this;
            return null;
        }

        public string Format(string format, object objarg, IFormatProvider formatProvider) {
            if (objarg == null)
                throw new ArgumentNullException("arg");

            // Every mode works on the normalized ToString text of the value.
            var arg = objarg.ToString().Normalize();

            if (format != null && arg != null) {
                string normFormat = (format.Trim().ToLower());
                if (normFormat.StartsWith("m")) {
                    // "m3" on "abcdef" gives "abc", and shorter text is returned unchanged. A
                    // letter with no digits makes Convert.ToInt32 throw.
                    int m = Convert.ToInt32(normFormat.Substring(1));
                    if (arg != null && arg.Length > m) {
                        return arg.Substring(0, m);
                    } else {
                        return arg;
                    }
                } else if (normFormat.StartsWith("l")) {
                    int m = Convert.ToInt32(normFormat.Substring(1));
                    // Fixed width, aligned left: "l5" turns "ab" into "ab   " and "abcdefg" into
                    // "abcde".
                    return arg.PadRight(m).Substring(0, m);
                } else if (normFormat.StartsWith("r")) {
                    int m = Convert.ToInt32(normFormat.Substring(1));
                    var txt = arg;
                    txt = txt.Trim();
                    int index = txt.Length;
                    if (index > m) {
                        // Text is trimmed first, then either the rightmost m characters are kept
                        // or it is padded on the left: "r3" turns "abcdef" into "def".
                        return txt.Substring(index - m, m);
                    } else {
                        return txt.PadLeft( m);
                    }
                } else if (normFormat.StartsWith("c")) {  // centré
                    int m = Convert.ToInt32(normFormat.Substring(1));
                    var txt = arg;
                    txt = txt.Trim();
                    // A positive index is the number of extra characters, and a negative one is
                    // the amount of padding needed.
                    int index = txt.Length - m;
                    if (index > 0) {
                        // Too long: "c4" on "abcdefgh" gives index 4, so it cuts at 2 and returns
                        // "cdef".
                        return txt.Substring(index / 2, m);
                    } else {
                        // Too short: "c6" on "ab" gives index -4, PadLeft(4) makes "  ab", and
                        // PadRight(6) makes "  ab  ".
                        return txt.PadLeft( m + index / 2).PadRight( m);
                    }
                } else if (normFormat.StartsWith("f")) { // format on {}                    
                    // This mode reads the untrimmed, original-case format, so braces and text in
                    // the pattern are kept as written. For example, "f?({0})" gives "(x)" for "x"
                    // and "" for blank text.
                    var normF = format.Substring(1);
                    
                    if (normF.StartsWith("?")) { // test si non empty then format
                        if (string.IsNullOrWhiteSpace(arg)) {
                            return "";
                        }
                        normF = normF.Substring(1);
                        return String.Format(normF, arg);
                    } else {
                        return String.Format(normF, arg);
                    }
                }
            }

            // Reached by a null format or a letter with no mode.
            if (objarg is IFormattable) {
                return ((IFormattable)objarg).ToString(format, formatProvider);
            } else {
                return arg.ToString();
            }
            
        }
    }
}
