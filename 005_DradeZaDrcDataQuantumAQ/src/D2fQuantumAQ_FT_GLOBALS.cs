/*
 * Wraps a native data file so managed code can use it. The constructor allocates the native object
 * and stores its pointer in m_pFile, then registers the instance in the shared
 * CstDrcCategTools.m_OpenFiles table. Most members cast m_pFile to CstDtb2File* and pass it to a
 * Module1 function, then call GC.KeepAlive(this) so the wrapper stays alive until that native call
 * has returned. Eight root members, indexed 0 to 7, each get a fresh MVVM wrapper registered
 * through AddMvvmRoot, plus a data-context method that hands a getter delegate to m_GenDCM.
 * TheDataContextManager must have stored that manager before any The...MvvmDC method is called.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
public partial class D2fQuantumAQ_FT_GLOBALS : DrcFileM, IDrcFile, IDisposable
{
/// <summary>
/// Allocates 568 bytes through Module1.@new and passes them to Module1.bfo, whose result becomes
/// the handle. If bfo throws, the block is returned with the same size and the exception is
/// rethrown with its stack intact.
/// </summary>
unsafe public D2fQuantumAQ_FT_GLOBALS()
{
    // Runs before m_OpenFiles is indexed below, so the shared table is ready when this instance is
    // stored in it.
    CstDrcCategTools.Init();
    CstQuantumAQFT_GLOBALS* fu;
    fu = (CstQuantumAQFT_GLOBALS*)Module1.@new(568);
    try
    {
        // A null allocation leaves m_pFile null. IsOpen then reports false and UnLoad reports true
        // without calling into native code.
        if (fu != null)
            m_pFile = Module1.bfo(fu);
        else
            m_pFile = null;
    }
    catch (Exception )
    {
        Module1.delete(fu, 568);
        throw;
    }
    // The slot is chosen by LocalFileId cast to int. A second instance with the same id overwrites
    // the first entry.
    CstDrcCategTools.m_OpenFiles[(int)LocalFileId] = this;
    // Runs after registration, so the base class sees this instance already in the table it is
    // given.
    base.Init(CstDrcCategTools.m_OpenFiles, 8);
    // Keeps the object reachable until construction finishes. The same call follows each native
    // call below, so the finalizer cannot release the handle while Module1 is still using it.
    GC.KeepAlive(this);
}
//
// C# "Destructor". Dispose pattern. 
//

private void CallDispose()
{
   // Used on the disposing path of Dispose(bool). The finalizer-style path calls ClearNativeHandle
   // directly, so both paths end the same way.
   ClearNativeHandle();    
}

/// <summary>
/// Lets the base class finish application shutdown first, then disposes this file, which releases
/// the handle and suppresses finalization.
/// </summary>
public override void ZinternalEndNetApplication()
{
    base.ZinternalEndNetApplication();
    if (this != null)
       Dispose();
}
    /// <summary>
    /// Fetches the manager for key and writes it back into its own TheFile.m_GenDCM. Every
    /// The...MvvmDC method later calls GetDC through that field.
    /// </summary>
    public static DrcGenericContextManager<D2fQuantumAQ_FT_GLOBALS> TheDataContextManager(object key)
    {
        DrcGenericContextManager<D2fQuantumAQ_FT_GLOBALS> gcm;
        gcm = DrcGenericContextManager<D2fQuantumAQ_FT_GLOBALS>.Instance(key);
        // A null manager is returned unchanged and nothing is stored.
        if (gcm!=null)
            gcm.TheFile.m_GenDCM=gcm;
        return gcm;
    }
    /// <summary>
    /// Copies csPath into unmanaged ANSI memory and passes that pointer, together with the handle
    /// and the result's internal buffer, to Module1.avn. A null path becomes IntPtr.Zero, so avn
    /// receives a null pointer.
    /// </summary>
    unsafe public override Modim GetObjInd(string csPath)
    {
        Modim drcResult = new Modim();

        // Module1.avn writes into the Modim's own storage through this pointer, so the returned
        // object carries the output with no copy afterwards.
        CstD2ObjDim* result = drcResult.GetPrivatePnt();
        System.IntPtr P4D_Param1_Hptr;
        sbyte* P4D_Param1_Ptr;
        P4D_Param1_Hptr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(csPath);
        P4D_Param1_Ptr = (sbyte*)P4D_Param1_Hptr.ToPointer();
        Module1.avn((CstDtb2File*)m_pFile, result,
            /*__in*/ P4D_Param1_Ptr);

        // The unmanaged string lives only for the duration of the native call and must not be kept
        // by it.
        Marshal.FreeHGlobal(P4D_Param1_Hptr);
        GC.KeepAlive(this);
        return drcResult;
    }
    /// <summary>
    /// Same as the string overload but with no path argument.
    /// </summary>
    unsafe public virtual Modim GetObjInd()
    {
        Modim drcResult = new Modim();

        CstD2ObjDim* result = drcResult.GetPrivatePnt();
        Module1.avn((CstDtb2File*)m_pFile, result);
        GC.KeepAlive(this);
        return drcResult;
    }
