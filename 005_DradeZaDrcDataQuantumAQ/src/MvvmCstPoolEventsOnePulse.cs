/*
 * Wraps one Id2sCstPoolEventsOnePulse record as nine typed wrappers (uint, int, StTime and bool)
 * that are created on first use and stored in the base's m_Fields array by property index. GetVal
 * copies one member from the record into its wrapper's m_LocalVal, or resets it to a per-member
 * default, and SetVal copies it back. GetMembInfo describes the member. The properties and all
 * three switches share one index order, 0 SeqID through 8 LapInitial, and any other index throws a
 * DrcKernelException.
 */
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	/// <summary>
	/// The 9 handed to each base constructor equals the number of indices 0 to 8 handled below. A
	/// new member needs this count raised, a property added and a case in each switch.
	/// </summary>
	public sealed class MvvmCstPoolEventsOnePulse : ADrcMvvmObject<Id2sCstPoolEventsOnePulse>, IADrcMvvmInternUse
	{
		/// <summary>
		/// Static constructor, run once before first use of the type, so CstDrcCategTools.Init has
		/// been called before any instance exists.
		/// </summary>
		static MvvmCstPoolEventsOnePulse()
    {
      CstDrcCategTools.Init();
  }

    #region Constructors

    /// <summary>
    /// propIndex records where this object sits within Parent. The two-argument form passes -1, and
    /// the parameterless form also passes null for the record and the parent.
    /// </summary>
    public MvvmCstPoolEventsOnePulse(Id2sCstPoolEventsOnePulse DataRef, DrcBaseDataWrapper Parent, int propIndex) : 
      base(DataRef, 9, Parent, propIndex) 
    {
    }

    public MvvmCstPoolEventsOnePulse(Id2sCstPoolEventsOnePulse DataRef, DrcBaseDataWrapper Parent) : 
      base(DataRef, 9, Parent, -1)
    {
    }
    /// <summary>
    /// With no record, GetVal resets every already created wrapper to its default value.
    /// </summary>
    public MvvmCstPoolEventsOnePulse() : base(null, 9, null, -1) {}
    #endregion

    #region Properties

    /// <summary>
    /// The first read builds a wrapper owned by this object with index 0 and stores it in
    /// m_Fields[0]; later reads return that same instance. Each property below repeats this with
    /// its own index and value type, and the casts in GetVal and SetVal must name the same type
    /// that filled the slot.
    /// </summary>
    public DrcSimpleDataWrapper<uint> SeqID
    {
      get
      {
        if (m_Fields[0] == null)
          m_Fields[0] = new DrcSimpleDataWrapper<uint>(this, 0, 0);

        return (DrcSimpleDataWrapper<uint>)m_Fields[0];
      }
    }

    public DrcSimpleDataWrapper<int> Lap
    {
      get
      {
        if (m_Fields[1] == null)
          m_Fields[1] = new DrcSimpleDataWrapper<int>(this, 1, 0);

        return (DrcSimpleDataWrapper<int>)m_Fields[1];
      }
    }

    public DrcSimpleDataWrapper<int> InputID
    {
      get
      {
        if (m_Fields[2] == null)
          m_Fields[2] = new DrcSimpleDataWrapper<int>(this, 2, 0);

        return (DrcSimpleDataWrapper<int>)m_Fields[2];
      }
    }

    public DrcSimpleDataWrapper<StTime> TimeOfPulse
    {
      get
      {
        if (m_Fields[3] == null)
          m_Fields[3] = new DrcSimpleDataWrapper<StTime>(this, 3, 0);

        return (DrcSimpleDataWrapper<StTime>)m_Fields[3];
      }
    }

    public DrcSimpleDataWrapper<bool> Armed
    {
      get
      {
        if (m_Fields[4] == null)
          m_Fields[4] = new DrcSimpleDataWrapper<bool>(this, 4, 0);

        return (DrcSimpleDataWrapper<bool>)m_Fields[4];
      }
    }

    public DrcSimpleDataWrapper<bool> RealPulse
    {
      get
      {
        if (m_Fields[5] == null)
          m_Fields[5] = new DrcSimpleDataWrapper<bool>(this, 5, 0);

        return (DrcSimpleDataWrapper<bool>)m_Fields[5];
      }
    }

    public DrcSimpleDataWrapper<bool> TfTs
    {
      get
      {
        if (m_Fields[6] == null)
          m_Fields[6] = new DrcSimpleDataWrapper<bool>(this, 6, 0);

        return (DrcSimpleDataWrapper<bool>)m_Fields[6];
      }
    }

    public DrcSimpleDataWrapper<int> Status
    {
      get
      {
        if (m_Fields[7] == null)
          m_Fields[7] = new DrcSimpleDataWrapper<int>(this, 7, 0);

        return (DrcSimpleDataWrapper<int>)m_Fields[7];
      }
    }

    public DrcSimpleDataWrapper<int> LapInitial
    {
      get
      {
        if (m_Fields[8] == null)
          m_Fields[8] = new DrcSimpleDataWrapper<int>(this, 8, 0);

        return (DrcSimpleDataWrapper<int>)m_Fields[8];
      }
    }
    #endregion

    #region Methodes intern d'acces aux membres

    /// <summary>
    /// Reachable only through IADrcMvvmInternUse. bClear, marshalled as one byte across interop,
    /// forces the default value instead of the record's value.
    /// </summary>
    void IADrcMvvmInternUse.GetVal(int iPropIndex, [MarshalAs(UnmanagedType.U1)] bool bClear)
    {
      switch (iPropIndex) 
      {
       case 0: 
        // When the slot is empty, this branch only creates the wrapper through the property and
        // itself copies nothing from the record.
        if (m_Fields[0] == null)
          _ = this.SeqID;
        else
        {
          Id2sCstPoolEventsOnePulse local0 = m_DrcData;
          // Example: a record SeqID of 42 with bClear false gives m_LocalVal 42. bClear true, or
          // no record, gives 0, parsed from "0" on each call.
          if (local0 != null && !bClear)
            ((DrcSimpleDataWrapper<uint>)m_Fields[0]).m_LocalVal = local0.SeqID;
          else
            ((DrcSimpleDataWrapper<uint>)m_Fields[0]).m_LocalVal = uint.Parse("0");
        }
        break;
       case 1: 
        if (m_Fields[1] == null)
          _ = this.Lap;
        else
        {
          Id2sCstPoolEventsOnePulse local1 = m_DrcData;
          if (local1 != null && !bClear)
            ((DrcSimpleDataWrapper<int>)m_Fields[1]).m_LocalVal = local1.Lap;
          else
            ((DrcSimpleDataWrapper<int>)m_Fields[1]).m_LocalVal = int.Parse("0");
        }
        break;
       case 2: 
        if (m_Fields[2] == null)
          _ = this.InputID;
        else
        {
          Id2sCstPoolEventsOnePulse local2 = m_DrcData;
          if (local2 != null && !bClear)
            ((DrcSimpleDataWrapper<int>)m_Fields[2]).m_LocalVal = local2.InputID;
          else
            ((DrcSimpleDataWrapper<int>)m_Fields[2]).m_LocalVal = int.Parse("0");
        }
        break;
       case 3: 
        if (m_Fields[3] == null)
          _ = this.TimeOfPulse;
        else
        {
          Id2sCstPoolEventsOnePulse local3 = m_DrcData;
          // The cleared TimeOfPulse comes from StTime.Parse on a fixed string, so it is computed
          // anew on every reset.
          if (local3 != null && !bClear)
            ((DrcSimpleDataWrapper<StTime>)m_Fields[3]).m_LocalVal = local3.TimeOfPulse;
          else
            ((DrcSimpleDataWrapper<StTime>)m_Fields[3]).m_LocalVal = StTime.Parse("        0.000m");
        }
        break;
       case 4: 
        if (m_Fields[4] == null)
          _ = this.Armed;
        else
        {
          Id2sCstPoolEventsOnePulse local4 = m_DrcData;
          if (local4 != null && !bClear)
            ((DrcSimpleDataWrapper<bool>)m_Fields[4]).m_LocalVal = local4.Armed;
          else
            ((DrcSimpleDataWrapper<bool>)m_Fields[4]).m_LocalVal = bool.Parse("false");
        }
        break;
       case 5: 
        if (m_Fields[5] == null)
          _ = this.RealPulse;
        else
        {
          Id2sCstPoolEventsOnePulse local5 = m_DrcData;
          if (local5 != null && !bClear)
            ((DrcSimpleDataWrapper<bool>)m_Fields[5]).m_LocalVal = local5.RealPulse;
          else
            ((DrcSimpleDataWrapper<bool>)m_Fields[5]).m_LocalVal = bool.Parse("false");
        }
        break;
       case 6: 
        if (m_Fields[6] == null)
          _ = this.TfTs;
        else
        {
          Id2sCstPoolEventsOnePulse local6 = m_DrcData;
          if (local6 != null && !bClear)
            ((DrcSimpleDataWrapper<bool>)m_Fields[6]).m_LocalVal = local6.TfTs;
          else
            ((DrcSimpleDataWrapper<bool>)m_Fields[6]).m_LocalVal = bool.Parse("false");
        }
        break;
       case 7: 
        if (m_Fields[7] == null)
          _ = this.Status;
        else
        {
          Id2sCstPoolEventsOnePulse local7 = m_DrcData;
          if (local7 != null && !bClear)
            ((DrcSimpleDataWrapper<int>)m_Fields[7]).m_LocalVal = local7.Status;
          else
            ((DrcSimpleDataWrapper<int>)m_Fields[7]).m_LocalVal = int.Parse("0");
        }
        break;
       case 8: 
        if (m_Fields[8] == null)
          _ = this.LapInitial;
        else
        {
          Id2sCstPoolEventsOnePulse local8 = m_DrcData;
          // LapInitial is the only member whose cleared value is -1 rather than 0 or false.
          // GetVal(8, true) leaves m_LocalVal at -1, while GetVal(1, true) leaves Lap at 0.
          if (local8 != null && !bClear)
            ((DrcSimpleDataWrapper<int>)m_Fields[8]).m_LocalVal = local8.LapInitial;
          else
            ((DrcSimpleDataWrapper<int>)m_Fields[8]).m_LocalVal = int.Parse("-1");
        }
        break;

      // Indices below 0 or above 8 land here, and the offending index is formatted into the
      // message.
      default :
        throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolEventsOnePulse<Id2sCstPoolEventsOnePulse>.GetVal ({0}):" +
          "\r\nInvalid property index !!!\r\n", iPropIndex);
		  }
    }

    /// <summary>
    /// Copies the wrapper's m_LocalVal into the matching record member. m_DrcData must be set, and
    /// the wrapper must already be created by a property read or GetVal before SetVal is called for
    /// that index, because neither is checked here.
    /// </summary>
    void IADrcMvvmInternUse.SetVal(int iPropIndex)
    {
      switch (iPropIndex) 
      {
       case 0: 
        m_DrcData.SeqID = ((DrcSimpleDataWrapper<uint>)m_Fields[0]).m_LocalVal;
        break;
       case 1: 
        m_DrcData.Lap = ((DrcSimpleDataWrapper<int>)m_Fields[1]).m_LocalVal;
        break;
       case 2: 
        m_DrcData.InputID = ((DrcSimpleDataWrapper<int>)m_Fields[2]).m_LocalVal;
        break;
       case 3: 
        m_DrcData.TimeOfPulse = ((DrcSimpleDataWrapper<StTime>)m_Fields[3]).m_LocalVal;
        break;
       case 4: 
        m_DrcData.Armed = ((DrcSimpleDataWrapper<bool>)m_Fields[4]).m_LocalVal;
        break;
       case 5: 
        m_DrcData.RealPulse = ((DrcSimpleDataWrapper<bool>)m_Fields[5]).m_LocalVal;
        break;
       case 6: 
        m_DrcData.TfTs = ((DrcSimpleDataWrapper<bool>)m_Fields[6]).m_LocalVal;
        break;
       case 7: 
        m_DrcData.Status = ((DrcSimpleDataWrapper<int>)m_Fields[7]).m_LocalVal;
        break;
       case 8: 
        m_DrcData.LapInitial = ((DrcSimpleDataWrapper<int>)m_Fields[8]).m_LocalVal;
        break;

      default :
        throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolEventsOnePulse<Id2sCstPoolEventsOnePulse>.SetVal ({0}):" +
        "\r\nInvalid property index !!!\r\n", iPropIndex);
		  }
    }

    /// <summary>
    /// Returns a fresh DrcMemberInfo per call, naming the member at the index GetVal and SetVal
    /// use. For every member here the two numeric arguments are equal and the last argument is
    /// false.
    /// </summary>
    DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
    {
      switch (iPropIndex) 
      {
       // Case values must match the index each property passes to its wrapper, or the returned
       // name would describe a different member.
       case 0: 
        return new DrcMemberInfo("SeqID", 4, 4, false);

       case 1: 
        return new DrcMemberInfo("Lap", 4, 4, false);

       case 2: 
        return new DrcMemberInfo("InputID", 4, 4, false);

       case 3: 
        return new DrcMemberInfo("TimeOfPulse", 8, 8, false);

       case 4: 
        return new DrcMemberInfo("Armed", 1, 1, false);

       case 5: 
        return new DrcMemberInfo("RealPulse", 1, 1, false);

       case 6: 
        return new DrcMemberInfo("TfTs", 1, 1, false);

       case 7: 
        return new DrcMemberInfo("Status", 4, 4, false);

       case 8: 
        return new DrcMemberInfo("LapInitial", 4, 4, false);

       default :
        throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolEventsOnePulse<Id2sCstPoolEventsOnePulse>.GetMembInfo ({0}):" +
          "\r\nInvalid property index !!!\r\n", iPropIndex);
		  }
    }
    #endregion
	}
}  
