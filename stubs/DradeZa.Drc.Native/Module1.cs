// Stand-in for the native data engine: its file functions under the names the GLOBALS and
// COMPETITORS file classes call (Module1), over the managed store of DrcNative.
public static unsafe class Module1
{
    public static void* @new(ulong size) { return DrcNative.@new(size); }
    public static void delete(void* p, ulong size) { DrcNative.delete(p, size); }
    public static T* bfo<T>(T* p) where T : unmanaged { return DrcNative.Construct(p); }
    public static T* avo<T>(T* p) where T : unmanaged { return DrcNative.Construct(p); }
    public static void avn(CstDtb2File* pFile, CstD2ObjDim* pDim, sbyte* pcsPath) { DrcNative.GetObjInd(pFile, pDim, pcsPath); }
    public static void avn(CstDtb2File* pFile, CstD2ObjDim* pDim) { DrcNative.GetObjInd(pFile, pDim); }
    public static void avm(CstDtb2File* pFile, CstD2ObjDim* pDim) { DrcNative.SetObjInd(pFile, pDim); }
    public static bool avl(CstDtb2File* pFile) { return DrcNative.IsOpen(pFile); }
    public static void avj(CstDtb2File* pFile, uint liFlags) { DrcNative.Update(pFile, liFlags); }
    public static void avi(CstDtb2File* pFile, uint liFlags) { DrcNative.Clear(pFile, liFlags); }
    public static bool avg(CstDtb2File* pFile) { return DrcNative.UnLoad(pFile); }
    public static int ava(CstDtb2File* pFile) { return DrcNative.GetDynGrowStatus(pFile); }
    public static void auz(CstDtb2File* pFile) { DrcNative.GetNGELock(pFile); }
    public static void auy(CstDtb2File* pFile) { DrcNative.ReleaseNGELock(pFile); }
    public static void aux(CstDtb2File* pFile) { DrcNative.GetNGMLock(pFile); }
    public static void auw(CstDtb2File* pFile) { DrcNative.ReleaseNGMLock(pFile); }
}

/// <summary>The engine's file functions under the names the RACES file class calls.</summary>
public static unsafe class CppVectDel
{
    public static void* New(ulong size) { return DrcNative.@new(size); }
    public static void Delete(void* p, ulong size) { DrcNative.delete(p, size); }
    public static T* CppVect_ConstructAQFT_RACES<T>(T* p) where T : unmanaged { return DrcNative.Construct(p); }
    public static void Dtb2sFileANSI_GetObjInd(CstDtb2File* pFile, CstD2ObjDim* pDim, sbyte* pcsPath) { DrcNative.GetObjInd(pFile, pDim, pcsPath); }
    public static void Dtb2sFile_GetObjInd(CstDtb2File* pFile, CstD2ObjDim* pDim) { DrcNative.GetObjInd(pFile, pDim); }
    public static void Dtb2sFile_SetObjInd(CstDtb2File* pFile, CstD2ObjDim* pDim) { DrcNative.SetObjInd(pFile, pDim); }
    public static int Dtb2sFile_IsOpen(CstDtb2File* pFile) { return DrcNative.IsOpen(pFile) ? 1 : 0; }
    public static void Dtb2sFile_Update(CstDtb2File* pFile, uint liFlags) { DrcNative.Update(pFile, liFlags); }
    public static void Dtb2sFile_Clear(CstDtb2File* pFile, uint liFlags) { DrcNative.Clear(pFile, liFlags); }
    public static int Dtb2sFile_UnLoad(CstDtb2File* pFile) { return DrcNative.UnLoad(pFile) ? 1 : 0; }
    public static int Dtb2sFile_GetDynGrowStatus(CstDtb2File* pFile) { return DrcNative.GetDynGrowStatus(pFile); }
    public static void Dtb2sFile_GetDynGrowEnableLock(CstDtb2File* pFile) { DrcNative.GetNGELock(pFile); }
    public static void Dtb2sFile_ReleaseDynGrowEnableLock(CstDtb2File* pFile) { DrcNative.ReleaseNGELock(pFile); }
    public static void Dtb2sFile_GetDynGrowMapLock(CstDtb2File* pFile) { DrcNative.GetNGMLock(pFile); }
    public static void Dtb2sFile_ReleaseDynGrowMapLock(CstDtb2File* pFile) { DrcNative.ReleaseNGMLock(pFile); }
}

/// <summary>The engine's file functions under the names the IOSETUP file class calls.</summary>
public static unsafe class NativeModule
{
    public static void* OperatorNew(ulong size) { return DrcNative.@new(size); }
    public static void OperatorDelete(void* p, ulong size) { DrcNative.delete(p, size); }
    public static T* ConstructIoSetupFile<T>(T* p) where T : unmanaged { return DrcNative.Construct(p); }
    public static void Dtb2FileGetObjInd(CstDtb2File* pFile, CstD2ObjDim* pDim, sbyte* pcsPath) { DrcNative.GetObjInd(pFile, pDim, pcsPath); }
    public static void Dtb2FileGetObjInd(CstDtb2File* pFile, CstD2ObjDim* pDim) { DrcNative.GetObjInd(pFile, pDim); }
    public static void Dtb2FileSetObjInd(CstDtb2File* pFile, CstD2ObjDim* pDim) { DrcNative.SetObjInd(pFile, pDim); }
    public static bool Dtb2FileIsOpen(CstDtb2File* pFile) { return DrcNative.IsOpen(pFile); }
    public static void Dtb2FileUpdate(CstDtb2File* pFile, uint liFlags) { DrcNative.Update(pFile, liFlags); }
    public static void Dtb2FileClear(CstDtb2File* pFile, uint liFlags) { DrcNative.Clear(pFile, liFlags); }
    public static bool Dtb2FileUnLoad(CstDtb2File* pFile) { return DrcNative.UnLoad(pFile); }
    public static int Dtb2FileGetDynGrowStatus(CstDtb2File* pFile) { return DrcNative.GetDynGrowStatus(pFile); }
    public static void Dtb2FileGetNGELock(CstDtb2File* pFile) { DrcNative.GetNGELock(pFile); }
    public static void Dtb2FileReleaseNGELock(CstDtb2File* pFile) { DrcNative.ReleaseNGELock(pFile); }
    public static void Dtb2FileGetNGMLock(CstDtb2File* pFile) { DrcNative.GetNGMLock(pFile); }
    public static void Dtb2FileReleaseNGMLock(CstDtb2File* pFile) { DrcNative.ReleaseNGMLock(pFile); }
}
