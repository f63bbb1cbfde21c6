// Stand-in for the enums of the maker's DRC data runtime (DradeZa.Drc.DataDirectAcces): the callers
// use many names; names of one meaning share one value. Only NoCommit changes what Save does.
using System;

namespace DradeZa.Drc.DataDirectAcces
{
    [Flags]
    public enum DrcCommitFlags : uint
    {
        None = 0, Default = None, Normal = None, All = None, AllFields = None, Apply = None, ApplyAsync = None,
        Associative = None, ASYNC = None, Asynchronous = None, AsyncTransaction = None, Auto = None, AutoCommit = None,
        AutoCommitAccepted = None, Automatic = None, AutomaticDataTransfer = None, AutoSave = None, AutoSaveChange = None,
        BackgroundThreadRecommended = None, Backward = None, BaseOnly = None, BeginEndUpdateUiParentItemAndCollection = None,
        BroadcastAndJournalize = None, BypassDirtyFlags = None, CALLED_FROM_OBJECT_OBSERVERS = None, CALLED_FROM_REST_API = None,
        CALLED_FROM_WPF = None, Cascade = None, CascadeSave = None, Changed = None, CheckDrcSaveMode = None, Checked = None,
        CheckSessionNbr = None, ClearDirtyFlags = None, Commit = None, CommitChilds = None, CommitFlush = None, CommitLocally = None,
        CurrentClasse = None, CurrentOperation = None, Data = None, Deferred = None, Delayed = None,
        Disable_AutoCommit = None, DoCommit = None, Drc = None, DRC_TRAN_NONE = None, DRC_TRAN_ROLLBACK = None,
        DrcCommit_MarshallerDefault = None, DrcEvent = None, End = None, EventUI = None, First = None, Flush = None, Force = None,
        ForceCheck = None, ForceCommit = None, ForceConfirmPush = None, ForceSave = None, FullSave = None, Global = None,
        HasResults = None, IgnoreConnectionState = None, IgnoreOneStopCommitRequest = None, Immediate = None, Internal = None,
        InternalCommitWithoutTreeCounterAndDataVersionUpdate = None, InternalFromPod = None, InternalState = None,
        IsInReceives = None, IsNotScreenshot = None, Last = None, Local = None, Logged = None, MemoryOnly = None, MinValue = None,
        MoveToDefaultValueIfMax = None, Mvvm = None, NetworkAndUndo = None, NO_NOTIFICATION = None, NoCheckChildDataContext = None,
        NoSignalDrc = None, Notify = None, NOTIFY_MVVM_LAYER = None, NotifyMessageOrDirtyChanged = None, Now = None, OBSMAP = None,
        OnSuccessV3 = None, Operation = None, PartialLocalMask = None, PushAndConfirm = None, RelatedByTransactionId = None,
        RemoveElseInit = None, ResetValueWithLocal = None, RestoreKeyForOldValue = None, SaveAndForceNotifyUiParentItem = None,
        SEND_TO_DRC_BACK_SIDE = None, SendOverTcp = None, SendToDrc = None, SendWithoutCheck = None, Stastics = None,
        StatusExtension = None, UpdateStateOnly = None, UseLocal = None,
        // The values stay local: nothing is written to the record.
        NoCommit = 1, LocalOnly = NoCommit,
    }

    public enum DrcDataMode
    {
        // Edits go to the data; whether at once is set by the auto-commit argument of SetDrcDataMode.
        Direct = 0, DRC = Direct, Master = Direct, RAMMirror = Direct, Store = Direct, Database = Direct, DbOnly = Direct,
        Replicated = Direct, AutoSync = Direct, Both = Direct, Update = Direct, RW_REFRESH_ASYNC = Direct,
        // A view over the data with its own notifications.
        Cached = 1, MvvmView = Cached, Tempo = Cached, Disconnected = Cached, NoNotifications = Cached,
    }

    public enum CheckParentCmd
    {
        CheckEnum = 0, InvokedFromGetStaticCtor = CheckEnum, InvokedFromStaticCtor = CheckEnum, NotifyStart = CheckEnum, NotifyStop = CheckEnum,
        // Start of a read or a walk of the collection.
        WantRead = 1, BeginEnumUI = WantRead, BeginForEach = WantRead, BeginForeach = WantRead, BeginIteration = WantRead,
        BeginRead = WantRead, EnterEnumeration = WantRead, Enumeration_WaitWhile_CurrentThreadIsWriter_BeginInternal = WantRead,
        EnumeratorOpen = WantRead, EnumeratorGet = WantRead, GetEnumerator = WantRead, IncReadCnt = WantRead, LOCK_COLLECTION = WantRead,
        Lock = WantRead, Locked = WantRead, In = WantRead, PrepareEnumerator = WantRead, ModifyingCollection = WantRead, DisableForRead = WantRead,
        // End of it.
        ReleaseRead = 2, EndEnumUI = ReleaseRead, EndForEach = ReleaseRead, EndForeach = ReleaseRead, EndIteration = ReleaseRead,
        EndRead = ReleaseRead, ExitEnum = ReleaseRead, ExitEnumeration = ReleaseRead, Enumeration_EndInternal = ReleaseRead,
        EnumeratorClose = ReleaseRead, EnumeratorRelease = ReleaseRead, GetEnumeratorEnd = ReleaseRead, DecReadCnt = ReleaseRead,
        UNLOCK_COLLECTION = ReleaseRead, Unlock = ReleaseRead, Unlocked = ReleaseRead, Out = ReleaseRead, StopEnumerator = ReleaseRead,
        ModifingCollectionDone = ReleaseRead, EnableForWrite = ReleaseRead, Free = ReleaseRead, DisposeImplied = ReleaseRead,
    }

    public enum AutoKeyGenType
    {
        NoKeyGeneration = 0, None = NoKeyGeneration, none = NoKeyGeneration,
        // Highest key in use plus one.
        KeyMaxValPlusOne = 1, AutoKeyGen_MaxKey01 = KeyMaxValPlusOne, BestFit = KeyMaxValPlusOne, Binary = KeyMaxValPlusOne,
        Linear = KeyMaxValPlusOne, Average = KeyMaxValPlusOne, SameAsBaseType = KeyMaxValPlusOne, StringObjectInfo = KeyMaxValPlusOne,
        // Lowest free key from 0.
        TryCompactFromStart = 2, CountFromZero = TryCompactFromStart, Key_0 = TryCompactFromStart, NoBlankNormalized = TryCompactFromStart,
        // A free random key.
        Random = 3, RANDOM = Random,
    }
}
