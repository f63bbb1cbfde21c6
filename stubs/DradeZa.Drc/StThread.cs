// Stand-in for the DRC runtime's StThread (DradeZa.Drc): which DRC thread the caller runs on (DrcApp.CurrentStThread).
namespace DradeZa.Drc
{
    public class StThread
    {
        public enum DrcStThreadEnum
        {
            DRC_PROC,
            DRC_BCKG,
            DRC_EXTERN,
        }
    }
}
