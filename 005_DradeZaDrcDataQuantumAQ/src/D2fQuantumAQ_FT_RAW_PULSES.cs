/*
 * Wraps a natively allocated raw pulses file object in a managed class. The constructor allocates
 * and constructs the native object, registers the wrapper in CstDrcCategTools.m_OpenFiles and
 * initializes the base. After that, most instance methods cast m_pFile to CstDtb2File* and pass it
 * to a DrcNative call. Two MVVM roots, for PoolEvents and AssociatedPoolConfig, are built on
 * demand and registered with the base in slots 0 and 1, and the data-context methods hand their
 * root getters to m_GenDCM. That manager is stored on the file by TheDataContextManager, so it has
 * to be obtained there before the data-context methods are used.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public partial class D2fQuantumAQ_FT_RAW_PULSES : DrcFileM, IDrcFile, IDisposable
    {
        public DrcMvvmObsMap<UInt64, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse> PoolEventsMvvm
        {
            get
            {
                DrcMvvmObsMap<UInt64, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse> TheObj;
                DrcMemberInfo RefMInfo;
                // Each read of this property builds a new wrapper over the current PoolEvents and
                // registers it again as root 0, so two reads give two distinct objects.
                TheObj = new DrcMvvmObsMap<UInt64, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse>(this.PoolEvents, null, 0);
                RefMInfo = new DrcMemberInfo("PoolEvents", 40, 40, true);
                base.AddMvvmRoot(0, TheObj, PoolEvents, RefMInfo);
                return TheObj;
            }
        }

        public virtual DrcMvvmObsMap<UInt64, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse> GetPoolEventsMvvmRoot()
        {
            return this.PoolEventsMvvm;
        }

        public virtual DrcGenericDataContext<DrcMvvmObsMap<UInt64, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse>> ThePoolEventsMvvmDC([MarshalAs(UnmanagedType.U1)] Boolean shared, DrcDataMode dataMode, [MarshalAs(UnmanagedType.U1)] Boolean useMvvmNotification, [MarshalAs(UnmanagedType.U1)] Boolean useDrcNotification, [MarshalAs(UnmanagedType.U1)] Boolean useAutoCommit)
        {
            GetMvvmObjForDC<DrcMvvmObsMap<UInt64, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse>> getmvvmobjX;
            // The delegate defers building the root until the manager asks for it, and the five
            // flags pass through unchanged. m_GenDCM must already have been set by
            // TheDataContextManager, since calling GetDC on a null manager throws
            // NullReferenceException.
            getmvvmobjX = new GetMvvmObjForDC<DrcMvvmObsMap<UInt64, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse>>(this.GetPoolEventsMvvmRoot);
            return m_GenDCM.GetDC<DrcMvvmObsMap<UInt64, Id2sCstPoolEventsOnePulse, MvvmCstPoolEventsOnePulse>>(getmvvmobjX, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
        }

        public MvvmCstPoolConfig AssociatedPoolConfigMvvm
        {
            get
            {
                MvvmCstPoolConfig TheObj;
                DrcMemberInfo RefMInfo;
                TheObj = new MvvmCstPoolConfig(this.AssociatedPoolConfig, null, 1);
                RefMInfo = new DrcMemberInfo("AssociatedPoolConfig", 296, 296, false);
                // Slot 1 keeps the config root apart from the PoolEvents root in slot 0; as with
                // PoolEventsMvvm, every read registers a new wrapper.
                base.AddMvvmRoot(1, TheObj, AssociatedPoolConfig, RefMInfo);
                return TheObj;
            }
        }

        public virtual MvvmCstPoolConfig GetAssociatedPoolConfigMvvmRoot()
        {
            return this.AssociatedPoolConfigMvvm;
        }

        public virtual DrcGenericDataContext<MvvmCstPoolConfig> TheAssociatedPoolConfigMvvmDC([MarshalAs(UnmanagedType.U1)] Boolean shared, DrcDataMode dataMode, [MarshalAs(UnmanagedType.U1)] Boolean useMvvmNotification, [MarshalAs(UnmanagedType.U1)] Boolean useDrcNotification, [MarshalAs(UnmanagedType.U1)] Boolean useAutoCommit)
        {
            GetMvvmObjForDC<MvvmCstPoolConfig> getmvvmobjX;
            // Same pattern as ThePoolEventsMvvmDC, and the same need for m_GenDCM to be set first.
            getmvvmobjX = new GetMvvmObjForDC<MvvmCstPoolConfig>(this.GetAssociatedPoolConfigMvvmRoot);
            return m_GenDCM.GetDC<MvvmCstPoolConfig>(getmvvmobjX, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
        }

        public unsafe D2fQuantumAQ_FT_RAW_PULSES()
        {
            CstDrcCategTools.Init();
            // The byte count passed here must match the one passed to delete in the finally block,
            // because that call releases this same block.
            var rawFile = (CstQuantumAQFT_RAW_PULSES*)DrcNative.@new(184UL);
            {
                // constructed stays false only if ConstructRawPulsesFile throws. In that case the
                // finally block frees the raw block before the exception propagates. A null
                // allocation does not fail; it just leaves m_pFile null.
                var constructed = false;
                try
                {
                    if (rawFile != null)
                    {
                        m_pFile = DrcNative.ConstructRawPulsesFile(rawFile);
                        constructed = true;
                    }
                    else
                    {
                        m_pFile = null;
                        constructed = true;
                    }
                }
                finally
                {
                    if (!constructed) DrcNative.delete((void*)rawFile, 184UL);
                }
            }
            // The wrapper is put in the shared open-file table under its LocalFileId, and that
            // table is then handed to base.Init.
            CstDrcCategTools.m_OpenFiles[(Int32)base.LocalFileId] = this;
            base.Init(CstDrcCategTools.m_OpenFiles, 2);
            // Keeps the wrapper reachable until construction has finished with the native object.
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // Free runs whatever the value of disposing, so the explicit Dispose path and
            // ZinternalEndNetApplication both release the native file through here.
            Free();
        }

        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public override void ZinternalEndNetApplication()
        {
            // The base shutdown work runs first; the wrapper then disposes itself, which frees the
            // native file.
            base.ZinternalEndNetApplication();
            ((IDisposable)(this)).Dispose();
        }

        public static DrcGenericContextManager<D2fQuantumAQ_FT_RAW_PULSES> TheDataContextManager(Object key)
        {
            DrcGenericContextManager<D2fQuantumAQ_FT_RAW_PULSES> contextManager;
            contextManager = DrcGenericContextManager<D2fQuantumAQ_FT_RAW_PULSES>.Instance(key);
            if (contextManager != null)
            {
                // Stores the manager on its file so that file's data-context methods can reach it.
                // A null manager is returned as is and leaves m_GenDCM unchanged.
                contextManager.TheFile.m_GenDCM = contextManager;
            }
            return contextManager;
        }

        public override unsafe Modim GetObjInd(String csPath)
        {
            Modim ObjInd1;
            ObjInd1 = new Modim();
            var objDim = ObjInd1.GetPrivatePnt();
            // The path is copied into unmanaged ANSI memory for the native call and freed as soon
            // as the call returns.
            IntPtr pathPtr = Marshal.StringToHGlobalAnsi(csPath);
            DrcNative.GetObjInd((CstDtb2File*)m_pFile, objDim, (SByte*)pathPtr.ToPointer());
            Marshal.FreeHGlobal(pathPtr);
            GC.KeepAlive(this);
            return ObjInd1;
        }

        public virtual unsafe Modim GetObjInd()
        {
            Modim ObjInd1;
            ObjInd1 = new Modim();
            var objDim = ObjInd1.GetPrivatePnt();
            // Without a path, the native call fills the new Modim's private storage with the
            // file-level result.
            DrcNative.GetObjInd((CstDtb2File*)m_pFile, objDim);
            GC.KeepAlive(this);
            return ObjInd1;
        }

        public virtual unsafe void SetObjInd(Modim ObjIndSrc)
        {
            var objDim = ObjIndSrc.GetPrivatePnt();
            // Passes the source Modim's private storage straight to the native file.
            DrcNative.SetObjInd((CstDtb2File*)m_pFile, objDim);
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe Boolean IsOpen()
        {
            // A null m_pFile, as left when the constructor's allocation returned null, reports not
            // open without calling into native code.
            if (m_pFile == null) { return false; }
            Boolean Result0;
            Result0 = DrcNative.IsOpen((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
            return Result0;
        }

        public virtual unsafe void Update(DrcCmd liFlags)
        {
            // GC.KeepAlive after each native call keeps this wrapper reachable until the call has
            // returned with m_pFile.
            DrcNative.Update((CstDtb2File*)m_pFile, (UInt32)liFlags);
            GC.KeepAlive(this);
        }

        public virtual unsafe void Clear(DrcCmd liFlags)
        {
            DrcNative.Clear((CstDtb2File*)m_pFile, (UInt32)liFlags);
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe Boolean UnLoad()
        {
            // A missing file and a file that is not open both count as success, so UnLoad can be
            // repeated. Otherwise the base is told of the unload before the native call, and Free
            // runs afterwards whatever the native result.
            if (this.m_pFile == null) { return true; }
            if (!this.IsOpen()) { return true; }
            base.DrcFileUnloaded();
            Boolean Result0;
            Result0 = DrcNative.UnLoad((CstDtb2File*)m_pFile);
            this.Free();
            GC.KeepAlive(this);
            return Result0;
        }

        /// <summary>
        /// Maps on this file are reported as writable.
        /// </summary>
        public override Boolean IsReadOnlyMapGet { [return: MarshalAs(UnmanagedType.U1)] get { return false; } }

        protected override unsafe Int32 GetDynGrowStatus()
        {
            Int32 Result0;
            Result0 = DrcNative.GetDynGrowStatus((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
            return Result0;
        }

        protected override unsafe void GetNGELock()
        {
            // The four lock overrides forward to native lock functions on the same file pointer;
            // each Get has a matching Release.
            DrcNative.GetNGELock((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
        }

        protected override unsafe void ReleaseNGELock()
        {
            DrcNative.ReleaseNGELock((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
        }

        protected override unsafe void GetNGMLock()
        {
            DrcNative.GetNGMLock((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
        }

        protected override unsafe void ReleaseNGMLock()
        {
            DrcNative.ReleaseNGMLock((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
        }

        #region members for internal use
        private D2oQuantumAQ_FT_RAW_PULSES_PoolEvents m_PoolEvents;
        private D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig m_AssociatedPoolConfig;
        /// <summary>
        /// Native file object, null if the constructor's allocation returned null; native calls
        /// here pass it cast to CstDtb2File*.
        /// </summary>
        internal unsafe CstQuantumAQFT_RAW_PULSES* m_pFile;
        /// <summary>
        /// Set by TheDataContextManager and used by both data-context methods.
        /// </summary>
        internal DrcGenericContextManager<D2fQuantumAQ_FT_RAW_PULSES> m_GenDCM;
        internal StUpdateUmCallBack m_UpdateCallBack;
        #endregion members for internal use
    }
}
