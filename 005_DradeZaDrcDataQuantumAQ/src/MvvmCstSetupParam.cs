/*
 * Wraps one native setup parameter (Id2sCstSetupParam) in four lazily created string wrappers,
 * indexed 0 to 3, which are stored in the base class's m_Fields slots. GetVal copies a native
 * string into a slot's m_LocalVal, or "" when there is no native object or bClear is set. SetVal
 * writes a slot back to the native object, and GetMembInfo describes each index. All four members
 * are strings, so every default and descriptor has the same shape.
 */
using System.Runtime.InteropServices;
using System;
using DradeZa.Drc.DataDirectAcces;
namespace DradeZa.Drc.Data.QuantumAQ{
/** 
 * Drc access to native wrapper type for identification DradeZa.Drc.Data.QuantumAQ.Id2sCstSetupParam
 * - Refers to DRC Class Id2sCstSetupParam
 */
public sealed class MvvmCstSetupParam : ADrcMvvmObject<Id2sCstSetupParam> , IADrcMvvmInternUse
{
	/// <summary>
	/// Runs once before the first instance is created or any static member is used, so
	/// CstDrcCategTools.Init() has been called before any wrapper of this type exists.
	/// </summary>
	static MvvmCstSetupParam ()
	{ CstDrcCategTools.Init();}
#region C# wrapper access methods
	/** 
	 * Constructor helper for shared pointer of associated class Id2sCstSetupParam
	 */
	public MvvmCstSetupParam(DradeZa.Drc.Data.QuantumAQ.Id2sCstSetupParam DataRef, DrcBaseDataWrapper Parent, int  propIndex)
	: base(DataRef, 4, Parent, propIndex)
	{
	}
	
	/** 
	 * Constructor helper for shared pointer of associated class Id2sCstSetupParam
	 */
	public MvvmCstSetupParam(DradeZa.Drc.Data.QuantumAQ.Id2sCstSetupParam DataRef, DrcBaseDataWrapper Parent)
	: base(DataRef, 4, Parent, -1)
	{
	}
	
	
	/** 
	 * Constructor helper for shared pointer of associated class Id2sCstSetupParam
	 */
	public MvvmCstSetupParam()
	: base(null, 4, null, -1)
	{
	}
	
	/** 
	 * property Name 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstSetupParam (native)
	 */
	public DrcSimpleDataWrapper<System.String> Name
	{
		// Creates and caches the slot-0 wrapper on first access. The same object is returned
		// afterwards, so its m_LocalVal is what GetVal fills and SetVal reads.
		get {
			if (m_Fields[0] == null)
			{
				m_Fields[0] = new DrcSimpleDataWrapper<System.String>(this, 0, 0);
			}
			return (DrcSimpleDataWrapper<System.String>)m_Fields[0];
		}
	}
	/** 
	 * property LanguageId 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstSetupParam (native)
	 */
	public DrcSimpleDataWrapper<System.String> LanguageId
	{
		get {
			if (m_Fields[1] == null)
			{
				m_Fields[1] = new DrcSimpleDataWrapper<System.String>(this, 1, 0);
			}
			return (DrcSimpleDataWrapper<System.String>)m_Fields[1];
		}
	}
	/** 
	 * property Value 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstSetupParam (native)
	 */
	public DrcSimpleDataWrapper<System.String> Value
	{
		get {
			if (m_Fields[2] == null)
			{
				m_Fields[2] = new DrcSimpleDataWrapper<System.String>(this, 2, 0);
			}
			return (DrcSimpleDataWrapper<System.String>)m_Fields[2];
		}
	}
	/** 
	 * property DefaultValue 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstSetupParam (native)
	 */
	public DrcSimpleDataWrapper<System.String> DefaultValue
	{
		get {
			if (m_Fields[3] == null)
			{
				m_Fields[3] = new DrcSimpleDataWrapper<System.String>(this, 3, 0);
			}
			return (DrcSimpleDataWrapper<System.String>)m_Fields[3];
		}
	}
	/// <summary>
	/// Refreshes the local copy of property iPropIndex (0 to 3). For example, index 2 with a
	/// connected parameter and bClear false copies the native Value. With bClear true it stores "".
	/// </summary>
	void IADrcMvvmInternUse.GetVal( int iPropIndex,
	[MarshalAs(UnmanagedType.U1)]
	bool bClear	)
	{
		switch( iPropIndex )
		{
			case 0: {	// Name
				// A slot that does not exist yet is only created here and no value is copied, so a
				// later GetVal call is what fills it.
				if (m_Fields[0] == null)
				{
					var ignored = Name;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstSetupParam tmpData = m_DrcData;
				// A missing native object and a clear request both produce "".
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[0]).m_LocalVal = tmpData.Name;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[0]).m_LocalVal = "";
				break;
			}
			case 1: {	// LanguageId
				if (m_Fields[1] == null)
				{
					var ignored = LanguageId;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstSetupParam tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[1]).m_LocalVal = tmpData.LanguageId;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[1]).m_LocalVal = "";
				break;
			}
			case 2: {	// Value
				if (m_Fields[2] == null)
				{
					var ignored = Value;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstSetupParam tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[2]).m_LocalVal = tmpData.Value;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[2]).m_LocalVal = "";
				break;
			}
			case 3: {	// DefaultValue
				if (m_Fields[3] == null)
				{
					var ignored = DefaultValue;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstSetupParam tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[3]).m_LocalVal = tmpData.DefaultValue;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[3]).m_LocalVal = "";
				break;
			}
			// An index outside 0 to 3, such as 4, throws a DrcKernelException that carries the
			// index.
			default:
					throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstSetupParam<Id2sCstSetupParam>.GetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
		}
	}
	
	/// <summary>
	/// Copies one slot's m_LocalVal into the matching native property. It expects an attached
	/// native object and an existing slot, because neither is checked before use.
	/// </summary>
	void IADrcMvvmInternUse.SetVal( int iPropIndex )
	{
		switch( iPropIndex )
		{
			case 0: {	// Name
				m_DrcData.Name = ((DrcSimpleDataWrapper<System.String>)m_Fields[0]).m_LocalVal;
				break;
			}
			case 1: {	// LanguageId
				m_DrcData.LanguageId = ((DrcSimpleDataWrapper<System.String>)m_Fields[1]).m_LocalVal;
				break;
			}
			case 2: {	// Value
				m_DrcData.Value = ((DrcSimpleDataWrapper<System.String>)m_Fields[2]).m_LocalVal;
				break;
			}
			case 3: {	// DefaultValue
				m_DrcData.DefaultValue = ((DrcSimpleDataWrapper<System.String>)m_Fields[3]).m_LocalVal;
				break;
			}
			default:
				throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstSetupParam<Id2sCstSetupParam>.SetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
		}
	}


	// System functions override
	DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
	{
		// All four members return the same descriptor values, differing only in name. A new member
		// needs a case here and in GetVal and SetVal, plus a larger count passed to the base
		// constructors.
		switch( iPropIndex )
		{
			case 0:  // Name
			return new DrcMemberInfo ("Name",    24, 2, true);
			case 1:  // LanguageId
			return new DrcMemberInfo ("LanguageId",    24, 2, true);
			case 2:  // Value
			return new DrcMemberInfo ("Value",    24, 2, true);
			case 3:  // DefaultValue
			return new DrcMemberInfo ("DefaultValue",    24, 2, true);
		}
		// Reached only for indexes outside 0 to 3.
		throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstSetupParam<Id2sCstSetupParam>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
	}
#endregion
};	// MvvmCstSetupParam
} // DradeZa.Drc.Data.QuantumAQ
