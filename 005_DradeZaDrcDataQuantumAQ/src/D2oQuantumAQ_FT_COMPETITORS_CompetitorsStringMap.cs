/*
 * Gives a native competitors string map (CstQuantumAQFT_COMPETITORSCompetitorsStringMap) owned by
 * a D2fQuantumAQ_FT_COMPETITORS file as a map from ulong keys to Id2sCstCompetitor items. The
 * constructor fills a DrcObjectHelper with three names and a pair of sizes for each, then
 * registers itself as a top-level index with no parent, matching depth 0. Enumeration walks Head
 * and Next handles and copies the position into m_hPosIEnum. Change notices arriving in
 * OnObjectChanged are raised again through ObjectChanged with this map as sender, and Update
 * passes its arguments to UpdateID.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
	internal partial class D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap : DradeZa.Drc.DataDirectAcces.DrcIndexsHandle, DradeZa.Drc.DataDirectAcces.IDrcObjMap<ulong, Id2sCstCompetitor>, DradeZa.Drc.DataDirectAcces.IDrcMvvmObsInternUse<MvvmCstCompetitor>
	{
		/// <summary>
		/// Backing delegate for ObjectChanged; null while there are no subscribers.
		/// </summary>
		private DradeZa.Drc.DataDirectAcces.ObjectChangedEventHandler m_ObjectChanged;

		/// <summary>
		/// Carries the name list and size table set up in the constructor.
		/// </summary>
		internal DradeZa.Drc.DataDirectAcces.DrcObjectHelper m_pObjHelp;

		internal D2fQuantumAQ_FT_COMPETITORS m_pFileM;

		internal unsafe global::CstQuantumAQFT_COMPETITORSCompetitorsStringMap* m_pObj;

		internal uint m_hPosIEnum;

		public unsafe D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap(global::CstQuantumAQFT_COMPETITORSCompetitorsStringMap* pObj, D2fQuantumAQ_FT_COMPETITORS pFileM) : base()
		{
			this.m_pObj = pObj;
			this.m_pFileM = pFileM;
			this.m_pObjHelp = new DradeZa.Drc.DataDirectAcces.DrcObjectHelper();
			{
				// Row i of the size table below belongs to names[i], so a new name needs a
				// matching row.
				var names = new System.String[3];
				names[0] = "Name1";
				names[1] = "Name2";
				names[2] = "Name3";
				this.m_pObjHelp.m_csaNames = names;
			}
			{
				var sizes = new int[3, 2];
				sizes[0, 0] = 24;
				sizes[0, 1] = 240;
				sizes[1, 0] = 12;
				sizes[1, 1] = 120;
				sizes[2, 0] = 100;
				sizes[2, 1] = 1000;
				this.m_pObjHelp.m_iaSizes = sizes;
			}
			this.m_hPosIEnum = 0u;
			// A null parent makes this the root of its index chain, consistent with GetDeep
			// returning 0.
			this.NewIndexs((DradeZa.Drc.DataDirectAcces.DrcIndexsList) null, (DradeZa.Drc.DataDirectAcces.DrcIndexsHandle) this);
		}

		public virtual MvvmCstCompetitor GetMvvmInstance(DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper parent, uint i1, uint i2, uint i3, uint i4)
		{
			MvvmCstCompetitor obj;
			// Only i1 is used, as the item handle; i2 to i4 are ignored.
			obj = new MvvmCstCompetitor(this[i1], parent);
			return obj;
		}

		public virtual uint IEnumCurrentPos
		{
			get
			{
				return this.m_hPosIEnum;
			}
		}

		public virtual int GetDeep()
		{
			return 0;
		}

		/// <summary>
		/// An index of 1 to 4 selects m_iI1 to m_iI4 of m_Indexs[deep]; a null array, a deep not
		/// below its length, or any other index gives 0.
		/// </summary>
		public virtual uint GetHandleOrIndex(int deep, int index)
		{
			DradeZa.Drc.DataDirectAcces.DrcIndexsHandle[] indexs;
			indexs = this.m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					return indexs[deep].m_iI1;
				}
				if (index == 2)
				{
					return indexs[deep].m_iI2;
				}
				if (index == 3)
				{
					return indexs[deep].m_iI3;
				}
				if (index == 4)
				{
					return indexs[deep].m_iI4;
				}
			}
			return 0u;
		}

		/// <summary>
		/// Writes newValue only when the selected field equals oldValue; the element is a class
		/// instance, so the change lands in m_Indexs.
		/// </summary>
		public virtual void SetHandleOrIndex(int deep, int index, uint oldValue, uint newValue)
		{
			DradeZa.Drc.DataDirectAcces.DrcIndexsHandle[] indexs;
			indexs = this.m_Indexs;
			if (indexs != null && indexs.Length > deep)
			{
				if (index == 1)
				{
					var handle = indexs[deep];
					if (handle.m_iI1 == oldValue)
					{
						handle.m_iI1 = newValue;
					}
				}
				else if (index == 2)
				{
					var handle = indexs[deep];
					if (handle.m_iI2 == oldValue)
					{
						handle.m_iI2 = newValue;
					}
				}
				else if (index == 3)
				{
					var handle = indexs[deep];
					if (handle.m_iI3 == oldValue)
					{
						handle.m_iI3 = newValue;
					}
				}
				else if (index == 4)
				{
					var handle = indexs[deep];
					if (handle.m_iI4 == oldValue)
					{
						handle.m_iI4 = newValue;
					}
				}
			}
		}

		public virtual global::System.Collections.Generic.IEnumerator<Id2sCstCompetitor> GetEnumerator()
		{
			D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap.D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap_Enumerator result;
			result = new D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap.D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap_Enumerator(this);
			return result;
		}

		global::System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap.D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap_Enumerator result;
			result = new D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap.D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap_Enumerator(this);
			return result;
		}

		public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, System.String csUpdCmdFormat, params object[] valueParams)
		{
			// All arguments, including the params array, go to UpdateID unchanged.
			this.UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
		}

		public virtual event DradeZa.Drc.DataDirectAcces.ObjectChangedEventHandler ObjectChanged
		{
			// Synchronized accessors lock on the instance, so concurrent Combine or Remove calls
			// cannot overwrite each other's result.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_ObjectChanged = (DradeZa.Drc.DataDirectAcces.ObjectChangedEventHandler) global::System.Delegate.Combine(this.m_ObjectChanged, value);
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_ObjectChanged = (DradeZa.Drc.DataDirectAcces.ObjectChangedEventHandler) global::System.Delegate.Remove(this.m_ObjectChanged, value);
			}
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		protected virtual void raise_ObjectChanged(object value0, DradeZa.Drc.DataDirectAcces.DrcObjectChangedEventArgs value1)
		{
			DradeZa.Drc.DataDirectAcces.ObjectChangedEventHandler handler;
			// Copying to a local before the null test means a removal on another thread between
			// the test and the call cannot leave a null delegate to invoke.
			handler = this.m_ObjectChanged;
			if (handler != null)
			{
				handler(value0, value1);
			}
		}

		public virtual void OnObjectChanged(object Sender, DradeZa.Drc.DataDirectAcces.DrcObjectChangedEventArgs args)
		{
			// The original Sender is replaced with this map, so subscribers always see the map as
			// the source; args pass through unchanged.
			this.raise_ObjectChanged(this, args);
		}

		/// <summary>
		/// Same walk as the other enumerators: uint.MaxValue means not started, 0 means finished,
		/// and each step is also written to m_hPosIEnum.
		/// </summary>
		private class D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap_Enumerator : global::System.Collections.Generic.IEnumerator<Id2sCstCompetitor>
		{
			private uint m_hPosM;

			private D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap m_Coll;

			public D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap_Enumerator(D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap Coll) : base()
			{
				this.m_Coll = Coll;
				this.Reset();
			}

			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			public virtual bool MoveNext()
			{
				uint current;
				current = this.m_hPosM;
				// First step fetches Head; an empty map yields 0 and MoveNext returns false at
				// once.
				if (current == 4294967295u)
				{
					uint head;
					head = this.m_Coll.Head();
					this.m_hPosM = head;
					this.m_Coll.m_hPosIEnum = head;
				}
				else
				{
					// After the end is reached, further calls do nothing and keep returning false
					// until Reset.
					if (current > 0u)
					{
						uint next;
						next = this.m_Coll.Next(current);
						this.m_hPosM = next;
						this.m_Coll.m_hPosIEnum = next;
					}
				}
				return this.m_hPosM != 0u;
			}

			public virtual void Reset()
			{
				// Only the local position is reset; the shared m_hPosIEnum keeps its last value.
				this.m_hPosM = 4294967295u;
			}

			public virtual Id2sCstCompetitor Current
			{
				get
				{
					return this.m_Coll[this.m_hPosM];
				}
			}

			global::System.Object global::System.Collections.IEnumerator.Current
			{
				get
				{
					return this.m_Coll[this.m_hPosM];
				}
			}

			protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
			{
			}

			public void Dispose()
			{
				this.Dispose(true);
				global::System.GC.SuppressFinalize(this);
			}
		}
	}
}
