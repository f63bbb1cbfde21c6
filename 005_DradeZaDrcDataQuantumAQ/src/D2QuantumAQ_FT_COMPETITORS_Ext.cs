// Data halves of the FT_COMPETITORS classes: record members, collection walks and file roots over the engine store.
using System;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2mQuantumAQ_FT_COMPETITORS_CompetitorsStringMap : Id2sCstCompetitor
	{
		/// <summary>
		/// Wraps one competitor entry. NewIndexs adds a handle to the parent map's path, and the
		/// handle's two slots get the map position and the store node, which the map passes as the
		/// same value. m_NbMember is 8, one for each member property declared below.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_COMPETITORS_CompetitorsStringMap(CstQuantumAQFT_COMPETITORSCompetitorsStringMap* pObj, D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 8;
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
			// Each property reads or writes its own named field on Node at every access, and the
			// wrapper caches nothing. Texts pass "" as the default to the store, and numbers pass
			// 0.
			get { return DrcNative.Get(Node, "Name", ""); }
			set { DrcNative.Set(Node, "Name", value); }
		}

		public virtual string SCBName1
		{
			get { return DrcNative.Get(Node, "SCBName1", ""); }
			set { DrcNative.Set(Node, "SCBName1", value); }
		}

		public virtual string Nation
		{
			get { return DrcNative.Get(Node, "Nation", ""); }
			set { DrcNative.Set(Node, "Nation", value); }
		}

		public virtual string BirthYear
		{
			get { return DrcNative.Get(Node, "BirthYear", ""); }
			set { DrcNative.Set(Node, "BirthYear", value); }
		}

		/// <summary>
		/// CategoryId and CompetitorId are stored as ints, while BirthYear and Handicap are kept as
		/// strings.
		/// </summary>
		public virtual int CategoryId
		{
			get { return DrcNative.Get(Node, "CategoryId", 0); }
			set { DrcNative.Set(Node, "CategoryId", value); }
		}

		public virtual int CompetitorId
		{
			get { return DrcNative.Get(Node, "CompetitorId", 0); }
			set { DrcNative.Set(Node, "CompetitorId", value); }
		}

		public virtual string Club
		{
			get { return DrcNative.Get(Node, "Club", ""); }
			set { DrcNative.Set(Node, "Club", value); }
		}

		public virtual string Handicap
		{
			get { return DrcNative.Get(Node, "Handicap", ""); }
			set { DrcNative.Set(Node, "Handicap", value); }
		}

	}

	internal partial class D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap
	{
		/// <summary>
		/// Store node that holds this collection as its member "CompetitorsStringMap".
		/// </summary>
		internal unsafe uint Owner
		{
			// FileNode turns the native root block into the node of its file; the map is looked up
			// by name under that node on each call.
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstCompetitor GetItem(ulong key)
		{
			// The key indexer and Create both call DrcNative.Add, not Find. To test for a key, use
			// ContainsKey or PosOf, which call Find.
			return GetItem(DrcNative.Add(Owner, "CompetitorsStringMap", key));
		}

		internal unsafe Id2sCstCompetitor GetItem(uint hPosM)
		{
			// The position is also passed as the record's node, so the record's members work on
			// the entry the map gave. Position 0 gives null.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_COMPETITORS_CompetitorsStringMap(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual Id2sCstCompetitor this[ulong key]
		{
			get { return GetItem(key); }
		}

		public virtual Id2sCstCompetitor this[uint hPosM]
		{
			// A uint argument selects this overload over the ulong key one. A key held in a uint
			// variable is therefore taken as a position unless it is widened to ulong first.
			get { return GetItem(hPosM); }
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "CompetitorsStringMap");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "CompetitorsStringMap", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "CompetitorsStringMap"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			return DrcNative.Find(Owner, "CompetitorsStringMap", key) != 0u;
		}

		public virtual Id2sCstCompetitor Create(ulong key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "CompetitorsStringMap", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				// Walks from Head through Next until the store returns 0. An empty map yields
				// nothing, and the walk is redone on each enumeration.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "CompetitorsStringMap", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			// Every Update ends here and raises ObjectChanged for this map with a new
			// DrcObjectChangedEventArgs.
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	public partial class D2fQuantumAQ_FT_COMPETITORS
	{
		internal unsafe D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap CompetitorsStringMap
		{
			get
			{
				if (m_CompetitorsStringMap == null)
				{
					// Built on first read from the block Root returns when asked for 152 bytes,
					// the size of the native type. Later reads reuse it until OpenFile or LoadXml
					// clears it.
					m_CompetitorsStringMap = new D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap((CstQuantumAQFT_COMPETITORSCompetitorsStringMap*)DrcNative.Root(m_pFile, "CompetitorsStringMap", 152uL), this);
				}
				return m_CompetitorsStringMap;
			}
		}

		/// <summary>
		/// Opens or creates the engine file at csPath; the roots are built again on the opened content.
		/// </summary>
		protected override unsafe int OpenFile(string csPath, string csMode, string csFileSet, bool bCreate, Modim ObjDim, long liDimDyn, long liDimExp)
		{
			// With no native file, nothing is cleared or opened and -1 is returned.
			if (m_pFile == null)
			{
				return -1;
			}
			// Cleared before Open, so the next read asks Root again, even if Open fails.
			m_CompetitorsStringMap = null;
			int iRet = DrcNative.Open(m_pFile, csPath, csMode, bCreate, liDimDyn, liDimExp);
			// SetObjInd runs only when Open returns 0 or more and a Modim is given. Open's result
			// is returned either way.
			if (iRet >= 0 && ObjDim != null)
			{
				SetObjInd(ObjDim);
			}
			return iRet;
		}

		protected override unsafe bool SaveXml(string csFullPath)
		{
			return m_pFile != null && DrcNative.SaveXml(m_pFile, csFullPath);
		}

		protected override unsafe bool LoadXml(string csFullPath)
		{
			if (m_pFile == null || !DrcNative.LoadXml(m_pFile, csFullPath))
			{
				return false;
			}
			// Cleared only after a successful load; on failure the cached map stays as it was.
			m_CompetitorsStringMap = null;
			return true;
		}

	}
}
