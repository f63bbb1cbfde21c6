/*
 * Keep-alive message with code "TP", sport "SWM" and version "1.0". DayTime holds local time as
 * HH:mm:ss taken when the object is created, not when it is sent; Src and the TCP fields stay
 * unset until assigned.
 */
using System;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_KeepAlive : SITB_MsgBase
  {
    public string Msg { get; set; }
    public string Sport { get; set; }
    public string Src { get; set; }
    public string Vers { get; set; }
    public string DayTime { get; set; }

    public string TCPIPAddress { get; set; } // IP client address format 123.456.789.10 

    public string TCPMask { get; set; } // IP client mask

    public int TCPPort { get; set; } // IP port 

    public SITBMsg_KeepAlive()
    {
      Msg = "TP";
      Sport = "SWM";
      Vers = "1.0";
      DayTime = DateTime.Now.ToString("HH:mm:ss");
    }

    public override string ToString()
    {
      return Msg + ": Sport:" + Sport + " Source:"+ Src +" Vers:" +Vers + " Time:"+DayTime;
    }
  }
}
