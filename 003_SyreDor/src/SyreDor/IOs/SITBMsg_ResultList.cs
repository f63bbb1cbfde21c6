/*
 * Result-list message with code "RL"; Lanes starts as an empty list, while both headers stay null
 * until assigned.
 */
using System;
using System.Collections.Generic;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_ResultList : SITB_MsgBase
  {
    public string Msg { get; set; }

    public EvHeaderElem EvHeader { get; set; }

    public HeatHeaderElem HeatHeader { get; set; }

    public List<LaneElem> Lanes { get; set; } //Live event up to 8

    public SITBMsg_ResultList()
    {
      Msg = "RL";
      Lanes = new List<LaneElem>();
    }
  }
}
