using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreDor.IOs
{
  /// <summary>
  /// Events starts empty, not null.
  /// </summary>
  [Serializable]
  public class SITBMsg_Schedule : SITB_MsgBase
  {
    public string Msg { get; set; }

    public List<ScheduleElem> Events { get; set; }

    public SITBMsg_Schedule()
    {
      Msg = "SC";
      Events = new List<ScheduleElem>();
    }
  }

  /// <summary>
  /// Each event carries its records and heats. Both lists are created empty.
  /// </summary>
  [Serializable]
  public class ScheduleElem
  {
    public int EventID { get; set; }// Event Number Quantum specific

    public int Order { get; set; }// Order in the Schedule, can be different from event number

    public int RoundID { get; set; }// Round ID Quantum specific

    public string RoundText { get; set; }// Round text.

    public string StartTime { get; set; }// Start Time in HH:mm format

    public int Distance { get; set; }//  Distance

    public string DistanceName { get; set; }//  Distance string

    /// <summary>
    /// The code does not check this against the listed values.
    /// </summary>
    public int RelaySwimmer { get; set; }//  0 - Individual, 1 - 1X50 relays, 4 - 4X50m relays

    public int StyleId { get; set; }//  1=Free1=Back2=Breast3=Fly4=Medley5=free+med 100m6=Med/free200m7=Med300m8=ObstacleSprint9=Misc10=Ski11=OpenH2O

    public string StyleName { get; set; }//  1=Free1=Back2=Breast3=Fly4=Medley5=free+med 100m6=Med/free200m7=Med300m8=ObstacleSprint9=Misc10=Ski11=OpenH2O

    public int CategoryID { get; set; }// Category Quantum specific, > code constant !

    public string CategoryName { get; set; }// Category text string

    public bool StartInWater { get; set; }

    public List<RecordElem> Records { get; set; }

    public List<HeatElem> Heats { get; set; }// Heats, can be more than 1

    public ScheduleElem()
    {
      Records = new List<RecordElem>();
      Heats = new List<HeatElem>();
    }
  }

  /// <summary>
  /// HeatNumber is display text, HeatID the numeric id, and Order the position inside the event.
  /// </summary>
  [Serializable]
  public class HeatElem
  {
    public string HeatNumber { get; set; }     // Heat text

    public int HeatID { get; set; }// Heat Quantum specific

    public int Order { get; set; }// Order in the Event, can be different from HeatId

    public List<StartListElem> StartList { get; set; }

    public HeatElem()
    {
      StartList = new List<StartListElem>();
    }
  }

  /// <summary>
  /// RelayCompetitors starts empty and stays empty for individual events.
  /// </summary>
  [Serializable]
  public class StartListElem
  {
    public int Lane { get; set; }// Lane#
    public string Name { get; set; }// Swimmer name
    public int CompetitorID { get; set; }// CompetitorID
    public string Nation { get; set; }// NOC
    public string Club { get; set; }// Club
    public int Birthyear { get; set; }// Birthyear
    public int CategoryID { get; set; } // CategoryID Quantum specific, must be a variation of the Code Constant nch* 100
    public string CategoryName { get; set; }// Category Name
    public string Handicap { get; set; }// Handicap

    public List<RelayCompetitor> RelayCompetitors { get; set; }  // Only Relay Swimmers.

    public StartListElem()
    {
      RelayCompetitors = new List<RelayCompetitor>();
    }
  }

  [Serializable]
  public class RelayCompetitor
  {
    public int Order { get; set; }// Order in Relay
    public string Name { get; set; }// Swimmer name
    public int CompetitorID { get; set; }
    public string Nation { get; set; }//  NOC
    public string Club { get; set; }//  Club
    public int Birthyear { get; set; }//  Birthyear
    public int CategoryID { get; set; } // CategoryIDs of relay swimmers *** Not currently implemented in Swimming ***
    public string CategoryName { get; set; }//  CategoryName of relay swimmers *** Not currently implemented in Swimming ***
    public string Handicap { get; set; }//  Handicap
  }
}
