// Stand-in for the DRC runtime's StTime (DradeZa.Drc): a signed time held as a magnitude in 100 ns ticks plus a
// sign. Precision is the unit of Time / SignedTime and of the value constructors; SignedTime1mus is always in µs.
// Format letters (case-insensitive): h, m, s = hours, minutes, seconds (the first field holds the total, repeats
// give the width); after '.', each letter is one more fraction digit (dcm... = 1/10, 1/100, 1/1000 ...), truncated;
// the leading zeros are written as blanks (kept after an upper-case first letter), or dropped with '~'; other
// characters are copied. ToString() / Parse use "  <seconds>.<digits><unit>".
using System;
using System.Globalization;
using System.Text;

namespace DradeZa.Drc
{
    public class StTime : IFormattable, IComparable
    {
        private const long TicksPerSecond = 10000000L;
        private const long TicksPerDay = 86400L * TicksPerSecond;
        private const string UnitLetters = "mqxwcdsnhj";

        private long m_Ticks;
        private bool m_Negative;

        public StTime() : this(StPrecision.Ms) { }
        public StTime(int precision) : this((StPrecision)precision) { }
        public StTime(StPrecision precision) { Precision = precision; }
        public StTime(int precision, long value) : this((StPrecision)precision, value) { }
        public StTime(StPrecision precision, long value) : this(precision) { SignedTime = value; }
        public StTime(int precision, string text) : this((StPrecision)precision, text, null) { }
        public StTime(StPrecision precision, string text) : this(precision, text, null) { }
        public StTime(int precision, string text, string errorMsg) : this((StPrecision)precision, text, errorMsg) { }
        public StTime(StPrecision precision, string text, string errorMsg) : this(precision) { FromString(text, errorMsg); }

        public StPrecision Precision { get; set; }

        /// <summary>Magnitude in Precision units; a negative value also sets Negative.</summary>
        public long Time
        {
            get { return m_Ticks / Unit(Precision); }
            set
            {
                m_Ticks = Math.Abs(value) * Unit(Precision);
                if (value < 0) m_Negative = true;
            }
        }

        public long SignedTime
        {
            get { return SignedTicks / Unit(Precision); }
            set { SignedTicks = value * Unit(Precision); }
        }

        public long SignedTime1mus
        {
            get { return SignedTicks / 10; }
            set { SignedTicks = value * 10; }
        }

        public bool Negative
        {
            get { return m_Negative && m_Ticks != 0; }
            set { m_Negative = value; }
        }

        public StTime As24HoursDay
        {
            get { return new StTime(Precision) { SignedTicks = (SignedTicks % TicksPerDay + TicksPerDay) % TicksPerDay }; }
        }

        private long SignedTicks
        {
            get { return m_Negative ? -m_Ticks : m_Ticks; }
            set
            {
                m_Negative = value < 0;
                m_Ticks = Math.Abs(value);
            }
        }

        /// <summary>Sets this time to the PC's time of day and returns it in Precision units.</summary>
        public long Now()
        {
            SignedTicks = DateTime.Now.TimeOfDay.Ticks;
            return Time;
        }

        public void Subtract(long value)
        {
            SignedTicks -= value * Unit(Precision);
        }

        public DateTime ToDateTime()
        {
            return DateTime.Today.AddTicks(SignedTicks);
        }

        /// <summary>The same time in the same Precision, its magnitude brought to a multiple of the given precision.</summary>
        public StTime Round(StRoundMode mode, StPrecision precision)
        {
            long q = Unit(precision);
            long n = m_Ticks / q, r = m_Ticks % q;
            if ((mode == StRoundMode.P && 2 * r >= q)
                || (mode == StRoundMode.ToNearestEvenIfEqual && (2 * r > q || (2 * r == q && n % 2 != 0))))
                n++;
            return new StTime(Precision) { m_Ticks = n * q, m_Negative = m_Negative };
        }

        public bool FromString(string text, string errorMsg = null)
        {
            long ticks;
            int digits;
            StPrecision? unit;
            if (!TryParseText(text, out ticks, out digits, out unit))
            {
                if (!string.IsNullOrEmpty(errorMsg))
                    DrcApp.Log("{0} : '{1}'", errorMsg, text);
                return false;
            }
            long u = Unit(Precision);
            SignedTicks = ticks / u * u;
            return true;
        }

