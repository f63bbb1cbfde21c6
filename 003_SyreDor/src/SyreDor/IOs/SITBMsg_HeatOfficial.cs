/*
 * Heat-official message with code "HO"; its event header, heat header and Lanes all start null and
 * must be assigned before use.
 */
using System;
using System.Collections.Generic;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_HeatOfficial : SITB_MsgBase
  {
    public string Msg { get; set; }

    public EvHeaderElem EvHeader { get; set; }

    public HeatHeaderElem HeatHeader { get; set; }

    public List<LaneElem> Lanes { get; set; }

    public SITBMsg_HeatOfficial()
    {
      Msg = "HO";
    }
  }
}
