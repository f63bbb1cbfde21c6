/*
 * Gives the Params of a native schedule entry (a CstQuantumAQFT_RACESScheduleEntries pointer
 * together with its managed owner) as a map from string keys to Id2sCstString items. The
 * constructor links this handle under a parent DrcIndexsList through NewIndexs; items are read
 * through the indexer that takes a uint handle. The nested enumerator walks Head and Next handles
 * and copies each position into m_hPosIEnum, so IEnumCurrentPos reports the enumeration position.
 * GetHandleOrIndex and SetHandleOrIndex read, or compare-and-set, one of four handle fields of an
 * entry in m_Indexs.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Params : DradeZa.Drc.DataDirectAcces.DrcIndexsHandle, DradeZa.Drc.DataDirectAcces.IDrcHandleFixInternUse, DradeZa.Drc.DataDirectAcces.IDrcMap<global::System.String, Id2sCstString>, DradeZa.Drc.DataDirectAcces.IDrcMvvmObsInternUse<MvvmCstString>
	{
		internal DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;

		internal unsafe global::CstQuantumAQFT_RACESScheduleEntries* m_pObj;

		/// <summary>
		/// Position last reached by any enumerator of this collection; starts at 0. Every
		/// enumerator writes it, so with several enumerators the most recent MoveNext wins.
		/// </summary>
		internal uint m_hPosIEnum;

		public unsafe D2iQuantumAQ_FT_RACES_ScheduleEntries_Params(global::CstQuantumAQFT_RACESScheduleEntries* pObj, DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DradeZa.Drc.DataDirectAcces.DrcIndexsList Parent) : base()
		{
			this.m_pObj = pObj;
			this.m_pObjM = pObjM;
			this.m_hPosIEnum = 0u;
			// Links this handle into the parent's index chain; GetDeep reports 1 for this level.
			this.NewIndexs(Parent, (DradeZa.Drc.DataDirectAcces.DrcIndexsHandle) this);
		}

		public virtual MvvmCstString GetMvvmInstance(DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			MvvmCstString obj;
			// Only i1 is used, as the item handle; i2 to i4 are ignored.
			obj = new MvvmCstString(this[i1], parent);
			return obj;
		}

		public virtual uint IEnumCurrentPos
		{
			get
			{
				return this.m_hPosIEnum;
			}
		}

		public virtual int GetDeep()
		{
			return 1;
		}

		/// <summary>
		/// An index of 1 to 4 selects m_iI1 to m_iI4 of m_Indexs[deep]; a null array, a deep not
		/// below its length, or any other index gives 0. Example: deep 1, index 3 returns
		/// m_Indexs[1].m_iI3.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DradeZa.Drc.DataDirectAcces.DrcIndexsHandle[] indexs;
			indexs = this.m_Indexs;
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
		/// Compare-and-set: newValue is written only when the selected field still equals oldValue,
		/// otherwise nothing changes and nothing is reported. DrcIndexsHandle is a class (this type
		/// derives from it), so handle refers to the stored element and the write lands in
		/// m_Indexs.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DradeZa.Drc.DataDirectAcces.DrcIndexsHandle[] indexs;
			indexs = this.m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					var handle = indexs[deep];
					if (handle.m_iI1 == oldValue)
					{
						handle.m_iI1 = newValue;
					}
				}
				else if (index == 2)
				{
					var handle = indexs[deep];
					if (handle.m_iI2 == oldValue)
					{
						handle.m_iI2 = newValue;
					}
				}
				else if (index == 3)
				{
					var handle = indexs[deep];
					if (handle.m_iI3 == oldValue)
					{
						handle.m_iI3 = newValue;
					}
				}
				else if (index == 4)
				{
					var handle = indexs[deep];
					if (handle.m_iI4 == oldValue)
					{
						handle.m_iI4 = newValue;
					}
				}
			}
		}

		public virtual global::System.Collections.Generic.IEnumerator<Id2sCstString> GetEnumerator()
		{
			D2iQuantumAQ_FT_RACES_ScheduleEntries_Params.D2iQuantumAQ_FT_RACES_ScheduleEntries_Params_Enumerator result;
			result = new D2iQuantumAQ_FT_RACES_ScheduleEntries_Params.D2iQuantumAQ_FT_RACES_ScheduleEntries_Params_Enumerator(this);
			return result;
		}

		global::System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			D2iQuantumAQ_FT_RACES_ScheduleEntries_Params.D2iQuantumAQ_FT_RACES_ScheduleEntries_Params_Enumerator result;
			result = new D2iQuantumAQ_FT_RACES_ScheduleEntries_Params.D2iQuantumAQ_FT_RACES_ScheduleEntries_Params_Enumerator(this);
			return result;
		}

		/// <summary>
		/// m_hPosM holds uint.MaxValue (4294967295) before the first MoveNext and 0 once the end is
		/// reached; any other value is a live handle.
		/// </summary>
		private class D2iQuantumAQ_FT_RACES_ScheduleEntries_Params_Enumerator : global::System.Collections.Generic.IEnumerator<Id2sCstString>
		{
			private uint m_hPosM;

			private DradeZa.Drc.Data.QuantumAQ.D2iQuantumAQ_FT_RACES_ScheduleEntries_Params m_Coll;

			public D2iQuantumAQ_FT_RACES_ScheduleEntries_Params_Enumerator(D2iQuantumAQ_FT_RACES_ScheduleEntries_Params Coll) : base()
			{
				this.m_Coll = Coll;
				this.Reset();
			}

			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				uint current;
				current = this.m_hPosM;
				// First step: start from Head. If Head returns 0, MoveNext returns false at once.
				if (current == 4294967295u)
				{
					uint head;
					head = this.m_Coll.Head();
					this.m_hPosM = head;
					this.m_Coll.m_hPosIEnum = head;
				}
				else
				{
					// Once 0 is reached, later calls skip Next and keep returning false until
					// Reset.
					if (current > 0u)
					{
						uint next;
						next = this.m_Coll.Next(current);
						this.m_hPosM = next;
						this.m_Coll.m_hPosIEnum = next;
					}
				}
				return this.m_hPosM != 0u;
			}

			/// <summary>
			/// Sets only the local position back to the start marker; m_hPosIEnum keeps the last
			/// value written.
			/// </summary>
			public virtual void Reset()
			{
				this.m_hPosM = 4294967295u;
			}

			public virtual Id2sCstString Current
			{
				get
				{
					// The current handle is looked up on each read, so the item reflects the
					// collection at the time of access.
					return this.m_Coll[this.m_hPosM];
				}
			}

			global::System.Object global::System.Collections.IEnumerator.Current
			{
				get
				{
					return this.m_Coll[this.m_hPosM];
				}
			}

			protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
			{
			}

			public void Dispose()
			{
				this.Dispose(true);
				global::System.GC.SuppressFinalize(this);
			}
		}
	}
}
