/*
 * Plain settable flags and a lap number for printing lap information, with no logic of their own.
 */
namespace SyreDor.Print
{
    public class PrintLapInfo
    {
        public bool IsReactionTime { get; set; }
        public bool IsRelay { get; set; }
        public int heatLap { get; set; }
        public bool IsHeader { get; set; }
    }
}
