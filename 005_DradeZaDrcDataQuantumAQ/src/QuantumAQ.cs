/*
 * Exposes one native schedule-entry structure, reached through the raw pointer m_pObj, as a tree
 * of managed wrappers at depths 0 to 3. Depth 0 is the entry, 1 the heats, 2 the lane results and
 * 3 the laps. D2m classes stand for single elements and D2i classes for collections with
 * enumerators. Every wrapper keeps the same pointer plus the D2oQuantumAQ_FT_RACES_ScheduleEntries
 * owner, and its constructor links it under its parent through NewIndexs. Enumerators write their
 * position back into their collection so that IEnumCurrentPos can report it. Laps are walked by
 * array index with an optional range; heats and lane results are walked by handle through Head and
 * Next.
 */
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcArray<Id2sCstCompOneLap>, IDrcMvvmObsInternUse<MvvmCstCompOneLap>
	{
		/// <summary>
		/// Walks the lap array by index, forward or backward, within the range the collection held
		/// when Reset last ran.
		/// </summary>
		private class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Enumerator : IEnumerator<Id2sCstCompOneLap>
		{
			/// <summary>
			/// Current index; it starts one step outside the range so that the first MoveNext lands
			/// on the first element to yield.
			/// </summary>
			private int m_iPosition;

			/// <summary>
			/// Inclusive index at which iteration stops, in either direction.
			/// </summary>
			private int m_iLastPos;

			/// <summary>
			/// True when positions count down toward m_iLastPos instead of up.
			/// </summary>
			private bool m_bReverse;

			private D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps m_Coll;

			/// <summary>
			/// Reads through the collection's uint indexer at the current position, so it should be
			/// read only after MoveNext has returned true.
			/// </summary>
			public virtual Id2sCstCompOneLap Current
			{
				get
				{
					return this.m_Coll[(uint)this.m_iPosition];
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return this.m_Coll[(uint)this.m_iPosition];
				}
			}

			public D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Enumerator(D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps Coll)
			{
				this.m_Coll = Coll;
				// The range is captured here, so a later ForeachRange call does not reach this
				// enumerator until Reset runs again.
				this.Reset();
			}

			/// <summary>
			/// Each step also copies the new position into the collection's m_iPosIEnum. Example:
			/// with length 3 and no range, last is 2 and position is -1, so the calls yield 0, 1, 2
			/// and then false.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				if (!this.m_bReverse)
				{
					if (this.m_iPosition < this.m_iLastPos)
					{
						this.m_iPosition++;
						this.m_Coll.m_iPosIEnum = this.m_iPosition;
						return true;
					}
					return false;
				}
				// Reverse branch: counts down while the position is still above the last index.
				if (this.m_iPosition > this.m_iLastPos)
				{
					this.m_iPosition--;
					this.m_Coll.m_iPosIEnum = this.m_iPosition;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Chooses direction, start and stop from the collection's m_iForeachStart and
			/// m_iForeachEnd.
			/// </summary>
			public virtual void Reset()
			{
				// An empty collection gives -1 here, so a forward walk from -1 ends on the first
				// MoveNext.
				this.m_iLastPos = (int)this.m_Coll.GetLength(0) - 1;
				D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps coll = this.m_Coll;
				// A negative start means no range is set, so the whole array is walked forward.
				if (coll.m_iForeachStart < 0)
				{
					this.m_bReverse = false;
					this.m_iPosition = -1;
				}
				else
				{
					// A negative or too-large end is clamped to the last index. The clamped value
					// is written back into the collection's field and stays there.
					if (coll.m_iForeachEnd < 0 || coll.m_iForeachEnd > this.m_iLastPos)
					{
						coll.m_iForeachEnd = this.m_iLastPos;
					}
					// Reverse order is used when start is past end but still inside the array.
					// Example: length 10 and ForeachRange(7, 2) give position 8 and yield 7 down
					// to 2.
					if (coll.m_iForeachStart > coll.m_iForeachEnd && coll.m_iForeachStart <= this.m_iLastPos)
					{
						this.m_bReverse = true;
						this.m_iPosition = coll.m_iForeachStart + 1;
					}
					else
					{
						// Forward from start. Example: length 5 and ForeachRange(2, -1) clamp end
						// to 4 and yield 2, 3, 4. A start beyond the array yields nothing, because
						// start minus 1 is already past end.
						this.m_bReverse = false;
						this.m_iPosition = coll.m_iForeachStart - 1;
					}
					this.m_iLastPos = coll.m_iForeachEnd;
				}
			}

			/// <summary>
			/// The enumerator holds nothing to release, so both Dispose overloads do no cleanup.
			/// </summary>
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Owner object passed to the constructor and stored unchanged.
		/// </summary>
		internal D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;

		/// <summary>
		/// Raw pointer to the native structure, shared with every wrapper built from the same
		/// constructor arguments.
		/// </summary>
		internal unsafe CstQuantumAQFT_RACESScheduleEntries* m_pObj;

		/// <summary>
		/// Range start set by ForeachRange; -1 means no range. It persists across enumerations.
		/// </summary>
		internal int m_iForeachStart;

		internal int m_iForeachEnd;

		/// <summary>
		/// Position last reached by any enumerator of this collection. All enumerators share it, so
		/// with nested walks it reflects whichever one moved last.
		/// </summary>
		internal int m_iPosIEnum;

		/// <summary>
		/// Casts the int position to uint, so the -1 start of an enumerator would surface as
		/// uint.MaxValue.
		/// </summary>
		public virtual uint IEnumCurrentPos
		{
			get
			{
				return (uint)this.m_iPosIEnum;
			}
		}

		public unsafe D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent)
		{
			this.m_pObj = pObj;
			this.m_pObjM = pObjM;
			// Links this handle under Parent through the base class before the range defaults are
			// set.
			this.NewIndexs(Parent, this);
			this.m_iPosIEnum = 0;
			// -1 for both start and end disables range iteration until ForeachRange is called.
			this.m_iForeachStart = -1;
			this.m_iForeachEnd = -1;
		}

		/// <summary>
		/// Only I1 is used, as the lap index; I2 to I4 are ignored.
		/// </summary>
		public virtual MvvmCstCompOneLap GetMvvmInstance(DrcBaseDataWrapper parent, uint I1, uint I2, uint I3, uint I4)
		{
			return new MvvmCstCompOneLap(this[I1], parent);
		}

		/// <summary>
		/// Only stores the bounds; they take effect when an enumerator is next created or reset.
		/// Pass a negative start to go back to a full walk.
		/// </summary>
		public virtual void ForeachRange(int iStart, int iEnd)
		{
			this.m_iForeachStart = iStart;
			this.m_iForeachEnd = iEnd;
		}

		/// <summary>
		/// Depth 3, the deepest level among the wrappers here.
		/// </summary>
		public virtual int GetDeep()
		{
			return 3;
		}

		/// <summary>
		/// Returns slot 1 to 4 of the index entry at level deep. It returns 0 when m_Indexs is
		/// null, deep is past its end, or index is outside 1 to 4.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
		/// Compare-and-set: a slot is replaced only while it still holds oldValue, and otherwise
		/// the call does nothing without any signal. DrcIndexsHandle is a class, since this type
		/// derives from it, so the local refers to the array element and the write lands there.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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

		/// <summary>
		/// Each call builds a new enumerator, which takes its own snapshot of the current range.
		/// </summary>
		public virtual IEnumerator<Id2sCstCompOneLap> GetEnumerator()
		{
			return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps.D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps.D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Enumerator(this);
		}
	}
	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstCompOneLane>, Id2sCstCompOneLane
	{
		/// <summary>
		/// Same owner object and native pointer as the collections, passed down unchanged.
		/// </summary>
		internal D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;

		internal unsafe CstQuantumAQFT_RACESScheduleEntries* m_pObj;

		/// <summary>
		/// Member count comes from the base class field m_NbMember.
		/// </summary>
		public virtual int NbMember
		{
			get
			{
				return this.m_NbMember;
			}
		}

		/// <summary>
		/// Reads slot 1 of the level-2 index entry, matching GetDeep. Unlike GetHandleOrIndex it
		/// makes no null or length check.
		/// </summary>
		public virtual uint IEnumCurrentPos
		{
			get
			{
				return this.m_Indexs[2].m_iI1;
			}
		}

		/// <summary>
		/// Equality is decided by ==, not by comparing the wrapped data.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(Id2sCstCompOneLane other)
		{
			return this == other;
		}

		public virtual int GetDeep()
		{
			return 2;
		}

		/// <summary>
		/// Same bounds-checked lookup as the lap collection, returning 0 when out of range.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
		/// Same compare-and-set as the lap collection: a slot changes only while it still equals
		/// oldValue.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcMap<ulong, Id2sCstCompOneLane>, IDrcMvvmObsInternUse<MvvmCstCompOneLane>
	{
		/// <summary>
		/// Walks the lane map by handle. uint.MaxValue means not started and 0 means finished.
		/// </summary>
		private class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Enumerator : IEnumerator<Id2sCstCompOneLane>
		{
			/// <summary>
			/// Current handle, not a key or an array index.
			/// </summary>
			private uint m_hPosM;

			private D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults m_Coll;

			public virtual Id2sCstCompOneLane Current
			{
				get
				{
					// Indexes the collection by handle through its uint indexer.
					return this.m_Coll[this.m_hPosM];
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return this.m_Coll[this.m_hPosM];
				}
			}

			public D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Enumerator(D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults Coll)
			{
				this.m_Coll = Coll;
				this.Reset();
			}

			/// <summary>
			/// The first call asks Head for the first handle, and later calls ask Next. An empty
			/// map makes Head return 0, so the first call already returns false.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				if (this.m_hPosM == uint.MaxValue)
				{
					this.m_hPosM = this.m_Coll.Head();
					this.m_Coll.m_hPosIEnum = this.m_hPosM;
				}
				else if (this.m_hPosM > 0u)
				{
					// After the end is reached the handle stays 0, so later calls return false
					// without calling Next again.
					this.m_hPosM = this.m_Coll.Next(this.m_hPosM);
					this.m_Coll.m_hPosIEnum = this.m_hPosM;
				}
				return this.m_hPosM != 0u;
			}

			/// <summary>
			/// Restores the not-started sentinel, so the next MoveNext starts from Head again.
			/// </summary>
			public virtual void Reset()
			{
				this.m_hPosM = uint.MaxValue;
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Owner and native pointer, stored unchanged from the constructor.
		/// </summary>
		internal D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;

		internal unsafe CstQuantumAQFT_RACESScheduleEntries* m_pObj;

		/// <summary>
		/// Handle last reached by any enumerator of this map, shared by all of them; it is 0 before
		/// any walk.
		/// </summary>
		internal uint m_hPosIEnum;

		public virtual uint IEnumCurrentPos
		{
			get
			{
				return this.m_hPosIEnum;
			}
		}

		public unsafe D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent)
		{
			this.m_pObj = pObj;
			this.m_pObjM = pObjM;
			// The position is cleared before the handle is linked under Parent.
			this.m_hPosIEnum = 0u;
			this.NewIndexs(Parent, this);
		}

		/// <summary>
		/// i1 is treated as an element handle; i2 to i4 are ignored.
		/// </summary>
		public virtual MvvmCstCompOneLane GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			return new MvvmCstCompOneLane(this[i1], parent);
		}

		/// <summary>
		/// Same depth as the lane element wrapper.
		/// </summary>
		public virtual int GetDeep()
		{
			return 2;
		}

		/// <summary>
		/// Same lookup as the lap collection: 0 for a null index chain, a level out of range, or a
		/// slot outside 1 to 4.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
		/// A slot is replaced only while it still holds oldValue.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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

		/// <summary>
		/// Each call gives a fresh enumerator positioned before Head.
		/// </summary>
		public virtual IEnumerator<Id2sCstCompOneLane> GetEnumerator()
		{
			return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults.D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults.D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Enumerator(this);
		}
	}
	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstCompOneHeat>, Id2sCstCompOneHeat
	{
		/// <summary>
		/// Owner and native pointer shared with the heat collection and its children.
		/// </summary>
		internal D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;

		internal unsafe CstQuantumAQFT_RACESScheduleEntries* m_pObj;

		public virtual int NbMember
		{
			get
			{
				return this.m_NbMember;
			}
		}

		/// <summary>
		/// Reads slot 1 of the level-1 index entry, matching this element's depth, with no bounds
		/// check.
		/// </summary>
		public virtual uint IEnumCurrentPos
		{
			get
			{
				return this.m_Indexs[1].m_iI1;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(Id2sCstCompOneHeat other)
		{
			return this == other;
		}

		/// <summary>
		/// Depth 1, between the entry at 0 and the lane results at 2.
		/// </summary>
		public virtual int GetDeep()
		{
			return 1;
		}

		/// <summary>
		/// Returns 0 for a missing index chain, a level out of range, or a slot outside 1 to 4.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
		/// Compare-and-set on one slot; a mismatch with oldValue leaves the value as it is.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcMap<string, Id2sCstCompOneHeat>, IDrcMvvmObsInternUse<MvvmCstCompOneHeat>
	{
		/// <summary>
		/// Walks the heat map by handle with the same sentinels as the lane enumerator:
		/// uint.MaxValue means not started and 0 means finished.
		/// </summary>
		private class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Enumerator : IEnumerator<Id2sCstCompOneHeat>
		{
			/// <summary>
			/// Current heat handle; 0 once Next reports the end.
			/// </summary>
			private uint m_hPosM;

			private D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats m_Coll;

			public virtual Id2sCstCompOneHeat Current
			{
				get
				{
					return this.m_Coll[this.m_hPosM];
				}
			}

			object IEnumerator.Current
			{
				get
				{
					return this.m_Coll[this.m_hPosM];
				}
			}

			public D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Enumerator(D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats Coll)
			{
				this.m_Coll = Coll;
				this.Reset();
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				// Head gives the first handle on the first call. Each move is copied into the
				// collection's m_hPosIEnum for IEnumCurrentPos.
				if (this.m_hPosM == uint.MaxValue)
				{
					this.m_hPosM = this.m_Coll.Head();
					this.m_Coll.m_hPosIEnum = this.m_hPosM;
				}
				else if (this.m_hPosM > 0u)
				{
					this.m_hPosM = this.m_Coll.Next(this.m_hPosM);
					this.m_Coll.m_hPosIEnum = this.m_hPosM;
				}
				return this.m_hPosM != 0u;
			}

			public virtual void Reset()
			{
				this.m_hPosM = uint.MaxValue;
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Owner object and native pointer, both stored as passed.
		/// </summary>
		internal D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;

		internal unsafe CstQuantumAQFT_RACESScheduleEntries* m_pObj;

		/// <summary>
		/// Last handle reached by any enumerator of this map; it is 0 before any walk.
		/// </summary>
		internal uint m_hPosIEnum;

		public virtual uint IEnumCurrentPos
		{
			get
			{
				return this.m_hPosIEnum;
			}
		}

		/// <summary>
		/// Clears the shared position, then links this handle under Parent.
		/// </summary>
		public unsafe D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent)
		{
			this.m_pObj = pObj;
			this.m_pObjM = pObjM;
			this.m_hPosIEnum = 0u;
			this.NewIndexs(Parent, this);
		}

		/// <summary>
		/// i1 is used as the heat handle; the other indices are ignored.
		/// </summary>
		public virtual MvvmCstCompOneHeat GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			return new MvvmCstCompOneHeat(this[i1], parent);
		}

		/// <summary>
		/// Same depth as the heat element wrapper.
		/// </summary>
		public virtual int GetDeep()
		{
			return 1;
		}

		/// <summary>
		/// Returns 0 when the chain is null, too short, or the slot is outside 1 to 4.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
		/// Writes newValue only when the slot still equals oldValue.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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

		/// <summary>
		/// Every call starts a new enumerator before Head.
		/// </summary>
		public virtual IEnumerator<Id2sCstCompOneHeat> GetEnumerator()
		{
			return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats.D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats.D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Enumerator(this);
		}
	}
	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstScheduleOneEntry>, Id2sCstScheduleOneEntry
	{
		/// <summary>
		/// Owner and native pointer for the top-level entry wrapper.
		/// </summary>
		internal D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;

		internal unsafe CstQuantumAQFT_RACESScheduleEntries* m_pObj;

		public virtual int NbMember
		{
			get
			{
				return this.m_NbMember;
			}
		}

		/// <summary>
		/// Reads slot 1 of the level-0 index entry with no null or length check.
		/// </summary>
		public virtual uint IEnumCurrentPos
		{
			get
			{
				return this.m_Indexs[0].m_iI1;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(Id2sCstScheduleOneEntry other)
		{
			return this == other;
		}

		/// <summary>
		/// Depth 0, the root of the index chain.
		/// </summary>
		public virtual int GetDeep()
		{
			return 0;
		}

		/// <summary>
		/// Bounds-checked slot lookup, giving 0 when out of range.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
		/// Compare-and-set on one slot of the level-deep entry; it does nothing when the current
		/// value differs from oldValue.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DrcIndexsHandle[] indexs = this.m_Indexs;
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
