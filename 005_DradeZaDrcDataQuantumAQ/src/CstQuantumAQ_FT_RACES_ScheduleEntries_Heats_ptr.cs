/*
 * Exposes parts of a schedule entry's heats, held in an unmanaged
 * CstQuantumAQFT_RACESScheduleEntries struct, as managed collections and members. Each type keeps
 * the raw struct pointer next to its managed owner and relies on the base class's m_Indexs array
 * of index handles. GetDeep reports a fixed nesting level, and GetHandleOrIndex and
 * SetHandleOrIndex read or conditionally rewrite the stored positions by depth. The handle-based
 * collections walk a linked sequence through Head and Next. The lap-time collection walks an
 * integer range, optionally backwards. Both write the current position back to the collection
 * while enumerating.
 */
#pragma warning disable 659
using System;
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;

#pragma warning disable 169
#pragma warning disable 660, 661, 168, 414

namespace DradeZa.Drc.Data.QuantumAQ
{

    #region D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes

    /// <summary>
    /// Content an indexer of <see cref="Id2sCstPoolConfigOneLane"/>
    /// </summary>
    internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes : DrcIndexsHandle, IDrcHandleFixInternUse
        , IDrcMap<ulong, Id2sCstPoolConfigOneLane>, IDrcMvvmObsInternUse<MvvmCstPoolConfigOneLane>
    {
        /// <summary>
        /// Managed owner of the schedule entry, stored next to the raw pointer; the constructor
        /// sets both and nothing in this class reassigns them.
        /// </summary>
        internal    D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;
        /// <summary>
        /// Raw pointer into the unmanaged schedule-entry struct; it is only meaningful while that
        /// memory stays in place, which this class does not manage.
        /// </summary>
        internal unsafe CstQuantumAQFT_RACESScheduleEntries * m_pObj;
        /// <summary>
        /// Handle of the element an enumerator is on. Every enumerator of this collection writes it
        /// on each MoveNext, so it reflects whichever enumerator moved last. It is 0 before any
        /// walk and after a walk runs off the end.
        /// </summary>
        internal uint                               m_hPosIEnum;

        /// <summary>
        /// Stores both views of the data and clears the enumeration position, then hands Parent and
        /// this handle to the base class's NewIndexs.
        /// </summary>
        public unsafe D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent)
        {
            m_pObj = pObj;  m_pObjM = pObjM;
            m_hPosIEnum = 0; NewIndexs(Parent, this);
        }
        /// <summary>
        /// A ulong argument selects this key overload. An integer literal such as 5 converts better
        /// to uint, so it resolves to the position indexer instead; pass a key as 5UL.
        /// </summary>
        public virtual Id2sCstPoolConfigOneLane this[ulong lwKey]
        { get { return GetItem(lwKey); }
            set 
            {

            }
        }

        /// <summary>
        /// hPosM is a handle of the kind Head and Next produce; the enumerator's Current reaches
        /// elements through this overload.
        /// </summary>
        public virtual Id2sCstPoolConfigOneLane this[uint hPosM]
        { get { return GetItem(hPosM); }
            set 
            {
            
            }
        }

        public virtual MvvmCstPoolConfigOneLane GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
        {
            // i1 is a uint, so this[i1] binds to the position indexer and must be a handle, not a
            // key; i2 to i4 are ignored.
            return new MvvmCstPoolConfigOneLane(this[i1], parent);
        }

        /// <summary>
        /// Returns the handle last stored by an enumerator's MoveNext rather than computing
        /// anything.
        /// </summary>
        public virtual uint     IEnumCurrentPos { get { return m_hPosIEnum; } }

        /// <summary>
        /// Owner is  <see cref="D2oQuantumAQ_FT_RACES_ScheduleEntries" />
        /// </summary>
        public virtual int      GetDeep() 
        {
            // Fixed level 2 for lanes, one deeper than the pool-configuration member, which
            // reports 1.
            return 2; 
        }

