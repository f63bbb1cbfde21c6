/*
 * Wraps raw pointers to unmanaged structs (the status defaults and the rounds defaults) as managed
 * collections and objects, each keeping a handle array inherited as m_Indexs. GetHandleOrIndex
 * reads one of four slots at a depth, and SetHandleOrIndex changes a slot only when it still holds
 * the expected value. The nested enumerators walk either linked handles (Head, then Next, until 0)
 * or integer positions, and each step writes the reached position back into the owning collection
 * so that IEnumCurrentPos reports it. The IdList enumerator can be limited to a range, and
 * reversed, by calling ForeachRange before enumeration starts.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Drc.DataDirectAcces;
namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2oQuantumAQ_FT_GLOBALS_StatusDefaults : DrcIndexsHandle, IDrcObjMap<ulong, Id2sCstStatus>, IDrcMvvmObsInternUse<MvvmCstStatus>
	{
		/// <summary>
		/// Filled by the constructor with three names and a size table of three rows and two
		/// columns.
		/// </summary>
		internal DrcObjectHelper m_pObjHelp;

		internal D2fQuantumAQ_FT_GLOBALS m_pFileM;

		/// <summary>
		/// Raw pointer stored exactly as the constructor receives it; this class does no allocation
		/// and no pointer arithmetic on it.
		/// </summary>
		internal unsafe CstQuantumAQFT_GLOBALSStatusDefaults* m_pObj;

		/// <summary>
		/// Handle reached by the latest MoveNext of any enumerator over this collection. It is 0 at
		/// construction and again after a walk runs off the end.
		/// </summary>
		internal uint m_hPosIEnum;

		/// <summary>
		/// Fills the helper and resets the enumeration position before NewIndexs registers this
		/// object. The parent passed is null, which matches the depth of 0 from GetDeep.
		/// </summary>
		public unsafe D2oQuantumAQ_FT_GLOBALS_StatusDefaults(CstQuantumAQFT_GLOBALSStatusDefaults* pObj, D2fQuantumAQ_FT_GLOBALS pFileM)
		{
			m_pObj = pObj;
			m_pFileM = pFileM;
			m_pObjHelp = new DrcObjectHelper();
			m_pObjHelp.m_csaNames = new string[3] { "Name1", "Name2", "Name3" };
			// One row per entry of m_csaNames, with two integers per row.
			int[,] obj = new int[3, 2] { { 24, 240 }, { 12, 120 }, { 100, 1000 } };
			m_pObjHelp.m_iaSizes = (int[,])obj;
			m_hPosIEnum = 0u;
			NewIndexs(null, this);
		}

		/// <summary>
		/// Two indexer overloads exist. A plain non-negative integer constant binds to the uint
		/// handle overload, not this 64-bit key one, because uint converts implicitly to ulong and
		/// C# therefore prefers the uint overload.
		/// </summary>
		public virtual Id2sCstStatus this[ulong lwKey]
		{ get { return GetItem(lwKey); }
			set
			{
			}
		}

		public virtual Id2sCstStatus this[uint hPosM]
		{ get { return GetItem(hPosM); }
			set
			{
			}
		}

		/// <summary>
		/// Only i1 is used, as the position handle of the item to wrap; i2 to i4 are ignored.
		/// </summary>
		public virtual MvvmCstStatus GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			return new MvvmCstStatus(this[i1], parent);
		}

		public virtual uint IEnumCurrentPos => m_hPosIEnum;

		public virtual int GetDeep()
		{
			return 0;
		}

		/// <summary>
		/// Index 1 to 4 picks m_iI1 to m_iI4 of the entry at deep. For example, (0, 3) returns
		/// m_Indexs[0].m_iI3. The result is 0 when the array is null, deep is past its end, or
		/// index is outside 1 to 4. A negative deep passes the length test, and the array access
		/// then throws IndexOutOfRangeException.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					return indexs[deep].m_iI1;
				}
				if (index == 2)
				{
					return indexs[deep].m_iI2;
				}
				if (index == 3)
				{
					return indexs[deep].m_iI3;
				}
				if (index == 4)
				{
					return indexs[deep].m_iI4;
				}
			}
			return 0u;
		}

		/// <summary>
		/// Compare-and-set on one slot. If m_Indexs[0].m_iI1 is 7, then (0, 1, 7, 9) stores 9,
		/// while (0, 1, 5, 9) leaves 7 and reports nothing. Bounds are handled as in
		/// GetHandleOrIndex.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					// DrcIndexsHandle is a class, since these types derive from it, so this local
					// refers to the array element itself and the write below changes the element.
					DrcIndexsHandle drcIndexsHandle = indexs[deep];
					if (drcIndexsHandle.m_iI1 == oldValue)
					{
						drcIndexsHandle.m_iI1 = newValue;
					}
				}
				else if (index == 2)
				{
					DrcIndexsHandle drcIndexsHandle2 = indexs[deep];
					if (drcIndexsHandle2.m_iI2 == oldValue)
					{
						drcIndexsHandle2.m_iI2 = newValue;
					}
				}
				else if (index == 3)
				{
					DrcIndexsHandle drcIndexsHandle3 = indexs[deep];
					if (drcIndexsHandle3.m_iI3 == oldValue)
					{
						drcIndexsHandle3.m_iI3 = newValue;
					}
				}
				else if (index == 4)
				{
					DrcIndexsHandle drcIndexsHandle4 = indexs[deep];
					if (drcIndexsHandle4.m_iI4 == oldValue)
					{
						drcIndexsHandle4.m_iI4 = newValue;
					}
				}
			}
		}

		/// <summary>
		/// Each call creates an independent enumerator. All enumerators still write the single
		/// shared m_hPosIEnum, so with overlapping walks IEnumCurrentPos shows whichever stepped
		/// last.
		/// </summary>
		public virtual IEnumerator<Id2sCstStatus> GetEnumerator()
		{
			return new D2oQuantumAQ_FT_GLOBALS_StatusDefaults_Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new D2oQuantumAQ_FT_GLOBALS_StatusDefaults_Enumerator(this);
		}

		/// <summary>
		/// Forwards all arguments unchanged to UpdateID.
		/// </summary>
		public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, params object[] valueParams)
		{
			UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
		}

		public virtual event ObjectChangedEventHandler ObjectChanged;

		protected virtual void raise_ObjectChanged(object value0, DrcObjectChangedEventArgs value1)
		{
			// The ?. operator reads the delegate once, so raising with no subscribers does
			// nothing.
			ObjectChanged?.Invoke(value0, value1);
		}

		/// <summary>
		/// Re-raises the change with this object as sender, replacing the incoming Sender; the args
		/// pass through untouched.
		/// </summary>
		public virtual void OnObjectChanged(object Sender, DrcObjectChangedEventArgs args)
		{
			raise_ObjectChanged(this, args);
		}

		/// <summary>
		/// m_hPosM is uint.MaxValue before the first MoveNext, the current handle during the walk,
		/// and 0 once the walk has ended.
		/// </summary>
		private class D2oQuantumAQ_FT_GLOBALS_StatusDefaults_Enumerator : IEnumerator<Id2sCstStatus>, IEnumerator, IDisposable
		{
			private D2oQuantumAQ_FT_GLOBALS_StatusDefaults m_Coll;

			private uint m_hPosM;

			public D2oQuantumAQ_FT_GLOBALS_StatusDefaults_Enumerator(D2oQuantumAQ_FT_GLOBALS_StatusDefaults Coll)
			{
				m_Coll = Coll;
				Reset();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void BaseFinalize()
			{
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				// The first call takes Head(); later calls take Next of the current handle. When
				// the handle is 0, nothing more is fetched and false is returned on every later
				// call. A head of 0 therefore yields an empty walk.
				uint num = m_hPosM;
				if (num == uint.MaxValue)
				{
					uint num2 = m_Coll.Head();
					m_hPosM = num2;
					m_Coll.m_hPosIEnum = num2;
				}
				else if (num > 0)
				{
					uint num2 = (m_hPosM = m_Coll.Next(num));
					m_Coll.m_hPosIEnum = num2;
				}
				return m_hPosM != 0;
			}

			/// <summary>
			/// Restores only the start sentinel; the collection's m_hPosIEnum keeps its last value.
			/// </summary>
			public virtual void Reset()
			{
				m_hPosM = uint.MaxValue;
			}

			/// <summary>
			/// Reads the item through the uint handle indexer, using the handle last reached by
			/// MoveNext.
			/// </summary>
			public virtual Id2sCstStatus Current => m_Coll[m_hPosM];

			object IEnumerator.Current => m_Coll[m_hPosM];

			/// <summary>
			/// BaseFinalize runs only when A_0 is false. Dispose() passes true, so that call skips
			/// it.
			/// </summary>
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
			{
				if (!A_0)
				{
					BaseFinalize();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
	internal partial class D2mQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstString>, Id2sCstString
	{
		/// <summary>
		/// Depth 1. IEnumCurrentPos reads slot 1 of the entry at that depth.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_RoundsDefault m_pObjM;

		internal unsafe CstQuantumAQFT_GLOBALSRoundsDefault* m_pObj;

		public virtual int NbMember => base.m_NbMember;

		/// <summary>
		/// Unlike GetHandleOrIndex, this read is unchecked: m_Indexs needs at least two entries or
		/// the access throws.
		/// </summary>
		public virtual uint IEnumCurrentPos => base.m_Indexs[1].m_iI1;

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(Id2sCstString other)
		{
			return this == other;
		}

		public virtual int GetDeep()
		{
			return 1;
		}

		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					return indexs[deep].m_iI1;
				}
				if (index == 2)
				{
					return indexs[deep].m_iI2;
				}
				if (index == 3)
				{
					return indexs[deep].m_iI3;
				}
				if (index == 4)
				{
					return indexs[deep].m_iI4;
				}
			}
			return 0u;
		}

		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					DrcIndexsHandle drcIndexsHandle = indexs[deep];
					if (drcIndexsHandle.m_iI1 == oldValue)
					{
						drcIndexsHandle.m_iI1 = newValue;
					}
				}
				else if (index == 2)
				{
					DrcIndexsHandle drcIndexsHandle2 = indexs[deep];
					if (drcIndexsHandle2.m_iI2 == oldValue)
					{
						drcIndexsHandle2.m_iI2 = newValue;
					}
				}
				else if (index == 3)
				{
					DrcIndexsHandle drcIndexsHandle3 = indexs[deep];
					if (drcIndexsHandle3.m_iI3 == oldValue)
					{
						drcIndexsHandle3.m_iI3 = newValue;
					}
				}
				else if (index == 4)
				{
					DrcIndexsHandle drcIndexsHandle4 = indexs[deep];
					if (drcIndexsHandle4.m_iI4 == oldValue)
					{
						drcIndexsHandle4.m_iI4 = newValue;
					}
				}
			}
		}
	}
	internal partial class D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcMap<ulong, Id2sCstString>, IDrcMvvmObsInternUse<MvvmCstString>
	{
		/// <summary>
		/// Keyed text map over the rounds-default struct. It is registered under a parent list and
		/// reports depth 1.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_RoundsDefault m_pObjM;

		internal unsafe CstQuantumAQFT_GLOBALSRoundsDefault* m_pObj;

		internal uint m_hPosIEnum;

		public unsafe D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap(CstQuantumAQFT_GLOBALSRoundsDefault* pObj, D2oQuantumAQ_FT_GLOBALS_RoundsDefault pObjM, DrcIndexsList Parent)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			m_hPosIEnum = 0u;
			// Passes the parent list, unlike StatusDefaults, which registers with a null parent.
			NewIndexs(Parent, this);
		}

		/// <summary>
		/// As in StatusDefaults, a uint argument selects the handle overload and a ulong selects
		/// this key overload.
		/// </summary>
		public virtual Id2sCstString this[ulong lwKey]
		{ get { return GetItem(lwKey); }
			set
			{
			}
		}

		public virtual Id2sCstString this[uint hPosM]
		{ get { return GetItem(hPosM); }
			set
			{
			}
		}

		public virtual MvvmCstString GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			// i1 is used as the item handle; the other indices are ignored.
			return new MvvmCstString(this[i1], parent);
		}

		public virtual uint IEnumCurrentPos => m_hPosIEnum;

		public virtual int GetDeep()
		{
			return 1;
		}

		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					return indexs[deep].m_iI1;
				}
				if (index == 2)
				{
					return indexs[deep].m_iI2;
				}
				if (index == 3)
				{
					return indexs[deep].m_iI3;
				}
				if (index == 4)
				{
					return indexs[deep].m_iI4;
				}
			}
			return 0u;
		}

		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					DrcIndexsHandle drcIndexsHandle = indexs[deep];
					if (drcIndexsHandle.m_iI1 == oldValue)
					{
						drcIndexsHandle.m_iI1 = newValue;
					}
				}
				else if (index == 2)
				{
					DrcIndexsHandle drcIndexsHandle2 = indexs[deep];
					if (drcIndexsHandle2.m_iI2 == oldValue)
					{
						drcIndexsHandle2.m_iI2 = newValue;
					}
				}
				else if (index == 3)
				{
					DrcIndexsHandle drcIndexsHandle3 = indexs[deep];
					if (drcIndexsHandle3.m_iI3 == oldValue)
					{
						drcIndexsHandle3.m_iI3 = newValue;
					}
				}
				else if (index == 4)
				{
					DrcIndexsHandle drcIndexsHandle4 = indexs[deep];
					if (drcIndexsHandle4.m_iI4 == oldValue)
					{
						drcIndexsHandle4.m_iI4 = newValue;
					}
				}
			}
		}

		public virtual IEnumerator<Id2sCstString> GetEnumerator()
		{
			return new D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap_Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap_Enumerator(this);
		}

		private class D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap_Enumerator : IEnumerator<Id2sCstString>, IEnumerator, IDisposable
		{
			private D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap m_Coll;

			private uint m_hPosM;

			public D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap_Enumerator(D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap Coll)
			{
				m_Coll = Coll;
				Reset();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void BaseFinalize()
			{
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				uint num = m_hPosM;
				if (num == uint.MaxValue)
				{
					uint num2 = m_Coll.Head();
					m_hPosM = num2;
					m_Coll.m_hPosIEnum = num2;
				}
				else if (num > 0)
				{
					uint num2 = (m_hPosM = m_Coll.Next(num));
					m_Coll.m_hPosIEnum = num2;
				}
				// Same handle walk as the StatusDefaults enumerator: start at Head, follow Next,
				// and stop at 0.
				return m_hPosM != 0;
			}

			public virtual void Reset()
			{
				m_hPosM = uint.MaxValue;
			}

			public virtual Id2sCstString Current => m_Coll[m_hPosM];

			object IEnumerator.Current => m_Coll[m_hPosM];

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
			{
				if (!A_0)
				{
					BaseFinalize();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
	internal partial class D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcArray1D<Int32>, IDrcMvvmObsInternUse<MvvmSimpleObsItem<Int32>>
	{
		/// <summary>
		/// Integer array view over the rounds-default struct, enumerable in full or over a chosen
		/// range.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_RoundsDefault m_pObjM;

		internal unsafe CstQuantumAQFT_GLOBALSRoundsDefault* m_pObj;

		/// <summary>
		/// The range bounds below use -1 to mean "unset". Reset may overwrite m_iForeachEnd with
		/// the clamped last index.
		/// </summary>
		internal int m_iForeachStart;

		internal int m_iForeachEnd;

		/// <summary>
		/// Last array position reached by an enumerator, published through IEnumCurrentPos as a
		/// uint.
		/// </summary>
		internal int m_iPosIEnum;

		public unsafe D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList(CstQuantumAQFT_GLOBALSRoundsDefault* pObj, D2oQuantumAQ_FT_GLOBALS_RoundsDefault pObjM, DrcIndexsList Parent)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			m_iPosIEnum = 0;
			m_iForeachStart = -1;
			m_iForeachEnd = -1;
		}

		public virtual MvvmSimpleObsItem<Int32> GetMvvmInstance(DrcBaseDataWrapper parent, uint I1, uint I2, uint I3, uint I4)
		{
			// I1 is treated as the array position of the element to wrap.
			return new MvvmSimpleObsItem<Int32>(this[I1], parent);
		}

		public virtual uint IEnumCurrentPos => (uint)m_iPosIEnum;

		/// <summary>
		/// Stored without checks. The range takes effect only when an enumerator is created or
		/// Reset, and enumerators already running keep their bounds. Nothing here clears the range,
		/// so it also applies to every later enumeration.
		/// </summary>
		public virtual void ForeachRange(int iStart, int iEnd)
		{
			m_iForeachStart = iStart;
			m_iForeachEnd = iEnd;
		}

		public virtual int GetDeep()
		{
			return 1;
		}

		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					return indexs[deep].m_iI1;
				}
				if (index == 2)
				{
					return indexs[deep].m_iI2;
				}
				if (index == 3)
				{
					return indexs[deep].m_iI3;
				}
				if (index == 4)
				{
					return indexs[deep].m_iI4;
				}
			}
			return 0u;
		}

		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					DrcIndexsHandle drcIndexsHandle = indexs[deep];
					if (drcIndexsHandle.m_iI1 == oldValue)
					{
						drcIndexsHandle.m_iI1 = newValue;
					}
				}
				else if (index == 2)
				{
					DrcIndexsHandle drcIndexsHandle2 = indexs[deep];
					if (drcIndexsHandle2.m_iI2 == oldValue)
					{
						drcIndexsHandle2.m_iI2 = newValue;
					}
				}
				else if (index == 3)
				{
					DrcIndexsHandle drcIndexsHandle3 = indexs[deep];
					if (drcIndexsHandle3.m_iI3 == oldValue)
					{
						drcIndexsHandle3.m_iI3 = newValue;
					}
				}
				else if (index == 4)
				{
					DrcIndexsHandle drcIndexsHandle4 = indexs[deep];
					if (drcIndexsHandle4.m_iI4 == oldValue)
					{
						drcIndexsHandle4.m_iI4 = newValue;
					}
				}
			}
		}

		public virtual IEnumerator<Int32> GetEnumerator()
		{
			return new D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList_Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList_Enumerator(this);
		}

		/// <summary>
		/// m_iPosition starts one step before the first element to yield, and m_iLastPos is the
		/// inclusive final position in the direction of travel.
		/// </summary>
		private class D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList_Enumerator : IEnumerator<Int32>, IEnumerator, IDisposable
		{
			private int m_iPosition;

			private int m_iLastPos;

			private bool m_bReverse;

			private D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList m_Coll;

			public D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList_Enumerator(D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList Coll)
			{
				m_Coll = Coll;
				Reset();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected virtual void BaseFinalize()
			{
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				// Bounds are inclusive: a forward walk stops after yielding m_iLastPos, and a
				// reverse walk stops after yielding it going down.
				if (!m_bReverse)
				{
					int num = m_iPosition;
					if (num < m_iLastPos)
					{
						int num2 = num + 1;
						m_iPosition = num2;
						m_Coll.m_iPosIEnum = num2;
						return true;
					}
				}
				else
				{
					int num = m_iPosition;
					if (num > m_iLastPos)
					{
						int num2 = num - 1;
						m_iPosition = num2;
						m_Coll.m_iPosIEnum = num2;
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// With length 10 and no range, the walk goes from -1 and yields 0 to 9.
			/// ForeachRange(2, 7) yields 2 to 7. ForeachRange(7, 2) yields 7 down to 2.
			/// ForeachRange(3, -1) clamps the end to 9 and yields 3 to 9. ForeachRange(12, 5) goes
			/// forward from 11 with a last position of 5, so nothing is yielded. An empty array
			/// yields nothing in every case.
			/// </summary>
			public virtual void Reset()
			{
				D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList coll = m_Coll;
				int num = (m_iLastPos = (int)coll.GetLength(0) - 1);
				coll = m_Coll;
				if (coll.m_iForeachStart < 0)
				{
					m_bReverse = false;
					m_iPosition = -1;
					return;
				}
				int iForeachEnd = coll.m_iForeachEnd;
				// A negative or too-large end is clamped to the last index, and the clamped value
				// is written back into the collection.
				if (iForeachEnd < 0 || iForeachEnd > num)
				{
					coll.m_iForeachEnd = num;
				}
				coll = m_Coll;
				int iForeachStart = coll.m_iForeachStart;
				// Reverse is chosen only when the start is past the end and still inside the
				// array; otherwise the walk goes forward.
				if (iForeachStart > coll.m_iForeachEnd && iForeachStart <= m_iLastPos)
				{
					m_bReverse = true;
					m_iPosition = coll.m_iForeachStart + 1;
				}
				else
				{
					m_bReverse = false;
					m_iPosition = coll.m_iForeachStart - 1;
				}
				m_iLastPos = coll.m_iForeachEnd;
			}

			/// <summary>
			/// Reads the element at the current position through the collection's uint indexer.
			/// </summary>
			public virtual Int32 Current => m_Coll[(uint)m_iPosition];

			object IEnumerator.Current => m_Coll[(uint)m_iPosition];

			/// <summary>
			/// As in the other enumerators, Dispose() passes true and so never reaches
			/// BaseFinalize.
			/// </summary>
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
			{
				if (!A_0)
				{
					BaseFinalize();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
	internal partial class D2mQuantumAQ_FT_GLOBALS_RoundsDefault : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstRound>, Id2sCstRound
	{
		/// <summary>
		/// Rounds-default object at depth 0.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_RoundsDefault m_pObjM;

		internal unsafe CstQuantumAQFT_GLOBALSRoundsDefault* m_pObj;

		public virtual int NbMember => base.m_NbMember;

		/// <summary>
		/// Reads slot 1 of entry 0, matching depth 0, with no null or length check.
		/// </summary>
		public virtual uint IEnumCurrentPos => base.m_Indexs[0].m_iI1;

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(Id2sCstRound other)
		{
			return this == other;
		}

		public virtual int GetDeep()
		{
			return 0;
		}

		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					return indexs[deep].m_iI1;
				}
				if (index == 2)
				{
					return indexs[deep].m_iI2;
				}
				if (index == 3)
				{
					return indexs[deep].m_iI3;
				}
				if (index == 4)
				{
					return indexs[deep].m_iI4;
				}
			}
			return 0u;
		}

		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					DrcIndexsHandle drcIndexsHandle = indexs[deep];
					if (drcIndexsHandle.m_iI1 == oldValue)
					{
						drcIndexsHandle.m_iI1 = newValue;
					}
				}
				else if (index == 2)
				{
					DrcIndexsHandle drcIndexsHandle2 = indexs[deep];
					if (drcIndexsHandle2.m_iI2 == oldValue)
					{
						drcIndexsHandle2.m_iI2 = newValue;
					}
				}
				else if (index == 3)
				{
					DrcIndexsHandle drcIndexsHandle3 = indexs[deep];
					if (drcIndexsHandle3.m_iI3 == oldValue)
					{
						drcIndexsHandle3.m_iI3 = newValue;
					}
				}
				else if (index == 4)
				{
					DrcIndexsHandle drcIndexsHandle4 = indexs[deep];
					if (drcIndexsHandle4.m_iI4 == oldValue)
					{
						drcIndexsHandle4.m_iI4 = newValue;
					}
				}
			}
		}
	}
}
