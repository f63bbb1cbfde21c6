/*
 * Wraps a native CstQuantumAQFT_RACES object. The constructor allocates and constructs it through
 * CppVectDel, then registers the wrapper in CstDrcCategTools.m_OpenFiles under LocalFileId. Later
 * members pass m_pFile, cast to CstDtb2File*, to native Dtb2s functions, and GC.KeepAlive after
 * each call keeps the wrapper reachable, and so unfinalized, until the call returns.
 * ScheduleEntriesMvvm builds an observable map over ScheduleEntries, and TheScheduleEntriesMvvmDC
 * obtains one through m_GenDCM, which TheDataContextManager sets. Dispose, the finalizer and
 * UnLoad of an open file each call ReleaseLocalFileId.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using DradeZa.Drc.DataDirectAcces;
using static CppVectDel;

namespace DradeZa.Drc.Data.QuantumAQ
{
/// <summary>
///  CstQuantumAQFT_RACES to D2 file handle.
///  File Object
/// </summary>
  public partial class D2fQuantumAQ_FT_RACES : DrcFileM,IDrcFile,IDisposable
  {
    /// <summary>
    /// Null when allocation or construction failed; IsOpen then reports false and UnLoad returns
    /// true without any native call.
    /// </summary>
    internal unsafe CstQuantumAQFT_RACES * m_pFile;
    /// <summary>
    /// Set by TheDataContextManager, and it must be set before TheScheduleEntriesMvvmDC is called.
    /// </summary>
    internal DrcGenericContextManager<D2fQuantumAQ_FT_RACES> m_GenDCM;
    internal StUpdateUmCallBack m_UpdateCallBack;
    private D2oQuantumAQ_FT_RACES_ScheduleEntries m_ScheduleEntries;

    public DrcMvvmObsMap<String,Id2sCstScheduleOneEntry,MvvmCstScheduleOneEntry> ScheduleEntriesMvvm
    { get {
    // A new map is built and registered through AddMvvmRoot on every read, so two reads give two
    // distinct roots.
    DrcMvvmObsMap<String,Id2sCstScheduleOneEntry,MvvmCstScheduleOneEntry> MvvmRoot = new DrcMvvmObsMap<String,Id2sCstScheduleOneEntry,MvvmCstScheduleOneEntry>(ScheduleEntries, default(DrcBaseDataWrapper), 0 );
    DrcMemberInfo memberInfo = new DrcMemberInfo("ScheduleEntries",280,280,true);
    AddMvvmRoot(0, MvvmRoot, this.ScheduleEntries, memberInfo);
            return(MvvmRoot);
    }}
    public virtual DrcMvvmObsMap<String,Id2sCstScheduleOneEntry,MvvmCstScheduleOneEntry> GetScheduleEntriesMvvmRoot()
    { return(this.ScheduleEntriesMvvm); }
    public virtual DrcGenericDataContext<DrcMvvmObsMap<String,Id2sCstScheduleOneEntry,MvvmCstScheduleOneEntry>> TheScheduleEntriesMvvmDC(Boolean shared, DrcDataMode dataMode, Boolean useMvvmNotification, Boolean useDrcNotification, Boolean useAutoCommit)
    {
      GetMvvmObjForDC<DrcMvvmObsMap<String,Id2sCstScheduleOneEntry,MvvmCstScheduleOneEntry>> getDc = new GetMvvmObjForDC<DrcMvvmObsMap<string, Id2sCstScheduleOneEntry, MvvmCstScheduleOneEntry>>(GetScheduleEntriesMvvmRoot);
      return(m_GenDCM.GetDC<DrcMvvmObsMap<String,Id2sCstScheduleOneEntry,MvvmCstScheduleOneEntry>>(getDc, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit));
    }

    public unsafe D2fQuantumAQ_FT_RACES () : base()
    {
      CstDrcCategTools.Init();
 
      // Raw memory is constructed in place; if construction yields null or throws, the block goes
      // back to Delete with the same size.
      CstQuantumAQFT_RACES *pFile = (CstQuantumAQFT_RACES *) CppVectDel.New(120);
      try
      {
        m_pFile = pFile != null ? CppVect_ConstructAQFT_RACES (pFile) : null;
      }
      finally
      {
        if (m_pFile == null) CppVectDel.Delete (pFile, 120);
      }

 

      // Stored under LocalFileId in the shared table that Init receives next.
      CstDrcCategTools.m_OpenFiles[LocalFileId] = this;

      Init(CstDrcCategTools.m_OpenFiles, 1);
      
      GC.KeepAlive (this);
    }


    /// <summary>
    /// Reached only if Dispose never ran, since Dispose suppresses finalization.
    /// </summary>
    ~D2fQuantumAQ_FT_RACES ()
    {
      Dispose(false);
    }

    private void DisposeManaged()
    {
      ReleaseLocalFileId();
    }

    public override void ZinternalEndNetApplication()
    {
        base.ZinternalEndNetApplication();
        if (this != null)
            this.Dispose();
    }

    /// <summary>
    /// When a manager exists for key, its file's m_GenDCM is pointed back at it; a null result is
    /// returned unchanged.
    /// </summary>
    public static DrcGenericContextManager<D2fQuantumAQ_FT_RACES> TheDataContextManager(Object key)
    {
      DrcGenericContextManager<D2fQuantumAQ_FT_RACES> contextManager = DrcGenericContextManager<D2fQuantumAQ_FT_RACES>.Instance(key);
      if (contextManager != null) contextManager.TheFile.m_GenDCM = contextManager;
      return(contextManager);
    }

    /// <summary>
    /// A null path is sent as an empty string. The path goes to native code as a temporary ANSI
    /// copy, freed once the call returns, and the native call fills the object behind Mid.
    /// </summary>
    public override unsafe Modim GetObjInd (String csPath)
    {
      Modim Mid = new Modim();
      CstD2ObjDim * pThis = Mid.GetPrivatePnt();
      if (csPath == null)
      {
         csPath = "";
      }

      IntPtr tmpPtr2 = Marshal.StringToHGlobalAnsi(csPath);
      SByte* pcsPath = (SByte*)tmpPtr2.ToPointer();
      Dtb2sFileANSI_GetObjInd( (CstDtb2File *)m_pFile, pThis, pcsPath);
      Marshal.FreeHGlobal(tmpPtr2);
      GC.KeepAlive (this);
      return(Mid);
    }

    public virtual unsafe Modim GetObjInd ()
    {
      Modim Mid = new Modim();
      CstD2ObjDim * pThis = Mid.GetPrivatePnt();
      Dtb2sFile_GetObjInd( (CstDtb2File *)m_pFile, pThis);
      GC.KeepAlive (this);
      return(Mid);
    }
    public virtual unsafe void SetObjInd (Modim ObjIndSrc)
    {
      CstD2ObjDim * pThis = ObjIndSrc.GetPrivatePnt();
      Dtb2sFile_SetObjInd ((CstDtb2File *)m_pFile, pThis);
      GC.KeepAlive (this);
    }
    public virtual unsafe Boolean IsOpen()
    {
      if (m_pFile == null)
        return(false);
      Boolean otherwiseValue = Dtb2sFile_IsOpen((CstDtb2File *)m_pFile)!=0;
      GC.KeepAlive (this);
      return(otherwiseValue);
    }
    public virtual unsafe void Update (DrcCmd liFlags)
    {
       Dtb2sFile_Update((CstDtb2File *)m_pFile,(UInt32)liFlags);
      GC.KeepAlive (this);
   }
    public virtual unsafe void Clear (DrcCmd liFlags)
    {
      Dtb2sFile_Clear((CstDtb2File *)m_pFile, (UInt32)liFlags);
      GC.KeepAlive (this);
    }
    /// <summary>
    /// With no native object, or a file that is not open, this returns true at once. Otherwise
    /// DrcFileUnloaded runs before the native unload, and the file id is released after it whatever
    /// the native result.
    /// </summary>
    public virtual unsafe Boolean UnLoad ()
    {
      if (m_pFile == null) return(true);
      if (!IsOpen()) return(true);
      DrcFileUnloaded();
      Boolean xch = Dtb2sFile_UnLoad((CstDtb2File *)m_pFile)!=0;
      ReleaseLocalFileId();
      GC.KeepAlive (this);
      return(xch);
    }
    public override Boolean IsReadOnlyMapGet { get {
      return(false);
    }}
    /// <summary>
    /// This and the four lock methods below forward straight to the native dynamic-grow status,
    /// enable lock and map lock.
    /// </summary>
    protected override unsafe Int32 GetDynGrowStatus ()
    {
      Int32 xch = Dtb2sFile_GetDynGrowStatus( (CstDtb2File *)m_pFile);
      GC.KeepAlive (this);
      return(xch);
    }
    protected override unsafe void GetNGELock ()
    {
      Dtb2sFile_GetDynGrowEnableLock( (CstDtb2File *)m_pFile);

      GC.KeepAlive (this);
    }
    protected override unsafe void ReleaseNGELock ()
    {
      Dtb2sFile_ReleaseDynGrowEnableLock( (CstDtb2File *)m_pFile);

      GC.KeepAlive (this);
    }
    protected override unsafe void GetNGMLock ()
    {
      Dtb2sFile_GetDynGrowMapLock( (CstDtb2File *)m_pFile);

      GC.KeepAlive (this);
    }
    protected override unsafe void ReleaseNGMLock ()
    {
      Dtb2sFile_ReleaseDynGrowMapLock( (CstDtb2File *)m_pFile);

      GC.KeepAlive (this);
    }

    [HandleProcessCorruptedStateExceptionsAttribute]
    protected virtual void Dispose(Boolean disposing)
    {
      if (disposing)
      { DisposeManaged(); }
      else
      { ReleaseLocalFileId(); }
    }
    /// <summary>
    /// Sealed so subclasses override Dispose(Boolean) instead; suppressing finalization stops the
    /// finalizer from releasing the id again.
    /// </summary>
    public override sealed void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

  };
}
