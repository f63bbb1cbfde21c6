/*
 * Exposes one lane record (Id2sCstCompOneLane) as a set of lazily created MVVM wrappers. Each
 * wrapper sits at a fixed slot index in m_Fields, from 0 (Laps) to 6 (LHandicap). The property
 * getters create a wrapper on first access and give it this object plus its slot index; the
 * wrappers then call back through the IADrcMvvmInternUse methods with that index. GetVal pulls the
 * current member value or collection from m_DrcData into the wrapper, SetVal pushes a simple
 * wrapper's local value back into m_DrcData, and GetMembInfo describes each slot. The same index
 * numbering must hold across the getters and all three switch statements.
 */
using System;
using System.Runtime.InteropServices;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// The 7 handed to the base in every constructor matches the seven slot indices 0 to 6 used by
    /// the properties and switches below, so keep the two in step when members are added or
    /// removed.
    /// </summary>
    public sealed class MvvmCstCompOneLane : ADrcMvvmObject<Id2sCstCompOneLane>, IADrcMvvmInternUse
    {
        /// <summary>
        /// Runs CstDrcCategTools.Init once, before the first instance of this type is created or
        /// any of its static members is used.
        /// </summary>
        static MvvmCstCompOneLane()
        {
            CstDrcCategTools.Init();
        }

        /// <summary>
        /// Binds to DataRef under Parent and forwards propIndex to the base unchanged.
        /// </summary>
        public MvvmCstCompOneLane(Id2sCstCompOneLane DataRef, DrcBaseDataWrapper Parent, int propIndex) 
            : base(DataRef, 7, Parent, propIndex)
        {    
        }

        /// <summary>
        /// Same binding as the three-argument form, but passes -1 as the property index.
        /// </summary>
        public MvvmCstCompOneLane(Id2sCstCompOneLane DataRef, DrcBaseDataWrapper Parent) 
            : base(DataRef, 7, Parent, - 1)
        {    
        }

        /// <summary>
        /// Passes null data, null parent and index -1, so collection getters build wrappers over a
        /// null collection, and a later GetVal on an existing collection slot throws while
        /// m_DrcData stays null.
        /// </summary>
        public MvvmCstCompOneLane() 
            : base((Id2sCstCompOneLane)null, 7, (DrcBaseDataWrapper)null, - 1)
        {    
        }

        /// <summary>
        /// Slot 0, built on first read and then cached. The wrapper wraps m_DrcData.Laps as it is
        /// at that moment; later GetVal(0) calls repoint it at the current collection.
        /// </summary>
        public DrcMvvmObsArray<Id2sCstCompOneLap, MvvmCstCompOneLap> Laps
        {
            get
            {
                if (m_Fields[ 0 ] == null)
                {
                    if (m_DrcData != null)
                    {
                        m_Fields[ 0 ] = new DrcMvvmObsArray<Id2sCstCompOneLap, MvvmCstCompOneLap>( m_DrcData.Laps, this, 0 );
                    }
                    else
                    {
                        // Without bound data the wrapper is still created, over a null array, so
                        // this property never returns null.
                        m_Fields[ 0 ] = new DrcMvvmObsArray<Id2sCstCompOneLap, MvvmCstCompOneLap>( (IDrcArray<Id2sCstCompOneLap>)null, this, 0 );
                    }
                }
                return (DrcMvvmObsArray<Id2sCstCompOneLap, MvvmCstCompOneLap>)m_Fields[ 0 ];
            }
        }

        /// <summary>
        /// Slot 1. Simple int wrappers are created with only this object and their slot index; the
        /// value itself moves through GetVal and SetVal by that index.
        /// </summary>
        public DrcSimpleDataWrapper<int> CurrentLap
        {
            get
            {
                if (m_Fields[ 1 ] == null)
                {
                    m_Fields[ 1 ] = new DrcSimpleDataWrapper<int>( (IADrcMvvmInternUse)this, 1, 0u );
                }
                return (DrcSimpleDataWrapper<int>)m_Fields[ 1 ];
            }
        }

        public DrcMvvmObsMap<ulong, Id2sCstCompetitorsIds, MvvmCstCompetitorsIds> CompetitorId
        {
            get
            {
                if (m_Fields[ 2 ] == null)
                {
                    if (m_DrcData != null)
                    {
                        m_Fields[ 2 ] = new DrcMvvmObsMap<ulong, Id2sCstCompetitorsIds, MvvmCstCompetitorsIds>( m_DrcData.CompetitorId, this, 2 );
                    }
                    else
                    {
                        m_Fields[ 2 ] = new DrcMvvmObsMap<ulong, Id2sCstCompetitorsIds, MvvmCstCompetitorsIds>( (IDrcMap<ulong, Id2sCstCompetitorsIds>)null, this, 2 );
                    }
                }
                return (DrcMvvmObsMap<ulong, Id2sCstCompetitorsIds, MvvmCstCompetitorsIds>)m_Fields[ 2 ];
            }
        }

        /// <summary>
        /// Slot 3. Unlike the other int slots, GetVal resets it to -1 rather than 0 when cleared or
        /// unbound.
        /// </summary>
        public DrcSimpleDataWrapper<int> Lane
        {
            get
            {
                if (m_Fields[ 3 ] == null)
                {
                    m_Fields[ 3 ] = new DrcSimpleDataWrapper<int>( (IADrcMvvmInternUse)this, 3, 0u );
                }
                return (DrcSimpleDataWrapper<int>)m_Fields[ 3 ];
            }
        }

        public DrcSimpleDataWrapper<int> SortId
        {
            get
            {
                if (m_Fields[ 4 ] == null)
                {
                    m_Fields[ 4 ] = new DrcSimpleDataWrapper<int>( (IADrcMvvmInternUse)this, 4, 0u );
                }
                return (DrcSimpleDataWrapper<int>)m_Fields[ 4 ];
            }
        }

        public DrcSimpleDataWrapper<int> StatusId
        {
            get
            {
                if (m_Fields[ 5 ] == null)
                {
                    m_Fields[ 5 ] = new DrcSimpleDataWrapper<int>( (IADrcMvvmInternUse)this, 5, 0u );
                }
                return (DrcSimpleDataWrapper<int>)m_Fields[ 5 ];
            }
        }

        /// <summary>
        /// Slot 6, the only string member; when cleared or unbound its value becomes the empty
        /// string.
        /// </summary>
        public DrcSimpleDataWrapper<string> LHandicap
        {
            get
            {
                if (m_Fields[ 6 ] == null)
                {
                    m_Fields[ 6 ] = new DrcSimpleDataWrapper<string>( (IADrcMvvmInternUse)this, 6, 0u );
                }
                return (DrcSimpleDataWrapper<string>)m_Fields[ 6 ];
            }
        }

        /// <summary>
        /// Refreshes the wrapper at iPropIndex from m_DrcData. If the slot is still empty, it only
        /// reads the property, which creates the wrapper, and loads nothing further here.
        /// Otherwise, simple slots copy the data member into m_LocalVal and collection slots
        /// repoint m_DrcCollection at the data's current collection.
        /// </summary>
        void IADrcMvvmInternUse.GetVal(int iPropIndex, [MarshalAs( UnmanagedType.U1 )] bool bClear)
        {
            switch( iPropIndex )
            {
                case 0:
                {
                    if (m_Fields[ 0 ] == null)
                    {
                        _ = Laps;
                    }
                    else
                    {
                        // Reads m_DrcData once into a local so the null check and the use below
                        // see the same reference.
                        Id2sCstCompOneLane data = m_DrcData;
                        if ( data != null )
                        {
                            ((DrcMvvmObsArray<Id2sCstCompOneLap, MvvmCstCompOneLap>)m_Fields[ 0 ]).m_DrcCollection = data.Laps;
                        }
                        else
                        {
                            // Collection slots have no default to fall back to, so an existing
                            // Laps wrapper with no bound data is an error rather than a reset.
                            throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLane<Id2sCstCompOneLane>.GetVal (0):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsArray<Id2sCstCompOneLap^, MvvmCstCompOneLap^>^  Member: Laps\r\n" );
                        }
                    }
                    break;
                }
                case 1:
                {
                    if (m_Fields[ 1 ] == null)
                    {
                        _ = CurrentLap;
                    }
                    else
                    {
                        Id2sCstCompOneLane data = m_DrcData;
                        // bClear forces the default even when data is bound. Example: with
                        // data.CurrentLap at 3, GetVal(1, false) stores 3, while GetVal(1, true)
                        // stores 0.
                        if ( data != null && ! bClear )
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 1 ]).m_LocalVal = data.CurrentLap;
                        }
                        else
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 1 ]).m_LocalVal = int.Parse( "0" );
                        }
                    }
                    break;
                }
                case 2:
                {
                    if (m_Fields[ 2 ] == null)
                    {
                        _ = CompetitorId;
                    }
                    else
                    {
                        Id2sCstCompOneLane data = m_DrcData;
                        if ( data != null )
                        {
                            ((DrcMvvmObsMap<ulong, Id2sCstCompetitorsIds, MvvmCstCompetitorsIds>)m_Fields[ 2 ]).m_DrcCollection = data.CompetitorId;
                        }
                        else
                        {
                            throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLane<Id2sCstCompOneLane>.GetVal (2):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<UInt64, Id2sCstCompetitorsIds^, MvvmCstCompetitorsIds^>^  Member: CompetitorId\r\n" );
                        }
                    }
                    break;
                }
                case 3:
                {
                    if (m_Fields[ 3 ] == null)
                    {
                        _ = Lane;
                    }
                    else
                    {
                        Id2sCstCompOneLane data = m_DrcData;
                        // For Lane the default is -1. GetVal(3, true), or any call on an unbound
                        // object, leaves m_LocalVal at -1, while bound data with Lane 2 and bClear
                        // false gives 2.
                        if ( data != null && ! bClear )
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 3 ]).m_LocalVal = data.Lane;
                        }
                        else
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 3 ]).m_LocalVal = int.Parse( "-1" );
                        }
                    }
                    break;
                }
                case 4:
                {
                    if (m_Fields[ 4 ] == null)
                    {
                        _ = SortId;
                    }
                    else
                    {
                        Id2sCstCompOneLane data = m_DrcData;
                        if ( data != null && ! bClear )
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 4 ]).m_LocalVal = data.SortId;
                        }
                        else
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 4 ]).m_LocalVal = int.Parse( "0" );
                        }
                    }
                    break;
                }
                case 5:
                {
                    if (m_Fields[ 5 ] == null)
                    {
                        _ = StatusId;
                    }
                    else
                    {
                        Id2sCstCompOneLane data = m_DrcData;
                        if ( data != null && ! bClear )
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 5 ]).m_LocalVal = data.StatusId;
                        }
                        else
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 5 ]).m_LocalVal = int.Parse( "0" );
                        }
                    }
                    break;
                }
                case 6:
                {
                    if (m_Fields[ 6 ] == null)
                    {
                        _ = LHandicap;
                    }
                    else
                    {
                        Id2sCstCompOneLane data = m_DrcData;
                        // The same copy-or-reset rule applies to the string slot: bound data with
                        // bClear false copies LHandicap, and anything else stores "".
                        if ( data != null && ! bClear )
                        {
                            ((DrcSimpleDataWrapper<string>)m_Fields[ 6 ]).m_LocalVal = data.LHandicap;
                        }
                        else
                        {
                            ((DrcSimpleDataWrapper<string>)m_Fields[ 6 ]).m_LocalVal = "";
                        }
                    }
                    break;
                }
                // Any index outside 0 to 6 throws, passing the index as the single format
                // argument; GetVal(7, false) reports 7.
                default:
                {
                    object[] objArray = new object[ 1 ];
                    objArray[ 0 ] = iPropIndex;
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLane<Id2sCstCompOneLane>.GetVal ({0}):\r\nInvalid property index !!!\r\n", objArray );
                }
            }
        }

        /// <summary>
        /// Copies the wrapper at iPropIndex back into m_DrcData. It reads the slot directly without
        /// creating it and writes through m_DrcData, so the wrapper must already exist and the
        /// object must be bound before the call.
        /// </summary>
        void IADrcMvvmInternUse.SetVal(int iPropIndex)
        {
            switch( iPropIndex )
            {
                // Collection members have no single local value to write back, so Laps here and
                // CompetitorId below both throw.
                case 0:
                {
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLane<Id2sCstCompOneLane>.SetVal (0):\r\nInvalid property Type: DrcMvvmObsArray<Id2sCstCompOneLap^, MvvmCstCompOneLap^>^  Member: Laps\r\n" );
                }
                case 1:
                {
                    m_DrcData.CurrentLap = ((DrcSimpleDataWrapper<int>)m_Fields[ 1 ]).m_LocalVal;
                    break;
                }
                case 2:
                {
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLane<Id2sCstCompOneLane>.SetVal (2):\r\nInvalid property Type: DrcMvvmObsMap<UInt64, Id2sCstCompetitorsIds^, MvvmCstCompetitorsIds^>^  Member: CompetitorId\r\n" );
                }
                case 3:
                {
                    m_DrcData.Lane = ((DrcSimpleDataWrapper<int>)m_Fields[ 3 ]).m_LocalVal;
                    break;
                }
                case 4:
                {
                    m_DrcData.SortId = ((DrcSimpleDataWrapper<int>)m_Fields[ 4 ]).m_LocalVal;
                    break;
                }
                case 5:
                {
                    m_DrcData.StatusId = ((DrcSimpleDataWrapper<int>)m_Fields[ 5 ]).m_LocalVal;
                    break;
                }
                case 6:
                {
                    m_DrcData.LHandicap = ((DrcSimpleDataWrapper<string>)m_Fields[ 6 ]).m_LocalVal;
                    break;
                }
                default:
                {
                    object[] objArray = new object[ 1 ];
                    objArray[ 0 ] = iPropIndex;
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLane<Id2sCstCompOneLane>.SetVal ({0}):\r\nInvalid property index !!!\r\n", objArray );
                }
            }
        }

        /// <summary>
        /// Returns the name and fixed figures for each slot, in the same index order as the
        /// properties. The trailing flag is true for Laps, CompetitorId and LHandicap, and false
        /// for the int members.
        /// </summary>
        DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
        {
            switch( iPropIndex )
            {
                case 0:
                {
                    return new DrcMemberInfo( "Laps", 44, 44, true);
                }
                case 1:
                {
                    return new DrcMemberInfo( "CurrentLap", 4, 4, false);
                }
                case 2:
                {
                    return new DrcMemberInfo( "CompetitorId", 4, 4, true);
                }
                case 3:
                {
                    return new DrcMemberInfo( "Lane", 4, 4, false);
                }
                case 4:
                {
                    return new DrcMemberInfo( "SortId", 4, 4, false);
                }
                case 5:
                {
                    return new DrcMemberInfo( "StatusId", 4, 4, false);
                }
                case 6:
                {
                    return new DrcMemberInfo( "LHandicap", 24, 2, true);
                }
                default:
                {
                    object[] objArray = new object[ 1 ];
                    objArray[ 0 ] = iPropIndex;
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLane<Id2sCstCompOneLane>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", objArray );
                }
            }
        }
    }
}
