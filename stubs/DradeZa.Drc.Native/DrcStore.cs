// Stand-in for the native data engine (Dtb2 files, CstQuantumAQ.dll): a managed store of records,
// maps and arrays keyed by the uint handles the generated D2 classes hold, kept per data file as XML
// in <path>.d2 and written there when a change is saved (once per save of the data runtime; a new record
// with its first saved value). A change made outside a save is written once its burst of changes is over,
// or at once when the file is updated, unloaded, closed or reopened, or the program ends.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>Opaque native file block; the D2 file classes cast their own block to it.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct CstDtb2File
{
}

/// <summary>Object dimensions of a file: dynamic size and expansion step.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct CstD2ObjDim
{
    public long liDimDyn;
    public long liDimExp;
}

internal sealed class DrcStoreNode
{
    internal uint Handle;
    internal object Key;
    internal DrcStoreList Owner;
    internal DrcStoreFile File;
    internal readonly Dictionary<string, object> Members = new Dictionary<string, object>();
}

internal sealed class DrcStoreList
{
    internal bool IsMap;
    internal readonly List<DrcStoreNode> Items = new List<DrcStoreNode>();

    internal int Find(object key)
    {
        int lo = 0, hi = Items.Count - 1;
        while (lo <= hi)
        {
            int mid = (lo + hi) / 2;
            int c = Compare(Items[mid].Key, key);
            if (c == 0) return mid;
            if (c < 0) lo = mid + 1; else hi = mid - 1;
        }
        return ~lo;
    }

    internal int IndexOf(DrcStoreNode node)
    {
        return IsMap ? Find(node.Key) : Items.IndexOf(node);
    }

    private static int Compare(object a, object b)
    {
        if (a is string sa) return string.CompareOrdinal(sa, (string)b);
        return Convert.ToUInt64(a).CompareTo(Convert.ToUInt64(b));
    }
}

internal sealed class DrcStoreFile
{
    internal uint Root;
    internal string Path;
    internal string Mode;
    internal bool Open;
    internal int Grow;
    internal CstD2ObjDim Dim;
    internal readonly object NGELock = new object();
    internal readonly object NGMLock = new object();
    internal readonly Dictionary<string, IntPtr> Blocks = new Dictionary<string, IntPtr>();
}

/// <summary>
/// The engine's store: one node tree per file. A node holds simple values, struct sub-nodes and
/// lists (maps in key order, arrays in index order) under member names. Every node has a handle
/// unique in the process; 0 means none.
/// </summary>
public static unsafe partial class DrcNative
{
    private static readonly object s_Lock = new object();
    private static uint s_NextHandle = 1;
    private static readonly Dictionary<uint, DrcStoreNode> s_Nodes = new Dictionary<uint, DrcStoreNode>();
    private static readonly Dictionary<IntPtr, DrcStoreFile> s_Files = new Dictionary<IntPtr, DrcStoreFile>();
    private static readonly Dictionary<IntPtr, DrcStoreFile> s_Blocks = new Dictionary<IntPtr, DrcStoreFile>();

    public static void* @new(ulong size)
    {
        IntPtr p = Marshal.AllocHGlobal((IntPtr)(long)size);
        for (ulong i = 0; i < size; i++) ((byte*)p)[i] = 0;
        return (void*)p;
    }

    public static void delete(void* p, ulong size)
    {
        if (p == null) return;
        lock (s_Lock)
        {
            DrcStoreFile f;
            if (s_Files.TryGetValue((IntPtr)p, out f))
            {
                if (s_Pending.Remove(f) && f.Open) Save(f, f.Path);
                Drop(f);
                s_Files.Remove((IntPtr)p);
                foreach (IntPtr b in f.Blocks.Values)
                {
                    s_Blocks.Remove(b);
                    Marshal.FreeHGlobal(b);
                }
            }
        }
        Marshal.FreeHGlobal((IntPtr)p);
    }

    /// <summary>Constructs a file in its allocated block.</summary>
    public static T* Construct<T>(T* p) where T : unmanaged
    {
        lock (s_Lock)
        {
            var f = new DrcStoreFile();
            f.Root = NewNode(null, null, f).Handle;
            s_Files[(IntPtr)p] = f;
        }
        return p;
    }

    private static DrcStoreFile File(void* p)
    {
        DrcStoreFile f;
        if (p == null || !s_Files.TryGetValue((IntPtr)p, out f)) throw new InvalidOperationException("No native file at this address");
        return f;
    }

