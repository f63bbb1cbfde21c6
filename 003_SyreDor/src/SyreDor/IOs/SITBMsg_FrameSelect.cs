/*
 * Frame-select message with code "FS"; ToString appends the frame number, e.g. frame 3 gives
 * "FS3", and the default constructor uses frame 0.
 */
using System;
using DradeZa.Drc;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_FrameSelect : SITB_MsgBase
  {
    public string Msg { get; set; }
    public string Fr { get; set; }

    public SITBMsg_FrameSelect() : this(0)
    {

    }

    public SITBMsg_FrameSelect(int frameId)
    {
      Msg = "FS";
      Fr = frameId.ToString();
    }

    public override string ToString()
    {
      return Msg + Fr;
    }
  }
}
