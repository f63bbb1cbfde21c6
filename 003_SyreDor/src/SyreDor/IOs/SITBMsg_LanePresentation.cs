/*
 * Lane-presentation message with code "LP", carrying one lane plus event and heat headers, all
 * null until assigned.
 */
using System;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_LanePresentation : SITB_MsgBase
  {
    public string Msg { get; set; }

    public EvHeaderElem EvHeader { get; set; }

    public HeatHeaderElem HeatHeader { get; set; }

    public LaneElem Lane { get; set; }

    public SITBMsg_LanePresentation()
    {
      Msg = "LP";
    }
  }
}
