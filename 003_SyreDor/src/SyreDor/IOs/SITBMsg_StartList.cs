/*
 * Start-list message with code "SL"; Lanes starts empty so lanes can be added directly, while the
 * event and heat headers remain null until set.
 */
using System;
using System.Collections.Generic;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_StartList : SITB_MsgBase
  {
    public string Msg { get; set; }

    public EvHeaderElem EvHeader { get; set; }

    public HeatHeaderElem HeatHeader { get; set; }

    public List<LaneElem> Lanes { get; set; } //Live event up to 8 lanes

    public SITBMsg_StartList()
    {
      Msg = "SL";
      Lanes = new List<LaneElem>();
    }
  }
}
