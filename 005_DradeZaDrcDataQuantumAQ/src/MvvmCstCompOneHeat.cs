using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using DradeZa.Drc.DataDirectAcces;
namespace DradeZa.Drc.Data.QuantumAQ
{
#region MvvmCstCompOneHeat ref class: Wrapper for Id2sCstCompOneHeat container
/// <summary>
/// Exposes an Id2sCstCompOneHeat as six lazily created wrapper objects held in m_Fields. The slot
/// numbers used by the property getters and by GetVal, SetVal and GetMembInfo must stay the same: 0
/// LaneResults, 1 PoolConfig, 2 HeatId, 3 SortId, 4 HeatStatus, 5 Params.
/// </summary>
public sealed class MvvmCstCompOneHeat : ADrcMvvmObject<Id2sCstCompOneHeat>, IADrcMvvmInternUse
{
    /// <summary>
    /// The static constructor runs CstDrcCategTools.Init once, before the first instance is created
    /// or a static member is used.
    /// </summary>
    static MvvmCstCompOneHeat()
    {
        CstDrcCategTools.Init();
    }

    /// <summary>
    /// Passes 6 to the base, matching the six slots 0 to 5 handled by every switch below; propIndex
    /// is passed on with the parent.
    /// </summary>
    public MvvmCstCompOneHeat(Id2sCstCompOneHeat DataRef, DrcBaseDataWrapper Parent, int propIndex)
        : base(DataRef, 6, Parent, propIndex)
    {
    }

    /// <summary>
    /// Same as the constructor above, but passes -1 as the index into the parent.
    /// </summary>
    public MvvmCstCompOneHeat(Id2sCstCompOneHeat DataRef, DrcBaseDataWrapper Parent) : base(DataRef, 6, Parent, -1)
    {
    }
    
    /// <summary>
    /// Builds a wrapper with no data and no parent; collection and object members then wrap null
    /// until GetVal rebinds them.
    /// </summary>
    public MvvmCstCompOneHeat() : base(null, 6, null, -1)
    {
    }

#region Object:
    /// <summary>
    /// Creates the lane map wrapper on first read and returns the same instance afterwards, so any
    /// bindings to it stay valid.
    /// </summary>
    public DrcMvvmObsMap<ulong, Id2sCstCompOneLane, MvvmCstCompOneLane> LaneResults
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (m_Fields[0] == null)
            {
                Id2sCstCompOneHeat pHeat = m_DrcData;

                // If no data object is bound yet, the map is still created, around a null map, so
                // the slot is never left empty once this getter has run.
                if (pHeat != null)
                {
                    m_Fields[0] = new DrcMvvmObsMap<ulong, Id2sCstCompOneLane, MvvmCstCompOneLane>(pHeat.LaneResults, this, 0);
                }
                else
                {
                    m_Fields[0] = new DrcMvvmObsMap<ulong, Id2sCstCompOneLane, MvvmCstCompOneLane>((IDrcMap<ulong, Id2sCstCompOneLane>)null, this, 0);
                }
            }
            
            // Slot 0 holds only this map type, so the cast holds as long as no other code stores a
            // different wrapper in slot 0.
            return (DrcMvvmObsMap<ulong, Id2sCstCompOneLane, MvvmCstCompOneLane>)(m_Fields[0]);
        }
    }
#endregion

#region Object:
    /// <summary>
    /// Lazily creates the pool configuration wrapper in slot 1, with this object as parent and 1 as
    /// its index.
    /// </summary>
    public MvvmCstPoolConfig PoolConfig
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (m_Fields[1] == null)
            {
                Id2sCstCompOneHeat pHeat = m_DrcData;

                if (pHeat != null)
                {
                    m_Fields[1] = new MvvmCstPoolConfig(pHeat.PoolConfig, this, 1);
                }
                else
                {
                    m_Fields[1] = new MvvmCstPoolConfig((Id2sCstPoolConfig)null, this, 1);
                }
            }
            
            return (MvvmCstPoolConfig)(m_Fields[1]);
        }
    }
#endregion

#region Id2sCstPropSimpleDataWrapper<string> Object:
    /// <summary>
    /// Simple value wrappers take only the parent and slot index. Their value is filled in later by
    /// GetVal, through m_LocalVal.
    /// </summary>
    public DrcSimpleDataWrapper<string> HeatId
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (m_Fields[2] == null)
            {
                m_Fields[2] = new DrcSimpleDataWrapper<string>(this, 2);
            }
            
            return (DrcSimpleDataWrapper<string>)(m_Fields[2]);
        }
    }
#endregion

#region Id2sCstPropSimpleDataWrapper<INT32> Object:
    /// <summary>
    /// Slot 3. GetVal reads SortId and SetVal writes it back, both through m_LocalVal.
    /// </summary>
    public DrcSimpleDataWrapper<int> SortId
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (m_Fields[3] == null)
            {
                m_Fields[3] = new DrcSimpleDataWrapper<int>(this, 3);
            }
            
            return (DrcSimpleDataWrapper<int>)(m_Fields[3]);
        }
    }