    private static DrcStoreNode NewNode(object key, DrcStoreList owner, DrcStoreFile file)
    {
        var n = new DrcStoreNode { Handle = s_NextHandle++, Key = key, Owner = owner, File = file };
        if (s_NextHandle == uint.MaxValue) s_NextHandle = 1;
        s_Nodes[n.Handle] = n;
        return n;
    }

    private static void Forget(DrcStoreNode n)
    {
        s_Nodes.Remove(n.Handle);
        foreach (object v in n.Members.Values)
        {
            if (v is DrcStoreNode sub) Forget(sub);
            else if (v is DrcStoreList l) foreach (DrcStoreNode i in l.Items) Forget(i);
        }
    }

    private static void Drop(DrcStoreFile f)
    {
        DrcStoreNode root;
        if (s_Nodes.TryGetValue(f.Root, out root))
        {
            Forget(root);
            root.Members.Clear();
            s_Nodes[root.Handle] = root;
        }
        f.Open = false;
    }

    // ---- files ----

    public static int Open(void* pFile, string csPath, string csMode, bool bCreate, long liDimDyn, long liDimExp)
    {
        lock (s_Lock)
        {
            DrcStoreFile f = File(pFile);
            if (f.Open)
            {
                if (s_Pending.Remove(f)) Save(f, f.Path);
                Drop(f);
            }
            f.Path = csPath + ".d2";
            f.Mode = csMode ?? "";
            f.Dim.liDimDyn = liDimDyn;
            f.Dim.liDimExp = liDimExp;
            f.Grow = 0;
            if (!Temporary(f) && System.IO.File.Exists(f.Path))
            {
                if (!Load(f, f.Path)) return -2;
            }
            else if (!Temporary(f))
            {
                if (!bCreate || !Save(f, f.Path)) return -1;
            }
            f.Open = true;
            return 0;
        }
    }

    private static bool Temporary(DrcStoreFile f)
    {
        return f.Mode == "T";
    }

    // A data-runtime save on this thread holds back its writes, and each file it changed is written once at its end.
    [ThreadStatic] private static int t_Deferring;
    [ThreadStatic] private static HashSet<DrcStoreFile> t_Changed;

    /// <summary>Begins (true) or ends (false) a save of the data runtime; the outermost end writes the changed files.</summary>
    public static void DeferWrites(bool begin)
    {
        if (begin) { t_Deferring++; return; }
        if (--t_Deferring > 0 || t_Changed == null) return;
        lock (s_Lock)
            foreach (DrcStoreFile f in t_Changed)
            {
                s_Pending.Remove(f);
                if (f.Open && !Temporary(f)) Save(f, f.Path);
            }
        t_Changed = null;
    }

    // The files changed outside a save, written when no change came for BurstEndMs.
    private static readonly HashSet<DrcStoreFile> s_Pending = new HashSet<DrcStoreFile>();
    private static Timer s_PendingTimer;
    private const int BurstEndMs = 200;

    /// <summary>Writes a changed file to disk, as the engine keeps its files up to date.</summary>
    private static void Changed(DrcStoreFile f)
    {
        if (f == null || !f.Open || Temporary(f)) return;
        if (t_Deferring > 0) (t_Changed ?? (t_Changed = new HashSet<DrcStoreFile>())).Add(f);
        else
        {
            s_Pending.Add(f);
            if (s_PendingTimer == null)
            {
                s_PendingTimer = new Timer(_ => WritePending());
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => WritePending();
                AppDomain.CurrentDomain.DomainUnload += (sender, e) => WritePending();
            }
            s_PendingTimer.Change(BurstEndMs, Timeout.Infinite);
        }
    }

    private static void WritePending()
    {
        lock (s_Lock)
        {
            foreach (DrcStoreFile f in s_Pending)
                if (f.Open) Save(f, f.Path);
            s_Pending.Clear();
        }
    }

    public static bool IsOpen(void* pFile)
    {
        lock (s_Lock) return pFile != null && s_Files.ContainsKey((IntPtr)pFile) && File(pFile).Open;
    }

    public static void Update(void* pFile, uint liFlags)
    {
        lock (s_Lock)
        {
            DrcStoreFile f = File(pFile);
            s_Pending.Remove(f);
            if (f.Open && !Temporary(f)) Save(f, f.Path);
            f.Grow = 0;
        }
    }