// Proxy: Common parameters and output parameters (none)
    unsafe public virtual void SetObjInd(Modim ObjIndSrc)
    {

        CstD2ObjDim* P4D_Param1_Pointer;
        // Passes the source object's internal pointer directly, so ObjIndSrc must not be null.
        P4D_Param1_Pointer = ObjIndSrc.GetPrivatePnt();
        Module1.avm((CstDtb2File*)m_pFile,
            /*__in*/ P4D_Param1_Pointer);
        GC.KeepAlive(this);
    }

// Proxy: Common parameters and output parameters (none)
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public virtual bool IsOpen()
    {
        bool drcResult;
        CstQuantumAQFT_GLOBALS* fu = m_pFile;
        // Checking for a null handle first avoids passing a null pointer to Module1.avl.
        if (fu==null)
        {
            drcResult = false;
            return drcResult;
        }
        drcResult = Module1.avl((CstDtb2File*)m_pFile);
        GC.KeepAlive(this);
        return drcResult;
    }

// Proxy: Common parameters and output parameters (none)
    unsafe public virtual void Update(DrcCmd liFlags)
    {

        // DrcCmd is passed to the native call as its raw uint value.
        Module1.avj((CstDtb2File*)m_pFile,
            /*__in*/  (uint)liFlags);
        GC.KeepAlive(this);
    }

// Proxy: Common parameters and output parameters (none)
    unsafe public virtual void Clear(DrcCmd liFlags)
    {

        // Same flag conversion as Update, forwarded to Module1.avi.
        Module1.avi((CstDtb2File*)m_pFile,
            /*__in*/  (uint)liFlags);
        GC.KeepAlive(this);
    }

