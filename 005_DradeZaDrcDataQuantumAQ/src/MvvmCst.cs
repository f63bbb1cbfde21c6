/*
 * Two sealed view-model classes wrap data objects and expose each data field as a lazily created
 * DrcSimpleDataWrapper stored by index in the base class's m_Fields array. The field count passed
 * to the base constructor is 3 for the lane configuration and 1 for the contact. Through
 * IADrcMvvmInternUse, GetVal loads a field's local value from the wrapped data, or resets it to a
 * default, and SetVal writes that local value back to the data. GetMembInfo describes each field
 * by index, and each static constructor calls CstDrcCategTools.Init before the class is first
 * used.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DradeZa.Drc.DataDirectAcces;

[assembly: AssemblyVersion("6.1.0.0")]
namespace DradeZa.Drc.Data.QuantumAQ
{
/// <summary>
/// Index 0 is m_LeftModuleID, 1 is m_LaneID and 2 is m_RightModuleID in every accessor and switch
/// below. Adding a field means changing the count 3 and all three switches together.
/// </summary>
public sealed class MvvmCstPoolConfigOneLane: ADrcMvvmObject<Id2sCstPoolConfigOneLane>, IADrcMvvmInternUse
{
	static MvvmCstPoolConfigOneLane()
	{
		CstDrcCategTools.Init();
	}
	/// <summary>
	/// The two-argument and parameterless constructors pass -1 as the property index.
	/// </summary>
	public MvvmCstPoolConfigOneLane(Id2sCstPoolConfigOneLane DataRef, DrcBaseDataWrapper Parent, int iPropindex) : base( DataRef, 3, Parent, iPropindex )
	{
	}
	public MvvmCstPoolConfigOneLane(Id2sCstPoolConfigOneLane DataRef, DrcBaseDataWrapper Parent) : base( DataRef, 3, Parent, -1 )
	{
	}
	/// <summary>
	/// No data object is attached here, so GetVal takes its default branch and yields 0 for every
	/// field.
	/// </summary>
	public MvvmCstPoolConfigOneLane() : base( null, 3, null, -1 )
	{
	}
	public DrcSimpleDataWrapper<int> m_LeftModuleID { get {
		// The wrapper is built on first read and cached in m_Fields, so later reads return the
		// same instance.
		if (m_Fields[0] == null) m_Fields[0] = new DrcSimpleDataWrapper<int>(this, 0, 0u );
		return  (DrcSimpleDataWrapper<int>)m_Fields[0];
	} }
	public DrcSimpleDataWrapper<int> m_LaneID { get {
		if (m_Fields[1] == null) m_Fields[1] = new DrcSimpleDataWrapper<int>(this, 1, 0u );
		return  (DrcSimpleDataWrapper<int>)m_Fields[1];
	} }
	public DrcSimpleDataWrapper<int> m_RightModuleID { get {
		if (m_Fields[2] == null) m_Fields[2] = new DrcSimpleDataWrapper<int>(this, 2, 0u );
		return  (DrcSimpleDataWrapper<int>)m_Fields[2];
	} }
	void IADrcMvvmInternUse.GetVal(int iPropIndex, /*bool*/[MarshalAs(UnmanagedType.U1)] bool bClear)
	{
		Id2sCstPoolConfigOneLane Tmp;
		switch(iPropIndex)
		{
		case 0:
		// If the wrapper does not exist yet, reading the property creates it and the method
		// returns. This branch itself copies no value.
		if (m_Fields[0] == null) { var V = m_LeftModuleID; return; }
		Tmp = m_DrcData;
		// The data value is copied only when data is attached and bClear is false. Otherwise the
		// local value resets to 0; for example, GetVal(1, true) sets m_LaneID's local value to 0.
		if (null != Tmp && !bClear) ((DrcSimpleDataWrapper<int>)m_Fields[0]).m_LocalVal = Tmp.m_LeftModuleID;
		else  ((DrcSimpleDataWrapper<int>)m_Fields[0]).m_LocalVal = int.Parse("0");
		break;
		
		case 1:
		if (m_Fields[1] == null) { var V = m_LaneID; return; }
		Tmp = m_DrcData;
		if (null != Tmp && !bClear) ((DrcSimpleDataWrapper<int>)m_Fields[1]).m_LocalVal = Tmp.m_LaneID;
		else  ((DrcSimpleDataWrapper<int>)m_Fields[1]).m_LocalVal = int.Parse("0");
		break;
		
		case 2:
		if (m_Fields[2] == null) { var V = m_RightModuleID; return; }
		Tmp = m_DrcData;
		if (null != Tmp && !bClear) ((DrcSimpleDataWrapper<int>)m_Fields[2]).m_LocalVal = Tmp.m_RightModuleID;
		else  ((DrcSimpleDataWrapper<int>)m_Fields[2]).m_LocalVal = int.Parse("0");
		break;
		
		// Any index outside 0 to 2 throws, with the index formatted into the message.
		default: throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfigOneLane<Id2sCstPoolConfigOneLane>.GetVal ({0}):\r\nInvalid property index !!!\r\n", new object[] { iPropIndex });
		}
	}
	void IADrcMvvmInternUse.SetVal(int iPropIndex)
	{
		switch(iPropIndex)
		{
		case 0:
		// SetVal expects m_DrcData to be attached and the wrapper for the index to exist already,
		// since neither is checked here.
		m_DrcData.m_LeftModuleID = ((DrcSimpleDataWrapper<int>)m_Fields[0]).m_LocalVal;
		break;
		
		case 1:
		m_DrcData.m_LaneID = ((DrcSimpleDataWrapper<int>)m_Fields[1]).m_LocalVal;
		break;
		
		case 2:
		m_DrcData.m_RightModuleID = ((DrcSimpleDataWrapper<int>)m_Fields[2]).m_LocalVal;
		break;
		
		default: throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfigOneLane<Id2sCstPoolConfigOneLane>.SetVal ({0}):\r\nInvalid property index !!!\r\n", new object[] { iPropIndex });
		}
	}
	DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
	{
		switch(iPropIndex)
		{
		case 0: return new DrcMemberInfo("m_LeftModuleID", 4, 4, false);
		case 1: return new DrcMemberInfo("m_LaneID", 4, 4, false);
		case 2: return new DrcMemberInfo("m_RightModuleID", 4, 4, false);
		default: throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstPoolConfigOneLane<Id2sCstPoolConfigOneLane>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", new object[] { iPropIndex });
		}
	}
}
}