    public static void Clear(void* pFile, uint liFlags)
    {
        lock (s_Lock)
        {
            DrcStoreFile f = File(pFile);
            DrcStoreNode root = s_Nodes[f.Root];
            foreach (object v in root.Members.Values)
            {
                if (v is DrcStoreNode sub) Forget(sub);
                else if (v is DrcStoreList l) foreach (DrcStoreNode i in l.Items) Forget(i);
            }
            root.Members.Clear();
            Changed(f);
        }
    }

    public static bool UnLoad(void* pFile)
    {
        lock (s_Lock)
        {
            DrcStoreFile f = File(pFile);
            if (!f.Open) return false;
            s_Pending.Remove(f);
            bool ok = Temporary(f) || Save(f, f.Path);
            Drop(f);
            return ok;
        }
    }

    public static int GetDynGrowStatus(void* pFile)
    {
        lock (s_Lock) return File(pFile).Grow;
    }

    public static void GetNGELock(void* pFile) { Monitor.Enter(Locked(pFile).NGELock); }
    public static void ReleaseNGELock(void* pFile) { Monitor.Exit(Locked(pFile).NGELock); }
    public static void GetNGMLock(void* pFile) { Monitor.Enter(Locked(pFile).NGMLock); }
    public static void ReleaseNGMLock(void* pFile) { Monitor.Exit(Locked(pFile).NGMLock); }

    private static DrcStoreFile Locked(void* pFile)
    {
        lock (s_Lock) return File(pFile);
    }

    /// <summary>Fills pDim with the file's dimensions, or with the item count of the named root member.</summary>
    public static void GetObjInd(void* pFile, CstD2ObjDim* pDim, sbyte* pcsPath = null)
    {
        lock (s_Lock)
        {
            DrcStoreFile f = File(pFile);
            *pDim = f.Dim;
            if (pcsPath != null)
            {
                object v;
                if (s_Nodes[f.Root].Members.TryGetValue(new string(pcsPath), out v) && v is DrcStoreList l) pDim->liDimDyn = l.Items.Count;
            }
        }
    }

    public static void SetObjInd(void* pFile, CstD2ObjDim* pDim)
    {
        lock (s_Lock) File(pFile).Dim = *pDim;
    }

    public static bool SaveXml(void* pFile, string csFullPath)
    {
        lock (s_Lock) return Save(File(pFile), csFullPath);
    }

    public static bool LoadXml(void* pFile, string csFullPath)
    {
        lock (s_Lock) return System.IO.File.Exists(csFullPath) && Load(File(pFile), csFullPath);
    }

    // ---- records, maps and arrays ----

    /// <summary>The block standing for a root member of a file; the same block while the file lives.</summary>
    public static void* Root(void* pFile, string csMember, ulong size)
    {
        lock (s_Lock)
        {
            DrcStoreFile f = File(pFile);
            IntPtr b;
            if (!f.Blocks.TryGetValue(csMember, out b))
            {
                b = (IntPtr)@new(size);
                f.Blocks[csMember] = b;
                s_Blocks[b] = f;
            }
            return (void*)b;
        }
    }

    /// <summary>The root node of the file that owns a root member block.</summary>
    public static uint FileNode(void* pObj)
    {
        lock (s_Lock)
        {
            DrcStoreFile f;
            return pObj != null && s_Blocks.TryGetValue((IntPtr)pObj, out f) ? f.Root : 0u;
        }
    }

    private static DrcStoreNode Node(uint h)
    {
        DrcStoreNode n;
        return s_Nodes.TryGetValue(h, out n) ? n : null;
    }

    private static DrcStoreList List(uint hOwner, string csMember, bool isMap, bool create)
    {
        DrcStoreNode n = Node(hOwner);
        if (n == null) return null;
        object v;
        if (n.Members.TryGetValue(csMember, out v)) return v as DrcStoreList;
        if (!create) return null;
        var l = new DrcStoreList { IsMap = isMap };
        n.Members[csMember] = l;
        return l;
    }

    /// <summary>A struct member of a node, made on first use.</summary>
    public static uint Sub(uint hOwner, string csMember)
    {
        lock (s_Lock)
        {
            DrcStoreNode n = Node(hOwner);
            if (n == null) return 0u;
            object v;
            if (n.Members.TryGetValue(csMember, out v) && v is DrcStoreNode sub) return sub.Handle;
            sub = NewNode(null, null, n.File);
            n.Members[csMember] = sub;
            return sub.Handle;
        }
    }

