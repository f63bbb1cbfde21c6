using System;
using System.Collections.Generic;

namespace SyreDor.IOs
{
  [Serializable]
  public class SITBMsg_Podium : SITB_MsgBase
  {
    public string Msg { get; set; }

    public EvHeaderElem EvHeader { get; set; }

    public HeatHeaderElem HeatHeader { get; set; }

    /// <summary>
    /// VisibleRanks is not created by the constructor and stays null until it is set.
    /// </summary>
    public List<int> VisibleRanks { get; set; } // Release only PlaceId ie only top 3 would be [1,2,3], gold,silver and bronze only = [1,2,3]

    public List<LaneElem> Lanes { get; set; }  //Max 6 lanes Live event, 3 for sidebyside cameras

    /// <summary>
    /// Lanes starts empty. The code does not enforce the lane maximum.
    /// </summary>
    public SITBMsg_Podium()
    {
      Msg = "MC";
      Lanes = new List<LaneElem>();
    }

  }
}