// Proxy: Common parameters and output parameters (none)
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public virtual bool UnLoad()
    {
        
        bool drcResult;
        // No handle means there is nothing to unload, which counts as success.
        if (m_pFile==null)
        {
            drcResult = true;
            return drcResult;
        }
        // A file that is not open also counts as already unloaded. In that case DrcFileUnloaded is
        // not raised.
        if (!IsOpen())
        {
            drcResult = true;
            return drcResult;
        }
        // The notification is raised before the native unload, while the handle is still valid.
        // The handle is cleared only after Module1.avg returns, and avg's result becomes the
        // return value.
        DrcFileUnloaded();
        drcResult = Module1.avg((CstDtb2File*)m_pFile);
        ClearNativeHandle();
        GC.KeepAlive(this);
        return drcResult;
    }
    /// <summary>
    /// This file always reports a writable map.
    /// </summary>
    public override bool IsReadOnlyMapGet
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get {return false;}
    }
    unsafe protected override int GetDynGrowStatus()
    {
        int i_result;
        // Returns the integer from Module1.ava unchanged.
        i_result = Module1.ava((CstDtb2File*)m_pFile);
        GC.KeepAlive(this);
        return i_result;
    }
    unsafe protected override void GetNGELock()
    {

        // Acquires through Module1.auz. ReleaseNGELock forwards to Module1.auy on the same handle.
        Module1.auz((CstDtb2File*)m_pFile);
        GC.KeepAlive(this);
    }

    unsafe protected override void ReleaseNGELock()
    {

        Module1.auy((CstDtb2File*)m_pFile);
        GC.KeepAlive(this);
    }

    unsafe protected override void GetNGMLock()
    {

        // Acquires through Module1.aux. ReleaseNGMLock forwards to Module1.auw on the same handle.
        Module1.aux((CstDtb2File*)m_pFile);
        GC.KeepAlive(this);
    }

    unsafe protected override void ReleaseNGMLock()
    {

        Module1.auw((CstDtb2File*)m_pFile);
        GC.KeepAlive(this);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
        // Both branches end in ClearNativeHandle. The disposing branch goes through CallDispose.
        if (disposing)
        {
            CallDispose();
        }
        else
        {
            ClearNativeHandle();
        }
    }
    public sealed override void Dispose()
    {
        // Clears the handle before suppressing finalization, so the handle is not cleared a second
        // time by the finalizer.
        Dispose(true);
        GC.SuppressFinalize(this);
    }
// Managed MVVM proxies for root objects in data files and analog objects
public MvvmCstPoolConfig PoolConfigMvvm
{
    // Builds a new wrapper on every read and registers it as root 0 with member flag false.
    // Reading the property twice therefore yields two distinct wrappers, both passed to
    // AddMvvmRoot under index 0.
    get
    {
        MvvmCstPoolConfig PoolConfig_mr;
        PoolConfig_mr = new MvvmCstPoolConfig(PoolConfig,null,0);
        AddMvvmRoot(0,PoolConfig_mr ,PoolConfig ,new DrcMemberInfo("PoolConfig",296,296,false));
        return PoolConfig_mr;
    }
}

/// <summary>
/// The method form lets the property be bound as a GetMvvmObjForDC delegate.
/// </summary>
public virtual MvvmCstPoolConfig GetPoolConfigMvvmRoot()
{
return PoolConfigMvvm;
}

