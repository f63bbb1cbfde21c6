// Data halves of the FT_IOSETUP classes: record members, collection walks and file roots over the engine store.
using System;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2mQuantumAQ_FT_IOSETUP_IOs : Id2sCstIOSetupOneEntry
	{
		/// <summary>
		/// Appends one handle to the index chain inherited from Parent and stores hPos in its first
		/// slot and hNode in its second; Node reads that second slot back. The member count of 9
		/// matches the nine public members below, IOParams included.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_IOSETUP_IOs(CstQuantumAQFT_IOSETUPIOs* pObj, D2oQuantumAQ_FT_IOSETUP_IOs pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 9;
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
			// Passing "" as the third argument picks the string overload of DrcNative.Get; every
			// string member here reads and writes its own named field on the same Node.
			get { return DrcNative.Get(Node, "Name", ""); }
			set { DrcNative.Set(Node, "Name", value); }
		}

		public virtual string IOType
		{
			get { return DrcNative.Get(Node, "IOType", ""); }
			set { DrcNative.Set(Node, "IOType", value); }
		}

		public virtual string IOComType
		{
			get { return DrcNative.Get(Node, "IOComType", ""); }
			set { DrcNative.Set(Node, "IOComType", value); }
		}

		public virtual string ComParam
		{
			get { return DrcNative.Get(Node, "ComParam", ""); }
			set { DrcNative.Set(Node, "ComParam", value); }
		}

		public virtual string PROFile
		{
			get { return DrcNative.Get(Node, "PROFile", ""); }
			set { DrcNative.Set(Node, "PROFile", value); }
		}

		public virtual string OUPFile
		{
			get { return DrcNative.Get(Node, "OUPFile", ""); }
			set { DrcNative.Set(Node, "OUPFile", value); }
		}

		public virtual int ActivateAtStartup
		{
			// The 0 argument picks the int overload, so this field is stored as an integer rather
			// than text.
			get { return DrcNative.Get(Node, "ActivateAtStartup", 0); }
			set { DrcNative.Set(Node, "ActivateAtStartup", value); }
		}

		public virtual unsafe IDrcMap<string, Id2sCstIOSetupParam> IOParams
		{
			// Each read builds a new keyed collection over this entry and passes the entry as
			// parent. That collection's Owner takes its node from the handle one below the last in
			// its chain, which ties it to this record's node.
			get { return new D2iQuantumAQ_FT_IOSETUP_IOs_IOParams(m_pObj, m_pObjM, this); }
		}

		public virtual int LinkOn
		{
			get { return DrcNative.Get(Node, "LinkOn", 0); }
			set { DrcNative.Set(Node, "LinkOn", value); }
		}

	}

	internal partial class D2mQuantumAQ_FT_IOSETUP_IODefaultTypeParams : Id2sCstIOSetupParam
	{
		/// <summary>
		/// Same chain setup as the IOs record, but here hPos is the array index and hNode the node
		/// found at that index, so the two slots can differ. The count of 5 matches the five fields
		/// below.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_IOSETUP_IODefaultTypeParams(CstQuantumAQFT_IOSETUPIODefaultTypeParams* pObj, D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 5;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual string IOType
		{
			get { return DrcNative.Get(Node, "IOType", ""); }
			set { DrcNative.Set(Node, "IOType", value); }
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

	internal partial class D2mQuantumAQ_FT_IOSETUP_IOs_IOParams : Id2sCstIOSetupParam
	{
		/// <summary>
		/// Built by the IOParams collection, which passes the same position as both hPos and hNode,
		/// so Node is the position returned by the keyed lookup.
		/// </summary>
		internal unsafe D2mQuantumAQ_FT_IOSETUP_IOs_IOParams(CstQuantumAQFT_IOSETUPIOs* pObj, D2oQuantumAQ_FT_IOSETUP_IOs pObjM, DrcIndexsList Parent, uint hPos, uint hNode)
		{
			m_pObj = pObj;
			m_pObjM = pObjM;
			NewIndexs(Parent);
			DrcIndexsHandle hCurrent = m_Indexs[m_Indexs.Length - 1];
			hCurrent.m_iI1 = hPos;
			hCurrent.m_iI2 = hNode;
			m_NbMember = 5;
		}

		/// <summary>
		/// Store node of this record in the engine.
		/// </summary>
		internal uint Node
		{
			get { return m_Indexs[m_Indexs.Length - 1].m_iI2; }
		}

		public virtual string IOType
		{
			get { return DrcNative.Get(Node, "IOType", ""); }
			set { DrcNative.Set(Node, "IOType", value); }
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

	internal partial class D2oQuantumAQ_FT_IOSETUP_IOs
	{
		/// <summary>
		/// Store node that holds this collection as its member "IOs".
		/// </summary>
		internal unsafe uint Owner
		{
			// The node comes from the native object pointer, so every keyed call below is made
			// against member "IOs" of that file node.
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal Id2sCstIOSetupOneEntry GetItem(ulong key)
		{
			// Goes through DrcNative.Add rather than Find, so asking for a key also places it in
			// the store; a returned position of 0 yields null in the overload below.
			return GetItem(DrcNative.Add(Owner, "IOs", key));
		}

		internal unsafe Id2sCstIOSetupOneEntry GetItem(uint hPosM)
		{
			// The position serves as both index and node, and the collection itself is passed as
			// the parent chain.
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_IOSETUP_IOs(m_pObj, this, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "IOs");
		}

		public virtual uint Next(uint hPosM)
		{
			// Head and Next walk the entries in store order, and a result of 0 ends the walk.
			return DrcNative.Next(Owner, "IOs", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "IOs"); }
		}

		public virtual bool ContainsKey(ulong key)
		{
			// Find only looks the key up, so unlike GetItem this check never adds an entry; any
			// nonzero position means the key is present.
			return DrcNative.Find(Owner, "IOs", key) != 0u;
		}

		public virtual Id2sCstIOSetupOneEntry Create(ulong key)
		{
			// Create and GetItem(key) follow the same path, so creating an existing key returns a
			// wrapper over its current entry.
			return GetItem(key);
		}

		public virtual bool Remove(ulong key)
		{
			return DrcNative.Remove(Owner, "IOs", key);
		}

		public virtual IEnumerable<ulong> Keys
		{
			get
			{
				// The loop is lazy: each MoveNext asks the store for the next position, so the
				// sequence reflects the store as it is during enumeration.
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					yield return (ulong)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(ulong key)
		{
			return DrcNative.Find(Owner, "IOs", key);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			// Raises the change event for this collection with empty event data.
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams
	{
		/// <summary>
		/// Store node that holds this collection as its member "IODefaultTypeParams".
		/// </summary>
		internal unsafe uint Owner
		{
			get { return DrcNative.FileNode(m_pObj); }
		}

		internal unsafe Id2sCstIOSetupParam GetItem(uint I1)
		{
			// The index is cast from uint to int for the positional lookup; a node of 0 from At
			// gives null instead of a wrapper.
			uint hNode = DrcNative.At(Owner, "IODefaultTypeParams", (int)I1);
			return hNode == 0u ? null : new D2mQuantumAQ_FT_IOSETUP_IODefaultTypeParams(m_pObj, this, this, I1, hNode);
		}

		public virtual int GetLength(int iDim)
		{
			return DrcNative.Count(Owner, "IODefaultTypeParams");
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "IODefaultTypeParams"); }
		}

		public virtual Id2sCstIOSetupParam Insert(int index)
		{
			// The native insert returns a node, IndexOf turns it back into an index, and GetItem
			// looks that index up again. The new element therefore comes back with the same
			// index-and-node pair as one fetched by position.
			return GetItem((uint)DrcNative.IndexOf(DrcNative.Insert(Owner, "IODefaultTypeParams", index)));
		}

		public virtual void RemoveAt(int index)
		{
			DrcNative.RemoveAt(Owner, "IODefaultTypeParams", index);
		}

		public virtual void SetSize(int n)
		{
			DrcNative.SetSize(Owner, "IODefaultTypeParams", n);
		}

		public virtual void Move(int from, int to)
		{
			// Reorders elements by index through the store; wrappers fetched earlier keep the
			// index they were built with.
			DrcNative.Move(Owner, "IODefaultTypeParams", from, to);
		}

		internal void UpdateID(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, object[] valueParams)
		{
			OnObjectChanged(this, new DrcObjectChangedEventArgs());
		}

	}

	internal partial class D2iQuantumAQ_FT_IOSETUP_IOs_IOParams
	{
		/// <summary>
		/// Store node that holds this collection as its member "IOParams".
		/// </summary>
		internal unsafe uint Owner
		{
			// Reads the second-to-last handle of the chain instead of the last, so it names the
			// owning IOs entry and not an element of this map.
			get { return m_Indexs[m_Indexs.Length - 2].m_iI2; }
		}

		internal Id2sCstIOSetupParam GetItem(string key)
		{
			// As in the IOs collection, the key is added when missing, so a lookup by key can grow
			// the map.
			return GetItem(DrcNative.Add(Owner, "IOParams", key));
		}

		internal unsafe Id2sCstIOSetupParam GetItem(uint hPosM)
		{
			return hPosM == 0u ? null : new D2mQuantumAQ_FT_IOSETUP_IOs_IOParams(m_pObj, m_pObjM, this, hPosM, hPosM);
		}

		public virtual uint Head()
		{
			return DrcNative.Head(Owner, "IOParams");
		}

		public virtual uint Next(uint hPosM)
		{
			return DrcNative.Next(Owner, "IOParams", hPosM);
		}

		public virtual int Count
		{
			get { return DrcNative.Count(Owner, "IOParams"); }
		}

		public virtual bool ContainsKey(string key)
		{
			return DrcNative.Find(Owner, "IOParams", key) != 0u;
		}

		public virtual Id2sCstIOSetupParam Create(string key)
		{
			return GetItem(key);
		}

		public virtual bool Remove(string key)
		{
			return DrcNative.Remove(Owner, "IOParams", key);
		}

		public virtual IEnumerable<string> Keys
		{
			get
			{
				for (uint hPos = Head(); hPos != 0u; hPos = Next(hPos))
				{
					// Keys in this map are strings, so the value from KeyOf is cast to string
					// instead of ulong.
					yield return (string)DrcNative.KeyOf(hPos);
				}
			}
		}

		public virtual uint PosOf(string key)
		{
			return DrcNative.Find(Owner, "IOParams", key);
		}

	}

	public partial class D2fQuantumAQ_FT_IOSETUP
	{
		internal unsafe D2oQuantumAQ_FT_IOSETUP_IOs IOs
		{
			get
			{
				// The collection is built on first use and cached; OpenFile and a successful
				// LoadXml clear the cache so the next read rebuilds it on the new root pointer.
				if (m_IOs == null)
				{
					m_IOs = new D2oQuantumAQ_FT_IOSETUP_IOs((CstQuantumAQFT_IOSETUPIOs*)DrcNative.Root(m_pFile, "IOs", 248uL), this);
				}
				return m_IOs;
			}
		}

		internal unsafe D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams IODefaultTypeParams
		{
			get
			{
				if (m_IODefaultTypeParams == null)
				{
					m_IODefaultTypeParams = new D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams((CstQuantumAQFT_IOSETUPIODefaultTypeParams*)DrcNative.Root(m_pFile, "IODefaultTypeParams", 120uL), this);
				}
				return m_IODefaultTypeParams;
			}
		}

		/// <summary>
		/// Opens or creates the engine file at csPath; the roots are built again on the opened content.
		/// </summary>
		protected override unsafe int OpenFile(string csPath, string csMode, string csFileSet, bool bCreate, Modim ObjDim, long liDimDyn, long liDimExp)
		{
			// Without a native file handle nothing can be opened, and -1 signals that case to the
			// caller.
			if (m_pFile == null)
			{
				return -1;
			}
			// Cached roots point into the previous content, so they are dropped before the open
			// replaces it.
			m_IOs = null;
			m_IODefaultTypeParams = null;
			int iRet = DrcNative.Open(m_pFile, csPath, csMode, bCreate, liDimDyn, liDimExp);
			// A non-negative result counts as success, and only then is the dimension object
			// applied.
			if (iRet >= 0 && ObjDim != null)
			{
				SetObjInd(ObjDim);
			}
			return iRet;
		}

		protected override unsafe bool SaveXml(string csFullPath)
		{
			// With no native file handle the save is not attempted and false is returned.
			return m_pFile != null && DrcNative.SaveXml(m_pFile, csFullPath);
		}

		protected override unsafe bool LoadXml(string csFullPath)
		{
			// On failure the cached roots stay as they were; only a successful load clears them,
			// since the content behind them has changed.
			if (m_pFile == null || !DrcNative.LoadXml(m_pFile, csFullPath))
			{
				return false;
			}
			m_IOs = null;
			m_IODefaultTypeParams = null;
			return true;
		}

	}
}
