using System;

namespace SyreDor.IOs
{
  /// <summary>
  /// Pool test report. Every field, including lane and total, is sent as text.
  /// </summary>
  [Serializable]
  public class SITB_PoolTest : SITB_MsgBase
  {
    public string Msg { get; set; }

    public string Contact { get; set; }

    public string Side { get; set; }

    public string Ln { get; set; }

    public string Total { get; set; }

    public string Time { get; set; }

    public SITB_PoolTest()
    {
      Msg = "POOLTEST";
    }
  }
}
