/*
 * Wraps one lap record (Id2sCstCompOneLap) in lazily created MVVM wrappers held in m_Fields slots
 * 0 to 3: Lap, Time, Rank and SortId. Getters create each wrapper on first access with this object
 * and its slot index. The wrapper later calls GetVal to pull the current value from m_DrcData and
 * SetVal to push a changed int back. Time is the only collection slot, so it is repointed rather
 * than copied and cannot be written back through SetVal. MvvmCstCompOneLane's Laps array uses this
 * type as its item view-model.
 */
using System;
using System.Runtime.InteropServices;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// The 4 given to the base in each constructor matches the four slot indices 0 to 3; keep them
    /// in step when members change.
    /// </summary>
    public sealed class MvvmCstCompOneLap : ADrcMvvmObject<Id2sCstCompOneLap>, IADrcMvvmInternUse
    {
        /// <summary>
        /// Makes the same CstDrcCategTools.Init call as the lane type, run once before this type is
        /// first used.
        /// </summary>
        static MvvmCstCompOneLap()
        {
            CstDrcCategTools.Init();
        }

        public MvvmCstCompOneLap(Id2sCstCompOneLap DataRef, DrcBaseDataWrapper Parent, int propIndex) 
            : base(DataRef, 4, Parent, propIndex)
        {    
        }

        public MvvmCstCompOneLap(Id2sCstCompOneLap DataRef, DrcBaseDataWrapper Parent) 
            : base(DataRef, 4, Parent, - 1)
        {    
        }

        /// <summary>
        /// Passes null data, null parent and index -1. Time then wraps a null array, and once that
        /// wrapper exists, GetVal(1) throws while m_DrcData is still null.
        /// </summary>
        public MvvmCstCompOneLap() 
            : base((Id2sCstCompOneLap)null, 4, (DrcBaseDataWrapper)null, - 1)
        {    
        }

        public DrcSimpleDataWrapper<int> Lap
        {
            get
            {
                if (m_Fields[ 0 ] == null)
                {
                    m_Fields[ 0 ] = new DrcSimpleDataWrapper<int>( (IADrcMvvmInternUse)this, 0, 0u );
                }
                return (DrcSimpleDataWrapper<int>)m_Fields[ 0 ];
            }
        }

        /// <summary>
        /// Slot 1, created once and cached over m_DrcData.Time. The wrapper also receives 0 (from
        /// uint.Parse) and 8 as extra constructor arguments.
        /// </summary>
        public DrcMvvmObsArray1D<uint, MvvmSimpleObsItem<uint>> Time
        {
            get
            {
                if (m_Fields[ 1 ] == null)
                {
                    if (m_DrcData != null)
                    {
                        m_Fields[ 1 ] = new DrcMvvmObsArray1D<uint, MvvmSimpleObsItem<uint>>( m_DrcData.Time, this, 1, uint.Parse( "0" ), 8 );
                    }
                    else
                    {
                        m_Fields[ 1 ] = new DrcMvvmObsArray1D<uint, MvvmSimpleObsItem<uint>>( (IDrcArray1D<uint>)null, this, 1, uint.Parse( "0" ), 8 );
                    }
                }
                return (DrcMvvmObsArray1D<uint, MvvmSimpleObsItem<uint>>)m_Fields[ 1 ];
            }
        }

        public DrcSimpleDataWrapper<int> Rank
        {
            get
            {
                if (m_Fields[ 2 ] == null)
                {
                    m_Fields[ 2 ] = new DrcSimpleDataWrapper<int>( (IADrcMvvmInternUse)this, 2, 0u );
                }
                return (DrcSimpleDataWrapper<int>)m_Fields[ 2 ];
            }
        }

        public DrcSimpleDataWrapper<int> SortId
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

        /// <summary>
        /// Follows the same refresh scheme as the lane type. An empty slot is only created; an
        /// existing int slot copies the data member or resets to 0; Time is repointed at the data's
        /// current array.
        /// </summary>
        void IADrcMvvmInternUse.GetVal(int iPropIndex, [MarshalAs( UnmanagedType.U1 )] bool bClear)
        {
            switch( iPropIndex )
            {
                case 0:
                {
                    if (m_Fields[ 0 ] == null)
                    {
                        _ = Lap;
                    }
                    else
                    {
                        Id2sCstCompOneLap data = m_DrcData;
                        // Example: bound data with Lap 4 and bClear false stores 4, while bClear
                        // true or no data stores 0.
                        if ( data != null && ! bClear )
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 0 ]).m_LocalVal = data.Lap;
                        }
                        else
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 0 ]).m_LocalVal = int.Parse( "0" );
                        }
                    }
                    break;
                }
                case 1:
                {
                    if (m_Fields[ 1 ] == null)
                    {
                        _ = Time;
                    }
                    else
                    {
                        Id2sCstCompOneLap data = m_DrcData;
                        if ( data != null )
                        {
                            ((DrcMvvmObsArray1D<uint, MvvmSimpleObsItem<uint>>)m_Fields[ 1 ]).m_DrcCollection = data.Time;
                        }
                        else
                        {
                            // Time has no default value to reset to, so an existing wrapper
                            // without bound data throws instead.
                            throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLap<Id2sCstCompOneLap>.GetVal (1):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsArray1D<UInt32, MvvmSimpleObsItem<UInt32>^>^  Member: Time\r\n" );
                        }
                    }
                    break;
                }
                case 2:
                {
                    if (m_Fields[ 2 ] == null)
                    {
                        _ = Rank;
                    }
                    else
                    {
                        Id2sCstCompOneLap data = m_DrcData;
                        // Rank follows the same rule: it is copied only when data is bound and
                        // bClear is false, and otherwise set to 0.
                        if ( data != null && ! bClear )
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 2 ]).m_LocalVal = data.Rank;
                        }
                        else
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 2 ]).m_LocalVal = int.Parse( "0" );
                        }
                    }
                    break;
                }
                case 3:
                {
                    if (m_Fields[ 3 ] == null)
                    {
                        _ = SortId;
                    }
                    else
                    {
                        Id2sCstCompOneLap data = m_DrcData;
                        if ( data != null && ! bClear )
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 3 ]).m_LocalVal = data.SortId;
                        }
                        else
                        {
                            ((DrcSimpleDataWrapper<int>)m_Fields[ 3 ]).m_LocalVal = int.Parse( "0" );
                        }
                    }
                    break;
                }
                // Indices outside 0 to 3 throw, with the index as the format argument.
                default:
                {
                    object[] objArray = new object[ 1 ];
                    objArray[ 0 ] = iPropIndex;
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLap<Id2sCstCompOneLap>.GetVal ({0}):\r\nInvalid property index !!!\r\n", objArray );
                }
            }
        }

        /// <summary>
        /// Reads m_Fields and writes through m_DrcData without checks, so the slot's wrapper must
        /// exist and m_DrcData must be set before the call.
        /// </summary>
        void IADrcMvvmInternUse.SetVal(int iPropIndex)
        {
            switch( iPropIndex )
            {
                case 0:
                {
                    m_DrcData.Lap = ((DrcSimpleDataWrapper<int>)m_Fields[ 0 ]).m_LocalVal;
                    break;
                }
                case 1:
                {
                    // Time is a collection and has no single local value to write back.
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLap<Id2sCstCompOneLap>.SetVal (1):\r\nInvalid property Type: DrcMvvmObsArray1D<UInt32, MvvmSimpleObsItem<UInt32>^>^  Member: Time\r\n" );
                }
                case 2:
                {
                    m_DrcData.Rank = ((DrcSimpleDataWrapper<int>)m_Fields[ 2 ]).m_LocalVal;
                    break;
                }
                case 3:
                {
                    m_DrcData.SortId = ((DrcSimpleDataWrapper<int>)m_Fields[ 3 ]).m_LocalVal;
                    break;
                }
                default:
                {
                    object[] objArray = new object[ 1 ];
                    objArray[ 0 ] = iPropIndex;
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLap<Id2sCstCompOneLap>.SetVal ({0}):\r\nInvalid property index !!!\r\n", objArray );
                }
            }
        }

        /// <summary>
        /// Gives the name and fixed figures for each slot, in the same order as the properties.
        /// Only Time differs from the 4, 4 pair used by the int members, and all four flags are
        /// false.
        /// </summary>
        DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
        {
            switch( iPropIndex )
            {
                case 0:
                {
                    return new DrcMemberInfo( "Lap", 4, 4, false);
                }
                case 1:
                {
                    return new DrcMemberInfo( "Time", 32, 4, false);
                }
                case 2:
                {
                    return new DrcMemberInfo( "Rank", 4, 4, false);
                }
                case 3:
                {
                    return new DrcMemberInfo( "SortId", 4, 4, false);
                }
                default:
                {
                    object[] objArray = new object[ 1 ];
                    objArray[ 0 ] = iPropIndex;
                    throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstCompOneLap<Id2sCstCompOneLap>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", objArray );
                }
            }
        }
    }
}