        /// <summary>Reads ToString()'s form or a time text; without a unit letter the precision follows the digits given.</summary>
        public static StTime Parse(string text)
        {
            long ticks;
            int digits;
            StPrecision? unit;
            if (!TryParseText(text, out ticks, out digits, out unit))
                throw new FormatException("Wrong time format: '" + text + "'");
            var prec = unit ?? (digits <= 3 ? StPrecision.Ms : digits == 4 ? StPrecision.Us100 : digits == 5 ? StPrecision.CenthMs : StPrecision.Us);
            return new StTime(prec) { SignedTicks = ticks };
        }

        public int CompareTo(StTime other)
        {
            return ReferenceEquals(other, null) ? 1 : SignedTicks.CompareTo(other.SignedTicks);
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as StTime);
        }

        public override bool Equals(object obj)
        {
            var t = obj as StTime;
            return !ReferenceEquals(t, null) && t.SignedTicks == SignedTicks;
        }

        public override int GetHashCode()
        {
            return SignedTicks.GetHashCode();
        }

        public override string ToString()
        {
            int digits = Digits(Precision);
            long sec = m_Ticks / TicksPerSecond;
            string s = (Negative ? "-" : "") + sec.ToString(CultureInfo.InvariantCulture);
            if (digits > 0)
                s += "." + Fraction(digits);
            return s.PadLeft(13) + UnitLetters[Index(Precision)];
        }

        public string ToString(string format)
        {
            if (string.IsNullOrEmpty(format) || format == "G")
                return ToString();
            bool suppress = format.IndexOf('~') >= 0;
            string fmt = format.Replace("~", "");
            bool hasH = false, hasM = false;
            int dot = fmt.IndexOf('.');
            string intPart = (dot < 0 ? fmt : fmt.Substring(0, dot)).ToLowerInvariant();
            hasH = intPart.IndexOf('h') >= 0;
            hasM = intPart.IndexOf('m') >= 0;

            long sec = m_Ticks / TicksPerSecond;
            var sb = new StringBuilder();
            for (int i = 0; i < fmt.Length;)
            {
                char c = char.ToLowerInvariant(fmt[i]);
                int run = 1;
                if (i > dot && dot >= 0 && char.IsLetter(c))
                {
                    while (i + run < fmt.Length && char.IsLetter(fmt[i + run])) run++;
                    sb.Append(Fraction(run));
                }
                else if (c == 'h' || c == 'm' || c == 's')
                {
                    while (i + run < fmt.Length && char.ToLowerInvariant(fmt[i + run]) == c) run++;
                    long v = c == 'h' ? sec / 3600 : c == 'm' ? (hasH ? sec / 60 % 60 : sec / 60) : (hasH || hasM ? sec % 60 : sec);
                    sb.Append(v.ToString(CultureInfo.InvariantCulture).PadLeft(run, '0'));
                }
                else
                    sb.Append(fmt[i]);
                i += run;
            }

            // The leading zeros and their separators, up to the digit before '.', are dropped with '~', blanked after a
            // lower-case first field ("hh:mm:ss.d") and kept after an upper-case one ("HH:MM:SS" writes 00:00:03).
            string s = sb.ToString();
            int k = 0;
            if (suppress || (fmt.Length > 0 && char.IsLower(fmt[0])))
                while (k + 1 < s.Length && (s[k] == '0' || s[k] == ':' || s[k] == ' ') && s[k + 1] != '.')
                    k++;
            s = suppress ? s.Substring(k) : new string(' ', k) + s.Substring(k);
            return s.Insert(suppress ? 0 : k, Negative ? "-" : "");
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return ToString(format);
        }

        public static StTime operator +(StTime a, StTime b)
        {
            return new StTime(Prec(a, b)) { SignedTicks = Ticks(a) + Ticks(b) };
        }

        public static StTime operator -(StTime a, StTime b)
        {
            return new StTime(Prec(a, b)) { SignedTicks = Ticks(a) - Ticks(b) };
        }

