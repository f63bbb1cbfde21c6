/*
 * Start message with code "ST"; ToString gives the code, a colon and space, then TS and Type
 * separated by a space.
 */
using System;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_Start : SITB_MsgBase
  {
    public string Msg { get; set; }
    public string TS { get; set; }
    public string Type { get; set; }

    public SITBMsg_Start()
    {
      Msg = "ST";
    }

    public override string ToString()
    {
      return Msg + ": " + TS +" "+Type;
    }
  }
}
