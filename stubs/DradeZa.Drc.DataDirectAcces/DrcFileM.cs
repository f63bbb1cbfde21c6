// Stand-in for the maker's DrcFileM / IDrcFile / Modim (DRC data runtime): the base of the
// generated D2f* file classes. It keeps the file's id in the open-files table, its path and its
// MVVM roots; the generated halves open and save the file through the abstract hooks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DradeZa.Drc;

namespace DradeZa.Drc.DataDirectAcces
{
    public interface IDrcFile
    {
    }

    public abstract class DrcFileM : IDisposable
    {
        private static int s_LastFileId;
        private Dictionary<int, DrcFileM> m_OpenFiles;
        private DrcBaseDataWrapper[] m_Roots = new DrcBaseDataWrapper[0];
        private string m_FullPath;

        protected DrcFileM()
        {
            LocalFileId = Interlocked.Increment(ref s_LastFileId);
        }

        /// <summary>This file's key in the open-files table.</summary>
        public int LocalFileId { get; }

        protected void Init(Dictionary<int, DrcFileM> openFiles, int nbRoots)
        {
            m_OpenFiles = openFiles;
            m_Roots = new DrcBaseDataWrapper[nbRoots];
        }

        /// <summary>Registers the MVVM proxy of root iRoot; a change of the root data reloads it. A later proxy of
        /// the same root shares the first one's extension, so the root's extension is made once per file.</summary>
        protected void AddMvvmRoot(int iRoot, DrcBaseDataWrapper root, IDrcUpdatableObject data, DrcMemberInfo info)
        {
            root.m_RootName = info.Name;
            if (m_Roots[iRoot] == root) return;
            if (m_Roots[iRoot] != null) { root.m_PartialExt = m_Roots[iRoot].m_PartialExt; return; }
            m_Roots[iRoot] = root;
            if (data != null) data.ObjectChanged += (sender, args) => root.ResetData();
        }

        /// <summary>Drops the MVVM roots: the file's data is going away.</summary>
        protected void DrcFileUnloaded()
        {
            for (int i = 0; i < m_Roots.Length; i++)
            {
                if (m_Roots[i] != null) m_Roots[i].Dispose();
                m_Roots[i] = null;
            }
        }

        /// <summary>Opens (or with bCreate creates) the file at csPath; a negative result is an error code.</summary>
        public int Open(string csPath, string csAlias1, string csAlias2, string csMode, string csFileSet, bool bCreate, Modim ObjDim = null, long liDimDyn = 0, long liDimExp = 0)
        {
            int ret = OpenFile(csPath, csMode, csFileSet, bCreate, ObjDim, liDimDyn, liDimExp);
            if (ret < 0) return ret;
            m_FullPath = csPath;
            if (m_OpenFiles != null) lock (m_OpenFiles) m_OpenFiles[LocalFileId] = this;
            ReloadRoots();
            return ret;
        }

        public string GetFullPath()
        {
            return m_FullPath;
        }

        public bool SaveFileAsXml(string csFullPath)
        {
            return SaveXml(csFullPath);
        }

        public bool UpdateFileFromXml(string csFullPath)
        {
            if (!LoadXml(csFullPath)) return false;
            ReloadRoots();
            return true;
        }

        /// <summary>Lets the user pick a data file; returns its folder and its name (the file set).</summary>
        public bool SelectFileDlg(string csAlias1, string csRootPath, out string csPathSel, out string csFileSetSel, bool bUsePath, bool bEnableScanDisk)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog { Title = csAlias1, CheckFileExists = true };
            if (bUsePath && !string.IsNullOrEmpty(csRootPath)) dlg.InitialDirectory = csRootPath;
            csPathSel = csFileSetSel = null;
            if (dlg.ShowDialog() != true) return false;
            csPathSel = Path.GetDirectoryName(dlg.FileName);
            csFileSetSel = Path.GetFileName(dlg.FileName);
            return true;
        }

        private void ReloadRoots()
        {
            foreach (DrcBaseDataWrapper root in m_Roots)
                if (root != null) root.ResetData();
        }

        private void RemoveFromOpenFiles()
        {
            if (m_OpenFiles != null) lock (m_OpenFiles) m_OpenFiles.Remove(LocalFileId);
        }

        // Native handle release of the generated files; each takes the file out of the open-files table.
        protected void bwt() { RemoveFromOpenFiles(); }
        protected void ClearNativeHandle() { RemoveFromOpenFiles(); }
        protected void ReleaseLocalFileId() { RemoveFromOpenFiles(); }
        protected void Free() { RemoveFromOpenFiles(); }
        protected void InternalDispose() { RemoveFromOpenFiles(); }

        public virtual void ZinternalEndNetApplication()
        {
            DrcFileUnloaded();
        }

        protected abstract int OpenFile(string csPath, string csMode, string csFileSet, bool bCreate, Modim ObjDim, long liDimDyn, long liDimExp);
        protected abstract bool SaveXml(string csFullPath);
        protected abstract bool LoadXml(string csFullPath);
        public abstract Modim GetObjInd(string csPath);
        protected abstract int GetDynGrowStatus();
        protected abstract void GetNGELock();
        protected abstract void ReleaseNGELock();
        protected abstract void GetNGMLock();
        protected abstract void ReleaseNGMLock();
        public abstract bool IsReadOnlyMapGet { get; }
        public abstract void Dispose();
    }
}

namespace DradeZa.Drc
{
    /// <summary>Object dimensions of a data file, in a native block.</summary>
    public sealed unsafe class Modim
    {
        private readonly IntPtr m_Block;

        public Modim()
        {
            m_Block = Marshal.AllocHGlobal(sizeof(CstD2ObjDim));
            *(CstD2ObjDim*)m_Block = default(CstD2ObjDim);
        }

        ~Modim()
        {
            Marshal.FreeHGlobal(m_Block);
        }

        public CstD2ObjDim* GetPrivatePnt()
        {
            return (CstD2ObjDim*)m_Block;
        }
    }

    /// <summary>User command given with an update of a data object.</summary>
    public class AppUpdateInfo
    {
    }

    public delegate void StUpdateUmCallBack();
}
