/*
 * Live timing message with code "TK" about one lane. ToString prints code, lane, rank, distance,
 * lap, time, lap time, kind, type and status; it leaves out the relay swimmer, event number, heat
 * number and HeadID.
 */
using System;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_LiveEvent : SITB_MsgBase
  {
    public string Msg { get; set; }
    public int Ln { get; set; }
    public string Rk { get; set; }
    public string Time { get; set; }
    public string Kind { get; set; }
    public string Type { get; set; }
    public string Dist { get; set; }
    public int Lap { get; set; }
    public string LT { get; set; }
    public string Stat { get; set; }
    public string CurrentRelaySwimmer { get; set; }
    public string EventNumber { get; set; }
    public string HeatNumber { get; set; }

    public int HeadID { get; set; }

    public SITBMsg_LiveEvent()
    {
      Msg = "TK";
    }

    public override string ToString()
    {
      return string.Format("{0}: La:{1} Rk:{2} Dist:{3} Lap:{4} Time:{5} LapTime:{6} Kind:{7} Type:{8} Stat:{9}",Msg,Ln,Rk,Dist,Lap,Time,LT,Kind,Type,Stat);
    }
  }
}