#endregion

#region Id2sCstPropSimpleDataWrapper<Drc::Dice::Name> Object:
    /// <summary>
    /// Slot 4 is exposed as an int even though the region header names another type; GetVal and
    /// SetVal copy it as an int.
    /// </summary>
    public DrcSimpleDataWrapper<int> HeatStatus
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (m_Fields[4] == null)
            {
                m_Fields[4] = new DrcSimpleDataWrapper<int>(this, 4);
            }
            
            return (DrcSimpleDataWrapper<int>)(m_Fields[4]);
        }
    }
#endregion

#region Object:
    /// <summary>
    /// Slot 5 wraps the Params map, keyed by string, in the same lazy way as LaneResults.
    /// </summary>
    public DrcMvvmObsMap<string, Id2sCstString, MvvmCstString> Params
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            if (m_Fields[5] == null)
            {
                Id2sCstCompOneHeat pHeat = m_DrcData;

                if (pHeat != null)
                {
                    m_Fields[5] = new DrcMvvmObsMap<string, Id2sCstString, MvvmCstString>(pHeat.Params, this, 5);
                }
                else
                {
                    m_Fields[5] = new DrcMvvmObsMap<string, Id2sCstString, MvvmCstString>((IDrcMap<string, Id2sCstString>)null, this, 5);
                }
            }
            
            return (DrcMvvmObsMap<string, Id2sCstString, MvvmCstString>)(m_Fields[5]);
        }
    }