    public static T Get<T>(uint h, string csMember, T def)
    {
        lock (s_Lock)
        {
            DrcStoreNode n = Node(h);
            object v;
            return n != null && n.Members.TryGetValue(csMember, out v) && v is T t ? t : def;
        }
    }

    public static void Set<T>(uint h, string csMember, T value)
    {
        lock (s_Lock)
        {
            DrcStoreNode n = Node(h);
            if (n == null) return;
            n.Members[csMember] = value;
            Changed(n.File);
        }
    }

    /// <summary>The item under key, 0 when absent.</summary>
    public static uint Find(uint hOwner, string csMember, object key)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, true, false);
            int i = l == null ? -1 : l.Find(key);
            return i >= 0 ? l.Items[i].Handle : 0u;
        }
    }

    /// <summary>The item under key, created when absent.</summary>
    public static uint Add(uint hOwner, string csMember, object key)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, true, true);
            if (l == null) return 0u;
            int i = l.Find(key);
            if (i >= 0) return l.Items[i].Handle;
            DrcStoreNode n = NewNode(key, l, Node(hOwner).File);
            l.Items.Insert(~i, n);
            n.File.Grow++;
            return n.Handle;
        }
    }

    public static bool Remove(uint hOwner, string csMember, object key)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, true, false);
            int i = l == null ? -1 : l.Find(key);
            if (i < 0) return false;
            Forget(l.Items[i]);
            l.Items.RemoveAt(i);
            Changed(Node(hOwner).File);
            return true;
        }
    }

    public static object KeyOf(uint h)
    {
        lock (s_Lock)
        {
            DrcStoreNode n = Node(h);
            return n?.Key;
        }
    }

    public static int Count(uint hOwner, string csMember)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, false, false);
            return l == null ? 0 : l.Items.Count;
        }
    }

    public static uint Head(uint hOwner, string csMember)
    {
        return At(hOwner, csMember, 0);
    }

    /// <summary>The item after h in key or index order, 0 at the end.</summary>
    public static uint Next(uint hOwner, string csMember, uint h)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, false, false);
            DrcStoreNode n = Node(h);
            if (l == null || n == null || n.Owner != l) return 0u;
            int i = l.IndexOf(n) + 1;
            return i < l.Items.Count ? l.Items[i].Handle : 0u;
        }
    }

    public static int IndexOf(uint h)
    {
        lock (s_Lock)
        {
            DrcStoreNode n = Node(h);
            return n == null || n.Owner == null ? -1 : n.Owner.IndexOf(n);
        }
    }

    public static uint At(uint hOwner, string csMember, int index)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, false, false);
            return l != null && index >= 0 && index < l.Items.Count ? l.Items[index].Handle : 0u;
        }
    }

    public static uint Insert(uint hOwner, string csMember, int index)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, false, true);
            if (l == null) return 0u;
            DrcStoreNode n = NewNode(null, l, Node(hOwner).File);
            l.Items.Insert(Math.Max(0, Math.Min(index, l.Items.Count)), n);
            n.File.Grow++;
            return n.Handle;
        }
    }

    public static void RemoveAt(uint hOwner, string csMember, int index)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, false, false);
            if (l == null || index < 0 || index >= l.Items.Count) return;
            Forget(l.Items[index]);
            l.Items.RemoveAt(index);
            Changed(Node(hOwner).File);
        }
    }

    public static void SetSize(uint hOwner, string csMember, int size)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, false, true);
            if (l == null) return;
            while (l.Items.Count > size) RemoveAt(hOwner, csMember, l.Items.Count - 1);
            while (l.Items.Count < size) l.Items.Add(NewNode(null, l, Node(hOwner).File));
            Changed(Node(hOwner).File);
        }
    }

    public static void Move(uint hOwner, string csMember, int from, int to)
    {
        lock (s_Lock)
        {
            DrcStoreList l = List(hOwner, csMember, false, false);
            if (l == null || l.IsMap || from < 0 || from >= l.Items.Count || to < 0 || to >= l.Items.Count) return;
            DrcStoreNode n = l.Items[from];
            l.Items.RemoveAt(from);
            l.Items.Insert(to, n);
            Changed(n.File);
        }
    }
}

/// <summary>The engine's file functions under the names the RAW_PULSES file class calls.</summary>
public static unsafe partial class DrcNative
{
    public static T* ConstructRawPulsesFile<T>(T* p) where T : unmanaged { return Construct(p); }
}
