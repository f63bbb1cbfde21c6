/*
 * Gives access to one pool-configuration lane through two classes. Both classes hold the same
 * native record pointer m_pObj and the managed owner m_pObjM. The D2m class is a single element
 * that reads its position from the inherited m_Indexs array, and it can read or compare-and-set
 * any of the four slots of an index entry. The D2i class is the collection. Its indexers resolve
 * positions through the inherited GetItem, and its nested enumerator walks positions with Head and
 * Next until one of them returns 0. Each position the enumerator reaches is copied into
 * m_hPosIEnum, so IEnumCurrentPos follows the walk.
 */
using System;
using System.Runtime;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using DradeZa.Drc.DataDirectAcces;
using System.Net.NetworkInformation;


namespace DradeZa.Drc.Data.QuantumAQ
{
    internal partial class D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes : DrcIndexsList , IEquatable<Id2sCstPoolConfigOneLane> , Id2sCstPoolConfigOneLane, IDrcHandleFixInternUse, IDrcObjInternal
    {
        /// <summary>
        /// Managed configuration object that this element belongs to, paired with the native record
        /// pointer below.
        /// </summary>
        internal D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig m_pObjM;
        /// <summary>
        /// Raw pointer into the native pool-configuration record; it is only usable while that
        /// record stays in place.
        /// </summary>
        internal unsafe CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig* m_pObj;
        public virtual  int NbMember {
            get
            {
                return m_NbMember;
            }
        }
        /// <summary>
        /// The element's position is the m_iI1 slot of the first index entry. Unlike
        /// GetHandleOrIndex, this getter does no null or length check, so m_Indexs must hold at
        /// least one entry before it is read.
        /// </summary>
        public virtual  uint IEnumCurrentPos {
            get
            {
                return  m_Indexs[0].m_iI1;
            }
        }
        /// <summary>
        /// Equality rests only on the == operator between this object and other, not on any lane
        /// field.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual  bool Equals(Id2sCstPoolConfigOneLane other ) 
        {
            return (this == other ? 1 : 0) != 0;
        }
        
        public virtual  int GetDeep() 
        {
            return 0;
        }
        
        /// <summary>
        /// Reads one slot of the index entry at position deep, where index 1 to 4 selects m_iI1 to
        /// m_iI4. A null array, a deep at or past the array length, or any other index returns 0,
        /// so a 0 result looks the same as a slot that holds 0. Example: with two entries, deep 1
        /// and index 3 return m_Indexs[1].m_iI3, while deep 2 returns 0.
        /// </summary>
        public virtual  uint GetHandleOrIndex(int deep, int index ) 
        {
            DrcIndexsHandle[] ppHList = m_Indexs;
            if (ppHList == null || ppHList.Length <= deep) 
            {
                return 0;
            }
            switch (index) 
            {
                case 1:
                    return  ppHList[deep].m_iI1;
                case 2:
                    return  ppHList[deep].m_iI2;
                case 3:
                    return  ppHList[deep].m_iI3;
                case 4:
                    return  ppHList[deep].m_iI4;
            }
            return 0;
        }
        
