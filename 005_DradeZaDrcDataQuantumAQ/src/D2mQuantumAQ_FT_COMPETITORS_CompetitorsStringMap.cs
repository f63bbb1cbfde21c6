using DradeZa.Drc.DataDirectAcces;
using System.Runtime.InteropServices;
using System;

#pragma warning disable 108


namespace DradeZa.Drc.Data.QuantumAQ
{

	/// <summary>
	/// <para>
	/// Non documented
	/// </para>
	/// </summary>
	internal partial class D2mQuantumAQ_FT_COMPETITORS_CompetitorsStringMap : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, System.IEquatable<Id2sCstCompetitor>, Id2sCstCompetitor
	{
		/// <summary>
		/// <para>
		/// Managed Object Adapter Member
		/// </para>
		/// <para>
		/// Member Type: D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap^ 
		/// </para>
		/// </summary>
		internal D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap m_pObjM;
	
		/// <summary>
		/// <para>
		/// Data (Native Type (CstQuantumAQ.dll): CstQuantumAQFT_COMPETITORSCompetitorsStringMap^ )
		/// </para>
		/// <para>
		/// Data Type: CstQuantumAQFT_COMPETITORSCompetitorsStringMap^ 
		/// </para>
		/// </summary>
		internal unsafe global::CstQuantumAQFT_COMPETITORSCompetitorsStringMap* m_pObj;
	
		public virtual int NbMember {
			get {
				return m_NbMember;
			}
		}
	
		/// <summary>
		/// <para>
		/// Internal use - Return the current position of the enumartor
		/// </para>
		/// </summary>
		/// <returns>
		/// <para>
		/// Type: uint 
		/// </para>
		/// </returns>
		public virtual uint IEnumCurrentPos {
			get {
				// The enumerator position is taken from the first index slot at depth 0.
				return m_Indexs[0].m_iI1;
			}
		}
	
		/// <summary>
		/// <para>
		/// Internal use - Equality comparison
		/// </para>
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(Id2sCstCompetitor other) {
			// Equality is reference identity only. Two adapters over the same native object are
			// not equal.
			return (object)this == (object)other;		
		}
	
		/// <summary>
		/// <para>
		/// Internal use - Return the deep of path to this from the Root (0 for a none path dependent object)
		/// </para>
		/// </summary>
		/// <returns>
		/// <para>
		/// Type: int 
		/// </para>
		/// </returns>
		public virtual int GetDeep() {
			// This returns 0, meaning the object does not depend on a path from the root, so depth
			// 0 is the only level used.
			return 0;
		}
	
		/// <summary>
		/// <para>
		/// Internal use - Return the Handle from the path at deep level and at index position of the path
		/// </para>
		/// </summary>
		/// <returns>
		/// <para>
		/// Type: uint 
		/// </para>
		/// </returns>
		public virtual uint GetHandleOrIndex(int deep, int index) {
			// The array is read once into a local so the length check and the indexing use the
			// same array.
			var t = m_Indexs;
			// A missing array or an out-of-range depth returns 0 rather than throwing. An index
			// outside 1 to 4 also returns 0.
			if ((t != null) && (t.Length > deep)) {
				if (index == 1) return t[deep].m_iI1; 
				if (index == 2) return t[deep].m_iI2; 
				if (index == 3) return t[deep].m_iI3; 
				if (index == 4) return t[deep].m_iI4; 
			}
			return 0;
		}

		/// <summary>
		/// <para>
		/// Internal use - Change the Handle from the path at deep level and at index position of the path
		/// </para>
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			// This is a compare-and-replace. The slot changes only while it still holds oldValue;
			// otherwise, or when deep or index is out of range, nothing happens.
			var t = m_Indexs;
			if ((t != null) && (t.Length > deep)) {
				if (index == 1) {
					var t1 = t[deep];
					if (t1.m_iI1 == oldValue) t1.m_iI1 = newValue;
				} else 
				if (index == 2) {
					var t2 = t[deep];
					if (t2.m_iI2 == oldValue) t2.m_iI2 = newValue;
				} else 
				if (index == 3) {
					var t3 = t[deep];
					if (t3.m_iI3 == oldValue) t3.m_iI3 = newValue;
				} else 
				if (index == 4) {
					var t4 = t[deep];
					if (t4.m_iI4 == oldValue) t4.m_iI4 = newValue;
				} 
			}
		}
	}
}
