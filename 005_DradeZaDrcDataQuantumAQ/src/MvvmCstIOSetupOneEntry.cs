/*
 * Wraps one native IO setup entry (Id2sCstIOSetupOneEntry) in nine per-property wrappers indexed 0
 * to 8, which are held in the base class's m_Fields slots. Each slot is created lazily by its
 * property getter. The IADrcMvvmInternUse methods then move data by index. GetVal copies a native
 * value into the slot's m_LocalVal, or a default when there is no native object or bClear is set.
 * SetVal writes m_LocalVal back to the native object, and GetMembInfo describes each index. Eight
 * slots hold simple String or Int32 values; slot 7 holds an observable map of MvvmCstIOSetupParam
 * built over the native IOParams collection.
 */
using System.Runtime.InteropServices;
using System;
using DradeZa.Drc.DataDirectAcces;
namespace DradeZa.Drc.Data.QuantumAQ{
/** 
 * Drc access to native wrapper type for identification DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry
 * - Refers to DRC Class Id2sCstIOSetupOneEntry
 */
public sealed class MvvmCstIOSetupOneEntry : ADrcMvvmObject<Id2sCstIOSetupOneEntry> , IADrcMvvmInternUse
{
	/// <summary>
	/// A static constructor runs once, before the first instance is created or any static member is
	/// used, so CstDrcCategTools.Init() has run before any wrapper of this type exists.
	/// </summary>
	static MvvmCstIOSetupOneEntry ()
	{ CstDrcCategTools.Init();}
#region C# wrapper access methods
	/** 
	 * Constructor helper for shared pointer of associated class Id2sCstIOSetupOneEntry
	 */
	public MvvmCstIOSetupOneEntry(DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry DataRef, DrcBaseDataWrapper Parent, int  propIndex)
	: base(DataRef, 9, Parent, propIndex)
	{
	}
	
	/** 
	 * Constructor helper for shared pointer of associated class Id2sCstIOSetupOneEntry
	 */
	public MvvmCstIOSetupOneEntry(DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry DataRef, DrcBaseDataWrapper Parent)
	: base(DataRef, 9, Parent, -1)
	{
	}
	
	
	/** 
	 * Constructor helper for shared pointer of associated class Id2sCstIOSetupOneEntry
	 */
	public MvvmCstIOSetupOneEntry()
	: base(null, 9, null, -1)
	{
	}
	
