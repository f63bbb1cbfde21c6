/*
 * Wraps one native competitors file object, held as a CstQuantumAQFT_COMPETITORS pointer in
 * m_pFile, which the constructor allocates and builds, then registers in
 * CstDrcCategTools.m_OpenFiles at the slot LocalFileId before calling Init. Most members pass
 * m_pFile, cast to CstDtb2File*, to a Module1 function and then call GC.KeepAlive(this), so the
 * wrapper stays reachable until the native call returns. The MVVM path builds a DrcMvvmObsMap over
 * CompetitorsStringMap, registers it as root 0, and gives it to the context manager in m_GenDCM
 * through a GetMvvmObjForDC delegate. In this code m_GenDCM is set only by TheDataContextManager,
 * so that call comes before TheCompetitorsStringMapMvvmDC. UnLoad and both Dispose paths end in
 * bwt.
 */
namespace DradeZa.Drc.Data.QuantumAQ
{
	public partial class D2fQuantumAQ_FT_COMPETITORS : DradeZa.Drc.DataDirectAcces.DrcFileM, DradeZa.Drc.DataDirectAcces.IDrcFile, global::System.IDisposable
	{
		private DradeZa.Drc.Data.QuantumAQ.D2oQuantumAQ_FT_COMPETITORS_CompetitorsStringMap m_CompetitorsStringMap;

		/// <summary>
		/// Native file object built in the constructor. It stays null if allocation returned null;
		/// IsOpen and UnLoad test for that, while the other members pass it to Module1 unchecked.
		/// </summary>
		internal unsafe global::CstQuantumAQFT_COMPETITORS* m_pFile;

		/// <summary>
		/// Context manager that TheCompetitorsStringMapMvvmDC asks for data contexts; it is
		/// assigned when TheDataContextManager finds a manager whose TheFile is this instance.
		/// </summary>
		internal DradeZa.Drc.DataDirectAcces.DrcGenericContextManager<D2fQuantumAQ_FT_COMPETITORS> m_GenDCM;

		internal StUpdateUmCallBack m_UpdateCallBack;

		public DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor> CompetitorsStringMapMvvm
		{
			get
			{
				// Each read builds a fresh wrapper and calls AddMvvmRoot again with slot 0, so two
				// reads give two distinct map objects.
				DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor> compmapmvvmp;
				compmapmvvmp = new DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor>((DradeZa.Drc.DataDirectAcces.IDrcMap<ulong, Id2sCstCompetitor>) this.CompetitorsStringMap, null, 0);
				DradeZa.Drc.DataDirectAcces.DrcMemberInfo mInfo;
				// The member name given here is the string "CompetitorsStringMap"; the numeric and
				// boolean arguments are passed as they stand.
				mInfo = new DradeZa.Drc.DataDirectAcces.DrcMemberInfo("CompetitorsStringMap", (ushort) 152, (ushort) 152, true);
				this.AddMvvmRoot(0, (DradeZa.Drc.DataDirectAcces.DrcBaseDataWrapper) compmapmvvmp, (DradeZa.Drc.DataDirectAcces.IDrcUpdatableObject) this.CompetitorsStringMap, mInfo);
				return compmapmvvmp;
			}
		}

		/// <summary>
		/// This method is the target of the delegate built in TheCompetitorsStringMapMvvmDC, so an
		/// override changes the root object that every data context obtained there receives.
		/// </summary>
		public virtual DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor> GetCompetitorsStringMapMvvmRoot()
		{
			return this.CompetitorsStringMapMvvm;
		}