namespace DradeZa.Drc.Data.QuantumAQ
{
/// <summary>
/// The class has one field, m_Contact at index 0, matching the count 1 passed to the base
/// constructor.
/// </summary>
public sealed class MvvmCstOneContact: ADrcMvvmObject<Id2sCstOneContact>, IADrcMvvmInternUse
{
	static MvvmCstOneContact()
	{
		CstDrcCategTools.Init();
	}
	public MvvmCstOneContact(Id2sCstOneContact DataRef, DrcBaseDataWrapper Parent, int iPropindex) : base( DataRef, 1, Parent, iPropindex )
	{
	}
	public MvvmCstOneContact(Id2sCstOneContact DataRef, DrcBaseDataWrapper Parent) : base( DataRef, 1, Parent, -1 )
	{
	}
	public MvvmCstOneContact() : base( null, 1, null, -1 )
	{
	}
	public DrcSimpleDataWrapper<bool> m_Contact { get {
		if (m_Fields[0] == null) m_Fields[0] = new DrcSimpleDataWrapper<bool>(this, 0, 0u );
		return  (DrcSimpleDataWrapper<bool>)m_Fields[0];
	} }
	void IADrcMvvmInternUse.GetVal(int iPropIndex, /*bool*/[MarshalAs(UnmanagedType.U1)] bool bClear)
	{
		Id2sCstOneContact Tmp;
		switch(iPropIndex)
		{
		case 0:
		if (m_Fields[0] == null) { var V = m_Contact; return; }
		Tmp = m_DrcData;
		// The default here is true, not false, so a cleared or data-less contact reads as true.
		if (null != Tmp && !bClear) ((DrcSimpleDataWrapper<bool>)m_Fields[0]).m_LocalVal = Tmp.m_Contact;
		else  ((DrcSimpleDataWrapper<bool>)m_Fields[0]).m_LocalVal = bool.Parse("true");
		break;
		
		default: throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstOneContact<Id2sCstOneContact>.GetVal ({0}):\r\nInvalid property index !!!\r\n", new object[] { iPropIndex });
		}
	}
	void IADrcMvvmInternUse.SetVal(int iPropIndex)
	{
		switch(iPropIndex)
		{
		case 0:
		// As with the lane class, this needs attached data and an existing wrapper at index 0.
		m_DrcData.m_Contact = ((DrcSimpleDataWrapper<bool>)m_Fields[0]).m_LocalVal;
		break;
		
		default: throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstOneContact<Id2sCstOneContact>.SetVal ({0}):\r\nInvalid property index !!!\r\n", new object[] { iPropIndex });
		}
	}
	DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
	{
		switch(iPropIndex)
		{
		case 0: return new DrcMemberInfo("m_Contact", 1, 1, false);
		// Every index other than 0 throws DrcKernelException.
		default: throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstOneContact<Id2sCstOneContact>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", new object[] { iPropIndex });
		}
	}
}
}
