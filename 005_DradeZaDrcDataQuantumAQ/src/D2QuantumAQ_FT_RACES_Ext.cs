// Data halves of the FT_RACES classes: record members, collection walks and file roots over the engine store.
using System;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries : Id2sCstScheduleOneEntry
	{
		/// <summary>
		/// Wraps one schedule entry that lives in the engine store. The constructor gives the
		/// record its own index entry: hPos goes to m_iI1 and hNode to m_iI2. Every property below
		/// then addresses the store through Node by member name. The wrapper holds no copy of any
		/// field value.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			// The entry is read from m_Indexs only after NewIndexs(Parent) has run. This record's
			// own entry is the last one, and Node and the nested collections later read it back
			// from that slot.
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			// Eleven matches the members declared on this class: seven scalar fields, two titles
			// and the Heats and Params maps.
			m_NbMember = 11;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			// Returns the m_iI2 that the constructor stored. For a map item built by GetItem(uint)
			// with hPosM = 42, both m_iI1 and m_iI2 hold 42, so Node returns 42.
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual DateTime DateAndTime
		{
			// default(DateTime) is passed to the store as the fallback value for this member. Each
			// get and set is a separate store call on Node.
			get { return DrcNative.Get(Node, "DateAndTime", default(DateTime)); }
			set { DrcNative.Set(Node, "DateAndTime", value); }
		}

		public virtual string RaceId
		{
			get { return DrcNative.Get(Node, "RaceId", ""); }
			set { DrcNative.Set(Node, "RaceId", value); }
		}

		public virtual int SortId
		{
			get { return DrcNative.Get(Node, "SortId", 0); }
			set { DrcNative.Set(Node, "SortId", value); }
		}

		public virtual int StyleId
		{
			get { return DrcNative.Get(Node, "StyleId", 0); }
			set { DrcNative.Set(Node, "StyleId", value); }
		}

		public virtual int CategoryId
		{
			get { return DrcNative.Get(Node, "CategoryId", 0); }
			set { DrcNative.Set(Node, "CategoryId", value); }
		}

		public virtual int DistanceId
		{
			get { return DrcNative.Get(Node, "DistanceId", 0); }
			set { DrcNative.Set(Node, "DistanceId", value); }
		}

		public virtual int RoundId
		{
			get { return DrcNative.Get(Node, "RoundId", 0); }
			set { DrcNative.Set(Node, "RoundId", value); }
		}

		public virtual unsafe IDrcMap<string, Id2sCstCompOneHeat> Heats
		{
			// Builds a new map wrapper on every read, so two reads give two distinct objects. This
			// record is passed as the parent, and the map's Owner later reads that parent from its
			// index list.
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats(m_pObj, m_pObjM, this); }
		}

		public virtual string TitleScb
		{
			get { return DrcNative.Get(Node, "TitleScb", ""); }
			set { DrcNative.Set(Node, "TitleScb", value); }
		}

		public virtual string TitlePrint
		{
			get { return DrcNative.Get(Node, "TitlePrint", ""); }
			set { DrcNative.Set(Node, "TitlePrint", value); }
		}

		public virtual unsafe IDrcMap<string, Id2sCstString> Params
		{
			// Same shape as Heats, but this map is keyed by string and each item holds only a str
			// member.
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Params(m_pObj, m_pObjM, this); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats : Id2sCstCompOneHeat
	{
		/// <summary>
		/// Heat record with the same constructor layout as the schedule entry. Six matches its
		/// declared members: LaneResults, PoolConfig, HeatId, SortId, HeatStatus and Params.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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

		public virtual unsafe IDrcMap<ulong, Id2sCstCompOneLane> LaneResults
		{
			// Lane results are keyed by ulong, unlike the string-keyed Heats that hold this
			// record.
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults(m_pObj, m_pObjM, this); }
		}

		public virtual unsafe Id2sCstPoolConfig PoolConfig
		{
			// PoolConfig is not a map item but a sub-node of this heat. Its node comes from
			// DrcNative.Sub(Node, "PoolConfig"), and it reuses this heat's own m_iI1 as its
			// position. Example: a heat with position 7 and node 12 yields a PoolConfig with m_iI1
			// = 7 and m_iI2 = Sub(12, "PoolConfig"). A new wrapper is built on each read.
			get { return new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig(m_pObj, m_pObjM, this, m_Indexs[m_Indexs.Length - 1].m_iI1, DrcNative.Sub(Node, "PoolConfig")); }
		}

		public virtual string HeatId
		{
			get { return DrcNative.Get(Node, "HeatId", ""); }
			set { DrcNative.Set(Node, "HeatId", value); }
		}

		public virtual int SortId
		{
			get { return DrcNative.Get(Node, "SortId", 0); }
			set { DrcNative.Set(Node, "SortId", value); }
		}

		public virtual int HeatStatus
		{
			get { return DrcNative.Get(Node, "HeatStatus", 0); }
			set { DrcNative.Set(Node, "HeatStatus", value); }
		}

		public virtual unsafe IDrcMap<string, Id2sCstString> Params
		{
			// String-keyed parameter map of this heat. It is separate from the schedule entry's
			// Params because it is owned by the heat's node.
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params(m_pObj, m_pObjM, this); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Params : Id2sCstString
	{
		/// <summary>
		/// One-member record, so m_NbMember is 1. The single str value is read and written on this
		/// record's node.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Params(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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
			get { return DrcNative.Get(Node, "str", ""); }
			set { DrcNative.Set(Node, "str", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults : Id2sCstCompOneLane
	{
		/// <summary>
		/// Per-lane result record. Seven matches Laps, CurrentLap, CompetitorId, Lane, SortId,
		/// StatusId and LHandicap.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 7;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual unsafe IDrcArray<Id2sCstCompOneLap> Laps
		{
			// Laps is a positional array, not a keyed map. Its items get their node from
			// DrcNative.At by index, so their hPos and node differ.
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps(m_pObj, m_pObjM, this); }
		}

		public virtual int CurrentLap
		{
			get { return DrcNative.Get(Node, "CurrentLap", 0); }
			set { DrcNative.Set(Node, "CurrentLap", value); }
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstCompetitorsIds> CompetitorId
		{
			// Despite the singular name, this is a ulong-keyed map of records, each carrying one
			// int CompetitorId.
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId(m_pObj, m_pObjM, this); }
		}

		public virtual int Lane
		{
			// The fallback handed to the store here is -1, not the 0 used by the other int members
			// of this record.
			get { return DrcNative.Get(Node, "Lane", -1); }
			set { DrcNative.Set(Node, "Lane", value); }
		}

		public virtual int SortId
		{
			get { return DrcNative.Get(Node, "SortId", 0); }
			set { DrcNative.Set(Node, "SortId", value); }
		}

		public virtual int StatusId
		{
			get { return DrcNative.Get(Node, "StatusId", 0); }
			set { DrcNative.Set(Node, "StatusId", value); }
		}

		public virtual string LHandicap
		{
			get { return DrcNative.Get(Node, "LHandicap", ""); }
			set { DrcNative.Set(Node, "LHandicap", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params : Id2sCstString
	{
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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
			get { return DrcNative.Get(Node, "str", ""); }
			set { DrcNative.Set(Node, "str", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes : Id2sCstPoolConfigOneLane
	{
		/// <summary>
		/// Pool lane record with three int ids, all with a fallback of 0.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_LeftContacts : Id2sCstOneContact
	{
		/// <summary>
		/// One-member contact record whose m_Contact falls back to true.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_LeftContacts(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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
			get { return DrcNative.Get(Node, "m_Contact", true); }
			set { DrcNative.Set(Node, "m_Contact", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_RightContacts : Id2sCstOneContact
	{
		/// <summary>
		/// Same shape as the left contact. It is a separate class so that each item is built by its
		/// own collection's GetItem.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_RightContacts(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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
			get { return DrcNative.Get(Node, "m_Contact", true); }
			set { DrcNative.Set(Node, "m_Contact", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId : Id2sCstCompetitorsIds
	{
		/// <summary>
		/// One-member record reached through the lane's CompetitorId map.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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

		public virtual int CompetitorId
		{
			// Falls back to -1, like Lane, rather than 0.
			get { return DrcNative.Get(Node, "CompetitorId", -1); }
			set { DrcNative.Set(Node, "CompetitorId", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps : Id2sCstCompOneLap
	{
		/// <summary>
		/// Lap record. When built by the Laps array, hPos is the array index and hNode is the node
		/// returned by At. Node therefore reads the node, while m_iI1 keeps the index.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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

		public virtual int Lap
		{
			get { return DrcNative.Get(Node, "Lap", 0); }
			set { DrcNative.Set(Node, "Lap", value); }
		}

		public virtual unsafe IDrcArray1D<uint> Time
		{
			// Fixed-length uint array on this lap. Its elements are store nodes holding a member
			// named "v".
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time(m_pObj, m_pObjM, this); }
		}

		public virtual int Rank
		{
			get { return DrcNative.Get(Node, "Rank", 0); }
			set { DrcNative.Set(Node, "Rank", value); }
		}

		public virtual int SortId
		{
			get { return DrcNative.Get(Node, "SortId", 0); }
			set { DrcNative.Set(Node, "SortId", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig : Id2sCstPoolConfig
	{
		/// <summary>
		/// Pool configuration record. Sixteen matches its declared members: two sizes, three maps,
		/// eight flags and three ints.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig(CstQuantumAQFT_RACESScheduleEntries* pObj, D2oQuantumAQ_FT_RACES_ScheduleEntries pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 16;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual int NbLanes
		{
			// The fallbacks passed here are 10 for NbLanes and 50 for PoolLength, unlike the 0
			// used by the other int members.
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
			// Lanes, LeftContacts and RightContacts are all ulong-keyed maps owned by this
			// configuration node.
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes(m_pObj, m_pObjM, this); }
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstOneContact> LeftContacts
		{
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_LeftContacts(m_pObj, m_pObjM, this); }
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstOneContact> RightContacts
		{
			get { return new D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_RightContacts(m_pObj, m_pObjM, this); }
		}

		public virtual bool Ha1Left
		{
			// The fallbacks form a mirrored pattern: Ha1Left and Ha2Right are true, Ha2Left and
			// Ha1Right are false. The St flags below repeat the same pattern.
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
			// Falls back to 2, while StartFinishPlace and SamplingRate fall back to 0.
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

	internal partial class D2oQuantumAQ_FT_RACES_ScheduleEntries
	{
		/// <summary>
		/// Store node that holds this collection as its member "ScheduleEntries".
		/// </summary>
		internal unsafe uint Owner
		{
			// The top-level collection finds its owner from the file pointer through FileNode. The
			// nested collections read theirs from the index list instead, so this one needs no
			// parent record.
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstScheduleOneEntry GetItem(string key)
		{
			// Goes through DrcNative.Add, so this lookup takes the same store path as creating the
			// key. Use ContainsKey or PosOf to test for a key without calling Add.
			return GetItem(DrcNative.Add(Owner, "ScheduleEntries", key));
		}

		internal unsafe Id2sCstScheduleOneEntry GetItem(uint hPosM)
		{
			// A position of 0 yields null. Any other position is passed as both hPos and hNode.
			// This collection is passed both as pObjM and as the parent index list of the new
			// record.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			// Returns the first position of the ScheduleEntries member. The walk in Keys treats 0
			// as the end, so an empty collection gives 0.
			return DrcNative.Head(Owner, "ScheduleEntries");
		}

		/// <summary>
		/// Passes the current position back to the store to get the following one. A return of 0
		/// ends the walk.
		/// </summary>
		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "ScheduleEntries", hPosM);
		}

		public virtual int Count
		{
			// Queried from the store on every read; no count is cached here.
			get { return DrcNative.Count(Owner, "ScheduleEntries"); }
		}

		public virtual bool ContainsKey(string key)
		{
			// A Find result of 0 counts as absent. This checks for the key without going through
			// Add.
			return DrcNative.Find(Owner, "ScheduleEntries", key) != 0u;
		}

		public virtual Id2sCstScheduleOneEntry Create(string key)
		{
			// Create and the key lookup share one path, DrcNative.Add followed by GetItem(uint).
			return GetItem(key);
		}

		public virtual bool Remove(string key)
		{
			// Returns whatever the store reports for the removal of this key.
			return DrcNative.Remove(Owner, "ScheduleEntries", key);
		}

		public virtual IEnumerable<string> Keys
		{
			get
			{
				// An iterator: nothing runs until enumeration starts. The list of positions is
				// walked again from Head on each enumeration, reading the store at every step.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// The object from KeyOf is cast to string. A null passes through, and a
					// non-string value throws InvalidCastException.
					yield return (string)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(string key)
		{
			// Returns 0 for a missing key. Since GetItem(0) returns null, GetItem(PosOf(key))
			// gives null for a missing key without calling Add.
			return DrcNative.Find(Owner, "ScheduleEntries", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			// Raises OnObjectChanged with this collection as sender and fresh event args.
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats
	{
		/// <summary>
		/// Store node that holds this collection as its member "Heats".
		/// </summary>
		internal unsafe uint Owner
		{
			// Reads m_iI2 from the second-to-last index entry, the same field a record's Node
			// reads from the last entry.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstCompOneHeat GetItem(string key)
		{
			// Key lookup through DrcNative.Add, the same path Create and the string indexer use.
			return GetItem(DrcNative.Add(Owner, "Heats", key));
		}

		internal unsafe Id2sCstCompOneHeat GetItem(uint hPosM)
		{
			// A position of 0 gives null. Otherwise the position doubles as the node of the new
			// heat record, passed with this map as its parent.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual Id2sCstCompOneHeat this[string key]
		{
			// Reading a heat by key goes through Add, so it is not a pure lookup; ContainsKey
			// avoids that.
			get { return GetItem(key); }
		}

		public virtual Id2sCstCompOneHeat this[uint hPosM]
		{
			// Looks up by store position, such as one from Head, Next or PosOf, and not by key. A
			// position of 0 gives null.
			get { return GetItem(hPosM); }
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "Heats");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "Heats", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "Heats"); }
		}

		public virtual bool ContainsKey(string key)
		{
			return DrcNative.Find(Owner, "Heats", key) != 0u;
		}

		public virtual Id2sCstCompOneHeat Create(string key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(string key)
		{
			return DrcNative.Remove(Owner, "Heats", key);
		}

		public virtual IEnumerable<string> Keys
		{
			get
			{
				// Same lazy Head-to-Next walk as the top-level Keys, over the Heats member of the
				// owning schedule entry.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (string)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(string key)
		{
			return DrcNative.Find(Owner, "Heats", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Params
	{
		/// <summary>
		/// Store node that holds this collection as its member "Params".
		/// </summary>
		internal unsafe uint Owner
		{
			// Second-to-last index entry, holding the node of the schedule entry that owns these
			// params.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstString GetItem(string key)
		{
			// Adds or finds the string key under Params of the owning node, then wraps the
			// returned position.
			return GetItem(DrcNative.Add(Owner, "Params", key));
		}

		internal unsafe Id2sCstString GetItem(uint hPosM)
		{
			// Position 0 gives null; otherwise a one-member str record is built on that position.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Params(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual Id2sCstString this[string key]
		{
			// Goes through Add, like GetItem(string).
			get { return GetItem(key); }
		}

		public virtual Id2sCstString this[uint hPosM]
		{
			get { return GetItem(hPosM); }
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "Params");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "Params", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "Params"); }
		}

		public virtual bool ContainsKey(string key)
		{
			return DrcNative.Find(Owner, "Params", key) != 0u;
		}

		public virtual Id2sCstString Create(string key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(string key)
		{
			return DrcNative.Remove(Owner, "Params", key);
		}

		public virtual IEnumerable<string> Keys
		{
			get
			{
				// Keys are read lazily, one KeyOf call per position, until Next returns 0.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (string)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(string key)
		{
			return DrcNative.Find(Owner, "Params", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults
	{
		/// <summary>
		/// Store node that holds this collection as its member "LaneResults".
		/// </summary>
		internal unsafe uint Owner
		{
			// Second-to-last index entry, holding the node of the heat that owns these lane
			// results.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstCompOneLane GetItem(ulong key)
		{
			// This ulong overload adds or finds a key. A uint argument binds to GetItem(uint)
			// below instead. For example, GetItem(3u) treats 3 as a store position, while
			// GetItem(3UL) adds or finds key 3.
			return GetItem(DrcNative.Add(Owner, "LaneResults", key));
		}

		internal unsafe Id2sCstCompOneLane GetItem(uint hPosM)
		{
			// Position overload: 0 gives null, and any other value becomes both hPos and node of
			// the lane record.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual Id2sCstCompOneLane this[ulong key]
		{
			// Keyed by ulong; passing a uint picks the position indexer below, not this one.
			get { return GetItem(key); }
		}

		public virtual Id2sCstCompOneLane this[uint hPosM]
		{
			// Position indexer, matching values returned by Head, Next or PosOf.
			get { return GetItem(hPosM); }
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "LaneResults");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "LaneResults", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "LaneResults"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			// Tests for the ulong key through Find without calling Add.
			return DrcNative.Find(Owner, "LaneResults", key) != 0u;
		}

		public virtual Id2sCstCompOneLane Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "LaneResults", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// This is an unboxing cast, so KeyOf must return a boxed ulong. A boxed value
					// of any other numeric type throws InvalidCastException.
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "LaneResults", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params
	{
		/// <summary>
		/// Store node that holds this collection as its member "Params".
		/// </summary>
		internal unsafe uint Owner
		{
			// Second-to-last index entry, holding the node of the heat that owns these params.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstString GetItem(string key)
		{
			// Add-then-wrap, the same as the schedule entry's Params but under the heat's node.
			return GetItem(DrcNative.Add(Owner, "Params", key));
		}

		internal unsafe Id2sCstString GetItem(uint hPosM)
		{
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_Params(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "Params");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "Params", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "Params"); }
		}

		public virtual bool ContainsKey(string key)
		{
			return DrcNative.Find(Owner, "Params", key) != 0u;
		}

		public virtual Id2sCstString Create(string key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(string key)
		{
			return DrcNative.Remove(Owner, "Params", key);
		}

		public virtual IEnumerable<string> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// String keys walked lazily, in the order Head and Next give.
					yield return (string)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(string key)
		{
			return DrcNative.Find(Owner, "Params", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes
	{
		/// <summary>
		/// Store node that holds this collection as its member "Lanes".
		/// </summary>
		internal unsafe uint Owner
		{
			// Second-to-last index entry, holding the pool configuration node from Sub, not the
			// heat's node.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstPoolConfigOneLane GetItem(ulong key)
		{
			// A uint argument selects the position overload below, so lane numbers must be passed
			// as ulong to be used as keys.
			return GetItem(DrcNative.Add(Owner, "Lanes", key));
		}

		internal unsafe Id2sCstPoolConfigOneLane GetItem(uint hPosM)
		{
			// Position 0 gives null; otherwise a three-member lane record is built on that
			// position.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_Lanes(m_pObj, m_pObjM, this, hPosM, hPosM);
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
					// Unboxing to ulong, so a key stored as any other type throws
					// InvalidCastException.
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "Lanes", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_LeftContacts
	{
		/// <summary>
		/// Store node that holds this collection as its member "LeftContacts".
		/// </summary>
		internal unsafe uint Owner
		{
			// Second-to-last index entry, holding the pool configuration node.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstOneContact GetItem(ulong key)
		{
			// Keyed by ulong; a uint argument resolves to GetItem(uint), the position overload.
			return GetItem(DrcNative.Add(Owner, "LeftContacts", key));
		}

		internal unsafe Id2sCstOneContact GetItem(uint hPosM)
		{
			// Position 0 gives null; otherwise a left-contact record is built on that position.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_LeftContacts(m_pObj, m_pObjM, this, hPosM, hPosM);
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

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_RightContacts
	{
		/// <summary>
		/// Store node that holds this collection as its member "RightContacts".
		/// </summary>
		internal unsafe uint Owner
		{
			// Same owner as LeftContacts, but this collection works on the separate RightContacts
			// member.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstOneContact GetItem(ulong key)
		{
			// Keyed by ulong; a uint argument resolves to the position overload.
			return GetItem(DrcNative.Add(Owner, "RightContacts", key));
		}

		internal unsafe Id2sCstOneContact GetItem(uint hPosM)
		{
			// Position 0 gives null; otherwise a right-contact record is built on that position.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_PoolConfig_RightContacts(m_pObj, m_pObjM, this, hPosM, hPosM);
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

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId
	{
		/// <summary>
		/// Store node that holds this collection as its member "CompetitorId".
		/// </summary>
		internal unsafe uint Owner
		{
			// Second-to-last index entry, holding the lane result node that owns these competitor
			// ids.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstCompetitorsIds GetItem(ulong key)
		{
			// Keyed by ulong; a uint argument resolves to the position overload.
			return GetItem(DrcNative.Add(Owner, "CompetitorId", key));
		}

		internal unsafe Id2sCstCompetitorsIds GetItem(uint hPosM)
		{
			// Position 0 gives null; otherwise a one-member competitor record is built.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_CompetitorId(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "CompetitorId");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "CompetitorId", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "CompetitorId"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "CompetitorId", key) != 0u;
		}

		public virtual Id2sCstCompetitorsIds Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "CompetitorId", key);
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
			return DrcNative.Find(Owner, "CompetitorId", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps
	{
		/// <summary>
		/// Store node that holds this collection as its member "Laps".
		/// </summary>
		internal unsafe uint Owner
		{
			// Second-to-last index entry, holding the lane result node that owns the Laps array.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal unsafe Id2sCstCompOneLap GetItem(uint I1)
		{
			// The index is cast to int before reaching the store, so values above int.MaxValue
			// turn negative. For example, I1 = 3 asks At for element 3 and gets its node h.
			uint hNode = DrcNative.At(Owner, "Laps", (int)I1);
			// A node of 0 gives null. Otherwise the record keeps m_iI1 = I1 and m_iI2 = hNode.
			// With the example above, that is m_iI1 = 3 and m_iI2 = h.
			return hNode == 0u ? null : new D2mQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps(m_pObj, m_pObjM, this, I1, hNode);
		}

		public virtual Id2sCstCompOneLap this[uint I1]
		{
			get { return GetItem(I1); }
		}

		public virtual int GetLength(int iDim)
		{
			// iDim is ignored because the array has one dimension. The result is the live element
			// count, the same as Count.
			return DrcNative.Count(Owner, "Laps");
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "Laps"); }
		}

		public virtual Id2sCstCompOneLap Insert(int index)
		{
			// The store's Insert returns a handle, IndexOf turns it back into an index, and
			// GetItem then finds the node again through At. Example: Insert(2) on five laps gives
			// the new element at index 2, wrapped with m_iI1 = 2.
			return GetItem((uint)DrcNative.IndexOf(DrcNative.Insert(Owner, "Laps", index)));
		}

		public virtual void RemoveAt(int index)
		{
			// Removal is by index. Wrappers built earlier keep their old m_iI1, so later elements
			// shift while those wrappers keep their stored index.
			DrcNative.RemoveAt(Owner, "Laps", index);
		}

		public virtual void SetSize(int n)
		{
			// Sets the element count of the Laps member directly in the store.
			DrcNative.SetSize(Owner, "Laps", n);
		}

		public virtual void Move(int from, int to)
		{
			// Moves one element from index from to index to in the store.
			DrcNative.Move(Owner, "Laps", from, to);
		}

	}

	internal partial class D2iQuantumAQ_FT_RACES_ScheduleEntries_Heats_LaneResults_Laps_Time
	{
		/// <summary>
		/// Store node that holds this collection as its member "Time".
		/// </summary>
		internal unsafe uint Owner
		{
			// Second-to-last index entry, holding the lap node that owns Time.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		public virtual uint this[uint I1]
		{
			// Reads member "v" of the element node at index I1, passing 0 as the fallback.
			get { return DrcNative.Get(DrcNative.At(Owner, "Time", (int)I1), "v", default(uint)); }
			set
			{
				// Grows the array before writing when I1 is at or past the end. Example: with a
				// count of 3, setting [5] first resizes to 6 and then writes element 5.
				if (DrcNative.Count(Owner, "Time") <= (int)I1)
				{
					DrcNative.SetSize(Owner, "Time", (int)I1 + 1);
				}
				DrcNative.Set(DrcNative.At(Owner, "Time", (int)I1), "v", value);
			}
		}

		/// <summary>
		/// Fixed length of the native array.
		/// </summary>
		public virtual int GetLength(int iDim)
		{
			// iDim is ignored.
			return 8;
		}

	}

	public partial class D2fQuantumAQ_FT_RACES
	{
		internal unsafe D2oQuantumAQ_FT_RACES_ScheduleEntries ScheduleEntries
		{
			get
			{
				// Built on first use and cached in m_ScheduleEntries. OpenFile and LoadXml set the
				// cache back to null so that the next read rebuilds it on the new content.
				if (m_ScheduleEntries == null)
				{
					// The root pointer for "ScheduleEntries" is fetched from the open file and
					// cast to the entry type. The file object itself is passed as the owner.
					m_ScheduleEntries = new D2oQuantumAQ_FT_RACES_ScheduleEntries((CstQuantumAQFT_RACESScheduleEntries*)DrcNative.Root(m_pFile, "ScheduleEntries", 280uL), this);
				}
				return m_ScheduleEntries;
			}
		}

		/// <summary>
		/// Opens or creates the engine file at csPath; the roots are built again on the opened content.
		/// </summary>
		protected override unsafe int OpenFile(string csPath, string csMode, string csFileSet, bool bCreate, Modim ObjDim, long liDimDyn, long liDimExp)
		{
			if (m_pFile == null)
			{
				// Without a file handle nothing is opened and -1 is returned.
				return -1;
			}
			// The cached root is dropped before opening, even if the open then fails. This keeps
			// the next access from reusing a pointer into the previous content.
			m_ScheduleEntries = null;
			int iRet = DrcNative.Open(m_pFile, csPath, csMode, bCreate, liDimDyn, liDimExp);
			// SetObjInd runs only when the open returned a non-negative result and ObjDim is not
			// null.
			if (iRet >= 0 && ObjDim != null)
			{
				SetObjInd(ObjDim);
			}
			return iRet;
		}

		protected override unsafe bool SaveXml(string csFullPath)
		{
			// Returns false without a file handle; otherwise the store's result is passed through.
			return m_pFile != null && DrcNative.SaveXml(m_pFile, csFullPath);
		}

		protected override unsafe bool LoadXml(string csFullPath)
		{
			// Returns false when there is no handle or the load fails. In both cases the cached
			// root is kept.
			if (m_pFile == null || !DrcNative.LoadXml(m_pFile, csFullPath))
			{
				return false;
			}
			// After a successful load, the cached root is cleared so that ScheduleEntries fetches
			// the root again from the loaded content.
			m_ScheduleEntries = null;
			return true;
		}

	}
}
