/*
 * Exposes a style record held in native memory through an unsafe pointer, plus the collection that
 * returns such records by key or by position. In the member class, depth is fixed at 0,
 * GetHandleOrIndex and SetHandleOrIndex select one of four index fields in an m_Indexs slot, and
 * equality is reference identity. The collection class sets up its helper tables and indexes at
 * construction, creates view-model wrappers, forwards updates to UpdateID and re-raises change
 * events. Enumeration runs Head, then Next until 0, and records each position in the shared
 * m_hPosIEnum.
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
    internal partial class D2mQuantumAQ_FT_GLOBALS_StylesDefault : DrcIndexsList, DradeZa.Drc.DataDirectAcces.IDrcHandleFixInternUse, DradeZa.Drc.DataDirectAcces.IDrcObjInternal, IEquatable<Id2sCstStyle>, Id2sCstStyle
    {
        /** Common **/
        internal D2oQuantumAQ_FT_GLOBALS_StylesDefault m_pObjM;
        /// <summary>
        /// Pointer to the native style record; it must stay valid for as long as anything
        /// dereferences it through this wrapper.
        /// </summary>
        internal unsafe CstQuantumAQFT_GLOBALSStylesDefault* m_pObj;

        public virtual Int32 NbMember { get { return m_NbMember; } }
        /// <summary>
        /// Reads m_Indexs[0].m_iI1 with no null or length test, unlike GetHandleOrIndex, so at
        /// least one slot must exist in m_Indexs.
        /// </summary>
        public virtual UInt32 IEnumCurrentPos { get { return m_Indexs[0].m_iI1; } }

        /** Operators **/
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean Equals(Id2sCstStyle other) { return (Object)this == (Object)other; }
        
        /** Functions **/
        public virtual Int32 GetDeep()
        {
            return 0;
        }
        public virtual UInt32 GetHandleOrIndex(Int32 deep, Int32 index)
        {
            DrcIndexsHandle[] tabHandle = m_Indexs;
            // The test and the read work on one local array reference; a null array, or a deep at
            // or past its length, returns 0.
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
            // Also reached for index values other than 1 to 4, so 0 is both the miss result and a
            // value that may really be stored.
            return 0;
        }
        /// <summary>
        /// Conditional, non-atomic write of one field. With m_iI4 = 3, SetHandleOrIndex(0, 4, 3, 8)
        /// stores 8, but SetHandleOrIndex(0, 4, 2, 8) leaves 3. No result is returned, and a bad
        /// depth or index is skipped the same silent way.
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
    internal partial class D2oQuantumAQ_FT_GLOBALS_StylesDefault : DrcIndexsHandle, IDrcObjMap<UInt64, Id2sCstStyle>, IDrcMvvmObsInternUse<MvvmCstStyle>
    {
    /** Common */
        internal DrcObjectHelper m_pObjHelp;
        internal D2fQuantumAQ_FT_GLOBALS m_pFileM;
        internal unsafe CstQuantumAQFT_GLOBALSStylesDefault* m_pObj;
        internal UInt32 m_hPosIEnum;
        /// <summary>
        /// Fields are filled in order, and NewIndexs(null, this) comes last, when the pointer,
        /// file, helper and position are all set.
        /// </summary>
        public unsafe D2oQuantumAQ_FT_GLOBALS_StylesDefault(CstQuantumAQFT_GLOBALSStylesDefault* pObj, D2fQuantumAQ_FT_GLOBALS pFileM)
        {
            m_pObj = pObj;
            m_pFileM = pFileM;
            m_pObjHelp = new DrcObjectHelper();
            // Three names, one for each of the three rows of the two-column size table on the next
            // line.
            m_pObjHelp.m_csaNames = new String[] { "Name1", "Name2", "Name3" };
            m_pObjHelp.m_iaSizes = new Int32[,] { { 24, 240 }, { 12, 120 }, { 100, 1000 } };
            m_hPosIEnum = 0;
            NewIndexs(null, this);
        }
        /// <summary>
        /// Key lookup goes through GetItem; the empty setter drops any assigned value, and the same
        /// holds for the position indexer below.
        /// </summary>
        public virtual Id2sCstStyle this[UInt64 lwKey] { get { return GetItem(lwKey); } set { } }
        public virtual Id2sCstStyle this[UInt32 hPosM] { get { return GetItem(hPosM); } set { } }
        public virtual MvvmCstStyle GetMvvmInstance(DrcBaseDataWrapper parent, UInt32 i1, UInt32 i2, UInt32 i3, UInt32 i4)
        {
            // Uses only i1, which binds to the UInt32 position indexer; i2 to i4 play no part.
            return new MvvmCstStyle(this[i1], parent);
        }
        /// <summary>
        /// Position most recently reached by any enumerator's MoveNext, 0 until enumeration starts;
        /// enumerators that run together share it.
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
        public virtual IEnumerator<Id2sCstStyle> GetEnumerator()
        {
            // Each call creates a new enumerator, so separate loops keep separate positions.
            return new D2oQuantumAQ_FT_GLOBALS_StylesDefault_Enumerator(this);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new D2oQuantumAQ_FT_GLOBALS_StylesDefault_Enumerator(this);
        } 
        public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, String csUpdCmdFormat, params Object[] valueParams) {
            // All arguments go to UpdateID unchanged.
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
				// Both add and remove lock this object, so concurrent subscribers do not lose each
				// other's changes to the delegate chain.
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
			ObjectChangedEventHandler handler = ObjectChangedEvent;
			if (handler != null)
				handler(value0, value1);
		}

		public virtual void OnObjectChanged(Object Sender, DrcObjectChangedEventArgs args)
		{
			// Subscribers see the collection as sender, not the original Sender.
			raise_ObjectChanged(this, args);
		}

    /** Enumerator **/
        private class D2oQuantumAQ_FT_GLOBALS_StylesDefault_Enumerator : IEnumerator<Id2sCstStyle>
        {
            private D2oQuantumAQ_FT_GLOBALS_StylesDefault m_Coll;
            public D2oQuantumAQ_FT_GLOBALS_StylesDefault_Enumerator(D2oQuantumAQ_FT_GLOBALS_StylesDefault Coll)
            {
                m_Coll = Coll;
                // Starts in the not-started state, UInt32.MaxValue, which MoveNext checks for.
                Reset();
            }
			private UInt32 m_hPosM;

	/* "IEnumerator" members */

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext() 
			{
				
				UInt32 prec = m_hPosM;

				if (prec == UInt32.MaxValue)
				{
					// Not started yet, so the first position comes from Head.
					UInt32 curr = m_Coll.Head();
					m_hPosM = curr;
					m_Coll.m_hPosIEnum = curr;
				}
				else if (prec > 0)
				{
					// After a nonzero position, Next supplies the following one; a position of 0
					// matches neither branch and stays 0.
					UInt32 curr = m_Coll.Next(prec);
					m_hPosM = curr;
					m_Coll.m_hPosIEnum = curr;
				}
				// Returns false at 0. Trace: if Head gives 4 and Next(4) gives 0, MoveNext returns
				// true, then false, then false again.
				return m_hPosM != 0;
			}
	
			public virtual void Reset() 
			{
				m_hPosM = UInt32.MaxValue;
			}
			
			public virtual Id2sCstStyle Current
			{
				// Passes the raw position, which is UInt32.MaxValue before MoveNext and 0 past the
				// end.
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
				// The enumerator holds nothing to release, and disposing it leaves the collection
				// untouched.
				Dispose(true);
				GC.SuppressFinalize(this);
			}
        }

    }
}
