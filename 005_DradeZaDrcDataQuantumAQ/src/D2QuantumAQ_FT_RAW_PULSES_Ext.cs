// Data halves of the FT_RAW_PULSES classes: record members, collection walks and file roots over the engine store.
using System;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2mQuantumAQ_FT_RAW_PULSES_PoolEvents : Id2sCstPoolEventsOnePulse
	{
		/// <summary>
		/// Fills in this record's own level of the index path: NewIndexs(Parent) sets up m_Indexs
		/// on top of the parent's path, and the last entry is then stamped with the position handle
		/// and the store node. GetItem passes the same handle for both.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_RAW_PULSES_PoolEvents(CstQuantumAQFT_RAW_PULSESPoolEvents* pObj, D2oQuantumAQ_FT_RAW_PULSES_PoolEvents pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			// DrcIndexsHandle is a class, so writing through hCurrent changes the entry held in
			// m_Indexs itself; no write-back is needed.
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			// Matches the nine record properties below.
			m_NbMember = 9;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			// Reads the last level of the path, where the constructor put hNode; every property of
			// this record addresses the engine through it.
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual uint SeqID
		{
			// Each get and set goes straight to the engine under the member's name; nothing is
			// cached, so two reads can differ if the store changed in between.
			get { return DrcNative.Get(Node, "SeqID", 0u); }
			set { DrcNative.Set(Node, "SeqID", value); }
		}

		public virtual int Lap
		{
			get { return DrcNative.Get(Node, "Lap", 0); }
			set { DrcNative.Set(Node, "Lap", value); }
		}

		public virtual int InputID
		{
			get { return DrcNative.Get(Node, "InputID", 0); }
			set { DrcNative.Set(Node, "InputID", value); }
		}

		public virtual StTime TimeOfPulse
		{
			// D2Store keeps the signed value under "TimeOfPulse" and the precision under
			// "TimeOfPulse.Precision", and builds a new StTime on every read. Changing the
			// returned instance therefore leaves the store untouched; the whole value has to be
			// assigned back.
			get { return D2Store.GetTime(Node, "TimeOfPulse"); }
			set { D2Store.SetTime(Node, "TimeOfPulse", value); }
		}

		public virtual bool Armed
		{
			get { return DrcNative.Get(Node, "Armed", false); }
			set { DrcNative.Set(Node, "Armed", value); }
		}

		public virtual bool RealPulse
		{
			get { return DrcNative.Get(Node, "RealPulse", false); }
			set { DrcNative.Set(Node, "RealPulse", value); }
		}

		public virtual bool TfTs
		{
			get { return DrcNative.Get(Node, "TfTs", false); }
			set { DrcNative.Set(Node, "TfTs", value); }
		}

		public virtual int Status
		{
			get { return DrcNative.Get(Node, "Status", 0); }
			set { DrcNative.Set(Node, "Status", value); }
		}

		public virtual int LapInitial
		{
			// Passes -1 where the other int members of this record pass 0.
			get { return DrcNative.Get(Node, "LapInitial", -1); }
			set { DrcNative.Set(Node, "LapInitial", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes : Id2sCstPoolConfigOneLane
	{
		internal unsafe D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes(CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig* pObj, D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			// Matches the three lane properties below.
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

	internal partial class D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_LeftContacts : Id2sCstOneContact
	{
		internal unsafe D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_LeftContacts(CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig* pObj, D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			// Only one property, m_Contact, is kept per contact record.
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
			// Passes true here, while the int members pass 0 and several flags of the pool
			// configuration pass false.
			get { return DrcNative.Get(Node, "m_Contact", true); }
			set { DrcNative.Set(Node, "m_Contact", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_RightContacts : Id2sCstOneContact
	{
		internal unsafe D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_RightContacts(CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig* pObj, D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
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

	internal partial class D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig
	{
		internal unsafe D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig(CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig* pObj, D2fQuantumAQ_FT_RAW_PULSES pFileM)
		{
			m_pObj = pObj;
			m_pFileM = pFileM;
			// Starts a one-level path with no parent. Level 0 stands for the configuration itself,
			// and its m_iI2 is the node that the Lanes and contact collections read back as their
			// Owner.
			NewIndexs(null, new DrcIndexsHandle());
			m_Indexs[0].m_iI2 = Node;
			// Matches the sixteen properties of Id2sCstPoolConfig that this class implements.
			m_NbMember = 16;
		}

		/// <summary>
		/// Store node of the pool configuration, a struct member of its file.
		/// </summary>
		internal unsafe uint Node
		{
			// Worked out again on each use, first the file node of m_pObj and then its
			// "AssociatedPoolConfig" member, rather than taken from m_Indexs.
			get { return DrcNative.Sub(DrcNative.FileNode(m_pObj), "AssociatedPoolConfig"); }
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			// All four arguments are ignored; any call only raises OnObjectChanged with empty
			// event arguments.
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

		public virtual int NbLanes
		{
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
				// Copies the current Node into level 0 before building the view, because the
				// view's Owner reads that level (m_Indexs.Length - 2) instead of working it out
				// again. A view built without this step would use whatever node was stored when
				// the path was last set.
				m_Indexs[0].m_iI2 = Node;
				// A new view object is returned on each get, and every view reads the same engine
				// member, so keeping or dropping one has no effect on the others.
				return new D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes(m_pObj, this, this);
			}
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstOneContact> LeftContacts
		{
			get
			{
				m_Indexs[0].m_iI2 = Node;
				return new D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_LeftContacts(m_pObj, this, this);
			}
		}

		public virtual unsafe IDrcMap<ulong, Id2sCstOneContact> RightContacts
		{
			get
			{
				m_Indexs[0].m_iI2 = Node;
				return new D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_RightContacts(m_pObj, this, this);
			}
		}

		public virtual bool Ha1Left
		{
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

	internal partial class D2oQuantumAQ_FT_RAW_PULSES_PoolEvents
	{
		/// <summary>
		/// Store node that holds this collection as its member "PoolEvents".
		/// </summary>
		internal unsafe uint Owner
		{
			// Unlike the configuration collections, the owner here comes directly from the file
			// node of m_pObj, not from the index path.
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstPoolEventsOnePulse GetItem(ulong key)
		{
			// this[key] and Create both come here, so they behave the same way for a given key
			// through DrcNative.Add. ContainsKey and PosOf use Find instead and build no record
			// object.
			return GetItem(DrcNative.Add(Owner, "PoolEvents", key));
		}

		internal unsafe Id2sCstPoolEventsOnePulse GetItem(uint hPosM)
		{
			// A zero handle means no element and gives null. Otherwise the handle serves as both
			// the position and the store node of the new record wrapper.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RAW_PULSES_PoolEvents(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual Id2sCstPoolEventsOnePulse this[ulong key]
		{
			get { return GetItem(key); }
		}

		/// <summary>
		/// For a key held as a uint, C# overload resolution picks this overload, not this[ulong].
		/// For example, coll[5] or coll[5u] treats 5 as a position handle, while coll[5ul] looks it
		/// up as a key.
		/// </summary>
		public virtual Id2sCstPoolEventsOnePulse this[uint hPosM]
		{
			get { return GetItem(hPosM); }
		}

		/// <summary>
		/// Head and Next form the walk used by Keys: Head gives the first position, Next gives the
		/// one after it, and 0 ends the walk.
		/// </summary>
		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "PoolEvents");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "PoolEvents", hPosM);
		}

		public virtual int Count
		{
			// Asked of the engine on each read; nothing is counted on this side.
			get { return DrcNative.Count(Owner, "PoolEvents"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "PoolEvents", key) != 0u;
		}

		public virtual Id2sCstPoolEventsOnePulse Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "PoolEvents", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				// Runs lazily, so each step of a foreach calls the engine. The keys come out in
				// Head and Next order, and an empty collection yields nothing because Head returns
				// 0.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// KeyOf reads the key from the position handle alone, without the collection's
					// name.
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			// Returns 0 when the key is missing, the same test ContainsKey uses. The result can be
			// passed to this[uint] to get the record.
			return DrcNative.Find(Owner, "PoolEvents", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes
	{
		/// <summary>
		/// Store node that holds this collection as its member "Lanes".
		/// </summary>
		internal unsafe uint Owner
		{
			// The level below the view's own. Its m_iI2 is the configuration node that the Lanes
			// getter copied in just before building this view.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstPoolConfigOneLane GetItem(ulong key)
		{
			// Goes through DrcNative.Add, as Create does, under the member name "Lanes" of the
			// configuration node.
			return GetItem(DrcNative.Add(Owner, "Lanes", key));
		}

		internal unsafe Id2sCstPoolConfigOneLane GetItem(uint hPosM)
		{
			// Passes on the configuration pointer and its wrapper (m_pObjM), with this view as
			// parent, so the lane record's path sits one level under the view.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_Lanes(m_pObj, m_pObjM, this, hPosM, hPosM);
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
				// The same lazy Head-to-0 walk as PoolEvents.Keys, over the "Lanes" member.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "Lanes", key);
		}

	}

	internal partial class D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_LeftContacts
	{
		/// <summary>
		/// Store node that holds this collection as its member "LeftContacts".
		/// </summary>
		internal unsafe uint Owner
		{
			// Reads the configuration node that the LeftContacts getter copied into level 0 before
			// building this view.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstOneContact GetItem(ulong key)
		{
			// this[key]-style access and Create share this Add call on "LeftContacts".
			return GetItem(DrcNative.Add(Owner, "LeftContacts", key));
		}

		internal unsafe Id2sCstOneContact GetItem(uint hPosM)
		{
			// A zero handle gives null; any other handle is both position and node of the contact
			// record.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_LeftContacts(m_pObj, m_pObjM, this, hPosM, hPosM);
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
				// Walks "LeftContacts" lazily, calling the engine on each step.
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

	internal partial class D2iQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_RightContacts
	{
		/// <summary>
		/// Store node that holds this collection as its member "RightContacts".
		/// </summary>
		internal unsafe uint Owner
		{
			// Reads the configuration node that the RightContacts getter copied in; the right-hand
			// contacts use the same node as the left ones, under a different member name.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstOneContact GetItem(ulong key)
		{
			return GetItem(DrcNative.Add(Owner, "RightContacts", key));
		}

		internal unsafe Id2sCstOneContact GetItem(uint hPosM)
		{
			// Builds the right-hand contact wrapper with the same handle used as both position and
			// node.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig_RightContacts(m_pObj, m_pObjM, this, hPosM, hPosM);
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
				// Walks "RightContacts" from Head until Next returns 0.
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

	public partial class D2fQuantumAQ_FT_RAW_PULSES
	{
		/// <summary>
		/// Built the first time it is read and kept in m_PoolEvents until OpenFile or LoadXml
		/// clears it, so repeated reads share one collection object.
		/// </summary>
		internal unsafe D2oQuantumAQ_FT_RAW_PULSES_PoolEvents PoolEvents
		{
			get
			{
				if (m_PoolEvents == null)
				{
					// The name and size handed to Root pick the file's "PoolEvents" root, and the
					// pointer that comes back is cast to the collection's struct type.
					m_PoolEvents = new D2oQuantumAQ_FT_RAW_PULSES_PoolEvents((CstQuantumAQFT_RAW_PULSESPoolEvents*)DrcNative.Root(m_pFile, "PoolEvents", 40uL), this);
				}
				return m_PoolEvents;
			}
		}

		internal unsafe D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig AssociatedPoolConfig
		{
			get
			{
				if (m_AssociatedPoolConfig == null)
				{
					// Same caching as PoolEvents. The configuration wrapper's Node is still found
					// by name through the file node, not through this pointer's offset.
					m_AssociatedPoolConfig = new D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig((CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig*)DrcNative.Root(m_pFile, "AssociatedPoolConfig", 296uL), this);
				}
				return m_AssociatedPoolConfig;
			}
		}

		/// <summary>
		/// Opens or creates the engine file at csPath; the roots are built again on the opened content.
		/// </summary>
		protected override unsafe int OpenFile(string csPath, string csMode, string csFileSet, bool bCreate, Modim ObjDim, long liDimDyn, long liDimExp)
		{
			if (m_pFile == null)
			{
				// With no engine file, -1 is returned before anything else, so the cached roots
				// stay as they are.
				return -1;
			}
			// The cached roots are cleared before Open, whatever its result, so the next read of
			// PoolEvents or AssociatedPoolConfig calls Root again on the newly opened content.
			m_PoolEvents = null;
			m_AssociatedPoolConfig = null;
			int iRet = DrcNative.Open(m_pFile, csPath, csMode, bCreate, liDimDyn, liDimExp);
			// SetObjInd runs only when Open returns zero or more and a dimension object is given;
			// otherwise the result of Open is passed back unchanged.
			if (iRet >= 0 && ObjDim != null)
			{
				SetObjInd(ObjDim);
			}
			return iRet;
		}

		protected override unsafe bool SaveXml(string csFullPath)
		{
			// Does not touch the cached roots, since saving leaves the file content as it is.
			return m_pFile != null && DrcNative.SaveXml(m_pFile, csFullPath);
		}

		protected override unsafe bool LoadXml(string csFullPath)
		{
			if (m_pFile == null || !DrcNative.LoadXml(m_pFile, csFullPath))
			{
				return false;
			}
			// Roots are dropped only when the load succeeds. After a failed load the existing root
			// objects are kept.
			m_PoolEvents = null;
			m_AssociatedPoolConfig = null;
			return true;
		}

	}
}
