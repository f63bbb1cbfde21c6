using System;

namespace SyreDor.IOs
{
  /// <summary>
  /// Request for a schedule. The two flags control how much detail is asked for.
  /// </summary>
  [Serializable]
  public class SITBMsg_AskSchedule : SITB_MsgBase
  {
    public string Msg { get; set; }
    public int EventID { get; set; }// Event Number Quantum specific
    public int RoundID { get; set; }// Round ID Quantum specific
    public bool IncludeStartList { get; set; }
    public bool IncludeRecords { get; set; }

    public SITBMsg_AskSchedule()
    {
      Msg = "A1";
    }
  }
}