#endregion

    /// <summary>
    /// Loads the current value for one slot. If the slot is still empty, reading the property only
    /// creates its wrapper. If it exists, the wrapper is rebound to the current m_DrcData. bClear
    /// matters only for the simple values in slots 2 to 4.
    /// </summary>
    void IADrcMvvmInternUse.GetVal(int iPropIndex, [MarshalAs(UnmanagedType.U1)] bool bClear)
    {
        switch(iPropIndex)
        {
          case 0:
            // The local p is never read; the property read only serves to create and store the
            // wrapper.
            if (m_Fields[0] == null)
            {
              DrcMvvmObsMap<ulong, Id2sCstCompOneLane, MvvmCstCompOneLane> p = LaneResults;
            }
            else
            {
              Id2sCstCompOneHeat pHeat = m_DrcData;

              // Rebinding points the existing wrapper at the current LaneResults map, so it
              // follows a change of m_DrcData without being replaced.
              if (pHeat != null)
              {
                  ((DrcMvvmObsMap<ulong, Id2sCstCompOneLane, MvvmCstCompOneLane>)(m_Fields[0])).m_DrcCollection = pHeat.LaneResults;
              }
              else
              {
                  // For an existing collection wrapper, a missing data object is an error rather
                  // than a reset to empty.
                  throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.GetVal (0):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<UInt64, Id2sCstCompOneLane^, MvvmCstCompOneLane^>^  Member: LaneResults\r\n");
              }
            }
            break;
          
          case 1:
            if (m_Fields[1] == null)
            {
              MvvmCstPoolConfig p = PoolConfig;
            }
            else
            {
              Id2sCstCompOneHeat pHeat = m_DrcData;

              // Swaps the data reference inside the existing PoolConfig wrapper instead of
              // creating a new one.
              if (pHeat != null)
              {
                  ((MvvmCstPoolConfig)(m_Fields[1])).m_DrcData = pHeat.PoolConfig;
              }
              else
              {
                  throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.GetVal (1):\r\nNot yet connected to a DRC instance, Type: MvvmCstPoolConfig^  Member: PoolConfig\r\n");
              }
            }
            break;
          
          case 2:
            if (m_Fields[2] == null)
            {
              DrcSimpleDataWrapper<string> p = HeatId;
            }
            else
            {
              Id2sCstCompOneHeat pHeat = m_DrcData;

              // When bClear is true or no data is bound, HeatId falls back to the empty string
              // rather than throwing. For example, GetVal(2, true) sets m_LocalVal to "" even
              // while data is bound.
              if ((pHeat != null) && !bClear)
              {
                  ((DrcSimpleDataWrapper<string>)(m_Fields[2])).m_LocalVal = pHeat.HeatId;
              }
              else
              {
                  ((DrcSimpleDataWrapper<string>)(m_Fields[2])).m_LocalVal = ""; // NULL value
              }
            }
            break;
          
          case 3:
            if (m_Fields[3] == null)
            {
              DrcSimpleDataWrapper<int> p = SortId;
            }
            else
            {
              Id2sCstCompOneHeat pHeat = m_DrcData;

              // The same fallback applies here: with bClear set or no data bound, SortId becomes
              // 0.
              if ((pHeat != null) && !bClear)
              {
                  ((DrcSimpleDataWrapper<int>)(m_Fields[3])).m_LocalVal = pHeat.SortId;
              }
              else
              {
                  ((DrcSimpleDataWrapper<int>)(m_Fields[3])).m_LocalVal = Int32.Parse("0"); // NULL value
              }
            }
            break;
          
          case 4:
            if (m_Fields[4] == null)
            {
              DrcSimpleDataWrapper<int> p = HeatStatus;
            }
            else
            {
              Id2sCstCompOneHeat pHeat = m_DrcData;

              // HeatStatus resets to 0 under the same conditions as SortId.
              if ((pHeat != null) && !bClear)
              {
                  ((DrcSimpleDataWrapper<int>)(m_Fields[4])).m_LocalVal = pHeat.HeatStatus;
              }
              else
              {
                  ((DrcSimpleDataWrapper<int>)(m_Fields[4])).m_LocalVal = Int32.Parse("0"); // NULL value
              }
            }
            break;
          
          case 5:
            if (m_Fields[5] == null)
            {
              DrcMvvmObsMap<string, Id2sCstString, MvvmCstString> p = Params;
            }
            else
            {
              Id2sCstCompOneHeat pHeat = m_DrcData;

              // Mirrors case 0 for the Params map.
              if (pHeat != null)
              {
                  ((DrcMvvmObsMap<string, Id2sCstString, MvvmCstString>)(m_Fields[5])).m_DrcCollection = pHeat.Params;
              }
              else
              {
                  throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.GetVal (5):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<String^, Id2sCstString^, MvvmCstString^>^  Member: Params\r\n");
              }
            }
            break;
          
            
          // Any index outside 0 to 5 is rejected, and the bad index is formatted into the message.
          default:
            {
              throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.GetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
            }
        }
    }

    /// <summary>
    /// Writes one wrapper's m_LocalVal back into m_DrcData. Only the simple values in slots 2 to 4
    /// can be written this way; the map and PoolConfig slots throw.
    /// </summary>
    void IADrcMvvmInternUse.SetVal(int iPropIndex)
    {
        switch(iPropIndex)
        {
          case 0:
            throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.SetVal (0):\r\nInvalid property Type: DrcMvvmObsMap<UInt64, Id2sCstCompOneLane^, MvvmCstCompOneLane^>^  Member: LaneResults\r\n");
          
          case 1:
            throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.SetVal (1):\r\nInvalid property Type: MvvmCstPoolConfig^  Member: PoolConfig\r\n");
          
          case 2:
            // The cast assumes the HeatId wrapper already exists in slot 2, that is, its getter or
            // GetVal has run before this.
            m_DrcData.HeatId = ((DrcSimpleDataWrapper<string>)(m_Fields[2])).m_LocalVal;
            break;
          
          case 3:
            // Copies the wrapper's int back into SortId on the data object.
            m_DrcData.SortId = ((DrcSimpleDataWrapper<int>)(m_Fields[3])).m_LocalVal;
            break;
          
          case 4:
            // Copies the wrapper's int back into HeatStatus on the data object.
            m_DrcData.HeatStatus = ((DrcSimpleDataWrapper<int>)(m_Fields[4])).m_LocalVal;
            break;
          
          case 5:
            // Like LaneResults, Params is replaced only through its wrapper, never assigned as a
            // whole here.
            throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.SetVal (5):\r\nInvalid property Type: DrcMvvmObsMap<String^, Id2sCstString^, MvvmCstString^>^  Member: Params\r\n");
          
            
          // The index range matches GetVal, so the same slot numbers are valid in both methods.
          default:
            {
              throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.SetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
            }
        }
    }

    /// <summary>
    /// Returns fixed metadata for each slot. The name passed in each case matches the property that
    /// owns that slot, so reordering slots means updating all four places.
    /// </summary>
    DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
    {
        DrcMemberInfo Info;
        
        switch (iPropIndex)
        {
          case 0:
            // The numbers and flag given for each member are constants; changing them affects
            // every caller that reads this member info.
            Info = new DrcMemberInfo("LaneResults", 160, 160, true);
            break;
          
          case 1:
            Info = new DrcMemberInfo("PoolConfig", 296, 296, false);
            break;
          
          case 2:
            Info = new DrcMemberInfo("HeatId", 24, 2, true);
            break;
          
          case 3:
            Info = new DrcMemberInfo("SortId", 4, 4, false);
            break;
          
          case 4:
            Info = new DrcMemberInfo("HeatStatus", 4, 4, false);
            break;
          
          case 5:
            Info = new DrcMemberInfo("Params", 132, 132, true);
            break;
          
            
          default:
            {
              throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneHeat<Id2sCstCompOneHeat>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
            }
        }

        // Info is always assigned before this line, because every case sets it and the default
        // case throws.
        return Info;
    }
} // MvvmCstCompOneHeat
#endregion MvvmCstCompOneHeat
} // DradeZa.Drc.Data.QuantumAQ
