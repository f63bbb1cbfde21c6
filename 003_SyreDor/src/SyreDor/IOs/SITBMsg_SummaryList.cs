/*
 * Summary-list message with code "RS"; Lanes starts empty so lanes can be added directly, while
 * the event and heat headers remain null until set.
 */
using System;
using System.Collections.Generic;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_SummaryList : SITB_MsgBase
  {
    public string Msg { get; set; }

    public EvHeaderElem EvHeader { get; set; }

    public HeatHeaderElem HeatHeader { get; set; }

    public List<LaneElem> Lanes { get; set; } //Live event up to 8

    public SITBMsg_SummaryList()
    {
      Msg = "RS";
      Lanes = new List<LaneElem>();
    }

  }
}