	/** 
	 * property Name 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcSimpleDataWrapper<System.String> Name
	{
		// Creates the slot-0 wrapper on first access and caches it. Every later call returns the
		// same object, so its m_LocalVal persists between GetVal and SetVal calls. The second
		// constructor argument is the same index that GetVal and SetVal switch on.
		get {
			if (m_Fields[0] == null)
			{
				m_Fields[0] = new DrcSimpleDataWrapper<System.String>(this, 0, 0);
			}
			return (DrcSimpleDataWrapper<System.String>)m_Fields[0];
		}
	}
	/** 
	 * property IOType 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcSimpleDataWrapper<System.String> IOType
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
	 * property IOComType 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcSimpleDataWrapper<System.String> IOComType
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
	 * property ComParam 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcSimpleDataWrapper<System.String> ComParam
	{
		get {
			if (m_Fields[3] == null)
			{
				m_Fields[3] = new DrcSimpleDataWrapper<System.String>(this, 3, 0);
			}
			return (DrcSimpleDataWrapper<System.String>)m_Fields[3];
		}
	}
	/** 
	 * property PROFile 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcSimpleDataWrapper<System.String> PROFile
	{
		get {
			if (m_Fields[4] == null)
			{
				m_Fields[4] = new DrcSimpleDataWrapper<System.String>(this, 4, 0);
			}
			return (DrcSimpleDataWrapper<System.String>)m_Fields[4];
		}
	}
	/** 
	 * property OUPFile 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcSimpleDataWrapper<System.String> OUPFile
	{
		get {
			if (m_Fields[5] == null)
			{
				m_Fields[5] = new DrcSimpleDataWrapper<System.String>(this, 5, 0);
			}
			return (DrcSimpleDataWrapper<System.String>)m_Fields[5];
		}
	}
	/** 
	 * property ActivateAtStartup 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcSimpleDataWrapper<System.Int32> ActivateAtStartup
	{
		// ActivateAtStartup is an Int32 slot, so its cleared or unconnected default in GetVal is
		// 0, not "".
		get {
			if (m_Fields[6] == null)
			{
				m_Fields[6] = new DrcSimpleDataWrapper<System.Int32>(this, 6, 0);
			}
			return (DrcSimpleDataWrapper<System.Int32>)m_Fields[6];
		}
	}
	/** 
	 * property IOParams 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcMvvmObsMap<System.String, DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupParam, DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupParam> IOParams
	{
		// Unlike the simple slots, the map wrapper is bound to a collection when it is created:
		// the native IOParams if an object is attached, otherwise null.
		get {
			if (m_Fields[7] == null)
			{
				// Reads m_DrcData once into a local, so the null check and the IOParams access
				// below use the same reference.
				Id2sCstIOSetupOneEntry tmpRef = m_DrcData;
				if (tmpRef != null)
				{
					// The map is cached either way. A map created while unconnected keeps a null
					// collection until GetVal(7) rebinds it.
					m_Fields[7] = new DrcMvvmObsMap<System.String, DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupParam, DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupParam>(tmpRef.IOParams, this, 7);
				}
				else
				m_Fields[7] = new DrcMvvmObsMap<System.String, DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupParam, DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupParam>(null, this, 7);
			}
			return (DrcMvvmObsMap<System.String, DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupParam, DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupParam>)m_Fields[7];
		}
	}
	/** 
	 * property LinkOn 
	 * from DRC Class DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupOneEntry (native)
	 */
	public DrcSimpleDataWrapper<System.Int32> LinkOn
	{
		get {
			if (m_Fields[8] == null)
			{
				m_Fields[8] = new DrcSimpleDataWrapper<System.Int32>(this, 8, 0);
			}
			return (DrcSimpleDataWrapper<System.Int32>)m_Fields[8];
		}
	}
	/// <summary>
	/// Refreshes the local copy of one property, selected by iPropIndex (0 to 8). For example, with
	/// a connected entry and bClear false, index 2 copies the native IOComType into the slot's
	/// m_LocalVal. With bClear true, the same index stores "" whatever the native value is. bClear
	/// is marshalled as a one-byte value.
	/// </summary>
	void IADrcMvvmInternUse.GetVal( int iPropIndex,
	[MarshalAs(UnmanagedType.U1)]
	bool bClear	)
	{
		switch( iPropIndex )
		{
			case 0: {	// Name
				// If the slot does not exist yet, this call only creates it through the property
				// getter and returns. No value is copied here, so the slot's m_LocalVal is filled
				// by a later GetVal call.
				if (m_Fields[0] == null)
				{
					var ignored = Name;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				// A missing native object and a clear request lead to the same result: the string
				// default "".
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[0]).m_LocalVal = tmpData.Name;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[0]).m_LocalVal = "";
				break;
			}
			case 1: {	// IOType
				if (m_Fields[1] == null)
				{
					var ignored = IOType;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[1]).m_LocalVal = tmpData.IOType;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[1]).m_LocalVal = "";
				break;
			}
			case 2: {	// IOComType
				if (m_Fields[2] == null)
				{
					var ignored = IOComType;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[2]).m_LocalVal = tmpData.IOComType;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[2]).m_LocalVal = "";
				break;
			}
			case 3: {	// ComParam
				if (m_Fields[3] == null)
				{
					var ignored = ComParam;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[3]).m_LocalVal = tmpData.ComParam;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[3]).m_LocalVal = "";
				break;
			}
			case 4: {	// PROFile
				if (m_Fields[4] == null)
				{
					var ignored = PROFile;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[4]).m_LocalVal = tmpData.PROFile;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[4]).m_LocalVal = "";
				break;
			}
			case 5: {	// OUPFile
				if (m_Fields[5] == null)
				{
					var ignored = OUPFile;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.String>)m_Fields[5]).m_LocalVal = tmpData.OUPFile;
				else
				((DrcSimpleDataWrapper<System.String>)m_Fields[5]).m_LocalVal = "";
				break;
			}
			case 6: {	// ActivateAtStartup
				if (m_Fields[6] == null)
				{
					var ignored = ActivateAtStartup;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.Int32>)m_Fields[6]).m_LocalVal = tmpData.ActivateAtStartup;
				else
				((DrcSimpleDataWrapper<System.Int32>)m_Fields[6]).m_LocalVal = int.Parse("0");
				break;
			}
			case 7: {	// IOParams
				if (m_Fields[7] == null)
				{
					var ignored = IOParams;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				// The map case ignores bClear. It repoints the existing map at the current native
				// IOParams, so a map created before connection picks up the real collection here.
				// With no native object attached, it throws instead of falling back to a default.
				if (tmpData != null)
				{
					((DrcMvvmObsMap<System.String, DradeZa.Drc.Data.QuantumAQ.Id2sCstIOSetupParam, DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupParam>)m_Fields[7]).m_DrcCollection = tmpData.IOParams;
				}
				else
				throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupOneEntry<Id2sCstIOSetupOneEntry>.GetVal (7):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<String^, Id2sCstIOSetupParam^, MvvmCstIOSetupParam^>^  Member: IOParams\r\n" );
				break;
			}
			case 8: {	// LinkOn
				if (m_Fields[8] == null)
				{
					var ignored = LinkOn;    // trigger lazy fieldcreation
					return ;
				}
				Id2sCstIOSetupOneEntry tmpData = m_DrcData;
				if (tmpData != null && !bClear)
				((DrcSimpleDataWrapper<System.Int32>)m_Fields[8]).m_LocalVal = tmpData.LinkOn;
				else
				((DrcSimpleDataWrapper<System.Int32>)m_Fields[8]).m_LocalVal = int.Parse("0");
				break;
			}
			// Any index outside 0 to 8, such as 9 or -1, ends in a DrcKernelException that carries
			// the index.
			default:
					throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupOneEntry<Id2sCstIOSetupOneEntry>.GetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
		}
	}
	
	/// <summary>
	/// Writes one slot's m_LocalVal into the matching native property. This is the reverse of
	/// GetVal. It expects a native object to be attached and the slot to have been created,
	/// normally through the getter or GetVal, because both are used without a check.
	/// </summary>
	void IADrcMvvmInternUse.SetVal( int iPropIndex )
	{
		switch( iPropIndex )
		{
			case 0: {	// Name
				m_DrcData.Name = ((DrcSimpleDataWrapper<System.String>)m_Fields[0]).m_LocalVal;
				break;
			}
			case 1: {	// IOType
				m_DrcData.IOType = ((DrcSimpleDataWrapper<System.String>)m_Fields[1]).m_LocalVal;
				break;
			}
			case 2: {	// IOComType
				m_DrcData.IOComType = ((DrcSimpleDataWrapper<System.String>)m_Fields[2]).m_LocalVal;
				break;
			}
			case 3: {	// ComParam
				m_DrcData.ComParam = ((DrcSimpleDataWrapper<System.String>)m_Fields[3]).m_LocalVal;
				break;
			}
			case 4: {	// PROFile
				m_DrcData.PROFile = ((DrcSimpleDataWrapper<System.String>)m_Fields[4]).m_LocalVal;
				break;
			}
			case 5: {	// OUPFile
				m_DrcData.OUPFile = ((DrcSimpleDataWrapper<System.String>)m_Fields[5]).m_LocalVal;
				break;
			}
			case 6: {	// ActivateAtStartup
				m_DrcData.ActivateAtStartup = ((DrcSimpleDataWrapper<System.Int32>)m_Fields[6]).m_LocalVal;
				break;
			}
			case 7: {	// IOParams
				// Index 7 always throws, because the map slot has no single local value that could
				// be assigned back to the native object.
				throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupOneEntry<Id2sCstIOSetupOneEntry>.SetVal (7):\r\nInvalid property Type: DrcMvvmObsMap<String^, Id2sCstIOSetupParam^, MvvmCstIOSetupParam^>^  Member: IOParams\r\n" );
			}
			case 8: {	// LinkOn
				m_DrcData.LinkOn = ((DrcSimpleDataWrapper<System.Int32>)m_Fields[8]).m_LocalVal;
				break;
			}
			default:
				throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupOneEntry<Id2sCstIOSetupOneEntry>.SetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
		}
	}


	// System functions override
	DrcMemberInfo IADrcMvvmInternUse.GetMembInfo(int iPropIndex)
	{
		// Returns a fixed descriptor per index. The five string members share one set of values,
		// the two Int32 members share another, and IOParams has its own. A new property needs a
		// case here, in GetVal and in SetVal, a getter with the next slot index, and a larger
		// count passed to the base constructors.
		switch( iPropIndex )
		{
			case 0:  // Name
			return new DrcMemberInfo ("Name",    24, 2, true);
			case 1:  // IOType
			return new DrcMemberInfo ("IOType",    24, 2, true);
			case 2:  // IOComType
			return new DrcMemberInfo ("IOComType",    24, 2, true);
			case 3:  // ComParam
			return new DrcMemberInfo ("ComParam",    24, 2, true);
			case 4:  // PROFile
			return new DrcMemberInfo ("PROFile",    24, 2, true);
			case 5:  // OUPFile
			return new DrcMemberInfo ("OUPFile",    24, 2, true);
			case 6:  // ActivateAtStartup
			return new DrcMemberInfo ("ActivateAtStartup",    4, 4, false);
			case 7:  // IOParams
			return new DrcMemberInfo ("IOParams",    120, 120, true);
			case 8:  // LinkOn
			return new DrcMemberInfo ("LinkOn",    4, 4, false);
		}
		// Reached only when no case returned, that is, for any index outside 0 to 8.
		throw new DrcKernelException( "DradeZa.Drc.Data.QuantumAQ.MvvmCstIOSetupOneEntry<Id2sCstIOSetupOneEntry>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
	}
#endregion
};	// MvvmCstIOSetupOneEntry
} // DradeZa.Drc.Data.QuantumAQ