        /// <summary>Adds a count of 100 ns ticks (10000000 = 1 s).</summary>
        public static StTime operator +(StTime a, long ticks)
        {
            return new StTime(Prec(a, null)) { SignedTicks = Ticks(a) + ticks };
        }

        public static bool operator ==(StTime a, StTime b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);
            return a.SignedTicks == b.SignedTicks;
        }

        public static bool operator !=(StTime a, StTime b) { return !(a == b); }
        public static bool operator <(StTime a, StTime b) { return Compare(a, b) < 0; }
        public static bool operator >(StTime a, StTime b) { return Compare(a, b) > 0; }
        public static bool operator <=(StTime a, StTime b) { return Compare(a, b) <= 0; }
        public static bool operator >=(StTime a, StTime b) { return Compare(a, b) >= 0; }

        private static int Compare(StTime a, StTime b)
        {
            return ReferenceEquals(a, null) ? (ReferenceEquals(b, null) ? 0 : -1) : a.CompareTo(b);
        }

        private static long Ticks(StTime t) { return ReferenceEquals(t, null) ? 0 : t.SignedTicks; }

        private static StPrecision Prec(StTime a, StTime b)
        {
            return !ReferenceEquals(a, null) ? a.Precision : !ReferenceEquals(b, null) ? b.Precision : StPrecision.Ms;
        }

        private string Fraction(int digits)
        {
            long frac = m_Ticks % TicksPerSecond;
            string f = frac.ToString("0000000", CultureInfo.InvariantCulture);
            return digits <= 7 ? f.Substring(0, digits) : f.PadRight(digits, '0');
        }

        private static readonly long[] s_Units = { 10000L, 1000L, 10L, 100L, 100000L, 1000000L, TicksPerSecond, 60 * TicksPerSecond, 3600 * TicksPerSecond, TicksPerDay };
        private static readonly int[] s_Digits = { 3, 4, 6, 5, 2, 1, 0, 0, 0, 0 };

        private static int Index(StPrecision p) { return (int)p >= 0 && (int)p < s_Units.Length ? (int)p : 0; }
        private static long Unit(StPrecision p) { return s_Units[Index(p)]; }
        private static int Digits(StPrecision p) { return s_Digits[Index(p)]; }

        // [-|+][[h:]m:]s[.fraction][unit letter]; with a higher field, minutes and seconds stay below 60.
        private static bool TryParseText(string text, out long ticks, out int digits, out StPrecision? unit)
        {
            ticks = 0;
            digits = 0;
            unit = null;
            string s = (text ?? "").Trim();
            if (s.Length > 0 && char.IsLetter(s[s.Length - 1]))
            {
                int u = UnitLetters.IndexOf(s[s.Length - 1]);
                if (u < 0) return false;
                unit = (StPrecision)u;
                s = s.Substring(0, s.Length - 1);
            }
            bool neg = s.StartsWith("-");
            if (neg || s.StartsWith("+"))
                s = s.Substring(1);
            string frac = "";
            int dot = s.IndexOf('.');
            if (dot >= 0)
            {
                frac = s.Substring(dot + 1);
                s = s.Substring(0, dot);
                if (s.Length == 0) s = "0";
            }
            string[] parts = s.Split(':');
            if (parts.Length > 3 || !AllDigits(frac))
                return false;
            long total = 0;
            for (int i = 0; i < parts.Length; i++)
            {
                long v;
                if (parts[i].Length == 0 || !AllDigits(parts[i]) || !long.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out v))
                    return false;
                if (i > 0 && v >= 60)
                    return false;
                total = total * 60 + v;
            }
            digits = frac.Length;
            string f7 = frac.Length > 7 ? frac.Substring(0, 7) : frac.PadRight(7, '0');
            ticks = total * TicksPerSecond + long.Parse(f7, CultureInfo.InvariantCulture);
            if (neg) ticks = -ticks;
            return true;
        }

        private static bool AllDigits(string s)
        {
            foreach (char c in s)
                if (c < '0' || c > '9') return false;
            return true;
        }
    }
}
