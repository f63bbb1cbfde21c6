/*
 * A collection over round records reached through an unsafe pointer to native memory. It resolves
 * items by 64-bit key or 32-bit position, wraps them for view models, forwards updates and
 * re-raises change events with itself as sender. Its nested enumerator steps from Head through
 * Next until a position of 0, storing each step in m_hPosIEnum, which IEnumCurrentPos reports.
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
    internal partial class D2oQuantumAQ_FT_GLOBALS_RoundsDefault : DrcIndexsHandle, IDrcObjMap<UInt64, Id2sCstRound>, IDrcMvvmObsInternUse<MvvmCstRound>
    {
    /** Common */
        internal DrcObjectHelper m_pObjHelp;
        internal D2fQuantumAQ_FT_GLOBALS m_pFileM;
        internal unsafe CstQuantumAQFT_GLOBALSRoundsDefault* m_pObj;
        internal UInt32 m_hPosIEnum;
        /// <summary>
        /// The pointer, file and helper tables are stored first, m_hPosIEnum starts at 0, and
        /// NewIndexs(null, this) runs as the final step.
        /// </summary>
        public unsafe D2oQuantumAQ_FT_GLOBALS_RoundsDefault(CstQuantumAQFT_GLOBALSRoundsDefault* pObj, D2fQuantumAQ_FT_GLOBALS pFileM)
        {
            m_pObj = pObj;
            m_pFileM = pFileM;
            m_pObjHelp = new DrcObjectHelper();
            m_pObjHelp.m_csaNames = new String[] { "Name1", "Name2", "Name3" };
            m_pObjHelp.m_iaSizes = new Int32[,] { { 24, 240 }, { 12, 120 }, { 100, 1000 } };
            m_hPosIEnum = 0;
            NewIndexs(null, this);
        }
        public virtual Id2sCstRound this[UInt64 lwKey] { get { return GetItem(lwKey); } set { } }
        /// <summary>
        /// Because the argument type is UInt32, m_Coll[m_hPosM] and this[i1] bind here, not to the
        /// UInt64 key indexer; the setters on both indexers are empty and discard assignments.
        /// </summary>
        public virtual Id2sCstRound this[UInt32 hPosM] { get { return GetItem(hPosM); } set { } }
        public virtual MvvmCstRound GetMvvmInstance(DrcBaseDataWrapper parent, UInt32 i1, UInt32 i2, UInt32 i3, UInt32 i4)
        {
            // Only i1 is read; i2, i3 and i4 are accepted but ignored.
            return new MvvmCstRound(this[i1], parent);
        }
        /// <summary>
        /// Shared by all enumerators of this collection, since each MoveNext overwrites it; it is 0
        /// before any enumeration.
        /// </summary>
        public virtual UInt32 IEnumCurrentPos { get { return m_hPosIEnum; } } 
        public virtual Int32 GetDeep()
        {
            return 0;
        }
        /// <summary>
        /// Returns field m_iI1 to m_iI4 of m_Indexs[deep] for index 1 to 4. It returns 0 for a null
        /// array, for a deep at or beyond the array's length, or for any other index.
        /// </summary>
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
        /// <summary>
        /// Writes newValue only if the chosen field still equals oldValue. For example, with m_iI1
        /// = 2, arguments (0, 1, 2, 6) store 6, while (0, 1, 5, 6) change nothing. The caller gets
        /// no signal either way.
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
        public virtual IEnumerator<Id2sCstRound> GetEnumerator()
        {
            return new D2oQuantumAQ_FT_GLOBALS_RoundsDefault_Enumerator(this);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new D2oQuantumAQ_FT_GLOBALS_RoundsDefault_Enumerator(this);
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
			// Snapshot of the delegate, so an unsubscribe on another thread after the null test
			// cannot make the call fail.
			ObjectChangedEventHandler handler = ObjectChangedEvent;
			if (handler != null)
				handler(value0, value1);
		}

		public virtual void OnObjectChanged(Object Sender, DrcObjectChangedEventArgs args)
		{
			// Sender is replaced by this collection before subscribers see the event.
			raise_ObjectChanged(this, args);
		}


        /** Enumerator **/
        private class D2oQuantumAQ_FT_GLOBALS_RoundsDefault_Enumerator : IEnumerator<Id2sCstRound>
        {
            private D2oQuantumAQ_FT_GLOBALS_RoundsDefault m_Coll;
            public D2oQuantumAQ_FT_GLOBALS_RoundsDefault_Enumerator(D2oQuantumAQ_FT_GLOBALS_RoundsDefault Coll)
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

				// UInt32.MaxValue, set by Reset, means enumeration has not begun, so Head supplies
				// the first position.
				if (prec == UInt32.MaxValue)
				{
					UInt32 curr = m_Coll.Head();
					m_hPosM = curr;
					m_Coll.m_hPosIEnum = curr;
				}
				else if (prec > 0)
				{
					// Next follows a nonzero position; at 0 neither branch runs and the position
					// stays 0.
					UInt32 curr = m_Coll.Next(prec);
					m_hPosM = curr;
					m_Coll.m_hPosIEnum = curr;
				}
				// 0 is the end marker. If Head gives 3, Next(3) gives 7 and Next(7) gives 0, the
				// calls yield true, true and false.
				return m_hPosM != 0;
			}
	
			public virtual void Reset() 
			{
				m_hPosM = UInt32.MaxValue;
			}
			
			public virtual Id2sCstRound Current
			{
				// The raw position is passed through, including UInt32.MaxValue before MoveNext
				// and 0 after the end.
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
