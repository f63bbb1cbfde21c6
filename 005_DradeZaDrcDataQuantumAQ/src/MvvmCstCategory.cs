/*
 * Exposes the two string members of an Id2sCstCategory record, Category and CategoryAbbrev, as
 * lazily created DrcSimpleDataWrapper<String> objects for MVVM binding. Each wrapper sits in the
 * m_Fields slot given by its property index, and the three IADrcMvvmInternUse methods key on that
 * same index. GetVal copies the record's value into a wrapper's m_LocalVal, SetVal copies
 * m_LocalVal back into the record, and GetMembInfo describes the member. A wrapper must exist
 * before GetVal can load a value, because GetVal only creates a missing wrapper and returns
 * without reading the record.
 */
#pragma warning disable 1591

namespace DradeZa.Drc.Data.QuantumAQ
{    
	using System;
	using System.Runtime.InteropServices;
	using DradeZa.Drc.DataDirectAcces;

	#region MVVM Cst_Category
	
	public sealed class MvvmCstCategory : ADrcMvvmObject<Id2sCstCategory>, IADrcMvvmInternUse
	{	
		/// <summary>
		/// Runs once for the type before the first instance or static member is used, so
		/// CstDrcCategTools.Init() has run before any wrapper is built.
		/// </summary>
		static MvvmCstCategory()
		{
			CstDrcCategTools.Init();
		}

		/// <summary>
		/// The 2 passed as NbrOfProp matches indices 0 and 1, which m_Fields and every switch below
		/// use; adding a member needs a higher count plus a case in all three interface methods.
		/// </summary>
		public MvvmCstCategory (Id2sCstCategory DataRef, DrcBaseDataWrapper Parent, int propIndex) :
			base (DataRef, 2/*NbrOfProp*/, Parent, propIndex)
		{ }

		public MvvmCstCategory (Id2sCstCategory DataRef, DrcBaseDataWrapper Parent) :
			base (DataRef, 2/*NbrOfProp*/, Parent, -1)
		{ }

		/// <summary>
		/// Builds an instance with no record and no parent; while m_DrcData is null, GetVal fills
		/// existing wrappers with an empty string.
		/// </summary>
		public MvvmCstCategory() 
			: base ((Id2sCstCategory)null, 2/*NbrOfProp*/, (DrcBaseDataWrapper)null, -1)
		{ }
		
		// property "MvvmCstCategory::Category: /* read-only */
		public DrcSimpleDataWrapper<String> Category
		{
			get 
			{
				if (m_Fields[0] == null)
					m_Fields[0] = new DrcSimpleDataWrapper<String> (this, 0, 0);
				
				return (DrcSimpleDataWrapper<String>)m_Fields[0];
			}
		}

		// property "MvvmCstCategory::CategoryAbbrev: /* read-only */
		public DrcSimpleDataWrapper<String> CategoryAbbrev
		{
			get 
			{
				if (m_Fields[1] == null)
					m_Fields[1] = new DrcSimpleDataWrapper<String> (this, 1, 0);
				
				return (DrcSimpleDataWrapper<String>)m_Fields[1];
			}
		}

	
		/// <summary>
		/// A true bClear or a null m_DrcData resets the wrapper to "" instead of reading the
		/// record, so GetVal(1, true) empties CategoryAbbrev even when data is connected. Any index
		/// other than 0 or 1 throws DrcKernelException.
		/// </summary>
		void IADrcMvvmInternUse.GetVal ( int iPropIndex, [MarshalAs(UnmanagedType.U1)] bool bClear)
		{
			Id2sCstCategory Data;
			
			switch (iPropIndex)
			{
				case 0:
				{
					if (m_Fields[0] == null)
					{
						DrcSimpleDataWrapper<String> foo = Category;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<String>)m_Fields[0]).m_LocalVal = Data.Category;
					else
						((DrcSimpleDataWrapper<String>)m_Fields[0]).m_LocalVal = "";
					break;
				}

				case 1:
				{
					if (m_Fields[1] == null)
					{
						DrcSimpleDataWrapper<String> foo = CategoryAbbrev;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<String>)m_Fields[1]).m_LocalVal = Data.CategoryAbbrev;
					else
						((DrcSimpleDataWrapper<String>)m_Fields[1]).m_LocalVal = "";
					break;
				}

				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory<Id2sCstCategory>.GetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}

		/// <summary>
		/// Expects the wrapper at iPropIndex to exist and m_DrcData to be set, because both are
		/// dereferenced without a check.
		/// </summary>
		void IADrcMvvmInternUse.SetVal (int iPropIndex)
		{
			switch (iPropIndex)
			{
				case 0:
					m_DrcData.Category    = ((DrcSimpleDataWrapper<String>)m_Fields[0]).m_LocalVal;
					break;

				case 1:
					m_DrcData.CategoryAbbrev    = ((DrcSimpleDataWrapper<String>)m_Fields[1]).m_LocalVal;
					break;

				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory<Id2sCstCategory>.SetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}

		/// <summary>
		/// Both members are strings and report the same type, size and flag values; only the name
		/// differs.
		/// </summary>
		DrcMemberInfo IADrcMvvmInternUse.GetMembInfo (int iPropIndex)
		{
			switch (iPropIndex)
			{
				case 0: return new DrcMemberInfo( "Category",  24 /*BasicType*/, 2 /*BasicSize*/,true/*SetterForBool*/);
				case 1: return new DrcMemberInfo( "CategoryAbbrev",  24 /*BasicType*/, 2 /*BasicSize*/,true/*SetterForBool*/);
				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstCategory<Id2sCstCategory>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}
	}
	#endregion MVVM Cst_Category
}
#pragma warning restore 1591
