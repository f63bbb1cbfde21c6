/*
 * Heats params list node at depth 2 under a schedule entry, exposed as an Id2sCstString.
 * IEnumCurrentPos reads m_iI1 from m_Indexs[2], the entry for its own depth. Equality is reference
 * identity, and the handle accessors select m_iI1 to m_iI4 by index and compare-and-set on write.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params : DradeZa.Drc.DataDirectAcces.DrcIndexsList, DradeZa.Drc.DataDirectAcces.IDrcHandleFixInternUse, DradeZa.Drc.DataDirectAcces.IDrcObjInternal, global::System.IEquatable<Id2sCstString>, Id2sCstString
	{
		internal DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_RACES_ScheduleEntries m_pObjM;

		internal unsafe global::CstQuantumAQFT_RACESScheduleEntries* m_pObj;

		public virtual int NbMember
		{
			get
			{
				return this.m_NbMember;
			}
		}

		public virtual uint IEnumCurrentPos
		{
			get
			{
				// Requires m_Indexs to hold at least three entries; index 2 matches GetDeep.
				return this.m_Indexs[2].m_iI1;
			}
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool Equals(Id2sCstString other)
		{
			// Compares references only, so two nodes over the same data are unequal unless they
			// are the same object.
			return (byte) (this == other ? 1 : 0) != 0;
		}

		public virtual int GetDeep()
		{
			return 2;
		}

		/// <summary>
		/// Returns 0 for a null array, a deep not below its length, or an index outside 1 to 4.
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
		/// Writes newValue only when the selected field equals oldValue; a mismatch leaves the
		/// entry unchanged.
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
	}
}
