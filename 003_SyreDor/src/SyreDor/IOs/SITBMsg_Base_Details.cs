using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SyreDor.IOs
{
  [Serializable]
  public class EvHeaderElem
  {
    public string CompName { get; set; }        // Competition Name
    public string Number { get; set; }          // Event Number
    public string Round { get; set; }           // Round abbreviation
    public int RoundID { get; set; } // RoundID Quantum constant, from 0(series) to 30 Final. Other can be used. for future uses.
    public string Date { get; set; }            // Event Date in DD/MM/YYYY format
    public string Time { get; set; }            // Start Time in HH:mm format
    public string Dist { get; set; }            // Distance (m)
    public string Stroke { get; set; }          // Style
    public string Cat { get; set; }             // Category
    public string ScbTitle { get; set; }        // Title for SCB
    public int Heats { get; set; }              // # of heats
    public int Laps { get; set; }               // # of laps
    public int Swimmers { get; set; }           // # of swimmers
    public List<RecordElem> Records { get; set; }  // If applicable, can be used to transmit more than 1 records, ie relay with and w/o misfires

    public EvHeaderElem()
    {
      Records = new List<RecordElem>();
    }

    /// <summary>
    /// Records must not be null, or this loop throws. Every split must have at least two entries,
    /// since [0] and [1] are read.
    /// </summary>
    public override string ToString()
    {
      var line = new StringBuilder();
      line.Append(CompName);
      line.Append(" ID:");
      line.Append(Number);
      line.Append(" Rnd:");
      line.Append(Round);
      line.Append(" Rndid:");
      line.Append(RoundID);
      line.Append(" Date:");
      line.Append(Date);
      line.Append(" Time:");
      line.Append(Time);
      line.Append(" Dist:");
      line.Append(Dist);
      line.Append(" Stk:");
      line.Append(Stroke);
      line.Append(" Cat:");
      line.Append(Cat);
      line.Append(" Title:");
      line.Append(ScbTitle);
      line.Append(" Hts:");
      line.Append(Heats);
      line.Append(" Lps:");
      line.Append(Laps);
      line.Append(" Swm:");
      line.Append(Swimmers);
      foreach (var r in Records)
      {
        line.AppendLine();
        line.Append("Rec:");
        line.Append(r.Name);
        line.Append(" ");
        line.Append(r.Time);
        line.Append("");
        foreach (var split in r.Splits)
        {
          line.Append("[");
          line.Append(split[0]);
          line.Append(":");
          line.Append(split[1]);
          line.Append("] ");
        }
      }
      return line.ToString();
    }
  }

  [Serializable]
  public class LaneElem
  {
    public int Ln { get; set; }          // Lane#
    public string Rk { get; set; }       // Rank
    public string Name { get; set; }     // Full Name
    public string ScbName { get; set; }  // Name shortened formatted for SCB
    public string Nat { get; set; }      // NOC
    public string Club { get; set; }     // Club
    public string Hcp { get; set; }      // Handicap
    public string Cat { get; set; }      // Category
    public string Born { get; set; }     // YearOfBirth
    public string Time { get; set; }     // Time
    public string Stat { get; set; }     // Status

    /// <summary>
    /// Statusdu probleme (references vers le nager actuel derivee a partir de la liste)
    /// Pour les backup usage dans le Slide Show
    /// </summary>
    public string Note { get; set; }

    /// <summary>
    /// Not created by default, so it stays null unless it is set.
    /// </summary>
    public List<string> Swimmers { get; set; }  // Extra swimmer(s) in a relay event, Quantum will send. CR status will be put at the BEGINNING of this list. CR time will be put in the LaneElem.Time

  }

  [Serializable]
  public class HeatHeaderElem
  {
    public string Number { get; set; }     // Heat #
    public int HeatID { get; set; } // HeatID Quantum constant from 1(Heat 1) to 9 (Heat 9), also 20 (Swim Off), 25(2 SemiFinale), 26(Wild card), 30(Final) . Other can be used. for future uses.
    public string Stat { get; set; }       // Heat status

    public HeatHeaderElem()
    {
     }
  }

  /// <summary>
  /// Each split is a string array that EvHeaderElem.ToString reads as a pair at indices 0 and 1.
  /// </summary>
  [Serializable]
  public class RecordElem
  {
    public string Name { get; set; }
    public string Time { get; set; }
    public List<string[]> Splits { get; set; }

    public RecordElem()
    {
      Splits = new List<string[]>();
    }
  }
}
