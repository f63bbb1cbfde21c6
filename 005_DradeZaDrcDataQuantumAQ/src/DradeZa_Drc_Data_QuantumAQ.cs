/*
 * Wraps a natively allocated IO-setup file record and exposes its members to the managed side as
 * observable map and array roots for data binding. The constructor allocates and constructs the
 * native record, registers the instance in the shared open-file table and initialises the base
 * class. Every file operation then casts the same native pointer to the common file type and
 * forwards to a native call, followed by GC.KeepAlive. Data contexts for the two roots come from
 * m_GenDCM, which TheDataContextManager wires up. The file also declares support exception types,
 * an unload-time handler stack, assembly marker attributes and fixed-size opaque native value
 * types.
 */
using DradeZa.Drc.DataDirectAcces;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public partial class D2fQuantumAQ_FT_IOSETUP : DrcFileM, IDrcFile, IDisposable
    {
        private D2oQuantumAQ_FT_IOSETUP_IOs m_IOs;

        private D2oQuantumAQ_FT_IOSETUP_IODefaultTypeParams m_IODefaultTypeParams;

        /// <summary>
        /// Native record owned by this instance. It is null when allocation returned null; IsOpen
        /// and UnLoad check for that, while the other native forwards pass it on unchecked.
        /// </summary>
        internal unsafe CstQuantumAQFT_IOSETUP* m_pFile;

        /// <summary>
        /// Context manager that the DC methods route through. TheDataContextManager writes it back
        /// onto the manager's file, so those methods need that call to have happened first.
        /// </summary>
        internal DrcGenericContextManager<D2fQuantumAQ_FT_IOSETUP> m_GenDCM;

        internal StUpdateUmCallBack m_UpdateCallBack;

        /// <summary>
        /// Each read builds a new map wrapper over IOs and registers it as root slot 0 through
        /// AddMvvmRoot. Two reads therefore give two distinct wrappers, each registered again.
        /// </summary>
        public DrcMvvmObsMap<ulong, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry> IOsMvvm
        {
            get
            {
                DrcMvvmObsMap<ulong, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry> drcMvvmObsMap = new DrcMvvmObsMap<ulong, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry>(IOs, null, 0);
                DrcMemberInfo drcMemberInfo = new DrcMemberInfo("IOs", 248, 248, true);
                AddMvvmRoot(0, drcMvvmObsMap, IOs, drcMemberInfo);
                return drcMvvmObsMap;
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply another root. The DC method below binds this method,
        /// not the property, as its factory.
        /// </summary>
        public virtual DrcMvvmObsMap<ulong, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry> GetIOsMvvmRoot()
        {
            return IOsMvvm;
        }

        public virtual DrcGenericDataContext<DrcMvvmObsMap<ulong, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry>> TheIOsMvvmDC([MarshalAs(UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs(UnmanagedType.U1)] bool useMvvmNotification, [MarshalAs(UnmanagedType.U1)] bool useDrcNotification, [MarshalAs(UnmanagedType.U1)] bool useAutoCommit)
        {
            // The method group becomes a factory delegate, so the manager builds the root only
            // when it needs one. The flags are passed to GetDC unchanged.
            GetMvvmObjForDC<DrcMvvmObsMap<ulong, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry>> getMvvmObj = GetIOsMvvmRoot;
            return m_GenDCM.GetDC<DrcMvvmObsMap<ulong, Id2sCstIOSetupOneEntry, MvvmCstIOSetupOneEntry>>(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
        }

        /// <summary>
        /// Same pattern as IOsMvvm, but with an array wrapper over IODefaultTypeParams registered
        /// as root slot 1. The slot numbers must stay distinct for the two roots.
        /// </summary>
        public DrcMvvmObsArray<Id2sCstIOSetupParam, MvvmCstIOSetupParam> IODefaultTypeParamsMvvm
        {
            get
            {
                DrcMvvmObsArray<Id2sCstIOSetupParam, MvvmCstIOSetupParam> drcMvvmObsArray = new DrcMvvmObsArray<Id2sCstIOSetupParam, MvvmCstIOSetupParam>(IODefaultTypeParams, null, 1);
                DrcMemberInfo drcMemberInfo = new DrcMemberInfo("IODefaultTypeParams", 120, 120, true);
                AddMvvmRoot(1, drcMvvmObsArray, IODefaultTypeParams, drcMemberInfo);
                return drcMvvmObsArray;
            }
        }

        public virtual DrcMvvmObsArray<Id2sCstIOSetupParam, MvvmCstIOSetupParam> GetIODefaultTypeParamsMvvmRoot()
        {
            return IODefaultTypeParamsMvvm;
        }

        public virtual DrcGenericDataContext<DrcMvvmObsArray<Id2sCstIOSetupParam, MvvmCstIOSetupParam>> TheIODefaultTypeParamsMvvmDC([MarshalAs(UnmanagedType.U1)] bool shared, DrcDataMode dataMode, [MarshalAs(UnmanagedType.U1)] bool useMvvmNotification, [MarshalAs(UnmanagedType.U1)] bool useDrcNotification, [MarshalAs(UnmanagedType.U1)] bool useAutoCommit)
        {
            GetMvvmObjForDC<DrcMvvmObsArray<Id2sCstIOSetupParam, MvvmCstIOSetupParam>> getMvvmObj = GetIODefaultTypeParamsMvvmRoot;
            return m_GenDCM.GetDC(getMvvmObj, shared, dataMode, useMvvmNotification, useDrcNotification, useAutoCommit);
        }

        /// <summary>
        /// Order matters here. The category tools are initialised first, the native record is
        /// allocated and constructed, and only then is this instance published in m_OpenFiles and
        /// passed to Init.
        /// </summary>
        public unsafe D2fQuantumAQ_FT_IOSETUP()
        {
            CstDrcCategTools.Init();
            // The same byte count is given to OperatorDelete below, so the two sizes must change
            // together.
            CstQuantumAQFT_IOSETUP* ptr = (CstQuantumAQFT_IOSETUP*)NativeModule.OperatorNew(184uL);
            bool flag = default(bool);
            CstQuantumAQFT_IOSETUP* pFile;
            try
            {
                if (ptr == null)
                {
                    pFile = null;
                    flag = true;
                }
                else
                {
                    pFile = NativeModule.ConstructIoSetupFile(ptr);
                    // The flag is set only after construction returns. If ConstructIoSetupFile
                    // throws, flag stays false and the finally block frees the raw block, so it
                    // does not leak.
                    flag = true;
                }
            }
            finally
            {
                if (!flag)
                {
                    NativeModule.OperatorDelete(ptr, 184uL);
                }
            }
            m_pFile = pFile;
            // The slot index comes from the base class's LocalFileId. A later file with the same
            // id would overwrite this entry.
            CstDrcCategTools.m_OpenFiles[(int)base.LocalFileId] = this;
            Init(CstDrcCategTools.m_OpenFiles, 2);
            // GC.KeepAlive keeps the object reachable until the end of the constructor. The same
            // pattern ends every native forward below, so the object cannot be collected while
            // native code still uses m_pFile.
            GC.KeepAlive(this);
        }

        private void Destroy()
        {
            InternalDispose();
        }

        /// <summary>
        /// The base shutdown logic runs first, and this file is disposed afterwards.
        /// </summary>
        public override void ZinternalEndNetApplication()
        {
            base.ZinternalEndNetApplication();
            if (this != null)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Returns the manager registered under key. When one exists, the manager is stored on its
        /// file so that file's DC methods use it; a null result is returned without doing that.
        /// </summary>
        public static DrcGenericContextManager<D2fQuantumAQ_FT_IOSETUP> TheDataContextManager(object key)
        {
            DrcGenericContextManager<D2fQuantumAQ_FT_IOSETUP> result = DrcGenericContextManager<D2fQuantumAQ_FT_IOSETUP>.Instance(key);
            if (result != null)
            {
                result.TheFile.m_GenDCM = result;
            }
            return result;
        }

        /// <summary>
        /// The path is copied to an ANSI unmanaged buffer for the native lookup, and the result is
        /// written into the new Modim through its private pointer.
        /// </summary>
        public override unsafe Modim GetObjInd(string csPath)
        {
            Modim result = new Modim();
            IntPtr intPtr = Marshal.StringToHGlobalAnsi(csPath);
            sbyte* name = (sbyte*)intPtr.ToPointer();
            NativeModule.Dtb2FileGetObjInd((CstDtb2File*)m_pFile, result.GetPrivatePnt(), name);
            // The buffer is freed only after the native call has finished reading it.
            Marshal.FreeHGlobal(intPtr);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Same as the path overload, but the native lookup takes no name.
        /// </summary>
        public virtual unsafe Modim GetObjInd()
        {
            Modim result = new Modim();
            NativeModule.Dtb2FileGetObjInd((CstDtb2File*)m_pFile, result.GetPrivatePnt());
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The native side reads from ObjIndSrc's private pointer, so ObjIndSrc must stay alive for
        /// the whole call.
        /// </summary>
        public virtual unsafe void SetObjInd(Modim ObjIndSrc)
        {
            CstD2ObjDim* ptr = ObjIndSrc.GetPrivatePnt();
            NativeModule.Dtb2FileSetObjInd((CstDtb2File*)m_pFile, ptr);
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsOpen()
        {
            // A null record counts as not open, and the native check is skipped.
            CstQuantumAQFT_IOSETUP* ptr = m_pFile;
            if (ptr == null)
            {
                return default(bool);
            }
            bool result = NativeModule.Dtb2FileIsOpen((CstDtb2File*)ptr);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The flags are cast to uint and passed unchanged to the native update.
        /// </summary>
        public virtual unsafe void Update(DrcCmd liFlags)
        {
            NativeModule.Dtb2FileUpdate((CstDtb2File*)m_pFile, (uint)liFlags);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Forwards the flags to the native clear in the same way as Update.
        /// </summary>
        public virtual unsafe void Clear(DrcCmd liFlags)
        {
            NativeModule.Dtb2FileClear((CstDtb2File*)m_pFile, (uint)liFlags);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns true with no work when there is no record or it is not open. Otherwise it
        /// returns the native unload result.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool UnLoad()
        {
            if (m_pFile == null)
            {
                return true;
            }
            if (!IsOpen())
            {
                return true;
            }
            // Listeners are told before the native unload and InternalDispose run, while the
            // record is still valid.
            DrcFileUnloaded();
            bool result = NativeModule.Dtb2FileUnLoad((CstDtb2File*)m_pFile);
            // Managed state is released right after unloading, so later calls on this instance act
            // on a disposed file.
            InternalDispose();
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Always reports false for this file type.
        /// </summary>
        public override bool IsReadOnlyMapGet
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return default(bool);
            }
        }

        /// <summary>
        /// Returns the native status value unchanged.
        /// </summary>
        protected unsafe override int GetDynGrowStatus()
        {
            int result = NativeModule.Dtb2FileGetDynGrowStatus((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// The Get*Lock and Release*Lock methods each forward to the matching native call, so
        /// callers pair them.
        /// </summary>
        protected unsafe override void GetNGELock()
        {
            NativeModule.Dtb2FileGetNGELock((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
        }

        protected unsafe override void ReleaseNGELock()
        {
            NativeModule.Dtb2FileReleaseNGELock((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
        }

        protected unsafe override void GetNGMLock()
        {
            NativeModule.Dtb2FileGetNGMLock((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
        }

        protected unsafe override void ReleaseNGMLock()
        {
            NativeModule.Dtb2FileReleaseNGMLock((CstDtb2File*)m_pFile);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both branches end in InternalDispose, the true branch by way of Destroy.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                Destroy();
                return;
            }
            InternalDispose();
        }

        /// <summary>
        /// Finalization is suppressed after disposing so a finalizer does not dispose a second
        /// time.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(A_0: true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace vc.cppcli.attributes.k
{
    /// <summary>
    /// Marker attribute that can be applied to an assembly several times. Its constructor ignores
    /// the string it receives. The same class name is declared under several namespaces, and those
    /// namespaces keep the types distinct.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}

namespace vc.cppcli.attributes.e
{
    /// <summary>
    /// Same marker as in the other attribute namespaces, with a constructor that discards its
    /// argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}

namespace b
{
    /// <summary>
    /// Internal exception that shares its simple name with System.Exception. Inside this namespace
    /// the bare name resolves to this type, which is why the base is written as System.Exception.
    /// </summary>
    [Serializable]
    internal class Exception : System.Exception
    {
        protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Exception for a failed module load. The constant below is message text for the case where
    /// handling the first failure raised a second one.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Carries a second exception beside InnerException and includes both in ToString and in
    /// serialization.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private System.Exception _nested;

        public System.Exception NestedException
        {
            get
            {
                return _nested;
            }
            set
            {
                _nested = value;
            }
        }

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData; otherwise deserialization
            // cannot restore the nested exception.
            _nested = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
            : base(message, innerException)
        {
            _nested = nestedException;
        }

        /// <summary>
        /// Each null part is replaced by an empty string before formatting. For example, with no
        /// nested exception, the block between the nested-exception markers is empty.
        /// </summary>
        public override string ToString()
        {
            string empty;
            if (InnerException != null)
            {
                empty = InnerException.ToString();
            }
            else
            {
                empty = string.Empty;
            }
            string text;
            if (NestedException != null)
            {
                text = NestedException.ToString();
            }
            else
            {
                text = string.Empty;
            }
            // The four slots hold the type, the message, the primary text and the nested text, and
            // fill {0} to {3} of the format in that order.
            object[] array = new object[4];
            Type type = GetType();
            array[0] = type;
            object[] array2 = array;
            string text2;
            if (Message != null)
            {
                text2 = Message;
            }
            else
            {
                text2 = string.Empty;
            }
            array2[1] = text2;
            object[] array3 = array;
            string text3;
            if (empty != null)
            {
                text3 = empty;
            }
            else
            {
                text3 = string.Empty;
            }
            array3[2] = text3;
            object[] array4 = array;
            string text4;
            if (text != null)
            {
                text4 = text;
            }
            else
            {
                text4 = string.Empty;
            }
            array4[3] = text4;
            return string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", array);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            Type type = typeof(System.Exception);
            System.Exception nested = NestedException;
            // The value is stored with the declared type System.Exception under the same key that
            // the serialization constructor reads back.
            info.AddValue("NestedException", nested, type);
        }
    }

    /// <summary>
    /// Stack of shutdown handlers. A single instance is created statically and subscribes itself to
    /// the current domain's unload and process-exit events.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack
    {
        /// <summary>
        /// A single static lock guards both pushes and the unload walk.
        /// </summary>
        private static object _lock;

        internal static ModuleUninitializer _ModuleUninitializer;

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // The same delegate is attached to both events.
            EventHandler value = SingletonDomainUnload;
            AppDomain.CurrentDomain.DomainUnload += value;
            AppDomain.CurrentDomain.ProcessExit += value;
        }

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref lockTaken);
                // The handler is prepared when it is registered, so it is ready before any unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }

        /// <summary>
        /// Runs every stored handler while holding the lock. A stack enumerates from the top, so
        /// the last handler added runs first. If a handler throws, the remaining ones are skipped,
        /// and the finally blocks still release the enumerator and the lock.
        /// </summary>
        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_lock, ref lockTaken);
                System.Collections.IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable;
                    if ((disposable = enumerator as IDisposable) != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_lock);
                }
            }
        }
    }

    /// <summary>
    /// Serializable exception with no message or data of its own.
    /// </summary>
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}

namespace vc.cppcli.attributes.d
{
    /// <summary>
    /// Another assembly-level marker that discards its argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}

namespace vc.cppcli.attributes.o
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}

namespace vc.cppcli.attributes.s
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}

/// <summary>
/// Opaque native value type whose size comes from the StructLayout Size, here 118 bytes, not from
/// its long field. The NativeBlock structs below follow the same rule with their own sizes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 118)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock118
{
    private long size;
}


/// <summary>
/// A 30-byte opaque block; it has the same long field as the others but declares a different Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 30)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock30
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 31)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock31
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 32)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock32
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 33)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock33
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 34)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock34
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 35)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock35
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock36
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 37)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock37
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 39)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock39
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 40)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock40
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 41)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock41
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 42)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock42
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 43)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock43
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 44)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock44
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 45)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock45
{
	private long size;
}


/// <summary>
/// A 19-byte block, still large enough for the 8-byte long field, so Size sets the total.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 19)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock19
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 47)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock47
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock48
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 49)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock49
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 52)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock52
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 55)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock55
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock56
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 57)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock57
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 58)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock58
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 59)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock59
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 61)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock61
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 62)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock62
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 64)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock64
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 68)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock68
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 69)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock69
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 102)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock102
{
	private long size;
}