		public virtual DradeZa.Drc.DataDirectAcces.DrcGenericDataContext<DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor>> TheCompetitorsStringMapMvvmDC([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool shared, DradeZa.Drc.DataDirectAcces.DrcDataMode dataMode, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool useMvvmNotification, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool useDrcNotification, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool useAutoCommit)
		{
			DradeZa.Drc.DataDirectAcces.GetMvvmObjForDC<DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor>> fct;
			// The root is passed as a delegate rather than a built object, so GetDC decides
			// whether and when CompetitorsStringMapMvvm is read; all five flags are forwarded
			// unchanged.
			fct = new DradeZa.Drc.DataDirectAcces.GetMvvmObjForDC<DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor>>(this.GetCompetitorsStringMapMvvmRoot);
			return this.m_GenDCM.GetDC<DradeZa.Drc.DataDirectAcces.DrcMvvmObsMap<ulong, Id2sCstCompetitor, MvvmCstCompetitor>>(fct, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
		}

		public unsafe D2fQuantumAQ_FT_COMPETITORS() : base()
		{
			// Runs before the static m_OpenFiles table is indexed at the end of the constructor.
			DradeZa.Drc.DataDirectAcces.CstDrcCategTools.Init();
			global::CstQuantumAQFT_COMPETITORS* pTmp;
			// Raw storage comes from Module1.@new and is built in place by avo; the finally block
			// frees it with the same size, so the two size arguments must stay equal.
			pTmp = (global::CstQuantumAQFT_COMPETITORS*) global::Module1.@new(120uL);
			bool constructed;
			constructed = false;
			global::CstQuantumAQFT_COMPETITORS* result;
			// If avo throws, constructed is still false, so the finally block deletes the raw
			// storage and the exception leaves the constructor with m_pFile unassigned.
			try
			{
				if (pTmp != null)
				{
					result = global::Module1.avo(pTmp);
					constructed = true;
				}
				else
				{
					// A null allocation leaves m_pFile null; IsOpen then returns false and UnLoad
					// returns true without calling native code.
					result = null;
					constructed = true;
				}
			}
			finally
			{
				if (!constructed)
				{
					global::Module1.delete((void*) pTmp, 120uL);
				}
			}
			this.m_pFile = result;
			// The instance is placed in the shared open-files table at its LocalFileId slot before
			// Init receives that same table.
			DradeZa.Drc.DataDirectAcces.CstDrcCategTools.m_OpenFiles[(int) this.LocalFileId] = this;
			this.Init(DradeZa.Drc.DataDirectAcces.CstDrcCategTools.m_OpenFiles, 1);
			global::System.GC.KeepAlive(this);
		}

		private void ReleaseResources()
		{
			// Disposing path; the finalizer path in Dispose(false) calls bwt directly instead.
			this.bwt();
		}

		public override void ZinternalEndNetApplication()
		{
			// The base shutdown runs first, and this object is then disposed through IDisposable.
			base.ZinternalEndNetApplication();
			if (this != ((global::System.Object) null))
			{
				((global::System.IDisposable) this).Dispose();
			}
		}

		/// <summary>
		/// Fetches the manager registered under key and, when one exists, stores it in m_GenDCM of
		/// that manager's TheFile. Calling again with the same key simply assigns the field again.
		/// </summary>
		public static DradeZa.Drc.DataDirectAcces.DrcGenericContextManager<D2fQuantumAQ_FT_COMPETITORS> TheDataContextManager(global::System.Object key)
		{
			DradeZa.Drc.DataDirectAcces.DrcGenericContextManager<D2fQuantumAQ_FT_COMPETITORS> manager;
			manager = DradeZa.Drc.DataDirectAcces.DrcGenericContextManager<D2fQuantumAQ_FT_COMPETITORS>.Instance(key);
			if (manager != ((global::System.Object) null))
			{
				manager.TheFile.m_GenDCM = manager;
			}
			return manager;
		}

		/// <summary>
		/// Copies csPath into unmanaged ANSI memory for avn and frees it afterwards. The result is
		/// the Modim whose private pointer was given to avn; a null csPath gives IntPtr.Zero, so
		/// avn receives a null path pointer.
		/// </summary>
		public override unsafe Modim GetObjInd(System.String csPath)
		{
			Modim ObjDimInfo;
			ObjDimInfo = new Modim();
			sbyte* pcsPath;
			System.IntPtr hPath;
			var pObjDim = ObjDimInfo.GetPrivatePnt();
			hPath = global::System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(csPath);
			pcsPath = (sbyte*) hPath.ToPointer();
			global::Module1.avn((global::CstDtb2File*) this.m_pFile, pObjDim, pcsPath);
			global::System.Runtime.InteropServices.Marshal.FreeHGlobal(hPath);
			global::System.GC.KeepAlive(this);
			return ObjDimInfo;
		}

		/// <summary>
		/// Same as the overload above, but avn is called without a path argument.
		/// </summary>
		public virtual unsafe Modim GetObjInd()
		{
			Modim ObjDimInfo;
			ObjDimInfo = new Modim();
			{
				var pObjDim = ObjDimInfo.GetPrivatePnt();
				global::Module1.avn((global::CstDtb2File*) this.m_pFile, pObjDim);
			}
			global::System.GC.KeepAlive(this);
			return ObjDimInfo;
		}

		/// <summary>
		/// Counterpart of GetObjInd: the private pointer of ObjIndSrc goes to avm, and the Modim is
		/// not copied on the managed side.
		/// </summary>
		public virtual unsafe void SetObjInd(Modim ObjIndSrc)
		{
			{
				var pObjDim = ObjIndSrc.GetPrivatePnt();
				global::Module1.avm((global::CstDtb2File*) this.m_pFile, pObjDim);
			}
			global::System.GC.KeepAlive(this);
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool IsOpen()
		{
			global::CstQuantumAQFT_COMPETITORS* pFile;
			bool isOpen;
			pFile = this.m_pFile;
			if (pFile == null)
			{
				return false;
			}
			isOpen = global::Module1.avl((global::CstDtb2File*) pFile);
			global::System.GC.KeepAlive(this);
			return isOpen;
		}

		/// <summary>
		/// The flags are passed to avj as their uint value; Clear below does the same with avi.
		/// </summary>
		public virtual unsafe void Update(DrcCmd liFlags)
		{
			global::Module1.avj((global::CstDtb2File*) this.m_pFile, (uint) liFlags);
			global::System.GC.KeepAlive(this);
		}

		public virtual unsafe void Clear(DrcCmd liFlags)
		{
			global::Module1.avi((global::CstDtb2File*) this.m_pFile, (uint) liFlags);
			global::System.GC.KeepAlive(this);
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual unsafe bool UnLoad()
		{
			if (this.m_pFile == ((global::CstQuantumAQFT_COMPETITORS*) null))
			{
				return true;
			}
			if (!this.IsOpen())
			{
				return true;
			}
			this.DrcFileUnloaded();
			bool unloaded;
			unloaded = global::Module1.avg((global::CstDtb2File*) this.m_pFile);
			this.bwt();
			global::System.GC.KeepAlive(this);
			return unloaded;
		}

		public override bool IsReadOnlyMapGet
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return false;
			}
		}

		protected override unsafe int GetDynGrowStatus()
		{
			int status;
			status = global::Module1.ava((global::CstDtb2File*) this.m_pFile);
			global::System.GC.KeepAlive(this);
			return status;
		}

		protected override unsafe void GetNGELock()
		{
			global::Module1.auz((global::CstDtb2File*) this.m_pFile);
			global::System.GC.KeepAlive(this);
		}

		protected override unsafe void ReleaseNGELock()
		{
			global::Module1.auy((global::CstDtb2File*) this.m_pFile);
			global::System.GC.KeepAlive(this);
		}

		protected override unsafe void GetNGMLock()
		{
			global::Module1.aux((global::CstDtb2File*) this.m_pFile);
			global::System.GC.KeepAlive(this);
		}

		protected override unsafe void ReleaseNGMLock()
		{
			global::Module1.auw((global::CstDtb2File*) this.m_pFile);
			global::System.GC.KeepAlive(this);
		}

		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
			{
				this.ReleaseResources();
			}
			else
			{
				this.bwt();
			}
		}

		public sealed override void Dispose()
		{
			this.Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
