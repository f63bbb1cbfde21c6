/*
 * Exposes the lanes of a native pool-config structure as a collection you can read by a ulong key
 * or a uint position, and wraps entries for MVVM views. The constructor stores the native pointer
 * and its owning managed object, then registers with the parent index list through NewIndexs.
 * Enumeration walks positions through the inherited Head and Next, with 0 meaning the end. Each
 * step is recorded in m_hPosIEnum, so IEnumCurrentPos reports the latest move. The handle
 * accessors read and conditionally rewrite the per-depth slots in m_Indexs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    internal partial class D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes : DradeZa.Drc.DataDirectAcces.DrcIndexsHandle, IDrcHandleFixInternUse, IDrcMap<ulong, Id2sCstPoolConfigOneLane>, IDrcMvvmObsInternUse<MvvmCstPoolConfigOneLane>
    {
        internal unsafe CstQuantumAQFT_GLOBALSPoolConfig* m_pObj;
        internal D2oQuantumAQ_FT_GLOBALS_PoolConfig m_pObjM;
        /// <summary>
        /// Holds the position reached by the latest MoveNext of any enumerator of this collection,
        /// since all enumerators share it; it is 0 before any walk and after a walk ends.
        /// </summary>
        internal uint m_hPosIEnum;

        // Constructor
        unsafe public D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes(CstQuantumAQFT_GLOBALSPoolConfig* pObj, D2oQuantumAQ_FT_GLOBALS_PoolConfig pObjM, DrcIndexsList Parent)
        {
            this.m_pObj = pObj;
            this.m_pObjM = pObjM;
            m_hPosIEnum = 0;
            NewIndexs(Parent, this);
        }


        // Indexer
        public virtual Id2sCstPoolConfigOneLane this[ulong lwKey]
        { get { return GetItem(lwKey); }
            set
            {
            }
        }
        // Indexer
        public virtual Id2sCstPoolConfigOneLane this[uint hPosM]
        { get { return GetItem(hPosM); }
            set
            {
            }
        }

        // MVVM Wrapper
        public virtual MvvmCstPoolConfigOneLane GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
        {
            // Only i1 selects the lane, through the uint position indexer; i2 to i4 are ignored.
            return new MvvmCstPoolConfigOneLane(this[i1], parent);
        }

        // Iteration
        public virtual uint IEnumCurrentPos
        {
            get { return m_hPosIEnum ; }
        }

        // IDrcHandleFixInternUse
        public virtual int GetDeep() { return 0; }
        /// <summary>
        /// Returns slot 1 to 4 at level deep; 0 comes back when m_Indexs is null, deep is past its
        /// end, or index is outside 1 to 4, so index 5 yields 0.
        /// </summary>
        public virtual uint GetHandleOrIndex(int deep, int index)
        {
            if (m_Indexs != null && m_Indexs.Length > deep)
            {
                if (index == 1) return m_Indexs[deep].m_iI1;
                else if (index == 2) return m_Indexs[deep].m_iI2;
                else if (index == 3) return m_Indexs[deep].m_iI3;
                else if (index == 4) return m_Indexs[deep].m_iI4;
            }
            return 0;
        }
        /// <summary>
        /// Works as compare-and-set: the slot takes newValue only while it still holds oldValue,
        /// and a deep or index that is out of range changes nothing.
        /// </summary>
        public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
        {
            if (m_Indexs != null && m_Indexs.Length > deep)
            {
                if (index == 1) { if (m_Indexs[deep].m_iI1 == oldValue) m_Indexs[deep].m_iI1 = newValue; }
                else if (index == 2) { if (m_Indexs[deep].m_iI2 == oldValue) m_Indexs[deep].m_iI2 = newValue; }
                else if (index == 3) { if (m_Indexs[deep].m_iI3 == oldValue) m_Indexs[deep].m_iI3 = newValue; }
                else if (index == 4) { if (m_Indexs[deep].m_iI4 == oldValue) m_Indexs[deep].m_iI4 = newValue; }
            }
        }

        // IEnumerable
        public virtual IEnumerator<Id2sCstPoolConfigOneLane> GetEnumerator()
        {
            return new D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes_Enumerator(this);
        }
    	
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes_Enumerator(this);
        }


        private class D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes_Enumerator : IEnumerator<Id2sCstPoolConfigOneLane>
        {
            uint m_hPosM;
            D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes m_Coll;

            public D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes_Enumerator(D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes Coll)
            {
                this.m_Coll = Coll;
                Reset();
            }
            
            public virtual bool MoveNext()
            {
                // uint.MaxValue means not started, so the first call fetches Head and later calls
                // follow Next; once the position is 0 it stays 0 and every call returns false, so
                // if Head yields 0 the first call already ends the walk.
                uint hPosM = m_hPosM;
                if (hPosM==uint.MaxValue)
                {
                    uint tmp = m_Coll.Head();
                    m_hPosM = tmp;
                    m_Coll.m_hPosIEnum = tmp;
                }
                else if (hPosM > 0)
                {
                    uint tmp = m_Coll.Next(hPosM);
                    m_hPosM = tmp;
                    m_Coll.m_hPosIEnum = tmp;
                }
                return m_hPosM != 0;  
            }
            
            public virtual void Reset()
            {
                // This sentinel sends the next MoveNext to Head, and 0 can't serve that purpose
                // because it already means the end.
                m_hPosM = uint.MaxValue;
            }
        
            public virtual Id2sCstPoolConfigOneLane Current
            {
                // Reads the lane at the current position through the uint indexer, so the value is
                // meaningful only after MoveNext has returned true.
                get { return m_Coll[m_hPosM]; }
            }

            object IEnumerator.Current
            {
                get { return m_Coll[m_hPosM]; }
            }
        
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
