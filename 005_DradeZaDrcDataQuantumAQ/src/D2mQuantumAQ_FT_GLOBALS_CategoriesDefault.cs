/*
 * Gives managed access to a category record that lives in native memory behind an unsafe pointer,
 * and to the keyed collection that hands such records out. The member class reports depth 0, reads
 * or conditionally rewrites the four index values of each m_Indexs slot, and compares by reference
 * only. The collection class looks items up by 64-bit key or 32-bit position, wraps them for view
 * models, forwards updates and relays change events as their sender. Its nested enumerator walks
 * positions from Head through Next until 0 and copies each step into m_hPosIEnum.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    internal partial class D2mQuantumAQ_FT_GLOBALS_CategoriesDefault : DrcIndexsList, DradeZa.Drc.DataDirectAcces.IDrcHandleFixInternUse, DradeZa.Drc.DataDirectAcces.IDrcObjInternal, IEquatable<Id2sCstCategory>, Id2sCstCategory
    {
        /** Common **/
        internal D2oQuantumAQ_FT_GLOBALS_CategoriesDefault m_pObjM;
        internal unsafe CstQuantumAQFT_GLOBALSCategoriesDefault* m_pObj;

        public virtual Int32 NbMember { get { return m_NbMember; } }
        /// <summary>
        /// Reads m_Indexs[0].m_iI1 directly, without the null and length checks that
        /// GetHandleOrIndex(0, 1) makes, so m_Indexs must hold at least one slot before this is
        /// read.
        /// </summary>
        public virtual UInt32 IEnumCurrentPos { get { return m_Indexs[0].m_iI1; } }

        /** Operators **/
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean Equals(Id2sCstCategory other) { return (Object)this == (Object)other; }
        
        /** Functions **/
        public virtual Int32 GetDeep()
        {
            return 0;
        }
        /// <summary>
        /// Picks slot m_Indexs[deep] and returns the field named by index: 1 gives m_iI1, 2 m_iI2,
        /// 3 m_iI3 and 4 m_iI4. For example, GetHandleOrIndex(0, 3) returns m_Indexs[0].m_iI3.
        /// </summary>
        public virtual UInt32 GetHandleOrIndex(Int32 deep, Int32 index)
        {
            DrcIndexsHandle[] tabHandle = m_Indexs;
            // The check and the read both use the local copy of the array reference, so they act
            // on the same array; a null array, or a deep at or past its length, falls through to
            // 0.
            if ((tabHandle != null) && tabHandle.Length > deep)
            {
                if (index == 1)
                {
                    return tabHandle[deep].m_iI1;
                }
                if (index == 2)
                {
                    return tabHandle[deep].m_iI2;
                }
                if (index == 3)
                {
                    return tabHandle[deep].m_iI3;
                }
                if (index == 4)
                {
                    return tabHandle[deep].m_iI4;
                }
            }
            // Also reached for any index outside 1 to 4, so a result of 0 cannot tell a miss from
            // a stored 0.
            return 0;
        }
        /// <summary>
        /// Conditional write, not atomic: the chosen field changes only while it still holds
        /// oldValue. With m_iI2 = 7, SetHandleOrIndex(0, 2, 7, 9) stores 9, while
        /// SetHandleOrIndex(0, 2, 5, 9) leaves 7. Nothing reports which case happened, and a null
        /// array, an out-of-range deep or an index outside 1 to 4 is ignored in the same silent
        /// way.
        /// </summary>
        public virtual void SetHandleOrIndex(Int32 deep, Int32 index, UInt32 oldValue, UInt32 newValue)
        {
            DrcIndexsHandle[] tabHandle = m_Indexs;
            if ((tabHandle != null) && tabHandle.Length > deep)
            {
                if (index == 1)
                {
                    if (tabHandle[deep].m_iI1 == oldValue)
                    {
                        tabHandle[deep].m_iI1 = newValue;
                    }
                }
                else if (index == 2)
                {
                    if (tabHandle[deep].m_iI2 == oldValue)
                    {
                        tabHandle[deep].m_iI2 = newValue;
                    }
                }
                else if (index == 3)
                {
                    if (tabHandle[deep].m_iI3 == oldValue)
                    {
                        tabHandle[deep].m_iI3 = newValue;
                    }
                }
                else if (index == 4)
                {
                    if (tabHandle[deep].m_iI4 == oldValue)
                    {
                        tabHandle[deep].m_iI4 = newValue;
                    }
                }
            }
        }
    }
    internal partial class D2oQuantumAQ_FT_GLOBALS_CategoriesDefault : DrcIndexsHandle, IDrcObjMap<UInt64, Id2sCstCategory>, IDrcMvvmObsInternUse<MvvmCstCategory>
    {
    /** Common */
        internal DrcObjectHelper m_pObjHelp;
        internal D2fQuantumAQ_FT_GLOBALS m_pFileM;
        internal unsafe CstQuantumAQFT_GLOBALSCategoriesDefault* m_pObj;
        internal UInt32 m_hPosIEnum;
        /// <summary>
        /// Stores the pointer and the owning file object, fills the helper and clears the
        /// enumeration position; only then does it call NewIndexs, so every field is already set
        /// when that call runs.
        /// </summary>
        public unsafe D2oQuantumAQ_FT_GLOBALS_CategoriesDefault(CstQuantumAQFT_GLOBALSCategoriesDefault* pObj, D2fQuantumAQ_FT_GLOBALS pFileM)
        {
            m_pObj = pObj;
            m_pFileM = pFileM;
            m_pObjHelp = new DrcObjectHelper();
            m_pObjHelp.m_csaNames = new String[] { "Name1", "Name2", "Name3" };
            m_pObjHelp.m_iaSizes = new Int32[,] { { 24, 240 }, { 12, 120 }, { 100, 1000 } };
            m_hPosIEnum = 0;
            NewIndexs(null, this);
        }
        public virtual Id2sCstCategory this[UInt64 lwKey] { get { return GetItem(lwKey); } set { } }
        /// <summary>
        /// A UInt32 argument binds to this position overload rather than the key overload, so a key
        /// held in a 32-bit variable must be cast to UInt64 to be looked up by key. The setters of
        /// both indexers are empty, so assignments are discarded.
        /// </summary>
        public virtual Id2sCstCategory this[UInt32 hPosM] { get { return GetItem(hPosM); } set { } }
        public virtual MvvmCstCategory GetMvvmInstance(DrcBaseDataWrapper parent, UInt32 i1, UInt32 i2, UInt32 i3, UInt32 i4)
        {
            // Only i1 is used, as a position through the UInt32 indexer; i2, i3 and i4 are
            // ignored.
            return new MvvmCstCategory(this[i1], parent);
        }
        /// <summary>
        /// Holds the last position written by any enumerator's MoveNext and stays 0 before the
        /// first one; enumerators that run at the same time overwrite each other here.
        /// </summary>
        public virtual UInt32 IEnumCurrentPos { get { return m_hPosIEnum; } } 
        public virtual Int32 GetDeep()
        {
            return 0;
        }
        public virtual UInt32 GetHandleOrIndex(Int32 deep, Int32 index)
        {
            DrcIndexsHandle[] tabHandle = m_Indexs;
            if ((tabHandle != null) && tabHandle.Length > deep)
            {
                if (index == 1)
                {
                    return tabHandle[deep].m_iI1;
                }
                if (index == 2)
                {
                    return tabHandle[deep].m_iI2;
                }
                if (index == 3)
                {
                    return tabHandle[deep].m_iI3;
                }
                if (index == 4)
                {
                    return tabHandle[deep].m_iI4;
                }
            }
            return 0;
        }
        public virtual void SetHandleOrIndex(Int32 deep, Int32 index, UInt32 oldValue, UInt32 newValue)
        {
            DrcIndexsHandle[] tabHandle = m_Indexs;
            if ((tabHandle != null) && tabHandle.Length > deep)
            {
                if (index == 1)
                {
                    if (tabHandle[deep].m_iI1 == oldValue)
                    {
                        tabHandle[deep].m_iI1 = newValue;
                    }
                }
                else if (index == 2)
                {
                    if (tabHandle[deep].m_iI2 == oldValue)
                    {
                        tabHandle[deep].m_iI2 = newValue;
                    }
                }
                else if (index == 3)
                {
                    if (tabHandle[deep].m_iI3 == oldValue)
                    {
                        tabHandle[deep].m_iI3 = newValue;
                    }
                }
                else if (index == 4)
                {
                    if (tabHandle[deep].m_iI4 == oldValue)
                    {
                        tabHandle[deep].m_iI4 = newValue;
                    }
                }
            }
        }
        public virtual IEnumerator<Id2sCstCategory> GetEnumerator()
        {
            return new D2oQuantumAQ_FT_GLOBALS_CategoriesDefault_Enumerator(this);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new D2oQuantumAQ_FT_GLOBALS_CategoriesDefault_Enumerator(this);
        } 
        public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, String csUpdCmdFormat, params Object[] valueParams) {
            this.UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
        }

        private ObjectChangedEventHandler ObjectChangedEvent;
        /// <summary>
		/// Alerts subscribers when object changed.
		/// </summary>
		public virtual event ObjectChangedEventHandler ObjectChanged
		{
			add
			{
				lock(this)
				{
					ObjectChangedEvent += value;
				}
			}
			remove
			{
				lock(this)
				{
					ObjectChangedEvent -= value;
				}
			}
		}

        protected virtual void raise_ObjectChanged(Object value0, DrcObjectChangedEventArgs value1) {
			// The local copy keeps the delegate callable even if the last handler unsubscribes on
			// another thread after the null test.
			ObjectChangedEventHandler handler = ObjectChangedEvent;
			if (handler != null)
				handler(value0, value1);
		}

		public virtual void OnObjectChanged(Object Sender, DrcObjectChangedEventArgs args)
		{
			// Re-raises the event with this collection as sender; the incoming Sender is dropped
			// and args is passed on unchanged.
			raise_ObjectChanged(this, args);
		}

    /** Enumerator **/
        private class D2oQuantumAQ_FT_GLOBALS_CategoriesDefault_Enumerator : IEnumerator<Id2sCstCategory>
        {
            private D2oQuantumAQ_FT_GLOBALS_CategoriesDefault m_Coll;
            public D2oQuantumAQ_FT_GLOBALS_CategoriesDefault_Enumerator(D2oQuantumAQ_FT_GLOBALS_CategoriesDefault Coll)
            {
                m_Coll = Coll;
                Reset();
            }
			private UInt32 m_hPosM;

	/* "IEnumerator" members */

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext() 
			{
				
				UInt32 prec = m_hPosM;

				// Reset left the not-started marker, so the first position comes from Head instead
				// of Next.
				if (prec == UInt32.MaxValue)
				{
					UInt32 curr = m_Coll.Head();
					m_hPosM = curr;
					m_Coll.m_hPosIEnum = curr;
				}
				else if (prec > 0)
				{
					// Any later call with a nonzero position asks Next for the following one. Once
					// the position is 0, neither branch runs and it stays 0.
					UInt32 curr = m_Coll.Next(prec);
					m_hPosM = curr;
					m_Coll.m_hPosIEnum = curr;
				}
				// 0 marks the end. If Head returns 5, Next(5) returns 9 and Next(9) returns 0, the
				// calls return true, true and false, and every further call returns false.
				return m_hPosM != 0;
			}
	
			public virtual void Reset() 
			{
				m_hPosM = UInt32.MaxValue;
			}
			
			public virtual Id2sCstCategory Current
			{
				// Passes the raw position to the indexer, including UInt32.MaxValue before the
				// first MoveNext and 0 after the end.
				get { return m_Coll[m_hPosM]; }
			}
						
			Object IEnumerator.Current
			{
				get 
				{
					return m_Coll[m_hPosM];
				}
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
