/*
 * Message with code "RT" holding an StTime formatted with the pattern "~mm:ss.d"; a null time, as
 * the default constructor passes, leaves RT null.
 */
using System;
using DradeZa.Drc;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_RT : SITB_MsgBase
  {
    public string Msg { get; set; }
    public string RT { get; set; }

    public SITBMsg_RT():this(null)
    {

    }

    public SITBMsg_RT(StTime stTime)
    {
      Msg = "RT";
      RT = (object)stTime==null?null:stTime.ToString("~mm:ss.d");
    }


    public override string ToString()
    {
      return Msg + ":" + RT;
    }
  }
}