        /// <summary>
        /// Returns slot 1 to 4 of the index handle stored at position deep in m_Indexs. A null
        /// array, a deep not below its length, or any other index gives 0. For example, deep 2 on
        /// an array of length 2 returns 0.
        /// </summary>
        public virtual uint     GetHandleOrIndex(int deep, int index)
        {
            DrcIndexsHandle [] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1) return pT[deep].m_iI1;
                if (index == 2) return pT[deep].m_iI2;
                if (index == 3) return pT[deep].m_iI3;
                if (index == 4) return pT[deep].m_iI4;
            }
            return 0;
        }

        /// <summary>
        /// Compare-and-set: the slot changes only if it still holds oldValue, so a caller working
        /// from an outdated value leaves a newer position intact. Example: if the slot holds 7, (…,
        /// 7, 9) writes 9 and (…, 5, 9) does nothing. A null array, an out-of-range depth or an
        /// index outside 1 to 4 changes nothing and reports nothing.
        /// </summary>
        public virtual void     SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
        {
            DrcIndexsHandle[] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1)
                {
                    if (pT[deep].m_iI1 != oldValue) return;
                    pT[deep].m_iI1 = newValue;
                }
                else if (index == 2)
                {
                    if (pT[deep].m_iI2 != oldValue) return;
                    pT[deep].m_iI2 = newValue;
                }
                else    if (index == 3)
                {
                    if (pT[deep].m_iI3 != oldValue) return;
                    pT[deep].m_iI3 = newValue;
                }
                else if (index == 4)
                {
                    if (pT[deep].m_iI4 != oldValue) return;
                    pT[deep].m_iI4 = newValue;
                }
            }
        }

        //==============================================================================
        #region IEnumerator implementation
        class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes_Enumerator : System.Collections.Generic.IEnumerator<Id2sCstPoolConfigOneLane>
        {
            /// <summary>
            /// uint.MaxValue means not started, 0 means finished, and any other value is the
            /// current handle.
            /// </summary>
            uint                            m_hPosM;
            D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes    m_Coll;

            public D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes_Enumerator
                (D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes Coll) {
            // Reset runs here so a new enumerator starts in the not-started state.
            m_Coll = Coll; Reset(); }
            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // The first call starts from Head, and later calls follow Next from the current
                // handle. Example: Head gives 4, Next(4) gives 9 and Next(9) gives 0, so the walk
                // yields 4 and 9, then false. An empty sequence, where Head returns 0, ends at
                // once.
                uint u = m_hPosM;
                if (u == uint.MaxValue)
                {
                    u = m_Coll.Head();
                    m_hPosM = u;   
                    // Mirrors each step into the collection so its IEnumCurrentPos can report it.
                    m_Coll.m_hPosIEnum = u;
                }
                else if (u > 0)
                {
                    u = m_Coll.Next(u); 
                    m_hPosM = u; 
                    m_Coll.m_hPosIEnum = u;   
                }
                return u != 0;
            }
            /// <summary>
            /// Restores only the sentinel; the collection's m_hPosIEnum keeps its last value until
            /// the next MoveNext.
            /// </summary>
            public virtual void Reset()      
            { m_hPosM = uint.MaxValue; }
            /// <summary>
            /// Resolves the stored handle through the uint indexer; it is meant to be read after
            /// MoveNext returned true.
            /// </summary>
            public virtual Id2sCstPoolConfigOneLane Current
            {  get { return m_Coll[m_hPosM]; } }
            object System.Collections.IEnumerator.Current
            {  get { return m_Coll[m_hPosM]; } }
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            { }
            /// <summary>
            /// The protected overload is empty, so disposing releases nothing and only suppresses
            /// finalization.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        #endregion
        //==============================================================================
        #region IEnumerable implementation
        public virtual System.Collections.Generic.IEnumerator<Id2sCstPoolConfigOneLane> GetEnumerator()
        {  return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes_Enumerator(this); }
        /// <summary>
        /// Each call returns a fresh enumerator with its own position, but all of them share this
        /// collection's m_hPosIEnum.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes_Enumerator(this); }
        #endregion
        //==============================================================================
    }
    #endregion

    //==============================================================================
    #region D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig

    internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig : DrcIndexsList, IDrcHandleFixInternUse
        , IDrcObjInternal,        System.IEquatable<Id2sCstPoolConfig>, Id2sCstPoolConfig
    {
        /// <summary>
        /// Managed owner and raw struct pointer, kept as in the lane collection.
        /// </summary>
        internal    D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;
        internal unsafe CstQuantumAQFT_RACESScheduleEntries * m_pObj;

        /// <summary>
        /// Count kept by the base list in m_NbMember.
        /// </summary>
        public virtual int NbMember { get { return m_NbMember; } }

        /// <summary>
        /// Always 0, unlike the other member types here, which read a stored index.
        /// </summary>
        public virtual uint IEnumCurrentPos { get { return 0; } }

        /// <summary>
        /// Compares with ==, so the result follows whatever equality that operator gives for these
        /// operands.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool Equals(Id2sCstPoolConfig other)
        { return this == other;    }

        /// <summary>
        /// Owner is  <see cref="CstQuantumAQFT_RACESScheduleEntries" />
        /// </summary>
        public virtual int      GetDeep() 
        {
            // Level 1, the shallowest of the types here; the lane collection beneath it reports 2.
            return 1; 
        }

        /// <summary>
        /// Same lookup rule as the lane collection: slot 1 to 4 at depth deep, or 0 when the array,
        /// depth or slot number does not fit.
        /// </summary>
        public virtual uint     GetHandleOrIndex(int deep, int index)
        {
            DrcIndexsHandle [] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1) return pT[deep].m_iI1;
                if (index == 2) return pT[deep].m_iI2;
                if (index == 3) return pT[deep].m_iI3;
                if (index == 4) return pT[deep].m_iI4;
            }
            return 0;
        }

        /// <summary>
        /// Same compare-and-set rule: a slot changes only when it still equals oldValue.
        /// </summary>
        public virtual void     SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
        {
            DrcIndexsHandle[] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1)
                {
                    if (pT[deep].m_iI1 != oldValue) return;
                    pT[deep].m_iI1 = newValue;
                }
                else if (index == 2)
                {
                    if (pT[deep].m_iI2 != oldValue) return;
                    pT[deep].m_iI2 = newValue;
                }
                else    if (index == 3)
                {
                    if (pT[deep].m_iI3 != oldValue) return;
                    pT[deep].m_iI3 = newValue;
                }
                else if (index == 4)
                {
                    if (pT[deep].m_iI4 != oldValue) return;
                    pT[deep].m_iI4 = newValue;
                }
            }
        }
    }
    #endregion
    //==============================================================================
    #region D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId

    internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId : DrcIndexsList, IDrcHandleFixInternUse
        , IDrcObjInternal, System.IEquatable<Id2sCstCompetitorsIds>, Id2sCstCompetitorsIds
    {
        /// <summary>
        /// Managed owner and raw struct pointer for the schedule entry, set elsewhere in this
        /// partial class.
        /// </summary>
        internal    D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;
        internal unsafe CstQuantumAQFT_RACESScheduleEntries * m_pObj;

        public virtual int NbMember { get { return m_NbMember; } }

        /// <summary>
        /// Reads slot 1 of the handle at depth 3, in line with GetDeep's 3; m_Indexs must hold at
        /// least four entries for this read.
        /// </summary>
        public virtual uint IEnumCurrentPos {  get { return m_Indexs[3].m_iI1; } }

        /// <summary>
        /// Equality goes through ==, as for the pool-configuration member.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool Equals(Id2sCstCompetitorsIds other)
        { return this == other;    }

        /// <summary>
        /// Owner is  <see cref="CstQuantumAQFT_RACESScheduleEntries" />
        /// </summary>
        public virtual int      GetDeep() 
        {
            // Level 3, the same as the matching handle collection and the lap member.
            return 3; 
        }

        /// <summary>
        /// Returns 0 for a null array, a depth past the end or a slot number outside 1 to 4.
        /// </summary>
        public virtual uint     GetHandleOrIndex(int deep, int index)
        {
            DrcIndexsHandle [] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1) return pT[deep].m_iI1;
                if (index == 2) return pT[deep].m_iI2;
                if (index == 3) return pT[deep].m_iI3;
                if (index == 4) return pT[deep].m_iI4;
            }
            return 0;
        }

        /// <summary>
        /// Writes newValue only where the slot still holds oldValue; mismatches and bad arguments
        /// are ignored.
        /// </summary>
        public virtual void     SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
        {
            DrcIndexsHandle[] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1)
                {
                    if (pT[deep].m_iI1 != oldValue) return;
                    pT[deep].m_iI1 = newValue;
                }
                else if (index == 2)
                {
                    if (pT[deep].m_iI2 != oldValue) return;
                    pT[deep].m_iI2 = newValue;
                }
                else    if (index == 3)
                {
                    if (pT[deep].m_iI3 != oldValue) return;
                    pT[deep].m_iI3 = newValue;
                }
                else if (index == 4)
                {
                    if (pT[deep].m_iI4 != oldValue) return;
                    pT[deep].m_iI4 = newValue;
                }
            }
        }
    }
    #endregion
    //==============================================================================    
    #region D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId

    internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId : DrcIndexsHandle, IDrcHandleFixInternUse
        , IDrcMap<ulong, Id2sCstCompetitorsIds>, IDrcMvvmObsInternUse<MvvmCstCompetitorsIds>
    {
        internal    D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;
        internal unsafe CstQuantumAQFT_RACESScheduleEntries * m_pObj;
        /// <summary>
        /// Enumeration handle shared by every enumerator of this collection, 0 before any walk and
        /// after one ends.
        /// </summary>
        internal uint                               m_hPosIEnum;

        /// <summary>
        /// Same set-up as the lane collection: both data views, a cleared position, then
        /// registration with Parent through NewIndexs.
        /// </summary>
        public unsafe D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent)
        {
            m_pObj = pObj;  m_pObjM = pObjM;
            m_hPosIEnum = 0; NewIndexs(Parent, this);
        }
        /// <summary>
        /// Key overload; a plain integer literal resolves to the uint position indexer, so keys
        /// must be ulong.
        /// </summary>
        public virtual Id2sCstCompetitorsIds this[ulong lwKey]
        { get { return GetItem(lwKey); }
            set 
            {

            }
        }

        /// <summary>
        /// Position overload used by Current and by GetMvvmInstance.
        /// </summary>
        public virtual Id2sCstCompetitorsIds this[uint hPosM]
        { get { return GetItem(hPosM); }
            set 
            {
            
            }
        }

        public virtual MvvmCstCompetitorsIds GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
        {
            // i1 binds to the uint indexer and is read as a handle; the other three indices are
            // unused.
            return new MvvmCstCompetitorsIds(this[i1], parent);
        }

        public virtual uint     IEnumCurrentPos { get { return m_hPosIEnum; } }

        /// <summary>
        /// Owner is  <see cref="D2oQuantumAQ_FT_RACES_ScheduleEntries" />
        /// </summary>
        public virtual int      GetDeep() 
        {
            // Level 3, one level below the heat's lane results.
            return 3; 
        }

        /// <summary>
        /// Slot lookup with 0 as the result whenever the depth or slot cannot be read.
        /// </summary>
        public virtual uint     GetHandleOrIndex(int deep, int index)
        {
            DrcIndexsHandle [] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1) return pT[deep].m_iI1;
                if (index == 2) return pT[deep].m_iI2;
                if (index == 3) return pT[deep].m_iI3;
                if (index == 4) return pT[deep].m_iI4;
            }
            return 0;
        }

        /// <summary>
        /// Conditional overwrite: nothing changes unless the slot equals oldValue.
        /// </summary>
        public virtual void     SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
        {
            DrcIndexsHandle[] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1)
                {
                    if (pT[deep].m_iI1 != oldValue) return;
                    pT[deep].m_iI1 = newValue;
                }
                else if (index == 2)
                {
                    if (pT[deep].m_iI2 != oldValue) return;
                    pT[deep].m_iI2 = newValue;
                }
                else    if (index == 3)
                {
                    if (pT[deep].m_iI3 != oldValue) return;
                    pT[deep].m_iI3 = newValue;
                }
                else if (index == 4)
                {
                    if (pT[deep].m_iI4 != oldValue) return;
                    pT[deep].m_iI4 = newValue;
                }
            }
        }

        //==============================================================================
        #region IEnumerator implementation
        class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId_Enumerator : System.Collections.Generic.IEnumerator<Id2sCstCompetitorsIds>
        {
            /// <summary>
            /// uint.MaxValue before the first MoveNext, 0 after the end, otherwise the current
            /// handle.
            /// </summary>
            uint                            m_hPosM;
            D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId    m_Coll;

            public D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId_Enumerator
                (D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId Coll) {
            m_Coll = Coll; Reset(); }
            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // Head starts the walk, and each later call follows Next; a 0 ends it for good,
                // because the u > 0 branch is skipped from then on.
                uint u = m_hPosM;
                if (u == uint.MaxValue)
                {
                    u = m_Coll.Head();
                    m_hPosM = u;   
                    m_Coll.m_hPosIEnum = u;
                }
                else if (u > 0)
                {
                    u = m_Coll.Next(u); 
                    m_hPosM = u; 
                    m_Coll.m_hPosIEnum = u;   
                }
                // False both for an empty sequence and for every call after the end.
                return u != 0;
            }
            public virtual void Reset()      
            { m_hPosM = uint.MaxValue; }
            public virtual Id2sCstCompetitorsIds Current
            {  get { return m_Coll[m_hPosM]; } }
            object System.Collections.IEnumerator.Current
            {  get { return m_Coll[m_hPosM]; } }
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            { }
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        #endregion
        //==============================================================================
        #region IEnumerable implementation
        public virtual System.Collections.Generic.IEnumerator<Id2sCstCompetitorsIds> GetEnumerator()
        {  return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId_Enumerator(this); }
        /// <summary>
        /// Enumerators are independent in position but all overwrite this collection's m_hPosIEnum.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId_Enumerator(this); }
        #endregion
        //==============================================================================
    }
    #endregion

    //==============================================================================
    #region D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time
    internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcArray1D<uint>, IDrcMvvmObsInternUse<MvvmSimpleObsItem<uint>>
    {
        /// <summary>
        /// Owner and raw struct pointer, as in the other types.
        /// </summary>
        internal D2oQuantumAQ_FT_RACES_ScheduleEntries    m_pObjM;
        internal unsafe CstQuantumAQFT_RACESScheduleEntries * m_pObj;
        /// <summary>
        /// Inclusive range set by ForeachRange; -1 in the start means enumerate the whole array.
        /// </summary>
        internal int    m_iForeachStart;
        internal int    m_iForeachEnd;
        
        /// <summary>
        /// Index last reached by an enumerator, reported through IEnumCurrentPos.
        /// </summary>
        internal int    m_iPosIEnum;

        /// <summary>
        /// Unlike the handle collections, only Parent is passed to NewIndexs. Both range ends start
        /// at -1, so a plain foreach covers every element.
        /// </summary>
        public unsafe D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent)
        {
            this.m_pObj = pObj;
            m_pObjM = pObjM;
            NewIndexs(Parent);
            m_iPosIEnum     = 0;
            m_iForeachStart =
            m_iForeachEnd   =   -1;
        }

        public virtual MvvmSimpleObsItem<uint> GetMvvmInstance(DrcBaseDataWrapper parent, uint I1, uint I2, uint I3, uint I4)
        {
            // Wraps the element at array position I1; I2 to I4 are not used.
            return new MvvmSimpleObsItem<uint>(this[I1], parent);
        }

        public virtual uint IEnumCurrentPos
        {
            // Casts the stored int to uint, so a position of -1 would read as uint.MaxValue.
            get { return (uint)m_iPosIEnum;  }
        }

        /// <summary>
        /// Stores the range only; it takes effect when an enumerator is created or Reset. It stays
        /// set on the collection for later enumerators until ForeachRange is called again.
        /// </summary>
        public virtual void ForeachRange(int iStart, int iEnd)
        { m_iForeachStart = iStart; m_iForeachEnd = iEnd; }

        public virtual int GetDeep()
        {
            // Level 4, the deepest here, below the level-3 lap member.
            return 4;
        }

        /// <summary>
        /// Reads slot 1 to 4 at depth deep, falling back to 0 as in the other types.
        /// </summary>
        public virtual uint     GetHandleOrIndex(int deep, int index)
        {
            DrcIndexsHandle [] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1) return pT[deep].m_iI1;
                if (index == 2) return pT[deep].m_iI2;
                if (index == 3) return pT[deep].m_iI3;
                if (index == 4) return pT[deep].m_iI4;
            }
            return 0;
        }

        /// <summary>
        /// Overwrites a slot only when it matches oldValue.
        /// </summary>
        public virtual void     SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
        {
            DrcIndexsHandle[] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1)
                {
                    if (pT[deep].m_iI1 != oldValue) return;
                    pT[deep].m_iI1 = newValue;
                }
                else if (index == 2)
                {
                    if (pT[deep].m_iI2 != oldValue) return;
                    pT[deep].m_iI2 = newValue;
                }
                else    if (index == 3)
                {
                    if (pT[deep].m_iI3 != oldValue) return;
                    pT[deep].m_iI3 = newValue;
                }
                else if (index == 4)
                {
                    if (pT[deep].m_iI4 != oldValue) return;
                    pT[deep].m_iI4 = newValue;
                }
            }
        }
        //==============================================================================
        #region IEnumerator implementation
        class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time_Enumerator : System.Collections.Generic.IEnumerator<uint>
        {
            /// <summary>
            /// Current array index, starting one step before the first element to yield.
            /// </summary>
            int     m_iPosition;
            /// <summary>
            /// Inclusive bound at which the walk stops.
            /// </summary>
            int     m_iLastPos;
            /// <summary>
            /// True when walking from a higher start down to a lower end.
            /// </summary>
            bool    m_bReverse;
            D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time  m_Coll;

            public D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time_Enumerator(D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time Coll)
            { m_Coll = Coll; Reset(); }

            [return: MarshalAs(UnmanagedType.U1)]
            public virtual bool MoveNext()
            {
                // Steps one index toward m_iLastPos and reports true, or reports false once the
                // bound is reached. The bound itself is yielded because the test happens before
                // the step.
                if (!m_bReverse) 
                { 
                    int iG = m_iPosition;
                    if (iG < m_iLastPos)
                    {
                        iG++;
                        m_iPosition = iG;   
                        m_Coll.m_iPosIEnum = iG;
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Backward walk: decrement while still above the end. Example: position 4 and
                    // bound 1 yield 3, 2, 1.
                    int iG = m_iPosition;
                    if (iG > m_iLastPos)
                    {
                        iG--;
                        m_iPosition = iG;   
                        m_Coll.m_iPosIEnum = iG;
                        return true;
                    }
                    return false;
                }
            }
            public virtual void Reset()
            {
                D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time pC = m_Coll;
                // With no range set, the walk covers 0 to length - 1. Example: length 0 gives -1
                // as the last index, and the forward walk from -1 yields nothing.
                int iLast = (int)pC.GetLength(0);
                iLast--;  
                m_iLastPos = iLast;
                int iI, iJ;
                if (pC.m_iForeachStart < 0)
                {
                    m_bReverse = false; m_iPosition = -1;
                }
                else 
                { 
                    iI = pC.m_iForeachEnd;
                    // A negative end or one past the array is clamped to the last index. The
                    // clamped value is written back into the collection, so it also applies to
                    // later enumerators.
                    if (iI < 0 || iI > iLast) pC.m_iForeachEnd = iLast;
                    pC = m_Coll;
                    iJ = pC.m_iForeachStart;
                    // The walk goes backwards only if the start is above the end and inside the
                    // array. Example: length 5 with ForeachRange(3, 1) starts at 4 and yields 3,
                    // 2, 1.
                    if (iJ > pC.m_iForeachEnd && iJ <= m_iLastPos)  
                    { 
                        m_bReverse = true; m_iPosition = pC.m_iForeachStart+1; 
                    }
                    else 
                    { 
                        // Forward from start - 1. Example: length 5 with ForeachRange(1, -1)
                        // clamps the end to 4 and yields 1 to 4. A start of 7 gives position 6
                        // against bound 4 and yields nothing.
                        m_bReverse = false; m_iPosition = pC.m_iForeachStart-1; 
                    }

                    // The possibly clamped end becomes the stop bound for either direction.
                    m_iLastPos = pC.m_iForeachEnd;
                }
            }

            /// <summary>
            /// Reads the element through the collection's uint indexer at the current array index.
            /// </summary>
            public virtual uint Current   {  get { return m_Coll[(uint)m_iPosition]; } }
            object System.Collections.IEnumerator.Current
            { get { return m_Coll[(uint)m_iPosition]; } }
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            { }
            /// <summary>
            /// Nothing is held, so disposal only suppresses finalization.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        #endregion
        //==============================================================================
        #region IEnumerable implementation
        public virtual System.Collections.Generic.IEnumerator<uint> GetEnumerator()
        {  return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time_Enumerator(this); }
        /// <summary>
        /// Each enumerator takes the range that is current when it is created.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time_Enumerator(this); }
        #endregion
        //==============================================================================
    }
    #endregion
    //==============================================================================
    #region D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps

    internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps : DrcIndexsList, IDrcHandleFixInternUse
        , IDrcObjInternal,		System.IEquatable<Id2sCstCompOneLap>, Id2sCstCompOneLap
    {
        /// <summary>
        /// Owner and raw struct pointer of the schedule entry, as in the sibling types.
        /// </summary>
        internal    D2oQuantumAQ_FT_RACES_ScheduleEntries    m_pObjM;
        internal unsafe CstQuantumAQFT_RACESScheduleEntries * m_pObj;

        /// <summary>
        /// Count taken from the base list's m_NbMember.
        /// </summary>
        public virtual int NbMember	{	get {return m_NbMember; }			}

        /// <summary>
        /// Reads slot 1 of the depth-3 handle, which needs at least four entries in m_Indexs.
        /// </summary>
        public virtual uint IEnumCurrentPos { get{return m_Indexs[3].m_iI1; } }

        /// <summary>
        /// Equality is whatever == yields for this object and other.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool Equals(Id2sCstCompOneLap other)
        { return this == other;    }

        /// <summary>
        /// Owner is  <see cref="CstQuantumAQFT_RACESScheduleEntries" />
        /// </summary>
        public virtual int      GetDeep() 
        {
            // Level 3; the lap-time collection beneath it reports 4.
            return 3; 
        }

        /// <summary>
        /// Gives 0 when the array is null, the depth is out of range or the slot number is not 1 to
        /// 4.
        /// </summary>
        public virtual uint     GetHandleOrIndex(int deep, int index)
        {
            DrcIndexsHandle [] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1) return pT[deep].m_iI1;
                if (index == 2) return pT[deep].m_iI2;
                if (index == 3) return pT[deep].m_iI3;
                if (index == 4) return pT[deep].m_iI4;
            }
            return 0;
        }

        /// <summary>
        /// Compare-and-set on one slot. A mismatch with oldValue, or any invalid argument, leaves
        /// the handles untouched.
        /// </summary>
        public virtual void     SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
        {
            DrcIndexsHandle[] pT = m_Indexs;
            if (pT != null && pT.Length > deep)
            {
                if (index == 1)
                {
                    if (pT[deep].m_iI1 != oldValue) return;
                    pT[deep].m_iI1 = newValue;
                }
                else if (index == 2)
                {
                    if (pT[deep].m_iI2 != oldValue) return;
                    pT[deep].m_iI2 = newValue;
                }
                else    if (index == 3)
                {
                    if (pT[deep].m_iI3 != oldValue) return;
                    pT[deep].m_iI3 = newValue;
                }
                else if (index == 4)
                {
                    if (pT[deep].m_iI4 != oldValue) return;
                    pT[deep].m_iI4 = newValue;
                }
            }
        }

    }

    #endregion
}
