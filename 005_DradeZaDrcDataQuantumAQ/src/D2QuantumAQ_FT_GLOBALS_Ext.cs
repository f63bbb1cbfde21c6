// Data halves of the FT_GLOBALS classes: record members, collection walks and file roots over the engine store.
using System;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2mQuantumAQ_FT_GLOBALS_CategoriesDefault : Id2sCstCategory
	{
		/// <summary>
		/// Wraps one default category. The map passes its position as both hPos and hNode, so Node
		/// is the entry the map found or added. m_NbMember is 2, for Category and CategoryAbbrev.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_CategoriesDefault(CstQuantumAQFT_GLOBALSCategoriesDefault* pObj, D2oQuantumAQ_FT_GLOBALS_CategoriesDefault pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 2;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		/// <summary>
		/// Both texts are read from Node with "" passed as the default and are written straight
		/// back; nothing is cached in the wrapper.
		/// </summary>
		public virtual string Category
		{
			get { return DrcNative.Get(Node, "Category", ""); }
			set { DrcNative.Set(Node, "Category", value); }
		}

		public virtual string CategoryAbbrev
		{
			get { return DrcNative.Get(Node, "CategoryAbbrev", ""); }
			set { DrcNative.Set(Node, "CategoryAbbrev", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_GLOBALS_StylesDefault : Id2sCstStyle
	{
		/// <summary>
		/// Same construction for a default style, with the map position as node; its two members
		/// are Style and StyleAbbrev.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_StylesDefault(CstQuantumAQFT_GLOBALSStylesDefault* pObj, D2oQuantumAQ_FT_GLOBALS_StylesDefault pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 2;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		/// <summary>
		/// Read from the node on every access. A wrapper kept after its entry is removed still
		/// holds the old node number.
		/// </summary>
		public virtual string Style
		{
			get { return DrcNative.Get(Node, "Style", ""); }
			set { DrcNative.Set(Node, "Style", value); }
		}

		public virtual string StyleAbbrev
		{
			get { return DrcNative.Get(Node, "StyleAbbrev", ""); }
			set { DrcNative.Set(Node, "StyleAbbrev", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_GLOBALS_StatusDefaults : Id2sCstStatus
	{
		/// <summary>
		/// Default status wrapper: the position doubles as node, and m_NbMember 2 counts StatusDesc
		/// and StatusDescAbbrev.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_StatusDefaults(CstQuantumAQFT_GLOBALSStatusDefaults* pObj, D2oQuantumAQ_FT_GLOBALS_StatusDefaults pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 2;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual string StatusDesc
		{
			get { return DrcNative.Get(Node, "StatusDesc", ""); }
			set { DrcNative.Set(Node, "StatusDesc", value); }
		}

		public virtual string StatusDescAbbrev
		{
			get { return DrcNative.Get(Node, "StatusDescAbbrev", ""); }
			set { DrcNative.Set(Node, "StatusDescAbbrev", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_GLOBALS_RoundsDefault : Id2sCstRound
	{
		/// <summary>
		/// Default round wrapper with six members: three names, IdList, NBMaxRounds and TextMap.
		/// The two collections count as members even though they are views, not stored values.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_RoundsDefault(CstQuantumAQFT_GLOBALSRoundsDefault* pObj, D2oQuantumAQ_FT_GLOBALS_RoundsDefault pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 6;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		/// <summary>
		/// RoundName, OneRoundName and ShortRoundName are three separate text fields on the same
		/// node, each read with "" as the default.
		/// </summary>
		public virtual string RoundName
		{
			get { return DrcNative.Get(Node, "RoundName", ""); }
			set { DrcNative.Set(Node, "RoundName", value); }
		}

		public virtual string OneRoundName
		{
			get { return DrcNative.Get(Node, "OneRoundName", ""); }
			set { DrcNative.Set(Node, "OneRoundName", value); }
		}

		public virtual string ShortRoundName
		{
			get { return DrcNative.Get(Node, "ShortRoundName", ""); }
			set { DrcNative.Set(Node, "ShortRoundName", value); }
		}

		public virtual unsafe IDrcArray1D<int> IdList
		{
			// A new IdList view is made on every read, with this record as Parent. The view's
			// Owner comes from the handle before its own, which is this round's node.
			get { return new D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList(m_pObj, m_pObjM, this); }
		}

		public virtual int NBMaxRounds
		{
			// Int field, with 0 passed as the default.
			get { return DrcNative.Get(Node, "NBMaxRounds", 0); }
			set { DrcNative.Set(Node, "NBMaxRounds", value); }
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstString> TextMap
		{
			// Like IdList, a new TextMap view is made on each read, rooted in this round's node;
			// holding the view keeps no copy of the texts.
			get { return new D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap(m_pObj, m_pObjM, this); }
		}

	}

	internal partial class D2mQuantumAQ_FT_GLOBALS_Parameters : Id2sCstSetupParam
	{
		/// <summary>
		/// Setup parameter wrapper. The position doubles as node, and m_NbMember 4 counts Name,
		/// LanguageId, Value and DefaultValue.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_Parameters(CstQuantumAQFT_GLOBALSParameters* pObj, D2oQuantumAQ_FT_GLOBALS_Parameters pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 4;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual string Name
		{
			get { return DrcNative.Get(Node, "Name", ""); }
			set { DrcNative.Set(Node, "Name", value); }
		}

		public virtual string LanguageId
		{
			get { return DrcNative.Get(Node, "LanguageId", ""); }
			set { DrcNative.Set(Node, "LanguageId", value); }
		}

		/// <summary>
		/// All four are strings, LanguageId included, and each is read with "" as the default.
		/// </summary>
		public virtual string Value
		{
			get { return DrcNative.Get(Node, "Value", ""); }
			set { DrcNative.Set(Node, "Value", value); }
		}

		public virtual string DefaultValue
		{
			get { return DrcNative.Get(Node, "DefaultValue", ""); }
			set { DrcNative.Set(Node, "DefaultValue", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_GLOBALS_Records : Id2sCstRecordEntry
	{
		/// <summary>
		/// Record entry wrapper. m_NbMember 10 counts the four ids, Time, the two lap arrays, Name,
		/// Place and Date.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_Records(CstQuantumAQFT_GLOBALSRecords* pObj, D2oQuantumAQ_FT_GLOBALS_Records pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 10;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		/// <summary>
		/// idLen, IdStyle, idRec and idCat are int fields with 0 as the default. The strings passed
		/// are the store field names, so a property can be renamed only if its string stays the
		/// same.
		/// </summary>
		public virtual int idLen
		{
			get { return DrcNative.Get(Node, "idLen", 0); }
			set { DrcNative.Set(Node, "idLen", value); }
		}

		public virtual int IdStyle
		{
			get { return DrcNative.Get(Node, "IdStyle", 0); }
			set { DrcNative.Set(Node, "IdStyle", value); }
		}

		public virtual int idRec
		{
			get { return DrcNative.Get(Node, "idRec", 0); }
			set { DrcNative.Set(Node, "idRec", value); }
		}

		public virtual int idCat
		{
			get { return DrcNative.Get(Node, "idCat", 0); }
			set { DrcNative.Set(Node, "idCat", value); }
		}

		public virtual StTime Time
		{
			// StTime values go through D2Store.GetTime and SetTime instead of DrcNative.Get and
			// Set, and take no default argument.
			get { return D2Store.GetTime(Node, "Time"); }
			set { D2Store.SetTime(Node, "Time", value); }
		}

		public virtual unsafe IDrcArray<Id2sCstRecordLapTime> LapTimes
		{
			// A new array view is made on each read, with this record as Parent; its elements are
			// indexed, not keyed.
			get { return new D2iQuantumAQ_FT_GLOBALS_Records_LapTimes(m_pObj, m_pObjM, this); }
		}

		public virtual unsafe IDrcArray<Id2sCstRecordLapDistance> LapDistances
		{
			// Same as LapTimes, for the LapDistances array under this record's node.
			get { return new D2iQuantumAQ_FT_GLOBALS_Records_LapDistances(m_pObj, m_pObjM, this); }
		}

		public virtual string Name
		{
			get { return DrcNative.Get(Node, "Name", ""); }
			set { DrcNative.Set(Node, "Name", value); }
		}

		public virtual string Place
		{
			get { return DrcNative.Get(Node, "Place", ""); }
			set { DrcNative.Set(Node, "Place", value); }
		}

		public virtual DateTime Date
		{
			// default(DateTime), which is DateTime.MinValue, is the default passed to the store.
			get { return DrcNative.Get(Node, "Date", default(DateTime)); }
			set { DrcNative.Set(Node, "Date", value); }
		}

	}

	/// <summary>
	/// One record of CstDistance kept by the engine; the store node is the last handle of its path.
	/// </summary>
	internal partial class D2mQuantumAQ_FT_GLOBALS_DistancesDefault : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstDistance>, Id2sCstDistance
	{
		/// <summary>
		/// The root map that built this wrapper.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_DistancesDefault m_pObjM;

		/// <summary>
		/// The map's native DistancesDefault block, handed on at construction.
		/// </summary>
		internal unsafe CstQuantumAQFT_GLOBALSDistancesDefault* m_pObj;

		public virtual int NbMember
		{
			// 4 for this record, set by the constructor.
			get { return m_NbMember; }
		}

		public virtual uint IEnumCurrentPos
		{
			// Position in the map, held in the first slot of the wrapper's own handle; the map
			// passes the same number as node.
			get { return m_Indexs[m_Indexs.Length - 1].m_iI1; }
		}

		public virtual bool Equals(Id2sCstDistance other)
		{
			// Reference equality. Each GetItem call makes a new wrapper, so two reads of the same
			// key are not Equal even though they reach the same node.
			return (object)this == (object)other;
		}

		/// <summary>
		/// Appends this record's handle to the map's path and fills it with position and node; four
		/// members follow.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_DistancesDefault(CstQuantumAQFT_GLOBALSDistancesDefault* pObj, D2oQuantumAQ_FT_GLOBALS_DistancesDefault pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 4;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		/// <summary>
		/// Distance and NbOfRelays are ints read with 0 as the default. DistanceStr and
		/// DistanceUnit are separate text fields read with "".
		/// </summary>
		public virtual int Distance
		{
			get { return DrcNative.Get(Node, "Distance", 0); }
			set { DrcNative.Set(Node, "Distance", value); }
		}

		public virtual int NbOfRelays
		{
			get { return DrcNative.Get(Node, "NbOfRelays", 0); }
			set { DrcNative.Set(Node, "NbOfRelays", value); }
		}

		public virtual string DistanceStr
		{
			get { return DrcNative.Get(Node, "DistanceStr", ""); }
			set { DrcNative.Set(Node, "DistanceStr", value); }
		}

		public virtual string DistanceUnit
		{
			get { return DrcNative.Get(Node, "DistanceUnit", ""); }
			set { DrcNative.Set(Node, "DistanceUnit", value); }
		}

	}

	/// <summary>
	/// One record of CstPoolConfigOneLane kept by the engine; the store node is the last handle of its path.
	/// </summary>
	internal partial class D2mQuantumAQ_FT_GLOBALS_PoolConfig_Lanes : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstPoolConfigOneLane>, Id2sCstPoolConfigOneLane
	{
		/// <summary>
		/// The pool configuration object, not the Lanes map: the map hands on its own m_pObjM.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_PoolConfig m_pObjM;

		/// <summary>
		/// Native block of the whole pool configuration, 296 bytes.
		/// </summary>
		internal unsafe CstQuantumAQFT_GLOBALSPoolConfig* m_pObj;

		public virtual int NbMember
		{
			get { return m_NbMember; }
		}

		public virtual uint IEnumCurrentPos
		{
			// Position of this lane in the Lanes map.
			get { return m_Indexs[m_Indexs.Length - 1].m_iI1; }
		}

		public virtual bool Equals(Id2sCstPoolConfigOneLane other)
		{
			// Reference equality, as for the other record wrappers here.
			return (object)this == (object)other;
		}

		/// <summary>
		/// Lane wrapper built by the Lanes map, with its position as node; three members follow.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_PoolConfig_Lanes(CstQuantumAQFT_GLOBALSPoolConfig* pObj, D2oQuantumAQ_FT_GLOBALS_PoolConfig pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 3;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual int m_LeftModuleID
		{
			// Each lane holds its lane id between the left and right module ids; all three are
			// ints read with 0 as the default.
			get { return DrcNative.Get(Node, "m_LeftModuleID", 0); }
			set { DrcNative.Set(Node, "m_LeftModuleID", value); }
		}

		public virtual int m_LaneID
		{
			get { return DrcNative.Get(Node, "m_LaneID", 0); }
			set { DrcNative.Set(Node, "m_LaneID", value); }
		}

		public virtual int m_RightModuleID
		{
			get { return DrcNative.Get(Node, "m_RightModuleID", 0); }
			set { DrcNative.Set(Node, "m_RightModuleID", value); }
		}

	}

	/// <summary>
	/// One record of CstOneContact kept by the engine; the store node is the last handle of its path.
	/// </summary>
	internal partial class D2mQuantumAQ_FT_GLOBALS_PoolConfig_LeftContacts : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstOneContact>, Id2sCstOneContact
	{
		/// <summary>
		/// The owning pool configuration, handed on by the LeftContacts map.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_PoolConfig m_pObjM;

		internal unsafe CstQuantumAQFT_GLOBALSPoolConfig* m_pObj;

		public virtual int NbMember
		{
			get { return m_NbMember; }
		}

		public virtual uint IEnumCurrentPos
		{
			// Position in the LeftContacts map.
			get { return m_Indexs[m_Indexs.Length - 1].m_iI1; }
		}

		public virtual bool Equals(Id2sCstOneContact other)
		{
			return (object)this == (object)other;
		}

		/// <summary>
		/// One-member wrapper for a left contact, with the position doubling as node.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_PoolConfig_LeftContacts(CstQuantumAQFT_GLOBALSPoolConfig* pObj, D2oQuantumAQ_FT_GLOBALS_PoolConfig pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 1;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual bool m_Contact
		{
			// The default passed to the store is true, not false.
			get { return DrcNative.Get(Node, "m_Contact", true); }
			set { DrcNative.Set(Node, "m_Contact", value); }
		}

	}

	/// <summary>
	/// One record of CstOneContact kept by the engine; the store node is the last handle of its path.
	/// </summary>
	internal partial class D2mQuantumAQ_FT_GLOBALS_PoolConfig_RightContacts : DrcIndexsList, IDrcHandleFixInternUse, IDrcObjInternal, IEquatable<Id2sCstOneContact>, Id2sCstOneContact
	{
		/// <summary>
		/// The owning pool configuration, handed on by the RightContacts map.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_PoolConfig m_pObjM;

		internal unsafe CstQuantumAQFT_GLOBALSPoolConfig* m_pObj;

		public virtual int NbMember
		{
			get { return m_NbMember; }
		}

		public virtual uint IEnumCurrentPos
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI1; }
		}

		public virtual bool Equals(Id2sCstOneContact other)
		{
			return (object)this == (object)other;
		}

		/// <summary>
		/// Built the same way as the left contact wrapper, for an entry of RightContacts.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_PoolConfig_RightContacts(CstQuantumAQFT_GLOBALSPoolConfig* pObj, D2oQuantumAQ_FT_GLOBALS_PoolConfig pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 1;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual bool m_Contact
		{
			// Also passes true as the default, as on the left side.
			get { return DrcNative.Get(Node, "m_Contact", true); }
			set { DrcNative.Set(Node, "m_Contact", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_GLOBALS_Records_LapTimes : Id2sCstRecordLapTime
	{
		/// <summary>
		/// Built by the LapTimes array view: hPos is the array index and hNode the node At returned
		/// for it, so, unlike in map records, the two slots hold different things. Its one member
		/// is LapTime.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_Records_LapTimes(CstQuantumAQFT_GLOBALSRecords* pObj, D2oQuantumAQ_FT_GLOBALS_Records pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 1;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual StTime LapTime
		{
			// Time value read and written through D2Store, on the element's own node.
			get { return D2Store.GetTime(Node, "LapTime"); }
			set { D2Store.SetTime(Node, "LapTime", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_GLOBALS_Records_LapDistances : Id2sCstRecordLapDistance
	{
		/// <summary>
		/// Same as a lap time element, with the index in the first slot and the element node in the
		/// second; its one int member is LapDistance.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_Records_LapDistances(CstQuantumAQFT_GLOBALSRecords* pObj, D2oQuantumAQ_FT_GLOBALS_Records pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 1;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual int LapDistance
		{
			get { return DrcNative.Get(Node, "LapDistance", 0); }
			set { DrcNative.Set(Node, "LapDistance", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap : Id2sCstString
	{
		/// <summary>
		/// TextMap entry of a round. The map position doubles as node, and the only member is str.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap(CstQuantumAQFT_GLOBALSRoundsDefault* pObj, D2oQuantumAQ_FT_GLOBALS_RoundsDefault pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 1;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual string str
		{
			// Read with "" as the default.
			get { return DrcNative.Get(Node, "str", ""); }
			set { DrcNative.Set(Node, "str", value); }
		}

	}

	internal partial class D2oQuantumAQ_FT_GLOBALS_PoolConfig
	{
		/// <summary>
		/// Starts a new path with no parent and one new handle, stores the current Node in its
		/// first slot and sets 16 members, matching the properties declared below.
		/// </summary>
		internal unsafe D2oQuantumAQ_FT_GLOBALS_PoolConfig(CstQuantumAQFT_GLOBALSPoolConfig* pObj, D2fQuantumAQ_FT_GLOBALS pFileM)
		{
			m_pObj = pObj;
			m_pFileM = pFileM;
			NewIndexs(null, new DrcIndexsHandle());
			m_Indexs[0].m_iI2 = Node;
			m_NbMember = 16;
		}

		/// <summary>
		/// Store node of the pool configuration, a struct member of its file.
		/// </summary>
		internal unsafe uint Node
		{
			// Worked out on each read: the file node from the native block, then its PoolConfig
			// member through Sub. Every property below calls it, so each access does both lookups.
			get { return DrcNative.Sub(DrcNative.FileNode(m_pObj), "PoolConfig"); }
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			// Update ends here, and ObjectChanged is raised for this configuration with a new
			// DrcObjectChangedEventArgs.
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

		public virtual int NbLanes
		{
			// Defaults passed to the store: 10 lanes, and a length of 50 for PoolLength below.
			get { return DrcNative.Get(Node, "NbLanes", 10); }
			set { DrcNative.Set(Node, "NbLanes", value); }
		}

		public virtual int PoolLength
		{
			get { return DrcNative.Get(Node, "PoolLength", 50); }
			set { DrcNative.Set(Node, "PoolLength", value); }
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstPoolConfigOneLane> Lanes
		{
			get
			{
				// The Lanes map takes its Owner from the handle before its own, which is this slot
				// when this object is Parent. The slot is therefore set to the current Node before
				// the map is built.
				m_Indexs[0].m_iI2 = Node;
				return new D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes(m_pObj, this, this);
			}
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstOneContact> LeftContacts
		{
			get
			{
				m_Indexs[0].m_iI2 = Node;
				// Same refresh before building the LeftContacts view; each read returns a new
				// view.
				return new D2iQuantumAQ_FT_GLOBALS_PoolConfig_LeftContacts(m_pObj, this, this);
			}
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstOneContact> RightContacts
		{
			get
			{
				m_Indexs[0].m_iI2 = Node;
				// Same refresh for RightContacts.
				return new D2iQuantumAQ_FT_GLOBALS_PoolConfig_RightContacts(m_pObj, this, this);
			}
		}

		public virtual bool Ha1Left
		{
			// The Ha defaults pair 1 with left and 2 with right: Ha1Left and Ha2Right pass true,
			// while Ha2Left and Ha1Right pass false.
			get { return DrcNative.Get(Node, "Ha1Left", true); }
			set { DrcNative.Set(Node, "Ha1Left", value); }
		}

		public virtual bool Ha2Left
		{
			get { return DrcNative.Get(Node, "Ha2Left", false); }
			set { DrcNative.Set(Node, "Ha2Left", value); }
		}

		public virtual bool Ha1Right
		{
			get { return DrcNative.Get(Node, "Ha1Right", false); }
			set { DrcNative.Set(Node, "Ha1Right", value); }
		}

		public virtual bool Ha2Right
		{
			get { return DrcNative.Get(Node, "Ha2Right", true); }
			set { DrcNative.Set(Node, "Ha2Right", value); }
		}

		public virtual bool St1Left
		{
			// The St flags follow the same pattern: St1Left and St2Right default to true, and
			// St2Left and St1Right to false.
			get { return DrcNative.Get(Node, "St1Left", true); }
			set { DrcNative.Set(Node, "St1Left", value); }
		}

		public virtual bool St2Left
		{
			get { return DrcNative.Get(Node, "St2Left", false); }
			set { DrcNative.Set(Node, "St2Left", value); }
		}

		public virtual bool St1Right
		{
			get { return DrcNative.Get(Node, "St1Right", false); }
			set { DrcNative.Set(Node, "St1Right", value); }
		}

		public virtual bool St2Right
		{
			get { return DrcNative.Get(Node, "St2Right", true); }
			set { DrcNative.Set(Node, "St2Right", value); }
		}

		public virtual int StartContactCfg
		{
			// Only this int passes 2 as the default; StartFinishPlace and SamplingRate pass 0.
			get { return DrcNative.Get(Node, "StartContactCfg", 2); }
			set { DrcNative.Set(Node, "StartContactCfg", value); }
		}

		public virtual int StartFinishPlace
		{
			get { return DrcNative.Get(Node, "StartFinishPlace", 0); }
			set { DrcNative.Set(Node, "StartFinishPlace", value); }
		}

		public virtual int SamplingRate
		{
			get { return DrcNative.Get(Node, "SamplingRate", 0); }
			set { DrcNative.Set(Node, "SamplingRate", value); }
		}

	}

	internal partial class D2oQuantumAQ_FT_GLOBALS_CategoriesDefault
	{
		/// <summary>
		/// Store node that holds this collection as its member "CategoriesDefault".
		/// </summary>
		internal unsafe uint Owner
		{
			// The file's store node, found from the native block; the collection is looked up by
			// name under it on each call.
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstCategory GetItem(ulong key)
		{
			// The key lookup goes through DrcNative.Add, the same path Create takes. To test for a
			// key without it, use ContainsKey or PosOf, which call Find.
			return GetItem(DrcNative.Add(Owner, "CategoriesDefault", key));
		}

		internal unsafe Id2sCstCategory GetItem(uint hPosM)
		{
			// Position 0 gives null; any other position becomes a new wrapper whose node is that
			// same position.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_CategoriesDefault(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			// Head and Next return store positions, and every walk below ends when one of them
			// returns 0.
			return DrcNative.Head(Owner, "CategoriesDefault");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "CategoriesDefault", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "CategoriesDefault"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			// True when Find returns a non-zero position.
			return DrcNative.Find(Owner, "CategoriesDefault", key) != 0u;
		}

		public virtual Id2sCstCategory Create(ulong key)
		{
			// Create and the key lookup are the same call.
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			// Returns what the store reports.
			return DrcNative.Remove(Owner, "CategoriesDefault", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				// Walks from Head through Next until 0, yielding each key. An empty map yields
				// nothing, and the walk is redone on each enumeration.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			// 0 when Find finds no entry; a non-zero result can be passed to GetItem(uint).
			return DrcNative.Find(Owner, "CategoriesDefault", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			// Raises ObjectChanged for this map with a new DrcObjectChangedEventArgs, whatever the
			// flags and values.
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2oQuantumAQ_FT_GLOBALS_StylesDefault
	{
		/// <summary>
		/// Store node that holds this collection as its member "StylesDefault".
		/// </summary>
		internal unsafe uint Owner
		{
			// Found from the native StylesDefault block, like the other root maps of this file.
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstStyle GetItem(ulong key)
		{
			// The key lookup goes through Add, which Create shares; ContainsKey and PosOf use Find
			// instead.
			return GetItem(DrcNative.Add(Owner, "StylesDefault", key));
		}

		internal unsafe Id2sCstStyle GetItem(uint hPosM)
		{
			// 0 gives null; otherwise a style wrapper whose node is the position.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_StylesDefault(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "StylesDefault");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "StylesDefault", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "StylesDefault"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			// A key counts as present when Find returns non-zero.
			return DrcNative.Find(Owner, "StylesDefault", key) != 0u;
		}

		public virtual Id2sCstStyle Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "StylesDefault", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				// Lazy walk over the store positions, redone each time Keys is enumerated.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "StylesDefault", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			// Raises ObjectChanged with this map as sender.
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2oQuantumAQ_FT_GLOBALS_StatusDefaults
	{
		/// <summary>
		/// Store node that holds this collection as its member "StatusDefaults".
		/// </summary>
		internal unsafe uint Owner
		{
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstStatus GetItem(ulong key)
		{
			// Add, not Find: Create and the key lookup share this path.
			return GetItem(DrcNative.Add(Owner, "StatusDefaults", key));
		}

		internal unsafe Id2sCstStatus GetItem(uint hPosM)
		{
			// Position 0 gives null; otherwise a status wrapper on that position.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_StatusDefaults(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "StatusDefaults");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "StatusDefaults", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "StatusDefaults"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			// Uses Find rather than Add.
			return DrcNative.Find(Owner, "StatusDefaults", key) != 0u;
		}

		public virtual Id2sCstStatus Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "StatusDefaults", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				// Yields the key of each position, from Head until Next returns 0.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			// 0 means the key has no entry.
			return DrcNative.Find(Owner, "StatusDefaults", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2oQuantumAQ_FT_GLOBALS_RoundsDefault
	{
		/// <summary>
		/// Store node that holds this collection as its member "RoundsDefault".
		/// </summary>
		internal unsafe uint Owner
		{
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstRound GetItem(ulong key)
		{
			// Goes through Add, as in the other root maps.
			return GetItem(DrcNative.Add(Owner, "RoundsDefault", key));
		}

		internal unsafe Id2sCstRound GetItem(uint hPosM)
		{
			// A round wrapper on that position; its IdList and TextMap views hang off the same
			// node.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_RoundsDefault(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "RoundsDefault");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "RoundsDefault", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "RoundsDefault"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "RoundsDefault", key) != 0u;
		}

		public virtual Id2sCstRound Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "RoundsDefault", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// Keys are ulong here, as for categories, styles and statuses.
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "RoundsDefault", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2oQuantumAQ_FT_GLOBALS_Parameters
	{
		/// <summary>
		/// Store node that holds this collection as its member "Parameters".
		/// </summary>
		internal unsafe uint Owner
		{
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstSetupParam GetItem(string key)
		{
			// Parameters are keyed by string rather than ulong; the lookup still goes through Add.
			return GetItem(DrcNative.Add(Owner, "Parameters", key));
		}

		internal unsafe Id2sCstSetupParam GetItem(uint hPosM)
		{
			// Null for position 0; otherwise a parameter wrapper on it.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_Parameters(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "Parameters");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "Parameters", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "Parameters"); }
		}

		public virtual bool ContainsKey(string key)
		{
			// The string key is tested with Find.
			return DrcNative.Find(Owner, "Parameters", key) != 0u;
		}

		public virtual Id2sCstSetupParam Create(string key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(string key)
		{
			return DrcNative.Remove(Owner, "Parameters", key);
		}

		public virtual IEnumerable<string> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// Each key comes back from KeyOf as a string.
					yield return (string)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(string key)
		{
			// 0 when the name has no entry.
			return DrcNative.Find(Owner, "Parameters", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2oQuantumAQ_FT_GLOBALS_Records
	{
		/// <summary>
		/// Store node that holds this collection as its member "Records".
		/// </summary>
		internal unsafe uint Owner
		{
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstRecordEntry GetItem(string key)
		{
			// Records also use string keys; Add is called both for the lookup and for Create.
			return GetItem(DrcNative.Add(Owner, "Records", key));
		}

		internal unsafe Id2sCstRecordEntry GetItem(uint hPosM)
		{
			// Null for 0; otherwise a record wrapper whose LapTimes and LapDistances hang off this
			// position's node.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_Records(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "Records");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "Records", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "Records"); }
		}

		public virtual bool ContainsKey(string key)
		{
			return DrcNative.Find(Owner, "Records", key) != 0u;
		}

		public virtual Id2sCstRecordEntry Create(string key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(string key)
		{
			return DrcNative.Remove(Owner, "Records", key);
		}

		public virtual IEnumerable<string> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// Keys come back as strings.
					yield return (string)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(string key)
		{
			return DrcNative.Find(Owner, "Records", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	/// <summary>
	/// Root map of the DistancesDefault records of its file.
	/// </summary>
	internal partial class D2oQuantumAQ_FT_GLOBALS_DistancesDefault : DrcIndexsHandle, IDrcObjMap<ulong, Id2sCstDistance>, IDrcMvvmObsInternUse<MvvmCstDistance>
	{
		/// <summary>
		/// The GLOBALS file object that built this map.
		/// </summary>
		internal D2fQuantumAQ_FT_GLOBALS m_pFileM;

		/// <summary>
		/// Native DistancesDefault block, 56 bytes, from which Owner is found.
		/// </summary>
		internal unsafe CstQuantumAQFT_GLOBALSDistancesDefault* m_pObj;

		/// <summary>
		/// Position of the record the running enumeration last yielded; 0 before any walk and after
		/// a finished one.
		/// </summary>
		internal uint m_hPosIEnum;

		/// <summary>
		/// Listeners of ObjectChanged; null when there are none.
		/// </summary>
		private ObjectChangedEventHandler m_ObjectChanged;

		public virtual event ObjectChangedEventHandler ObjectChanged
		{
			add { m_ObjectChanged += value; }
			remove { m_ObjectChanged -= value; }
		}

		public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, params object[] valueParams)
		{
			// Forwards to UpdateID, which raises ObjectChanged.
			UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
		}

		public virtual void OnObjectChanged(object Sender, DrcObjectChangedEventArgs args)
		{
			// Listeners always get this map as sender, not the Sender passed in, and nothing is
			// raised when there are no listeners.
			m_ObjectChanged?.Invoke(this, args);
		}

		/// <summary>
		/// A root: the path has no parent and this map as its only handle, and no walk is running.
		/// </summary>
		public unsafe D2oQuantumAQ_FT_GLOBALS_DistancesDefault(CstQuantumAQFT_GLOBALSDistancesDefault* pObj, D2fQuantumAQ_FT_GLOBALS pFileM)
		{
			m_pObj = pObj;
			m_pFileM = pFileM;
			m_hPosIEnum = 0u;
			NewIndexs(null, this);
		}

		public virtual MvvmCstDistance GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			// i1 is a uint, so it selects the position indexer, not the ulong key one; position 0
			// gives the view model a null record.
			return new MvvmCstDistance(this[i1], parent);
		}

		public virtual uint IEnumCurrentPos
		{
			get { return m_hPosIEnum; }
		}

		public virtual IEnumerator<Id2sCstDistance> GetEnumerator()
		{
			// The position is stored before each yield, so a consumer can read IEnumCurrentPos for
			// the current record. It returns to 0 only when the walk runs to the end; stopping
			// early leaves the last position.
			for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
			{
				m_hPosIEnum = hPos;
				yield return this[hPos];
			}
			m_hPosIEnum = 0u;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			// Non-generic form of the same walk.
			return GetEnumerator();
		}
	}

	internal partial class D2oQuantumAQ_FT_GLOBALS_DistancesDefault
	{
		/// <summary>
		/// Store node that holds this collection as its member "DistancesDefault".
		/// </summary>
		internal unsafe uint Owner
		{
			// File node from the native DistancesDefault block; the map is that node's member of
			// the same name.
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstDistance GetItem(ulong key)
		{
			// Goes through Add, which the key indexer and Create share.
			return GetItem(DrcNative.Add(Owner, "DistancesDefault", key));
		}

		internal unsafe Id2sCstDistance GetItem(uint hPosM)
		{
			// Null on 0; otherwise a distance wrapper with the position as node.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_DistancesDefault(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual Id2sCstDistance this[ulong key]
		{
			// A ulong key selects this indexer and goes through Add.
			get { return GetItem(key); }
		}

		public virtual Id2sCstDistance this[uint hPosM]
		{
			// A uint argument selects this indexer instead and is taken as a store position, so a
			// key held in a uint must be widened to ulong first.
			get { return GetItem(hPosM); }
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "DistancesDefault");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "DistancesDefault", hPosM);
		}

		public virtual int Count
		{
			// Counted by the store on each read.
			get { return DrcNative.Count(Owner, "DistancesDefault"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "DistancesDefault", key) != 0u;
		}

		public virtual Id2sCstDistance Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			// Returns the store's result for the key.
			return DrcNative.Remove(Owner, "DistancesDefault", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "DistancesDefault", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2iQuantumAQ_FT_GLOBALS_PoolConfig_Lanes
	{
		/// <summary>
		/// Store node that holds this collection as its member "Lanes".
		/// </summary>
		internal unsafe uint Owner
		{
			// The handle before this map's own in its path. PoolConfig.Lanes passes the
			// configuration as Parent and first refreshes that handle to the configuration's node,
			// so Owner is that node.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstPoolConfigOneLane GetItem(ulong key)
		{
			// Goes through Add, as the key lookup and Create do.
			return GetItem(DrcNative.Add(Owner, "Lanes", key));
		}

		internal unsafe Id2sCstPoolConfigOneLane GetItem(uint hPosM)
		{
			// m_pObjM is the configuration, handed on to the lane wrapper together with the
			// position as node.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_PoolConfig_Lanes(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "Lanes");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "Lanes", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "Lanes"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "Lanes", key) != 0u;
		}

		public virtual Id2sCstPoolConfigOneLane Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "Lanes", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// Lane keys, walked from Head until 0.
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "Lanes", key);
		}

	}

	/// <summary>
	/// Map of the LeftContacts of one pool configuration.
	/// </summary>
	internal partial class D2iQuantumAQ_FT_GLOBALS_PoolConfig_LeftContacts : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcMap<ulong, Id2sCstOneContact>, IDrcMvvmObsInternUse<MvvmCstOneContact>
	{
		/// <summary>
		/// The pool configuration the contacts belong to.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_PoolConfig m_pObjM;

		/// <summary>
		/// The configuration's 296-byte native block.
		/// </summary>
		internal unsafe CstQuantumAQFT_GLOBALSPoolConfig* m_pObj;

		/// <summary>
		/// Last position yielded by a running walk; 0 otherwise.
		/// </summary>
		internal uint m_hPosIEnum;

		/// <summary>
		/// Appends this view's handle after Parent's path, so Owner reads Parent's node.
		/// </summary>
		public unsafe D2iQuantumAQ_FT_GLOBALS_PoolConfig_LeftContacts(CstQuantumAQFT_GLOBALSPoolConfig* pObj, D2oQuantumAQ_FT_GLOBALS_PoolConfig pObjM, DrcIndexsList Parent)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			m_hPosIEnum = 0u;
			NewIndexs(Parent, this);
		}

		public virtual MvvmCstOneContact GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			// A uint i1 selects the position indexer; 0 gives a null contact.
			return new MvvmCstOneContact(this[i1], parent);
		}

		public virtual uint IEnumCurrentPos
		{
			get { return m_hPosIEnum; }
		}

		/// <summary>
		/// Stores each position before yielding it, and resets to 0 only when the walk completes.
		/// </summary>
		public virtual IEnumerator<Id2sCstOneContact> GetEnumerator()
		{
			for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
			{
				m_hPosIEnum = hPos;
				yield return this[hPos];
			}
			m_hPosIEnum = 0u;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	internal partial class D2iQuantumAQ_FT_GLOBALS_PoolConfig_LeftContacts
	{
		/// <summary>
		/// Store node that holds this collection as its member "LeftContacts".
		/// </summary>
		internal unsafe uint Owner
		{
			// Node of the configuration, taken from the handle before this view's.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstOneContact GetItem(ulong key)
		{
			// Goes through Add, as Create does.
			return GetItem(DrcNative.Add(Owner, "LeftContacts", key));
		}

		internal unsafe Id2sCstOneContact GetItem(uint hPosM)
		{
			// 0 gives null; otherwise a left contact wrapper on that position.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_PoolConfig_LeftContacts(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual Id2sCstOneContact this[ulong key]
		{
			// A ulong key goes through Add.
			get { return GetItem(key); }
		}

		public virtual Id2sCstOneContact this[uint hPosM]
		{
			// A uint position needs no lookup: it gives a wrapper, or null for 0.
			get { return GetItem(hPosM); }
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "LeftContacts");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "LeftContacts", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "LeftContacts"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "LeftContacts", key) != 0u;
		}

		public virtual Id2sCstOneContact Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "LeftContacts", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "LeftContacts", key);
		}

	}

	/// <summary>
	/// Map of the RightContacts of one pool configuration.
	/// </summary>
	internal partial class D2iQuantumAQ_FT_GLOBALS_PoolConfig_RightContacts : DrcIndexsHandle, IDrcHandleFixInternUse, IDrcMap<ulong, Id2sCstOneContact>, IDrcMvvmObsInternUse<MvvmCstOneContact>
	{
		/// <summary>
		/// The configuration the right contacts belong to.
		/// </summary>
		internal D2oQuantumAQ_FT_GLOBALS_PoolConfig m_pObjM;

		internal unsafe CstQuantumAQFT_GLOBALSPoolConfig* m_pObj;

		internal uint m_hPosIEnum;

		/// <summary>
		/// Same path setup as the left contacts view.
		/// </summary>
		public unsafe D2iQuantumAQ_FT_GLOBALS_PoolConfig_RightContacts(CstQuantumAQFT_GLOBALSPoolConfig* pObj, D2oQuantumAQ_FT_GLOBALS_PoolConfig pObjM, DrcIndexsList Parent)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			m_hPosIEnum = 0u;
			NewIndexs(Parent, this);
		}

		public virtual MvvmCstOneContact GetMvvmInstance(DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			// Position indexer through the uint i1; 0 gives null.
			return new MvvmCstOneContact(this[i1], parent);
		}

		public virtual uint IEnumCurrentPos
		{
			get { return m_hPosIEnum; }
		}

		/// <summary>
		/// Same walk as on the left side, tracking the position in m_hPosIEnum.
		/// </summary>
		public virtual IEnumerator<Id2sCstOneContact> GetEnumerator()
		{
			for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
			{
				m_hPosIEnum = hPos;
				yield return this[hPos];
			}
			m_hPosIEnum = 0u;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	internal partial class D2iQuantumAQ_FT_GLOBALS_PoolConfig_RightContacts
	{
		/// <summary>
		/// Store node that holds this collection as its member "RightContacts".
		/// </summary>
		internal unsafe uint Owner
		{
			// The configuration node, one handle before this view's.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstOneContact GetItem(ulong key)
		{
			return GetItem(DrcNative.Add(Owner, "RightContacts", key));
		}

		internal unsafe Id2sCstOneContact GetItem(uint hPosM)
		{
			// Right contact wrapper with the position as node; null on 0.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_PoolConfig_RightContacts(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual Id2sCstOneContact this[ulong key]
		{
			get { return GetItem(key); }
		}

		public virtual Id2sCstOneContact this[uint hPosM]
		{
			get { return GetItem(hPosM); }
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "RightContacts");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "RightContacts", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "RightContacts"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "RightContacts", key) != 0u;
		}

		public virtual Id2sCstOneContact Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "RightContacts", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "RightContacts", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_GLOBALS_Records_LapTimes
	{
		/// <summary>
		/// Store node that holds this collection as its member "LapTimes".
		/// </summary>
		internal unsafe uint Owner
		{
			// Node of the record entry that owns the array, one handle before this view's.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal unsafe Id2sCstRecordLapTime GetItem(uint I1)
		{
			// The index is cast to int for At. A 0 node gives null; otherwise the wrapper holds
			// the index in its first slot and the node in its second.
			uint hNode = DrcNative.At(Owner, "LapTimes", (int)I1);
			return hNode == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_Records_LapTimes(m_pObj, m_pObjM, this, I1, hNode);
		}

		public virtual int GetLength(int iDim)
		{
			// The array has one dimension: iDim is ignored and the store count is returned, 0 for
			// an empty array.
			return DrcNative.Count(Owner, "LapTimes");
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "LapTimes"); }
		}

		public virtual Id2sCstRecordLapTime Insert(int index)
		{
			// Inserts at index in the store, turns the handle Insert returns into an index with
			// IndexOf, and reads the element at that index.
			return GetItem((uint)DrcNative.IndexOf(DrcNative.Insert(Owner, "LapTimes", index)));
		}

		public virtual void RemoveAt(int index)
		{
			// Removal and Move change which element an index reaches. A wrapper read earlier keeps
			// its index in m_iI1, but its members use the node it stored.
			DrcNative.RemoveAt(Owner, "LapTimes", index);
		}

		public virtual void SetSize(int n)
		{
			// n is handed to the store as the new element count; the IdList setter uses the same
			// call to grow its array.
			DrcNative.SetSize(Owner, "LapTimes", n);
		}

		public virtual void Move(int from, int to)
		{
			DrcNative.Move(Owner, "LapTimes", from, to);
		}

	}

	internal partial class D2iQuantumAQ_FT_GLOBALS_Records_LapDistances
	{
		/// <summary>
		/// Store node that holds this collection as its member "LapDistances".
		/// </summary>
		internal unsafe uint Owner
		{
			// Record entry node that owns LapDistances.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal unsafe Id2sCstRecordLapDistance GetItem(uint I1)
		{
			// At by index. A 0 node gives null; otherwise the result is a wrapper holding the
			// index and the node.
			uint hNode = DrcNative.At(Owner, "LapDistances", (int)I1);
			return hNode == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_Records_LapDistances(m_pObj, m_pObjM, this, I1, hNode);
		}

		public virtual int GetLength(int iDim)
		{
			// iDim is ignored, and the store count is the length.
			return DrcNative.Count(Owner, "LapDistances");
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "LapDistances"); }
		}

		public virtual Id2sCstRecordLapDistance Insert(int index)
		{
			// Same insert-then-IndexOf step as for lap times.
			return GetItem((uint)DrcNative.IndexOf(DrcNative.Insert(Owner, "LapDistances", index)));
		}

		public virtual void RemoveAt(int index)
		{
			DrcNative.RemoveAt(Owner, "LapDistances", index);
		}

		public virtual void SetSize(int n)
		{
			DrcNative.SetSize(Owner, "LapDistances", n);
		}

		public virtual void Move(int from, int to)
		{
			DrcNative.Move(Owner, "LapDistances", from, to);
		}

	}

	internal partial class D2iQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap
	{
		/// <summary>
		/// Store node that holds this collection as its member "TextMap".
		/// </summary>
		internal unsafe uint Owner
		{
			// Node of the round that owns this map, one handle before this view's.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstString GetItem(ulong key)
		{
			// Text lookup by ulong key through Add, which Create shares.
			return GetItem(DrcNative.Add(Owner, "TextMap", key));
		}

		internal unsafe Id2sCstString GetItem(uint hPosM)
		{
			// Text wrapper on the position, or null for 0.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_GLOBALS_RoundsDefault_TextMap(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "TextMap");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "TextMap", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "TextMap"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "TextMap", key) != 0u;
		}

		public virtual Id2sCstString Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "TextMap", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "TextMap", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_GLOBALS_RoundsDefault_IdList
	{
		/// <summary>
		/// Store node that holds this collection as its member "IdList".
		/// </summary>
		internal unsafe uint Owner
		{
			// Round node, one handle before this view's.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		public virtual int this[uint I1]
		{
			// Reads field "v" of the element node At gives for the index, with 0 as the default.
			get { return DrcNative.Get(DrcNative.At(Owner, "IdList", (int)I1), "v", default(int)); }
			set
			{
				// Grows the array when the index is past its end. With Count 3, writing index 5
				// calls SetSize with 6 before the value is set on element 5; an index within the
				// count is written in place.
				if (DrcNative.Count(Owner, "IdList") <= (int)I1)
				{
					DrcNative.SetSize(Owner, "IdList", (int)I1 + 1);
				}
				DrcNative.Set(DrcNative.At(Owner, "IdList", (int)I1), "v", value);
			}
		}

		/// <summary>
		/// Fixed length of the native array.
		/// </summary>
		public virtual int GetLength(int iDim)
		{
			// The value does not follow the store count, which the setter can change; it stays 100
			// for any iDim.
			return 100;
		}

	}

	public partial class D2fQuantumAQ_FT_GLOBALS
	{
		internal unsafe D2oQuantumAQ_FT_GLOBALS_PoolConfig PoolConfig
		{
			get
			{
				if (m_PoolConfig == null)
				{
					// Made on first read from the block Root returns when asked for 296 bytes,
					// then reused until OpenFile or LoadXml clears it.
					m_PoolConfig = new D2oQuantumAQ_FT_GLOBALS_PoolConfig((CstQuantumAQFT_GLOBALSPoolConfig*)DrcNative.Root(m_pFile, "PoolConfig", 296uL), this);
				}
				return m_PoolConfig;
			}
		}

		internal unsafe D2oQuantumAQ_FT_GLOBALS_DistancesDefault DistancesDefault
		{
			get
			{
				if (m_DistancesDefault == null)
				{
					// Same lazy root for DistancesDefault, 56 bytes.
					m_DistancesDefault = new D2oQuantumAQ_FT_GLOBALS_DistancesDefault((CstQuantumAQFT_GLOBALSDistancesDefault*)DrcNative.Root(m_pFile, "DistancesDefault", 56uL), this);
				}
				return m_DistancesDefault;
			}
		}

		internal unsafe D2oQuantumAQ_FT_GLOBALS_StylesDefault StylesDefault
		{
			get
			{
				if (m_StylesDefault == null)
				{
					// StylesDefault root, 48 bytes.
					m_StylesDefault = new D2oQuantumAQ_FT_GLOBALS_StylesDefault((CstQuantumAQFT_GLOBALSStylesDefault*)DrcNative.Root(m_pFile, "StylesDefault", 48uL), this);
				}
				return m_StylesDefault;
			}
		}

		internal unsafe D2oQuantumAQ_FT_GLOBALS_CategoriesDefault CategoriesDefault
		{
			get
			{
				if (m_CategoriesDefault == null)
				{
					// CategoriesDefault root, 48 bytes.
					m_CategoriesDefault = new D2oQuantumAQ_FT_GLOBALS_CategoriesDefault((CstQuantumAQFT_GLOBALSCategoriesDefault*)DrcNative.Root(m_pFile, "CategoriesDefault", 48uL), this);
				}
				return m_CategoriesDefault;
			}
		}

		internal unsafe D2oQuantumAQ_FT_GLOBALS_RoundsDefault RoundsDefault
		{
			get
			{
				if (m_RoundsDefault == null)
				{
					// RoundsDefault root, 568 bytes.
					m_RoundsDefault = new D2oQuantumAQ_FT_GLOBALS_RoundsDefault((CstQuantumAQFT_GLOBALSRoundsDefault*)DrcNative.Root(m_pFile, "RoundsDefault", 568uL), this);
				}
				return m_RoundsDefault;
			}
		}

		internal unsafe D2oQuantumAQ_FT_GLOBALS_StatusDefaults StatusDefaults
		{
			get
			{
				if (m_StatusDefaults == null)
				{
					// StatusDefaults root, 48 bytes.
					m_StatusDefaults = new D2oQuantumAQ_FT_GLOBALS_StatusDefaults((CstQuantumAQFT_GLOBALSStatusDefaults*)DrcNative.Root(m_pFile, "StatusDefaults", 48uL), this);
				}
				return m_StatusDefaults;
			}
		}

		internal unsafe D2oQuantumAQ_FT_GLOBALS_Parameters Parameters
		{
			get
			{
				if (m_Parameters == null)
				{
					// Parameters root, 96 bytes.
					m_Parameters = new D2oQuantumAQ_FT_GLOBALS_Parameters((CstQuantumAQFT_GLOBALSParameters*)DrcNative.Root(m_pFile, "Parameters", 96uL), this);
				}
				return m_Parameters;
			}
		}

		internal unsafe D2oQuantumAQ_FT_GLOBALS_Records Records
		{
			get
			{
				if (m_Records == null)
				{
					// Records root, 128 bytes.
					m_Records = new D2oQuantumAQ_FT_GLOBALS_Records((CstQuantumAQFT_GLOBALSRecords*)DrcNative.Root(m_pFile, "Records", 128uL), this);
				}
				return m_Records;
			}
		}

		/// <summary>
		/// Opens or creates the engine file at csPath; the roots are built again on the opened content.
		/// </summary>
		protected override unsafe int OpenFile(string csPath, string csMode, string csFileSet, bool bCreate, Modim ObjDim, long liDimDyn, long liDimExp)
		{
			// With no native file, -1 is returned and the cached roots are kept.
			if (m_pFile == null)
			{
				return -1;
			}
			// All eight cached roots are dropped before Open, so each is fetched from Root again
			// on its next read, even when Open fails.
			m_PoolConfig = null;
			m_DistancesDefault = null;
			m_StylesDefault = null;
			m_CategoriesDefault = null;
			m_RoundsDefault = null;
			m_StatusDefaults = null;
			m_Parameters = null;
			m_Records = null;
			int iRet = DrcNative.Open(m_pFile, csPath, csMode, bCreate, liDimDyn, liDimExp);
			// SetObjInd runs only when Open returns 0 or more and a Modim is passed; Open's result
			// is returned either way.
			if (iRet >= 0 && ObjDim != null)
			{
				SetObjInd(ObjDim);
			}
			return iRet;
		}

		protected override unsafe bool SaveXml(string csFullPath)
		{
			// False with no native file; otherwise the store's result.
			return m_pFile != null && DrcNative.SaveXml(m_pFile, csFullPath);
		}

		protected override unsafe bool LoadXml(string csFullPath)
		{
			// On a failed load the cached roots stay as they were.
			if (m_pFile == null || !DrcNative.LoadXml(m_pFile, csFullPath))
			{
				return false;
			}
			// After a successful load all eight roots are dropped, so the next reads ask Root for
			// the loaded content.
			m_PoolConfig = null;
			m_DistancesDefault = null;
			m_StylesDefault = null;
			m_CategoriesDefault = null;
			m_RoundsDefault = null;
			m_StatusDefaults = null;
			m_Parameters = null;
			m_Records = null;
			return true;
		}

	}
}
