// Stand-in for the DRC runtime's StPrecision (DradeZa.Drc): the unit of StTime.Time / SignedTime.
// One value per unit; the other names are the callers' aliases (units read from their arithmetic).
namespace DradeZa.Drc
{
    public enum StPrecision
    {
        // 1 ms (default: new StTime().Now() counts ms; 200 = the 0.2 s backup-delta limit)
        Ms = 0,
        Default = Ms, DefaultStPrecision = Ms, None = Ms, Unknown = Ms, Standard = Ms, NoPrecisionChange = Ms,
        AutomaticPrecision = Ms, Floor = Ms, High = Ms, ResultLine = Ms, StExtendedTime = Ms,
        Milli = Ms, Millis = Ms, MilliSecond = Ms, Millisecond = Ms, Milliseconds = Ms, milliseconds = Ms,
        StMs1 = Ms, mSec0 = Ms, ThsSec = Ms, DayMilli = Ms, Cs1 = Ms, x100 = Ms, Sec = Ms, Second = Ms, SECOND = Ms,

        // 100 µs (exports divide Time by 10 to get ms)
        Us100 = 1,
        Hundredth = Us100, Tenths = Us100, PrecS10 = Us100, S10000 = Us100, _01ms = Us100,

        // 1 µs (timer day times; exports divide Time by 1000 to get ms)
        Us = 2,
        TwoDecimal = Us, Millisec = Us, MilliSec = Us, Thousandth = Us, PrecS1000 = Us, UserMilli = Us, StUs100 = Us,

        // 10 µs
        CenthMs = 3,

        // 1/100 s
        Cs = 4,
        HundredthSecond = Cs, HUNDRETH = Cs, One100Th = Cs, DayHundredth = Cs,

        // 1/10 s
        DeciSec = 5,

        // 1 s
        Seconds = 6,
        Precision1s = Seconds, StSec = Seconds,

        Minute = 7,
        Hours = 8,
        Day = 9,
    }
}
