using DradeZa.Drc;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Time members kept in the engine as their signed value and precision, so a record never
    /// shares an StTime instance with a caller.
    /// </summary>
    internal static class D2Store
    {
        internal static StTime GetTime(uint hNode, string csMember)
        {
            StTime time = new StTime();
            time.Precision = (StPrecision)DrcNative.Get(hNode, csMember + ".Precision", (int)time.Precision);
            time.SignedTime1mus = DrcNative.Get(hNode, csMember, 0L);
            return time;
        }

        internal static void SetTime(uint hNode, string csMember, StTime value)
        {
            DrcNative.Set(hNode, csMember + ".Precision", value == null ? (int)new StTime().Precision : (int)value.Precision);
            DrcNative.Set(hNode, csMember, value == null ? 0L : value.SignedTime1mus);
        }
    }
}
