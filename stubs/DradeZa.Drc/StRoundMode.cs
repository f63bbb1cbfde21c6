// Stand-in for the DRC runtime's StRoundMode (DradeZa.Drc): how StTime.Round quantizes a time.
namespace DradeZa.Drc
{
    public enum StRoundMode
    {
        // Truncates towards zero (swimming rule); also the default and Auto.
        Down = 0,
        Auto = Down,
        // To the nearest multiple, a half going away from zero.
        P = 1,
        // To the nearest multiple, a half going to the even multiple.
        ToNearestEvenIfEqual = 2,
    }
}