/// <summary>
/// Hands GetDC a delegate rather than an instance, so the manager decides when the root wrapper is
/// built. If m_GenDCM is still null, this call throws NullReferenceException.
/// </summary>
public virtual DrcGenericDataContext<MvvmCstPoolConfig> ThePoolConfigMvvmDC(
    [MarshalAs (UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs (UnmanagedType.U1)] bool useMvvmNotification,
    [MarshalAs (UnmanagedType.U1)] bool useDrcNotification, [MarshalAs (UnmanagedType.U1)] bool useAutoCommit)
{
    GetMvvmObjForDC<MvvmCstPoolConfig> getMvvmObj = GetPoolConfigMvvmRoot;
    return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
}

// Managed MVVM proxies for root objects in data files and analog objects
public DrcMvvmObsMap<ulong, Id2sCstDistance, MvvmCstDistance> DistancesDefaultMvvm
{
    // Root 1, keyed by ulong. Its member flag is true, unlike PoolConfig's false.
    get
    {
        DrcMvvmObsMap<ulong, Id2sCstDistance, MvvmCstDistance> DistancesDefault_mr;
        DistancesDefault_mr = new DrcMvvmObsMap<ulong, Id2sCstDistance, MvvmCstDistance>(DistancesDefault,null,1);
        AddMvvmRoot(1,DistancesDefault_mr ,DistancesDefault ,new DrcMemberInfo("DistancesDefault",56,56,true));
        return DistancesDefault_mr;
    }
}

public virtual DrcMvvmObsMap<ulong, Id2sCstDistance, MvvmCstDistance> GetDistancesDefaultMvvmRoot()
{
return DistancesDefaultMvvm;
}

public virtual DrcGenericDataContext<DrcMvvmObsMap<ulong, Id2sCstDistance, MvvmCstDistance>> TheDistancesDefaultMvvmDC(
    [MarshalAs (UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs (UnmanagedType.U1)] bool useMvvmNotification,
    [MarshalAs (UnmanagedType.U1)] bool useDrcNotification, [MarshalAs (UnmanagedType.U1)] bool useAutoCommit)
{
    // Same delegate pattern as ThePoolConfigMvvmDC, bound to the DistancesDefault root.
    GetMvvmObjForDC<DrcMvvmObsMap<ulong, Id2sCstDistance, MvvmCstDistance>> getMvvmObj = GetDistancesDefaultMvvmRoot;
    return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
}

// Managed MVVM proxies for root objects in data files and analog objects
public DrcMvvmObsMap<ulong, Id2sCstStyle, MvvmCstStyle> StylesDefaultMvvm
{
    // Root 2, keyed by ulong, built anew on each read.
    get
    {
        DrcMvvmObsMap<ulong, Id2sCstStyle, MvvmCstStyle> StylesDefault_mr;
        StylesDefault_mr = new DrcMvvmObsMap<ulong, Id2sCstStyle, MvvmCstStyle>(StylesDefault,null,2);
        AddMvvmRoot(2,StylesDefault_mr ,StylesDefault ,new DrcMemberInfo("StylesDefault",48,48,true));
        return StylesDefault_mr;
    }
}

public virtual DrcMvvmObsMap<ulong, Id2sCstStyle, MvvmCstStyle> GetStylesDefaultMvvmRoot()
{
return StylesDefaultMvvm;
}

public virtual DrcGenericDataContext<DrcMvvmObsMap<ulong, Id2sCstStyle, MvvmCstStyle>> TheStylesDefaultMvvmDC(
    [MarshalAs (UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs (UnmanagedType.U1)] bool useMvvmNotification,
    [MarshalAs (UnmanagedType.U1)] bool useDrcNotification, [MarshalAs (UnmanagedType.U1)] bool useAutoCommit)
{
    GetMvvmObjForDC<DrcMvvmObsMap<ulong, Id2sCstStyle, MvvmCstStyle>> getMvvmObj = GetStylesDefaultMvvmRoot;
    return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
}

// Managed MVVM proxies for root objects in data files and analog objects
public DrcMvvmObsMap<ulong, Id2sCstCategory, MvvmCstCategory> CategoriesDefaultMvvm
{
    // Root 3, keyed by ulong, built anew on each read.
    get
    {
        DrcMvvmObsMap<ulong, Id2sCstCategory, MvvmCstCategory> CategoriesDefault_mr;
        CategoriesDefault_mr = new DrcMvvmObsMap<ulong, Id2sCstCategory, MvvmCstCategory>(CategoriesDefault,null,3);
        AddMvvmRoot(3,CategoriesDefault_mr ,CategoriesDefault ,new DrcMemberInfo("CategoriesDefault",48,48,true));
        return CategoriesDefault_mr;
    }
}

public virtual DrcMvvmObsMap<ulong, Id2sCstCategory, MvvmCstCategory> GetCategoriesDefaultMvvmRoot()
{
return CategoriesDefaultMvvm;
}

public virtual DrcGenericDataContext<DrcMvvmObsMap<ulong, Id2sCstCategory, MvvmCstCategory>> TheCategoriesDefaultMvvmDC(
    [MarshalAs (UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs (UnmanagedType.U1)] bool useMvvmNotification,
    [MarshalAs (UnmanagedType.U1)] bool useDrcNotification, [MarshalAs (UnmanagedType.U1)] bool useAutoCommit)
{
    GetMvvmObjForDC<DrcMvvmObsMap<ulong, Id2sCstCategory, MvvmCstCategory>> getMvvmObj = GetCategoriesDefaultMvvmRoot;
    return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
}

// Managed MVVM proxies for root objects in data files and analog objects
public DrcMvvmObsMap<ulong, Id2sCstRound, MvvmCstRound> RoundsDefaultMvvm
{
    // Root 4, keyed by ulong, built anew on each read.
    get
    {
        DrcMvvmObsMap<ulong, Id2sCstRound, MvvmCstRound> RoundsDefault_mr;
        RoundsDefault_mr = new DrcMvvmObsMap<ulong, Id2sCstRound, MvvmCstRound>(RoundsDefault,null,4);
        AddMvvmRoot(4,RoundsDefault_mr ,RoundsDefault ,new DrcMemberInfo("RoundsDefault",568,568,true));
        return RoundsDefault_mr;
    }
}

public virtual DrcMvvmObsMap<ulong, Id2sCstRound, MvvmCstRound> GetRoundsDefaultMvvmRoot()
{
return RoundsDefaultMvvm;
}

public virtual DrcGenericDataContext<DrcMvvmObsMap<ulong, Id2sCstRound, MvvmCstRound>> TheRoundsDefaultMvvmDC(
    [MarshalAs (UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs (UnmanagedType.U1)] bool useMvvmNotification,
    [MarshalAs (UnmanagedType.U1)] bool useDrcNotification, [MarshalAs (UnmanagedType.U1)] bool useAutoCommit)
{
    GetMvvmObjForDC<DrcMvvmObsMap<ulong, Id2sCstRound, MvvmCstRound>> getMvvmObj = GetRoundsDefaultMvvmRoot;
    return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
}

// Managed MVVM proxies for root objects in data files and analog objects
public DrcMvvmObsMap<ulong, Id2sCstStatus, MvvmCstStatus> StatusDefaultsMvvm
{
    // Root 5, keyed by ulong, built anew on each read.
    get
    {
        DrcMvvmObsMap<ulong, Id2sCstStatus, MvvmCstStatus> StatusDefaults_mr;
        StatusDefaults_mr = new DrcMvvmObsMap<ulong, Id2sCstStatus, MvvmCstStatus>(StatusDefaults,null,5);
        AddMvvmRoot(5,StatusDefaults_mr ,StatusDefaults ,new DrcMemberInfo("StatusDefaults",48,48,true));
        return StatusDefaults_mr;
    }
}

public virtual DrcMvvmObsMap<ulong, Id2sCstStatus, MvvmCstStatus> GetStatusDefaultsMvvmRoot()
{
return StatusDefaultsMvvm;
}

public virtual DrcGenericDataContext<DrcMvvmObsMap<ulong, Id2sCstStatus, MvvmCstStatus>> TheStatusDefaultsMvvmDC(
    [MarshalAs (UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs (UnmanagedType.U1)] bool useMvvmNotification,
    [MarshalAs (UnmanagedType.U1)] bool useDrcNotification, [MarshalAs (UnmanagedType.U1)] bool useAutoCommit)
{
    GetMvvmObjForDC<DrcMvvmObsMap<ulong, Id2sCstStatus, MvvmCstStatus>> getMvvmObj = GetStatusDefaultsMvvmRoot;
    return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
}

// Managed MVVM proxies for root objects in data files and analog objects
public DrcMvvmObsMap<string, Id2sCstSetupParam, MvvmCstSetupParam> ParametersMvvm
{
    // Root 6 is the first root keyed by string rather than ulong.
    get
    {
        DrcMvvmObsMap<string, Id2sCstSetupParam, MvvmCstSetupParam> Parameters_mr;
        Parameters_mr = new DrcMvvmObsMap<string, Id2sCstSetupParam, MvvmCstSetupParam>(Parameters,null,6);
        AddMvvmRoot(6,Parameters_mr ,Parameters ,new DrcMemberInfo("Parameters",96,96,true));
        return Parameters_mr;
    }
}

public virtual DrcMvvmObsMap<string, Id2sCstSetupParam, MvvmCstSetupParam> GetParametersMvvmRoot()
{
return ParametersMvvm;
}

public virtual DrcGenericDataContext<DrcMvvmObsMap<string, Id2sCstSetupParam, MvvmCstSetupParam>> TheParametersMvvmDC(
    [MarshalAs (UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs (UnmanagedType.U1)] bool useMvvmNotification,
    [MarshalAs (UnmanagedType.U1)] bool useDrcNotification, [MarshalAs (UnmanagedType.U1)] bool useAutoCommit)
{
    GetMvvmObjForDC<DrcMvvmObsMap<string, Id2sCstSetupParam, MvvmCstSetupParam>> getMvvmObj = GetParametersMvvmRoot;
    return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
}

// Managed MVVM proxies for root objects in data files and analog objects
public DrcMvvmObsMap<string, Id2sCstRecordEntry, MvvmCstRecordEntry> RecordsMvvm
{
    // Root 7, keyed by string. It is the last index, so indexes 0 to 7 are each used by exactly
    // one root here.
    get
    {
        DrcMvvmObsMap<string, Id2sCstRecordEntry, MvvmCstRecordEntry> Records_mr;
        Records_mr = new DrcMvvmObsMap<string, Id2sCstRecordEntry, MvvmCstRecordEntry>(Records,null,7);
        AddMvvmRoot(7,Records_mr ,Records ,new DrcMemberInfo("Records",128,128,true));
        return Records_mr;
    }
}

public virtual DrcMvvmObsMap<string, Id2sCstRecordEntry, MvvmCstRecordEntry> GetRecordsMvvmRoot()
{
return RecordsMvvm;
}

public virtual DrcGenericDataContext<DrcMvvmObsMap<string, Id2sCstRecordEntry, MvvmCstRecordEntry>> TheRecordsMvvmDC(
    [MarshalAs (UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs (UnmanagedType.U1)] bool useMvvmNotification,
    [MarshalAs (UnmanagedType.U1)] bool useDrcNotification, [MarshalAs (UnmanagedType.U1)] bool useAutoCommit)
{
    // Same delegate pattern, bound to the Records root.
    GetMvvmObjForDC<DrcMvvmObsMap<string, Id2sCstRecordEntry, MvvmCstRecordEntry>> getMvvmObj = GetRecordsMvvmRoot;
    return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
}



// fields of file
    D2oQuantumAQ_FT_GLOBALS_PoolConfig m_PoolConfig;
    D2oQuantumAQ_FT_GLOBALS_DistancesDefault m_DistancesDefault;
    D2oQuantumAQ_FT_GLOBALS_StylesDefault m_StylesDefault;
    D2oQuantumAQ_FT_GLOBALS_CategoriesDefault m_CategoriesDefault;
    D2oQuantumAQ_FT_GLOBALS_RoundsDefault m_RoundsDefault;
    D2oQuantumAQ_FT_GLOBALS_StatusDefaults m_StatusDefaults;
    D2oQuantumAQ_FT_GLOBALS_Parameters m_Parameters;
    D2oQuantumAQ_FT_GLOBALS_Records m_Records;

/// <summary>
/// Null when the constructor's allocation returned null. IsOpen and UnLoad test this before any
/// native call.
/// </summary>
internal unsafe CstQuantumAQFT_GLOBALS* m_pFile;
/// <summary>
/// Stored by TheDataContextManager and read by every The...MvvmDC method.
/// </summary>
internal DrcGenericContextManager<D2fQuantumAQ_FT_GLOBALS> m_GenDCM;
internal StUpdateUmCallBack m_UpdateCallBack;
}
}