        /// <summary>
        /// Compare-and-set on one slot: newValue is written only if the slot still holds oldValue,
        /// and otherwise nothing changes and nothing is reported. Example: if m_Indexs[0].m_iI2 is
        /// 7, the call (0, 2, 7, 9) stores 9, while (0, 2, 5, 9) leaves 7.
        /// </summary>
        public virtual  void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue ) 
        {
            DrcIndexsHandle[] ppHList = m_Indexs;
            if (ppHList == null || ppHList.Length <= deep) 
            {
                return ;
            }
            switch (index) 
            {
                case 1:
                    // Leaving the switch here skips the write, which is what makes the update
                    // conditional.
                    if ( ppHList[deep].m_iI1 != oldValue ) 
                    {
                        break;
                    }
                    ppHList[deep].m_iI1 = newValue;
                    break;
                case 2:
                    if ( ppHList[deep].m_iI2 != oldValue ) 
                    {
                        break;
                    }
                    ppHList[deep].m_iI2 = newValue;
                    break;
                case 3:
                    if ( ppHList[deep].m_iI3 != oldValue ) 
                    {
                        break;
                    }
                    ppHList[deep].m_iI3 = newValue;
                    break;
                case 4:
                    if ( ppHList[deep].m_iI4 != oldValue ) 
                    {
                        break;
                    }
                    ppHList[deep].m_iI4 = newValue;
                    break;
            }
        }
    }

    internal partial class D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes : DrcIndexsHandle , IDrcMvvmObsInternUse<MvvmCstPoolConfigOneLane>, IDrcMap<ulong, Id2sCstPoolConfigOneLane>, IDrcHandleFixInternUse
    {
        internal D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig m_pObjM;
        /// <summary>
        /// Position last reached by any enumerator of this collection, and 0 until the first
        /// MoveNext. Every enumerator writes to it, so when several walks are in progress it shows
        /// whichever one moved last.
        /// </summary>
        internal uint m_hPosIEnum;
        internal unsafe CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig* m_pObj;
        /// <summary>
        /// Stores the native record and the owner, clears the shared enumeration position, then
        /// passes Parent and itself to the inherited NewIndexs.
        /// </summary>
        public unsafe D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes(CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig* pObj, D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig pObjM, DrcIndexsList Parent)
        {
            m_pObj = pObj;
            m_pObjM = pObjM;
            m_hPosIEnum = ( 0 );
            NewIndexs(Parent, this);
        }
        /// <summary>
        /// The lwKey argument is not used. The getter returns the item at the position in m_iI1 of
        /// the first index entry, or null when m_Indexs is null or empty. Assignments are ignored.
        /// </summary>
        public virtual  Id2sCstPoolConfigOneLane this[ulong lwKey] {
            get
            {
                DrcIndexsHandle[] ppHList = m_Indexs;
                if (ppHList == null || ppHList.Length < 1) 
                {
                    return default;
                }
                return this[ppHList[0].m_iI1];
            }
            set
            {
            }
        }
        /// <summary>
        /// Looks up the item by position through the inherited GetItem; assignments are ignored.
        /// </summary>
        public virtual  Id2sCstPoolConfigOneLane this[uint hPosM] {
            get
            {
                return GetItem(hPosM);
            }

            set
            {
            }
        }
        /// <summary>
        /// Wraps the item at position i1 in a new view-model object bound to parent. The arguments
        /// i2, i3 and i4 are not used, and each call builds a fresh wrapper.
        /// </summary>
        public virtual  MvvmCstPoolConfigOneLane GetMvvmInstance(DrcBaseDataWrapper parent, uint i1 , uint i2 , uint i3 , uint i4 ) 
        {
            return  new MvvmCstPoolConfigOneLane(this [i1], parent);
        }
        /// <summary>
        /// Reports the position stored by the enumerators' MoveNext, not a value from the index
        /// entries.
        /// </summary>
        public virtual  uint IEnumCurrentPos {
            get
            {
                return  m_hPosIEnum;
            }
        }
        public virtual  int GetDeep() 
        {
            return 0;
        }
        public virtual  uint GetHandleOrIndex(int deep, int index ) 
        {
            DrcIndexsHandle[] ppHList = m_Indexs;
            if (ppHList == null || ppHList.Length <= deep) 
            {
                return 0;
            }
            switch (index) 
            {
                case 1:
                    return  ppHList[deep].m_iI1;
                case 2:
                    return  ppHList[deep].m_iI2;
                case 3:
                    return  ppHList[deep].m_iI3;
                case 4:
                    return  ppHList[deep].m_iI4;
            }
            return 0;
        }
        
        /// <summary>
        /// Writes newValue into the chosen slot only while that slot still equals oldValue. A
        /// mismatch or an out-of-range argument leaves m_Indexs unchanged.
        /// </summary>
        public virtual  void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue ) 
        {
            DrcIndexsHandle[] ppHList = m_Indexs;
            if (ppHList == null || ppHList.Length <= deep) 
            {
                return ;
            }
            switch (index) 
            {
                case 1:
                    if ( ppHList[deep].m_iI1 != oldValue ) 
                    {
                        break;
                    }
                    ppHList[deep].m_iI1 = newValue;
                    break;
                case 2:
                    if ( ppHList[deep].m_iI2 != oldValue ) 
                    {
                        break;
                    }
                    ppHList[deep].m_iI2 = newValue;
                    break;
                case 3:
                    if ( ppHList[deep].m_iI3 != oldValue ) 
                    {
                        break;
                    }
                    ppHList[deep].m_iI3 = newValue;
                    break;
                case 4:
                    if ( ppHList[deep].m_iI4 != oldValue ) 
                    {
                        break;
                    }
                    ppHList[deep].m_iI4 = newValue;
                    break;
            }
        }
        
        /// <summary>
        /// Each call returns a new enumerator positioned before the first item.
        /// </summary>
        public virtual  IEnumerator<Id2sCstPoolConfigOneLane> GetEnumerator() 
        {
            return new D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes_Enumerator(this);
        }
        IEnumerator IEnumerable.GetEnumerator() 
        {
            return new D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes_Enumerator(this);
        }
        class D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes_Enumerator: IEnumerator<Id2sCstPoolConfigOneLane>
        {
            D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes m_Coll;
            /// <summary>
            /// Value 4294967295 means the walk has not started, 0 means it has ended, and any other
            /// value is a live position.
            /// </summary>
            uint m_hPosM;
            
            public D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes_Enumerator(D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes Coll)
            {
                m_Coll = Coll;
                Reset();
            }
            
            /// <summary>
            /// The first call takes Head, and later calls step with Next. Once a step yields 0
            /// neither branch runs again, so MoveNext keeps returning false until Reset. Example:
            /// Head gives 5 and Next(5) gives 0; the first call returns true at 5, and the second
            /// and third return false. An empty collection whose Head is 0 returns false on the
            /// first call.
            /// </summary>
            [return: MarshalAs(UnmanagedType.U1)]
            public virtual  bool MoveNext() 
            {
                uint hPosM = m_hPosM;
                if (hPosM == 4294967295) 
                {
                    uint hPos = m_Coll.Head();
                    m_hPosM = hPos;
                    m_Coll.m_hPosIEnum = hPos;
                }
                else if ( hPosM > 0 ) 
                {
                    uint hPos_1 = m_Coll.Next(hPosM);
                    m_hPosM = hPos_1;
                    m_Coll.m_hPosIEnum = hPos_1;
                }
                return m_hPosM != 0;
            }
            /// <summary>
            /// Moves the walk back before the first item without touching the collection's
            /// m_hPosIEnum.
            /// </summary>
            public virtual  void Reset()
            {
                m_hPosM = ( uint)( 4294967295 );
            }
            /// <summary>
            /// The item at the held position; it is meaningful only after MoveNext has returned
            /// true.
            /// </summary>
            public virtual  Id2sCstPoolConfigOneLane Current {
                get
                {
                    return m_Coll[m_hPosM];              
                }
            }
            object IEnumerator.Current {
                get
                {
                    return m_Coll[m_hPosM];              
                }
            }
            /// <summary>
            /// No resources are held, so disposing only suppresses finalization.
            /// </summary>
            protected virtual  void  Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
            {
            }
            
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