/// <summary>
/// Opaque block of 20 bytes with an int field. The A and B variants share sizes but are separate
/// types.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeCounterBlock20A
{
	private int size;
}


[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct NativeCounterBlock28A
{
	private int size;
}


[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct NativeCounterBlock12A
{
	private int size;
}


[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeCounterBlock20B
{
	private int size;
}


[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct NativeCounterBlock28B
{
	private int size;
}


[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct NativeCounterBlock36
{
	private int size;
}


[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct NativeCounterBlock12B
{
	private int size;
}


/// <summary>
/// Opaque 264-byte block; no field of it is visible to managed code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 264)]
[NativeCppClass]
[UnsafeValueType]
internal struct AFX_MODULE_STATE
{
	private long size;
}


/// <summary>
/// Opaque 112-byte block with a nested 8-byte type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 112)]
[NativeCppClass]
internal struct CArchive
{
	private long size;

	/// <summary>
	/// Explicit layout puts the single long at offset 0, filling the 8 bytes exactly.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 8)]
	[NativeCppClass]
	internal struct CArchiveSlot
	{
		[FieldOffset(0)]
		private long size;
	}
}


[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct CArchiveException
{
	private long size;
}


/// <summary>
/// Opaque 40 bytes, the same size as the following struct, though the two are separate types.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct CByteArray
{
	private long size;
}


[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct CDWordArray
{
	private long size;
}
