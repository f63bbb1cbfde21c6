/*
 * Wraps a generated pool configuration record, exposed as Data, and adds lane, module, harness and
 * contact logic on top of it. Most properties and the IDrcEditableObject members forward straight
 * to Data, while the Lanes and contact getters attach one extension object per map on first use.
 * RegisterMyDrcMessages attaches change handlers that keep harness flags exclusive, resize Lanes
 * when NbLanes changes and call TimerActionAccess for IO and sampling updates. UpdateDictionaries
 * rebuilds per-instance lane, module and position maps that the lookup methods read. Static maps,
 * filled lazily by FillInputDictionnaries, translate hardware input IDs to module, harness and
 * contact.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using SyreDor;
using SyreDor.Class;
using DradeZa.Quantum.Core;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using DradeZa.Wpf.Framework.Services;

namespace DradeZa.Drc.Data.QuantumAQ
{
  /// <summary>
  /// Sealed extension over MvvmCstPoolConfig; it holds no pool values of its own apart from custom
  /// wrappers and lookup maps, so any value change goes through Data.
  /// </summary>
  public sealed class MvvmExtCstPoolConfig : IMvvmPartialExtInterface, IDrcEditableObject, INotifyPropertyChanged, IDisposable
  {
    /// <summary>
    /// The record every wrapper property and editable-object member reads and writes; it is
    /// assigned only by the internal constructor.
    /// </summary>
    public MvvmCstPoolConfig Data { get; private set; }

    // Parent c'est un peu bizarre comme nom, mais c'est le nom qu'on utilise systématiquement... management parle souvent de parent, où se passe la modification,
    // par exemple quand on demande la création d'une version.
    public Object Parent { get; private set; }

    /// <summary>
    /// Per-instance custom wrappers, in creation order; it stays null until the first keyless
    /// AddCustomDW call. OnCopyTo pairs entries by index, so two instances must create their
    /// wrappers in the same order for copies to line up.
    /// </summary>
    private List<DrcBaseDataWrapper> m_CustomsDW = null;
    /// <summary>
    /// Custom wrappers keyed by staticKey and shared by every instance of this class. The first
    /// AddCustomDW call with a key creates the wrapper; later calls with that key get the same
    /// object, and the save, cancel and clear hooks of every instance act on it.
    /// </summary>
    private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW = null;

    /// <summary>
    /// Construct extension
    /// </summary>
    private void ConstructExt()
    {
      // The result is discarded; the call makes sure the static input maps are filled, because
      // GetHaIdFromInputId runs FillInputDictionnaries while its map is empty.
      GetHaIdFromInputId((TfInputID)0);
      // Builds the lane maps from the current Lanes; through CheckLanes this can reset the pool to
      // ten lanes numbered 0 to 9 when duplicates are found.
      UpdateDictionaries();

      // This instance's change handlers are attached only by RegisterMyDrcMessages, which cannot
      // have run yet, so these defaults do not reach TimerActionAccess from here.
      StartContactCfg.Value = 2;
      St1Left.Value = true;
      St2Left.Value = true;
    }

    /// <summary>
    /// Creates a custom wrapper from an initial and a default value. With no staticKey a new
    /// wrapper is appended to m_CustomsDW on every call; with a key, an existing shared wrapper is
    /// returned as is and the passed values are ignored.
    /// </summary>
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
    {
      CustomDataWrapper<FieldT> dw;

      if (staticKey == null)
      {
        if (m_CustomsDW == null)
        {
          m_CustomsDW = new List<DrcBaseDataWrapper>();
        }

        dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
        m_CustomsDW.Add(dw);
      }
      else
      {
        if (m_SharedCustomsDW == null)
        {
          m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
        }

        DrcBaseDataWrapper exsiting;

        if (!(m_SharedCustomsDW.TryGetValue(staticKey, out exsiting)))
        {
          dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
          m_SharedCustomsDW.TryAdd(staticKey, dw);
        }
        else
        {
          // The cast requires that every caller using one key asks for the same FieldT; a
          // different FieldT raises InvalidCastException here.
          dw = (CustomDataWrapper<FieldT>)exsiting;
        }
      }

      return dw;
    }

    /// <summary>
    /// Same get-or-create rules as the overload above, but the new wrapper is built around
    /// linkedEnumStorage instead of an initial value.
    /// </summary>
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
    {
      CustomDataWrapper<FieldT> dw;

      if (staticKey == null)
      {
        if (m_CustomsDW == null)
        {
          m_CustomsDW = new List<DrcBaseDataWrapper>();
        }

        dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
        m_CustomsDW.Add(dw);
      }
      else
      {
        if (m_SharedCustomsDW == null)
        {
          m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();
        }

        DrcBaseDataWrapper exsiting;

        if (!(m_SharedCustomsDW.TryGetValue(staticKey, out exsiting)))
        {
          dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
          m_SharedCustomsDW.TryAdd(staticKey, dw);
        }
        else
        {
          dw = (CustomDataWrapper<FieldT>)exsiting;
        }
      }

      return dw;
    }

    //Map to get the lane in function of the module
    readonly Dictionary<int, int> m_LeftModulesToLanes = new Dictionary<int, int>();
    /// <summary>
    /// These maps are cleared and refilled together by UpdateDictionaries from Lanes; module and
    /// lane keys come from each lane's stored IDs, and a position is the lane's index in Lanes.
    /// </summary>
    readonly Dictionary<int, int> m_RightModulesToLanes = new Dictionary<int, int>();
    readonly Dictionary<int, int> m_LanesToLeftModules = new Dictionary<int, int>();
    readonly Dictionary<int, int> m_LanesToRightModules = new Dictionary<int, int>();
    //Map to get position of lane in function of lane
    readonly Dictionary<int, int> m_LanesToPosition = new Dictionary<int, int>();
    //Map to get lane in function of position of left or right lane
    readonly Dictionary<int, int> m_LeftPositionToLanes = new Dictionary<int, int>();
    /// <summary>
    /// Filled with exactly the same index-to-lane pairs as m_LeftPositionToLanes, so both sides
    /// report the same position for a lane.
    /// </summary>
    readonly Dictionary<int, int> m_RightPositionToLanes = new Dictionary<int, int>();

    #region private Constructor

    /// <summary>
    /// Leaves Data and Parent null and skips ConstructExt, so forwarding members would throw
    /// NullReferenceException on an instance built this way.
    /// </summary>
    private MvvmExtCstPoolConfig() { }

    #endregion

    #region Constructors

    /// <summary>
    /// Data must be set before ConstructExt, which reads Lanes and several wrapper properties
    /// through it.
    /// </summary>
    internal MvvmExtCstPoolConfig(MvvmCstPoolConfig data, Object parent)
    {
      Data = data;
      Parent = parent;
      ConstructExt();
    }

    #endregion

    #region Wrapper properties

    /// <summary>
    /// Wanted lane count; when handlers are registered, OnNbLanesChanged adds or removes lanes
    /// until Lanes.Count equals it.
    /// </summary>
    public DrcSimpleDataWrapper<Int32> NbLanes => Data.NbLanes;

    public DrcSimpleDataWrapper<Int32> PoolLength => Data.PoolLength;

    /// <summary>
    /// The extension is stored on Data's map itself, so repeated reads return one object, created
    /// with this instance as its owner on the first read.
    /// </summary>
    public MvvmExtCstPoolConfigOneLaneObsMapBin Lanes
    {
      get
      {
        DrcMvvmObsMap<UInt64, Id2sCstPoolConfigOneLane, MvvmCstPoolConfigOneLane> tmpMap = Data.Lanes;

        if (tmpMap.m_PartialExt == null)
        {
          tmpMap.m_PartialExt = new MvvmExtCstPoolConfigOneLaneObsMapBin(tmpMap, this);
        }

        return tmpMap.m_PartialExt as MvvmExtCstPoolConfigOneLaneObsMapBin;
      }
    }

    /// <summary>
    /// Indexes 0 to 4 of this map hold the TP, PF, B1, B2 and B3 flags, as read by the Is* methods
    /// and GetContactsList; the extension is created once and kept on Data's map.
    /// </summary>
    public MvvmExtCstOneContactObsMapBin LeftContacts
    {
      get
      {
        DrcMvvmObsMap<UInt64, Id2sCstOneContact, MvvmCstOneContact> tmpMap = Data.LeftContacts;

        if (tmpMap.m_PartialExt == null)
        {
          tmpMap.m_PartialExt = new MvvmExtCstOneContactObsMapBin(tmpMap, this);
        }

        return tmpMap.m_PartialExt as MvvmExtCstOneContactObsMapBin;
      }
    }
    /// <summary>
    /// Right-side counterpart of LeftContacts with the same 0 to 4 index layout and the same lazy
    /// creation.
    /// </summary>
    public MvvmExtCstOneContactObsMapBin RightContacts
    {
      get
      {
        DrcMvvmObsMap<UInt64, Id2sCstOneContact, MvvmCstOneContact> tmpMap = Data.RightContacts;

        if (tmpMap.m_PartialExt == null)
        {
          tmpMap.m_PartialExt = new MvvmExtCstOneContactObsMapBin(tmpMap, this);
        }

        return tmpMap.m_PartialExt as MvvmExtCstOneContactObsMapBin;
      }
    }

    /// <summary>
    /// Harness assignment flags; while handlers are registered, OnHandleHarnessSelection keeps each
    /// harness on at most one side and each side with at most one harness.
    /// </summary>
    public DrcSimpleDataWrapper<Boolean> Ha1Left => Data.Ha1Left;

    public DrcSimpleDataWrapper<Boolean> Ha2Left => Data.Ha2Left;

    public DrcSimpleDataWrapper<Boolean> Ha1Right => Data.Ha1Right;

    public DrcSimpleDataWrapper<Boolean> Ha2Right => Data.Ha2Right;

    /// <summary>
    /// Start flags; GetHaSide falls back to the left ones when the requested harness ID is neither
    /// HA1 nor HA2.
    /// </summary>
    public DrcSimpleDataWrapper<Boolean> St1Left => Data.St1Left;

    public DrcSimpleDataWrapper<Boolean> St2Left => Data.St2Left;

    public DrcSimpleDataWrapper<Boolean> St1Right => Data.St1Right;

    public DrcSimpleDataWrapper<Boolean> St2Right => Data.St2Right;

    /// <summary>
    /// Read as a ContactCfg by GetStartContactConfig; each change of Value reinitialises IO when
    /// handlers are registered.
    /// </summary>
    public DrcSimpleDataWrapper<Int32> StartContactCfg => Data.StartContactCfg;

    /// <summary>
    /// May hold values outside StartFinishPlaceEnum's handled cases; read it through
    /// GetStartFinishPlace, which maps those to AllFinishesLeft.
    /// </summary>
    public DrcSimpleDataWrapper<Int32> StartFinishPlace => Data.StartFinishPlace;

    /// <summary>
    /// A change of Value triggers TimerActionAccess.Instance.SetSamplingRate while handlers are
    /// registered.
    /// </summary>
    public DrcSimpleDataWrapper<Int32> SamplingRate => Data.SamplingRate;

    #endregion

    #region Given methods

    /// <summary>
    /// These four hooks are empty; OnSave, OnCancel, OnClear and OnCopyTo call them last, after the
    /// custom wrappers are handled.
    /// </summary>
    private void SaveExt()
    {
    }

    private void CancelExt()
    {
    }

    private void ClearExt()
    {
    }

    private void CopyToExt(MvvmExtCstPoolConfig destination)
    {
    }

    #endregion

    #region IMvvmPartialExtInterface implementation

    /// <summary>
    /// Saves each custom wrapper with the CurrentOperation flag, keyless ones first, then shared
    /// ones; shared wrappers are saved again by every other instance's OnSave.
    /// </summary>
    public void OnSave()
    {
      if (m_CustomsDW != null)
      {
        foreach (DrcBaseDataWrapper item in m_CustomsDW)
        {
          item.Save(DrcCommitFlags.CurrentOperation);
        }
      }

      if (m_SharedCustomsDW != null)
      {
        foreach (DrcBaseDataWrapper item in m_SharedCustomsDW.Values)
        {
          item.Save(DrcCommitFlags.CurrentOperation);
        }
      }

      SaveExt();
    }

    /// <summary>
    /// OnSaved and OnCommit do nothing for this extension.
    /// </summary>
    public void OnSaved()
    {
    }

    public void OnCommit()
    {
    }

    public void OnCancel()
    {
      // Cancels each custom wrapper with true, keyless ones first and then the shared ones.
      if (m_CustomsDW != null)
      {
        foreach (DrcBaseDataWrapper item in m_CustomsDW)
        {
          item.Cancel(true);
        }
      }

      if (m_SharedCustomsDW != null)
      {
        foreach (DrcBaseDataWrapper item in m_SharedCustomsDW.Values)
        {
          item.Cancel(true);
        }
      }

      CancelExt();
    }

    /// <summary>
    /// Clears each custom wrapper, including the shared ones seen by all other instances.
    /// </summary>
    public void OnClear()
    {
      if (m_CustomsDW != null)
      {
        foreach (DrcBaseDataWrapper item in m_CustomsDW)
        {
          item.Clear();
        }
      }

      if (m_SharedCustomsDW != null)
      {
        foreach (DrcBaseDataWrapper item in m_SharedCustomsDW.Values)
        {
          item.Clear();
        }
      }

      ClearExt();
    }

    /// <summary>
    /// Does nothing unless dest is an MvvmExtCstPoolConfig. Keyless wrappers are copied pairwise by
    /// index only when both lists exist and have the same count; otherwise none are copied. Shared
    /// wrappers are the same objects on both sides, so they are not copied.
    /// </summary>
    public void OnCopyTo(IMvvmPartialExtInterface dest)
    {
      MvvmExtCstPoolConfig destination = dest as MvvmExtCstPoolConfig;

      if (destination != null)
      {
        if (m_CustomsDW != null
         && destination.m_CustomsDW != null
         && (m_CustomsDW.Count == destination.m_CustomsDW.Count)
        )
        {
          for (int i = 0; i < m_CustomsDW.Count; i++)
          {
            m_CustomsDW[i].CopyTo(destination.m_CustomsDW[i]);
          }
        }

        CopyToExt(destination);
      }
    }

    public void OnRemove()
    {
    }

    public void OnDispose()
    {
    }

    #region INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged with the given args on this wrapper, not on Data.
    /// </summary>
    public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, args);
      }
    }

    /// <summary>
    /// True only while at least one handler is attached to PropertyChanged.
    /// </summary>
    public Boolean NeedsNotifyPropertyChange => PropertyChanged != null;

    #endregion

    #region INotifyCollectionChanged

    public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
    {
    }

    #endregion

    public void OnCollectionChange()
    {
    }

    /// <summary>
    /// Forwards to Data; OnCreateItem below does nothing.
    /// </summary>
    public IMvvmObjectInfo ObjectInfo => Data.ObjectInfo;
    public void OnCreateItem(IMvvmObjectInfo objectInfo)
    {
    }

    #endregion // IMvvmPartialExtInterface implementation

    public int ExtVersion => 5;
    #region IDrcEditableObject implementation

    /// <summary>
    /// This member and the IDrcEditableObject members that follow pass straight through to Data
    /// with the same arguments and add no logic.
    /// </summary>
    public void Cancel(Boolean useLocalValue = true)
    {
      Data.Cancel(useLocalValue);
    }

    public Boolean IsDirty
    {
      get
      {
        return Data.IsDirty;
      }

      set
      {
        Data.IsDirty = value;
      }
    }

    public Boolean IsDrcNotificationActive
    {
      get
      {
        return Data.IsDrcNotificationActive;
      }

      set
      {
        Data.IsDrcNotificationActive = value;
      }
    }
    public String MemberName
    {
      get { return Data.MemberName; }
    }
    public Boolean IsLocal
    {
      get { return Data.IsLocal; }
    }

    public Boolean IsMvvmNotificationActive
    {
      get
      {
        return Data.IsMvvmNotificationActive;
      }

      set
      {
        Data.IsMvvmNotificationActive = value;
      }
    }

    public Boolean IsNotValidIfMaxVal
    {
      get
      {
        return Data.IsNotValidIfMaxVal;
      }

      set
      {
        Data.IsNotValidIfMaxVal = value;
      }
    }

    public Boolean IsNotValidIfMinVal
    {
      get
      {
        return Data.IsNotValidIfMinVal;
      }

      set
      {
        Data.IsNotValidIfMinVal = value;
      }
    }

    public Boolean IsReadOnly
    {
      get
      {
        return Data.IsReadOnly;
      }

      set
      {
        Data.IsReadOnly = value;
      }
    }

    public void Parse(String s, StPrecision stTimePrecision = StPrecision.Seconds)
    {
      Data.Parse(s, stTimePrecision);
    }

    public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Operation)
    {
      Data.Save(autoCommit);
    }

    public void SaveAsXml(String csFullPath)
    {
      Data.SaveAsXml(csFullPath);
    }

    public void Commit(DrcCommitFlags flags = DrcCommitFlags.Data)
    {
      Data.Commit(flags);
    }

    public void SetDrcDataMode(Nullable<DrcDataMode> dataMode, Nullable<Boolean> enableMvvmNotification = null, Nullable<Boolean> enableDrcNotification = null, Nullable<Boolean> enableAutomaticCommit = null)
    {
      Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
    }

    public String ToString(String format, IFormatProvider formatProvider)
    {
      return Data.ToString(format, formatProvider);
    }

    public Boolean TryParse(String s, StPrecision stTimePrecision = StPrecision.Seconds)
    {
      return Data.TryParse(s, stTimePrecision);
    }

    #endregion // IDrcEditableObject implementation

    #region DrcBaseDataWrapper methods

    /// <summary>
    /// Copies the whole record through Data.CopyTo; CopyTo2 instead copies field by field through
    /// the wrappers.
    /// </summary>
    public void CopyTo(MvvmExtCstPoolConfig destination)
    {
      Data.CopyTo(destination.Data);
    }

    public void Clear()
    {
      Data.Clear();
    }

    public void ResetData()
    {
      Data.ResetData();
    }

    public void ResetUI()
    {
      Data.ResetUI();
    }

    public ADrcContext DataContext
    {
      get
      {
        return Data.DataContext;
      }

      set
      {
        Data.DataContext = value;
      }
    }

    /// <summary>
    /// Disposes Data only; handlers attached by RegisterMyDrcMessages stay attached until
    /// RegisterMyDrcMessages(false) is called.
    /// </summary>
    public void Dispose()
    {
      Data.Dispose();
    }

    #endregion

    #region Properties changed detection

    void OnSamplingRateChanged(object sender, PropertyChangedEventArgs a)
    {
      // Wrappers raise PropertyChanged under several names; only a change reported as "Value" is
      // acted on.
      if (a.PropertyName != "Value") return;

      TimerActionAccess.Instance.SetSamplingRate();
    }

    /// <summary>
    /// Grows or shrinks Lanes one step per loop pass until it matches NbLanes. Removal takes key
    /// Count - 1, so lane keys are expected to run 0 to Count - 1. Reading Lanes at key Count
    /// yields the lane to add, which gets the first free lane number and module IDs. Example: lanes
    /// 1 to 8 with modules 1 to 8, NbLanes set to 10, gives new lanes 0 and then 9.
    /// </summary>
    void OnNbLanesChanged(object sed, PropertyChangedEventArgs a)
    {
      if (a.PropertyName != "Value") return;

      //Modifying the number of Lanes:
      while (NbLanes.Value != Lanes.Count)
      {
        //If we need to remove a lane:
        if (Lanes.Count > NbLanes.Value)
          Lanes.Remove((UInt64)(Lanes.Count - 1));
        //If we need to add a lane:
        else
        {
          MvvmExtCstPoolConfigOneLane myLane = Lanes[(UInt32)Lanes.Count];
          myLane.m_LaneID.Value = DetermineNewValue(HASide.None);
          myLane.m_LeftModuleID.Value = DetermineNewValue(HASide.Left);
          myLane.m_RightModuleID.Value = DetermineNewValue(HASide.Right);
        }

        // DetermineNewValue can return 12, while FillInputDictionnaries only produces modules 0 to
        // 11. Example: SetTenLanes(3) gives modules 3 to 12; growing to 12 lanes adds 0 and 1,
        // then module 12 is present, so left IDs are rewritten 0 to 11 in enumeration order. The
        // check runs inside the loop, on every pass where the count is 12.
        if (Lanes.Count() == 12)
        {
          if (Lanes.FirstOrDefault(x => x.m_LeftModuleID.Value == 12) != null)
          {
            int cmpt2 = 0;

            foreach (var item in Lanes)
            {
              item.m_LeftModuleID.Value = cmpt2++;
            }
          }

          if (Lanes.FirstOrDefault(x => x.m_RightModuleID.Value == 12) != null)
          {
            int cmpt2 = 0;

            foreach (var item in Lanes)
            {
              item.m_RightModuleID.Value = cmpt2++;
            }
          }
        }
      }

      // Rebuilds the lane maps once, after the count matches.
      UpdateDictionaries();
    }

    #region Harness detection

    /// <summary>
    /// These four handlers only bind a side and harness to the shared handler below.
    /// </summary>
    void OnHandleHarnessSelectionL1(object sender, PropertyChangedEventArgs a)
    {
      OnHandleHarnessSelection(HASide.Left, HAId.HA1, a);
    }
    void OnHandleHarnessSelectionL2(object sender, PropertyChangedEventArgs a)
    {
      OnHandleHarnessSelection(HASide.Left, HAId.HA2, a);
    }
    void OnHandleHarnessSelectionR1(object sender, PropertyChangedEventArgs a)
    {
      OnHandleHarnessSelection(HASide.Right, HAId.HA1, a);
    }
    void OnHandleHarnessSelectionR2(object sender, PropertyChangedEventArgs a)
    {
      OnHandleHarnessSelection(HASide.Right, HAId.HA2, a);
    }

    /// <summary>
    /// Gérer la désactivation de la harnais qui serait déjà activé de l'autre côté.
    /// For instance, HA 2 Left/Right will clean HA1 Left/Right if needed, HA1L/R will clean HA2.L/R as needed.
    /// Side = L/R, will clean opposite side.
    /// </summary>
    /// <param name="side"></param>
    /// <param name="id"></param>
    /// <param name="a"></param>
    void OnHandleHarnessSelection(HASide side, HAId id, PropertyChangedEventArgs a)
    {
      // Enabling a harness clears the same harness on the other side and the other harness on the
      // same side. Example: Ha1Left set true while Ha1Right and Ha2Left are true clears both; each
      // cleared flag re-enters its own handler, which finds it false and changes nothing but still
      // calls InitIO, so InitIO runs three times here.
      if (a.PropertyName != "Value") return;

      switch (side)
      {
        case HASide.Left:
          {
            if (id == HAId.HA1)
            {
              if (Ha1Left.Value && Ha1Right.Value) Ha1Right.Value = false;
              if (Ha1Left.Value && Ha2Left.Value) Ha2Left.Value = false;
            }
            else
            {
              if (Ha2Left.Value && Ha2Right.Value) Ha2Right.Value = false;
              if (Ha2Left.Value && Ha1Left.Value) Ha1Left.Value = false;
            }
          }
          break;
        case HASide.Right:
          {
            if (id == HAId.HA1)
            {
              if (Ha1Right.Value && Ha1Left.Value) Ha1Left.Value = false;
              if (Ha1Right.Value && Ha2Right.Value) Ha2Right.Value = false;
            }
            else
            {
              if (Ha2Right.Value && Ha2Left.Value) Ha2Left.Value = false;
              if (Ha2Right.Value && Ha1Right.Value) Ha1Right.Value = false;
            }
          }
          break;
        default:
          break;
      }

      // Runs after every Value change, including when a flag is switched off.
      TimerActionAccess.Instance.InitIO();
    }
    #endregion

    void OnStartContactCfgChanged(object sender, PropertyChangedEventArgs a)
    {
      // Same "Value" filter as the other handlers; any start configuration change reinitialises
      // IO.
      if (a.PropertyName != "Value") return;

      TimerActionAccess.Instance.InitIO();
    }

    //Linked data got updates !
    void OnQuantumHarnessStatusUpdated(long cmd, long par, Object data, Object sender)
    {
      // Logs the call, then passes only cmd on; par, data and sender are not read.
      AQDebugAccess.Instance.DebugMessage(DebugCategory.HarnessStatus, "On Message" + GetType()
    + " " + MethodBase.GetCurrentMethod().Name);

      // Each lane reacts to the harness status update on its own.
      foreach (MvvmExtCstPoolConfigOneLane item in Lanes)
      {
        item.HarnessStatusUpdated(cmd);
      }
    }

    #endregion

    #region Management of registered Drc messages

    /// <summary>
    /// The delegates are kept so that unregistering removes the exact instances that were added.
    /// </summary>
    private PropertyChangedEventHandler m_ChangedHa1L { get; set; }
    private PropertyChangedEventHandler m_ChangedHa2L { get; set; }
    private PropertyChangedEventHandler m_ChangedHa1R { get; set; }
    private PropertyChangedEventHandler m_ChangedHa2R { get; set; }
    private PropertyChangedEventHandler m_NbLanesChanged { get; set; }
    private PropertyChangedEventHandler m_SamplingRateChanged { get; set; }
    private PropertyChangedEventHandler m_StartFinishPlaceChanged { get; set; }
    private PropertyChangedEventHandler m_StartContactCfgChanged { get; set; }

    /// <summary>
    /// m_MyDrcMessageList doubles as the registered flag: a second register, or an unregister while
    /// not registered, returns at once. Registering creates the list, registers the harness status
    /// message and attaches the property handlers; unregistering detaches them and then drops the
    /// list so the next register starts fresh.
    /// </summary>
    public void RegisterMyDrcMessages(Boolean fRegister)
    {
      if (fRegister && m_MyDrcMessageList != null) return;
      if (!fRegister && m_MyDrcMessageList == null) return;

      if (m_MyDrcMessageList == null) m_MyDrcMessageList = new AQDrcMessageList();

      // The same call registers or unregisters the harness status message depending on fRegister.
      m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QUANTUM_HARNESS_STATUS_UPDATED.ToString(), new StNetTask(OnQuantumHarnessStatusUpdated));

      if (fRegister)
      {
        m_ChangedHa1L = new PropertyChangedEventHandler(OnHandleHarnessSelectionL1);
        m_ChangedHa2L = new PropertyChangedEventHandler(OnHandleHarnessSelectionL2);
        m_ChangedHa1R = new PropertyChangedEventHandler(OnHandleHarnessSelectionR1);
        m_ChangedHa2R = new PropertyChangedEventHandler(OnHandleHarnessSelectionR2);
        Ha1Left.PropertyChanged += m_ChangedHa1L;
        Ha2Left.PropertyChanged += m_ChangedHa2L;
        Ha1Right.PropertyChanged += m_ChangedHa1R;
        Ha2Right.PropertyChanged += m_ChangedHa2R;
        m_NbLanesChanged = new PropertyChangedEventHandler(OnNbLanesChanged);
        m_SamplingRateChanged = new PropertyChangedEventHandler(OnSamplingRateChanged);
        m_StartContactCfgChanged = new PropertyChangedEventHandler(OnStartContactCfgChanged);
        NbLanes.PropertyChanged += m_NbLanesChanged;
        SamplingRate.PropertyChanged += m_SamplingRateChanged;
        StartFinishPlace.PropertyChanged += m_StartFinishPlaceChanged;
        StartContactCfg.PropertyChanged += m_StartContactCfgChanged;
      }
      else
      {
        Ha1Left.PropertyChanged -= m_ChangedHa1L;
        Ha2Left.PropertyChanged -= m_ChangedHa2L;
        Ha1Right.PropertyChanged -= m_ChangedHa1R;
        Ha2Right.PropertyChanged -= m_ChangedHa2R;
        NbLanes.PropertyChanged -= m_NbLanesChanged;
        SamplingRate.PropertyChanged -= m_SamplingRateChanged;
        StartFinishPlace.PropertyChanged -= m_StartFinishPlaceChanged;
        StartContactCfg.PropertyChanged -= m_StartContactCfgChanged;
      }

      if (!fRegister)
      {
        m_MyDrcMessageList = null;
      }
    }

    /// <summary>
    /// Null while not registered, non-null while registered.
    /// </summary>
    private AQDrcMessageList m_MyDrcMessageList = null;
    #endregion

    #region CopyTo + standard setter methods
    //If To is changed, QuantumCfgChanged() function of Qupc  must be changed too
    public void CopyTo2(MvvmExtCstPoolConfig destination)
    {
      // Setting NbLanes first lets the destination's own OnNbLanesChanged resize its Lanes, when
      // registered, before the lane copy runs.
      destination.NbLanes.Value = NbLanes.Value;

      try
      {
        // A failure while copying lanes is shown in a message box and the remaining fields are
        // still copied.
        Lanes.CopyTo(destination.Lanes);
      }
      catch (Exception ex)
      {
        ServiceProvider.Instance.Resolve<IMessageBoxService>().ShowError(ex.Message);
      }

      destination.PoolLength.Value = PoolLength.Value;

      // Contacts are copied at the five fixed indexes 0 to 4, so both maps must hold those keys.
      destination.LeftContacts[0].m_Contact.Value = LeftContacts[0].m_Contact.Value;
      destination.LeftContacts[1].m_Contact.Value = LeftContacts[1].m_Contact.Value;
      destination.LeftContacts[2].m_Contact.Value = LeftContacts[2].m_Contact.Value;
      destination.LeftContacts[3].m_Contact.Value = LeftContacts[3].m_Contact.Value;
      destination.LeftContacts[4].m_Contact.Value = LeftContacts[4].m_Contact.Value;

      destination.RightContacts[0].m_Contact.Value = RightContacts[0].m_Contact.Value;
      destination.RightContacts[1].m_Contact.Value = RightContacts[1].m_Contact.Value;
      destination.RightContacts[2].m_Contact.Value = RightContacts[2].m_Contact.Value;
      destination.RightContacts[3].m_Contact.Value = RightContacts[3].m_Contact.Value;
      destination.RightContacts[4].m_Contact.Value = RightContacts[4].m_Contact.Value;

      destination.Ha1Left.Value = Ha1Left.Value;
      destination.Ha1Right.Value = Ha1Right.Value;
      destination.Ha2Left.Value = Ha2Left.Value;
      destination.Ha2Right.Value = Ha2Right.Value;
      destination.St1Left.Value = St1Left.Value;
      destination.St2Left.Value = St2Left.Value;

      destination.StartContactCfg.Value = StartContactCfg.Value;
      // Copies the normalised value, so an unhandled source value arrives as AllFinishesLeft.
      destination.StartFinishPlace.Value = (int)GetStartFinishPlace();
      destination.SamplingRate.Value = SamplingRate.Value;
    }

    /// <summary>
    /// Génération d'une pool avec 10 couloirs côte à coté, éventuellement décalé en numérotation
    /// </summary>
    /// <param name="firstLane"></param>
    public void SetTenLanes(int firstLane)
    {
      // Rebuilds ten lanes with lane and module numbers firstLane + i; firstLane 1 gives 1 to 10
      // on both sides.
      Lanes.Clear();
      for (int i = 0; i < 10; i++)
      {
        MvvmExtCstPoolConfigOneLane myLane = Lanes[(UInt32)Lanes.Count];
        myLane.m_LaneID.Value = firstLane + i;
        myLane.m_LeftModuleID.Value = firstLane + i;
        myLane.m_RightModuleID.Value = firstLane + i;
      }
      // Unlike SetEightLanes, the new lanes are saved with the Operation flag before the count is
      // updated.
      Lanes.Save(DrcCommitFlags.Operation);
      SetNewNumberOfLanes(10);
    }

    /// <summary>
    /// Génération d'une configuration 8 couloirs : 1-8 Lanes and Modules
    /// </summary>
    public void SetEightLanes()
    {
      // Rebuilds eight lanes numbered 1 to 8, with left and right module IDs equal to the lane
      // number.
      Lanes.Clear();
      for (int i = 1; i < 9; i++)
      {
        MvvmExtCstPoolConfigOneLane myLane = Lanes[(UInt32)Lanes.Count];
        myLane.m_LaneID.Value = i;
        myLane.m_LeftModuleID.Value = i;
        myLane.m_RightModuleID.Value = i;
      }
      SetNewNumberOfLanes(8);
    }

    public void SetEightLanesOnTen()
    {
      // Builds the same eight lanes 1 to 8 as SetEightLanes.
      Lanes.Clear();
      for (int i = 1; i < 9; i++)
      {
        MvvmExtCstPoolConfigOneLane myLane = Lanes[(UInt32)Lanes.Count];
        myLane.m_LaneID.Value = i;
        myLane.m_LeftModuleID.Value = i;
        myLane.m_RightModuleID.Value = i;
      }
      SetNewNumberOfLanes(8);
    }

    private void CheckLanes()
    {
      // Compares each pair of lanes once and stops at the first repeated lane ID, left module or
      // right module. A duplicate resets the pool with SetTenLanes(0); that path calls
      // UpdateDictionaries, which runs CheckLanes again and now finds the distinct values 0 to 9.
      bool fDuplicateFound = false;

      for (int i = 0; i < Lanes.Count && !fDuplicateFound; i++)
      {
        for (int k = i + 1; k < Lanes.Count && !fDuplicateFound; k++)
        {
          MvvmExtCstPoolConfigOneLane lane1 = Lanes[(UInt64)i];
          MvvmExtCstPoolConfigOneLane lane2 = Lanes[(UInt64)k];
          if (lane1.m_LaneID.Value == lane2.m_LaneID.Value) fDuplicateFound = true;
          if (lane1.m_LeftModuleID.Value == lane2.m_LeftModuleID.Value) fDuplicateFound = true;
          if (lane1.m_RightModuleID.Value == lane2.m_RightModuleID.Value) fDuplicateFound = true;
        }
      }

      if (fDuplicateFound)
      {
        SetTenLanes(0);
      }

    }
    #endregion

    #region External getters/setters
    public int GetTotalNumberOfLanes()
    {
      // Returns the configured count, not Lanes.Count; the two differ while handlers are not
      // registered.
      return NbLanes.Value;
    }

    public ContactCfg GetStartContactConfig()
    {
      return (ContactCfg)StartContactCfg.Value;
    }

    /// <summary>
    /// Return Pool Length, force with 50 m if ==0
    /// </summary>
    /// <returns></returns>
    public int GetPoolLength()
    {
      // Reading a zero length writes 50 back into PoolLength, so this getter can change the
      // record.
      if (PoolLength.Value == 0)
        PoolLength.Value = 50;
      return PoolLength.Value;
    }

    /// <summary>
    /// Transformation en une distance réelle de parcours correcte pour x tours de Valeur Start->Finish
    /// </summary>
    /// <param name="lap"></param>
    /// <returns></returns>
    public int GetDistanceFromLap(int lap)
    {
      // The lap count is multiplied by the pool length, doubled when only one side has a harness.
      // Example: 50 m with one harness and 4 laps gives 4 * 100 = 400.
      int lengthForCfg = GetPoolLength();

      if (IsOneHarnessCfg)
      {
        lengthForCfg *= 2;
      }

      // Transformation en une distance réelle de parcours correcte
      lap *= lengthForCfg;
      return lap;
    }

    public int GetNbBx(HASide side)
    {
      // Counts which of B1, B2 and B3 are set on the side, from 0 to 3; a side other than Left or
      // Right gives 0.
      int nb = 0;

      if (IsB1(side))
      {
        nb++;
      }

      if (IsB2(side))
      {
        nb++;
      }

      if (IsB3(side))
      {
        nb++;
      }

      return nb;
    }

    /// <summary>
    /// IsB1, IsB2, IsB3, IsPF and IsTP read contact indexes 2, 3, 4, 1 and 0 of the side's map; any
    /// side other than Left or Right returns false.
    /// </summary>
    public Boolean IsB1(HASide side)
    {
      if (side == HASide.Left)
      {
        return LeftContacts[2].m_Contact.Value;
      }
      return side == HASide.Right ? RightContacts[2].m_Contact.Value : false;
    }

    public Boolean IsB2(HASide side)
    {
      if (side == HASide.Left)
      {
        return LeftContacts[3].m_Contact.Value;
      }
      return side == HASide.Right ? RightContacts[3].m_Contact.Value : false;
    }

    public Boolean IsB3(HASide side)
    {
      if (side == HASide.Left)
      {
        return LeftContacts[4].m_Contact.Value;
      }
      return side == HASide.Right ? RightContacts[4].m_Contact.Value : false;
    }

    public Boolean IsPF(HASide side)
    {
      if (side == HASide.Left)
      {
        return LeftContacts[1].m_Contact.Value;
      }
      return side == HASide.Right ? RightContacts[1].m_Contact.Value : false;
    }

    public Boolean IsTP(HASide side)
    {
      if (side == HASide.Left)
      {
        return LeftContacts[0].m_Contact.Value;
      }

      return side == HASide.Right ? RightContacts[0].m_Contact.Value : false;
    }

    public Boolean IsOneHarnessCfg
    {
      get
      {
        // True when at least one side has no harness, including when neither side has one.
        return (!Ha1Left.Value && !Ha2Left.Value) || (!Ha1Right.Value && !Ha2Right.Value);
      }
    }

    public HASide OneHarnessCfgSide
    {
      get
      {
        // The left side is checked first, so with no harness on either side this returns Right.
        if (!Ha1Left.Value && !Ha2Left.Value)
          return HASide.Right;
        if (!Ha1Right.Value && !Ha2Right.Value)
          return HASide.Left;
        return HASide.None;
      }
    }

    public Boolean IsStart(TfInputID input)
    {
      // Inputs 0 and 1 are the two start inputs, matching GetContact(TfInputID) and
      // GetStartInputID.
      return (input == (TfInputID)0 || input == (TfInputID)1);
    }

    public HAId GetHaId(HASide side)
    {
      // When both flags of a side are set, HA1 wins. Any side other than Left reads the right
      // flags.
      if (side == HASide.Left)
      {
        if (Ha1Left.Value) return HAId.HA1;
        if (Ha2Left.Value) return HAId.HA2;
        return HAId.None;
      }

      if (Ha1Right.Value) return HAId.HA1;

      if (Ha2Right.Value) return HAId.HA2;

      return HAId.None;
    }

    public HASide GetHaSide(HAId id)
    {
      // HA1 and HA2 check the left flag before the right one; any other ID falls back to the left
      // start flags and returns Left or None.
      if (id == HAId.HA1)
      {
        if (Ha1Left.Value)
          return HASide.Left;
        if (Ha1Right.Value)
          return HASide.Right;
        return HASide.None;
      }

      if (id == HAId.HA2)
      {
        if (Ha2Left.Value)
          return HASide.Left;
        if (Ha2Right.Value)
          return HASide.Right;
        return HASide.None;
      }

      return (St1Left.Value || St2Left.Value) ? HASide.Left : HASide.None;
    }

    public StartFinishPlaceEnum GetStartFinishPlace()
    {
      // Values outside the four handled cases become AllFinishesLeft; the stored value is left as
      // it is.
      StartFinishPlaceEnum result = (StartFinishPlaceEnum)StartFinishPlace.Value;

      switch (result)
      {
        case StartFinishPlaceEnum.AllFinishesLeft:
        case StartFinishPlaceEnum.AllFinishesRight:
        case StartFinishPlaceEnum.FinishesLeftAuto:
        case StartFinishPlaceEnum.OneHAFinishesLeftOtherRight:
          break;
        default:
          result = StartFinishPlaceEnum.AllFinishesLeft;
          break;
      }
      return result;
    }

    public List<Boolean> GetContactsList(HASide side)
    {
      // Returns the five flags in index order TP, PF, B1, B2, B3; any side other than Left reads
      // the right contacts.
      List<Boolean> results = new List<Boolean>();

      if (side == HASide.Left)
      {
        results.Add(LeftContacts[0].m_Contact.Value); //TP
        results.Add(LeftContacts[1].m_Contact.Value); //PF
        results.Add(LeftContacts[2].m_Contact.Value); //B1
        results.Add(LeftContacts[3].m_Contact.Value); //B2
        results.Add(LeftContacts[4].m_Contact.Value); //B3
      }
      else
      {
        results.Add(RightContacts[0].m_Contact.Value); //TP
        results.Add(RightContacts[1].m_Contact.Value); //PF
        results.Add(RightContacts[2].m_Contact.Value); //B1
        results.Add(RightContacts[3].m_Contact.Value); //B2
        results.Add(RightContacts[4].m_Contact.Value); //B3
      }

      return results;
    }
    #endregion

    #region Dictionaries and things
    /// <summary>
    /// Mise a jour des associations de modules et de couloirs.
    /// </summary>
    public void UpdateDictionaries()
    {
      // Runs first so duplicates are resolved by a reset before the maps are rebuilt from Lanes.
      CheckLanes();
      m_LeftModulesToLanes.Clear();
      m_RightModulesToLanes.Clear();
      m_LanesToRightModules.Clear();
      m_LanesToLeftModules.Clear();
      m_LanesToPosition.Clear();
      m_LeftPositionToLanes.Clear();
      m_RightPositionToLanes.Clear();

      for (int i = 0; i < Lanes.Count; i++)
      {
        int laneNb = Lanes[(UInt64)i].m_LaneID.Value;
        int lMod = Lanes[(UInt64)i].m_LeftModuleID.Value;
        int rMod = Lanes[(UInt64)i].m_RightModuleID.Value;
        // Each Add throws ArgumentException on a repeated key; the error is logged and the
        // remaining Adds for that lane are skipped, so that lane is only partly mapped.
        try
        {
          m_LeftModulesToLanes.Add(lMod, laneNb);
          m_RightModulesToLanes.Add(rMod, laneNb);
          m_LanesToRightModules.Add(laneNb, rMod);
          m_LanesToLeftModules.Add(laneNb, lMod);
          m_LeftPositionToLanes.Add(i, laneNb);
          m_RightPositionToLanes.Add(i, laneNb);
          m_LanesToPosition.Add(laneNb, i);
        }
        catch (Exception e)
        {
          DradeZa.Quantum.UILib.BaseView.Misc.LogException
            (GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
        }
      }
    }

    /// <summary>
    /// Returns the lane's index in Lanes, or -1 when absent; the maps are rebuilt first if empty.
    /// Example: lane IDs 3, 1, 2 give lane 1 the position 1.
    /// </summary>
    public int GetVisualPositionFromLaneNb(int laneNb)
    {
      if (m_LanesToPosition.Count == 0)
      {
        UpdateDictionaries();
      }

      int WantedLane;
      if (m_LanesToPosition.TryGetValue(laneNb, out WantedLane))
      {
        return WantedLane;
      }

      return -1;
    }

    /// <summary>
    /// Sorted dictionnary : Key = laneNb, Value = laneNb
    /// IndexOfKey(laneNb) gives position.
    /// </summary>
    /// <param name="laneNb"></param>
    /// <returns></returns>
    public int GetLogicalPositionFromLaneNb(int laneNb)
    {
      // Returns the rank of laneNb among all lane numbers, or -1 when absent. Example: lane IDs 3,
      // 1, 2 give lane 3 the logical position 2 but visual position 0. Unlike the other lookups,
      // this one does not rebuild empty maps.
      SortedList sortedDict = new SortedList();
      foreach (KeyValuePair<int, int> item in m_LanesToPosition)
      {
        sortedDict.Add(item.Key, item.Key);
      }
      return sortedDict.IndexOfKey(laneNb);
    }

    public int GetLaneNbFromPosition(HASide side, int position)
    {
      int WantedLane;
      bool fFound;
      // Both position maps hold the same pairs, so side only chooses which map is read; -1 when
      // the position is absent.
      if (side == HASide.Left)
      {
        if (m_LeftPositionToLanes.Count == 0)
        {
          UpdateDictionaries();
        }
        fFound = m_LeftPositionToLanes.TryGetValue(position, out WantedLane);
      }
      else
      {
        if (m_RightPositionToLanes.Count == 0)
        {
          UpdateDictionaries();
        }
        fFound = m_RightPositionToLanes.TryGetValue(position, out WantedLane);
      }

      if (fFound)
      {
        return WantedLane;
      }

      return -1;
    }

    public Contact GetContactFromIntInputId(int intInputId, Boolean tfTs)
    {
      if (tfTs)
      {
        // Enum.ToObject does no range check, so an int outside the named members still yields an
        // enum value, which GetContact then classifies, possibly as Invalid.
        TfTsInputID input = (TfTsInputID)Enum.ToObject(typeof(TfTsInputID), intInputId);
        return GetContact(input);
      }
      else
      {
        TfInputID input = (TfInputID)Enum.ToObject(typeof(TfInputID), intInputId);
        return GetContact(input);
      }
    }

    /// <summary>
    /// The input is mapped to a harness through the static tables, then to a side through the
    /// current harness flags. Example: TfInputID 20 gives module 0 and (HAId)1, the block
    /// GetAllInputIDsForContact returns for HA2.
    /// </summary>
    public HASide GetSideFromIntInputId(int intInputId, Boolean tfTs)
    {
      HAId haId;
      HASide side;

      if (tfTs)
      {
        TfTsInputID input = (TfTsInputID)Enum.ToObject(typeof(TfTsInputID), intInputId);
        haId = GetHaIdFromInputId(input);
        side = GetHaSide(haId);
      }
      else
      {
        TfInputID input = (TfInputID)Enum.ToObject(typeof(TfInputID), intInputId);
        haId = GetHaIdFromInputId(input);
        side = GetHaSide(haId);
      }

      return side;
    }

    /// <summary>
    /// Input to module and harness, harness to side, then module to lane in that side's map; -1
    /// when the module has no lane there. A harness on no side gives None, and the lookup then
    /// reads the right map.
    /// </summary>
    public int GetLaneFromIntInputId(int intInputId, Boolean tfTs)
    {
      ModuleID mod;
      HAId haId;
      HASide side;

      int lane;
      if (tfTs)
      {
        TfTsInputID input = (TfTsInputID)Enum.ToObject(typeof(TfTsInputID), intInputId);
        mod = GetModuleIdFromInputId(input);
        haId = GetHaIdFromInputId(input);
        side = GetHaSide(haId);
        lane = GetLaneNbFromModuleId(mod, side);
      }
      else
      {
        TfInputID input = (TfInputID)Enum.ToObject(typeof(TfInputID), intInputId);
        mod = GetModuleIdFromInputId(input);
        haId = GetHaIdFromInputId(input);
        side = GetHaSide(haId);
        lane = GetLaneNbFromModuleId(mod, side);
      }

      return lane;
    }


    /// <summary>
    /// Returns ModuleID.None when the lane has no module on that side; any side other than Left
    /// uses the right map.
    /// </summary>
    public ModuleID GetModuleIdFromLaneNb(int laneNb, HASide side)
    {
      int result;
      if (side == HASide.Left)
      {
        if (m_LanesToLeftModules.Count == 0)
        {
          UpdateDictionaries();
        }

        if (!m_LanesToLeftModules.TryGetValue(laneNb, out result))
          return ModuleID.None;
      }
      else
      {
        if (m_LanesToRightModules.Count == 0)
        {
          UpdateDictionaries();
        }

        if (!m_LanesToRightModules.TryGetValue(laneNb, out result))
          return ModuleID.None;
      }

      return (ModuleID)Enum.ToObject(typeof(ModuleID), result);
    }

    public int GetLaneNbFromModuleId(ModuleID mod, HASide side)
    {
      // Both maps are rebuilt if either is empty; -1 means the module has no lane on that side.
      if (m_LeftModulesToLanes.Count == 0 || m_RightModulesToLanes.Count == 0)
      {
        UpdateDictionaries();
      }

      int result;
      Boolean fOk;
      if (side == HASide.Left)
      {

        fOk = m_LeftModulesToLanes.TryGetValue((int)mod, out result);
      }
      else
      {
        fOk = m_RightModulesToLanes.TryGetValue((int)mod, out result);
      }

      if (fOk == false)
        return -1;
      return result;
    }

    public static Contact GetContact(Int32 inputId, Boolean fTFTS)
    {
      // The cast through Byte keeps only the low 8 bits, so 260 is read as input 4.
      return !fTFTS ? GetContact((TfInputID)(Byte)inputId) : GetContact((TfTsInputID)(Byte)inputId);
    }

    public static Contact GetContact(TfTsInputID extInputId)
    {
      // Blocks of 24 inputs: 0 to 23 Platform, 24 to 47 B1, 48 to 71 B2, 72 to 95 B3; anything
      // else is Invalid.
      if (extInputId >= (TfTsInputID)0 && extInputId <= (TfTsInputID)23)
        return Contact.Platform;
      if (extInputId >= (TfTsInputID)24 && extInputId <= (TfTsInputID)47)
        return Contact.B1;
      if (extInputId >= (TfTsInputID)48 && extInputId <= (TfTsInputID)71)
        return Contact.B2;
      if (extInputId >= (TfTsInputID)72 && extInputId <= (TfTsInputID)95)
        return Contact.B3;
      return Contact.Invalid;
    }

    public static Contact GetContact(TfInputID inputId)
    {
      // Inputs 0 and 1 are Start, 2 to 7 Invalid, 8 and above TouchPad.
      if (inputId <= (TfInputID)1)
        return Contact.Start;
      return inputId < (TfInputID)8 ? Contact.Invalid : Contact.TouchPad;
    }

    public static TfInputID GetStartInputID(StartId id)
    {
      // Any ID other than ST1 maps to input 1.
      return id == StartId.ST1 ? (TfInputID)0 : (TfInputID)1;
    }

    public static HAId GetHaIdFromInputId(int inputId, Boolean fTFTS)
    {
      return !fTFTS ? GetHaIdFromInputId((TfInputID)(Byte)inputId) : GetHaIdFromInputId((TfTsInputID)(Byte)inputId);
    }

    /// <summary>
    /// The map is filled on first use; an unknown input returns default(HAId) because TryGetValue's
    /// result is not checked.
    /// </summary>
    public static HAId GetHaIdFromInputId(TfTsInputID inputID)
    {
      if (m_ExtInputsToHaIdDictionary.Count == 0)
      {
        FillInputDictionnaries();
      }

      HAId result;
      m_ExtInputsToHaIdDictionary.TryGetValue(inputID, out result);
      return result;
    }

    public static HAId GetHaIdFromInputId(TfInputID inputID)
    {
      if (m_InputsToHaIdDictionary.Count == 0)
      {
        FillInputDictionnaries();
      }

      HAId result;
      m_InputsToHaIdDictionary.TryGetValue(inputID, out result);
      return result;
    }

    /// <summary>
    /// Key is ha * 10000 + m * 100 + c; harness 1, module 3, contact 2 gives 10302. A missing key
    /// returns default(TfTsInputID). The last parameter is never read; it gives this overload a
    /// different signature from the TfInputID one, since return type alone cannot tell them apart.
    /// </summary>
    public static TfTsInputID GetInputId(HAId ha, ModuleID m, Contact c, object Null)
    {
      if (m_ConcatToExtInputsDictionary.Count == 0)
      {
        FillInputDictionnaries();
      }

      TfTsInputID input;
      int key = ((int)ha * 10000) + ((int)m * 100) + (int)c;
      m_ConcatToExtInputsDictionary.TryGetValue(key, out input);
      return input;
    }

    public static TfInputID GetInputId(HAId ha, ModuleID m, Contact c)
    {
      if (m_ConcatToInputsDictionary.Count == 0)
      {
        FillInputDictionnaries();
      }

      TfInputID input;
      // FillInputDictionnaries builds these keys with a contact part of 0, so a lookup only
      // succeeds when (int)c is 0.
      int key = ((int)ha * 10000) + ((int)m * 100) + (int)c;
      m_ConcatToInputsDictionary.TryGetValue(key, out input);
      return input;
    }

    public static ModuleID GetModuleIdFromInputId(Int32 inputId, Boolean fTFTS)
    {
      // Unlike GetContact(Int32, Boolean), the true branch here is the TfTsInputID one.
      return fTFTS ? GetModuleIdFromInputId((TfTsInputID)(Byte)inputId) : GetModuleIdFromInputId((TfInputID)(Byte)inputId);
    }

    public static ModuleID GetModuleIdFromInputId(TfTsInputID extInputId)
    {
      if (m_ExtInputsToModulesDictionary.Count == 0)
      {
        FillInputDictionnaries();
      }

      ModuleID result;
      m_ExtInputsToModulesDictionary.TryGetValue(extInputId, out result);
      return result;
    }

    public static ModuleID GetModuleIdFromInputId(TfInputID inputId)
    {
      if (m_InputsToModulesDictionary.Count == 0)
      {
        FillInputDictionnaries();
      }

      ModuleID result;
      m_InputsToModulesDictionary.TryGetValue(inputId, out result);
      return result;
    }

    public static TfInputID[] GetAllInputIDsForContact(HAId haid, Contact contact)
    {
      List<TfInputID> newList = new List<TfInputID>();

      TfInputID startInput;
      int offset;

      // Start gives inputs 0 and 1; TouchPad gives 8 to 19, or 20 to 31 for HA2; any other contact
      // returns null.
      switch (contact)
      {
        case Contact.Start:
          startInput = (TfInputID)0;
          offset = 2;
          break;

        case Contact.TouchPad:
          startInput = (TfInputID)8;
          if (haid == HAId.HA2)
            startInput = (TfInputID)20;
          offset = 12;
          break;

        default:
          return null;
      }

      // The end is exclusive, so offset is the number of inputs returned.
      TfInputID endInput = (TfInputID)((byte)startInput + offset);

      for (TfInputID inputID = startInput; inputID < endInput; inputID = (TfInputID)((byte)inputID + 1))
      {
        newList.Add(inputID);
      }

      return newList.ToArray();
    }

    public static TfTsInputID[] GetAllTsInputIDsForContact(HAId haid, Contact contact)
    {
      List<TfTsInputID> newList = new List<TfTsInputID>();

      TfTsInputID startInput;
      int offset;

      // Start returns null; each other contact owns a 24-input block whose first 12 belong to HA1
      // and last 12 to HA2. Example: B2 for HA2 gives 60 to 71. Unhandled contacts return null.
      switch (contact)
      {
        case Contact.Start:
          //Not possible to get the Start info :/
          return null;

        case Contact.Platform:
          startInput = (TfTsInputID)0;
          if (haid == HAId.HA2)
            startInput = (TfTsInputID)12;
          offset = 12;
          break;

        case Contact.B1:
          startInput = (TfTsInputID)24;
          if (haid == HAId.HA2)
            startInput = (TfTsInputID)36;
          offset = 12;
          break;

        case Contact.B2:
          startInput = (TfTsInputID)48;
          if (haid == HAId.HA2)
            startInput = (TfTsInputID)60;
          offset = 12;
          break;

        case Contact.B3:
          startInput = (TfTsInputID)72;
          if (haid == HAId.HA2)
            startInput = (TfTsInputID)84;
          offset = 12;
          break;

        default:
          return null;
      }


      TfTsInputID endInput = (TfTsInputID)((byte)startInput + offset);

      for (TfTsInputID inputID = startInput; inputID < endInput; inputID = (TfTsInputID)((byte)inputID + 1))
      {
        newList.Add(inputID);
      }

      return newList.ToArray();
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Met à jour le nombre de lanes.
    /// </summary>
    /// <param name="nb"></param>
    private void SetNewNumberOfLanes(int nb)
    {
      // An unchanged count raises no change event, so the maps are rebuilt directly; otherwise the
      // new count reaches OnNbLanesChanged, when registered, which finds Lanes already matching
      // and rebuilds the maps.
      if (NbLanes.Value == nb)
      {
        UpdateDictionaries();
      }
      else
      {
        NbLanes.Value = nb;
      }
    }

    /// <summary>
    /// Détermine le premier numéro de lane libre entre 0 et 12.
    /// </summary>
    /// <param name="side"></param>
    /// <returns></returns>
    private int DetermineNewValue(HASide side)
    {
      // Gathers the side's current values: left modules, right modules, or lane IDs for None; any
      // other side returns 0.
      List<int> listOfValues = new List<int>();
      listOfValues.Clear();

      switch (side)
      {
        case HASide.Left:
          foreach (MvvmExtCstPoolConfigOneLane lane in Lanes)
          {
            listOfValues.Add(lane.m_LeftModuleID.Value);
          }

          return DetermineNewValue(listOfValues);

        case HASide.Right:
          foreach (MvvmExtCstPoolConfigOneLane lane in Lanes)
          {
            listOfValues.Add(lane.m_RightModuleID.Value);
          }

          return DetermineNewValue(listOfValues);

        case HASide.None:
          foreach (MvvmExtCstPoolConfigOneLane lane in Lanes)
          {
            listOfValues.Add(lane.m_LaneID.Value);
          }

          return DetermineNewValue(listOfValues);
      }
      return 0;
    }

    private int DetermineNewValue(List<int> listOfValues)
    {
      // Returns the smallest value from 0 to 12 not in the list, or 13 when all are taken.
      // Example: {0, 1, 3} gives 2.
      int result;
      for (result = 0; result < 13; result++)
      {
        if (listOfValues.Contains(result) == false)
          break;
      }
      return result;
    }

    /// <summary>
    /// Clears and refills all six static maps. Inputs 0 to 7 get ModuleID.None and HAId.None and no
    /// key; 8 to 19 get modules 0 to 11 with harness 0, and 20 to 31 the same with harness 1. For
    /// the 96 extended inputs the module cycles 0 to 11, the harness alternates every 12 inputs and
    /// the contact counter rises from 1 to 4 every 24.
    /// </summary>
    private static void FillInputDictionnaries()
    {
      int moduleCpt = 0;
      int cptModule = 0;

      int haCpt = 0;

      m_InputsToModulesDictionary.Clear();
      m_ExtInputsToModulesDictionary.Clear();
      m_ConcatToExtInputsDictionary.Clear();
      m_ConcatToInputsDictionary.Clear();

      m_InputsToHaIdDictionary.Clear();
      m_ExtInputsToHaIdDictionary.Clear();

      for (byte i = 0; i < 8; i++)
      {
        m_InputsToModulesDictionary.Add((TfInputID)i, ModuleID.None);
        m_InputsToHaIdDictionary.Add((TfInputID)i, HAId.None);
      }
      for (byte i = 8; i < 32; i++)
      {
        m_InputsToModulesDictionary.Add((TfInputID)i, (ModuleID)Enum.ToObject(typeof(ModuleID), moduleCpt));
        int key = (haCpt * 10000) + (moduleCpt * 100) + cptModule;
        m_ConcatToInputsDictionary.Add(key, (TfInputID)i);
        m_InputsToHaIdDictionary.Add((TfInputID)i, (HAId)haCpt);
        moduleCpt++;
        // Reset on each pass, so every standard-input key has a contact part of 0.
        cptModule = 0;
        if (moduleCpt == 12)
        {
          moduleCpt = 0;
          haCpt = 1;
        }
      }

      int counter = 0;
      moduleCpt = 0;
      cptModule = 1;
      haCpt = 0;
      for (byte i = 0; i < 96; i++)
      {
        m_ExtInputsToModulesDictionary.Add((TfTsInputID)i, (ModuleID)Enum.ToObject(typeof(ModuleID), moduleCpt));
        int key = (haCpt * 10000) + (moduleCpt * 100) + cptModule;
        m_ConcatToExtInputsDictionary.Add(key, (TfTsInputID)i);
        m_ExtInputsToHaIdDictionary.Add((TfTsInputID)i, (HAId)haCpt);
        moduleCpt++;
        if (moduleCpt == 12)
        {
          moduleCpt = 0;
          haCpt = haCpt ^ 1;
          counter++;
          if ((counter % 2) == 0)
          {
            cptModule++;
          }
        }
      }
    }

    /// <summary>
    /// Static and shared by all instances; each lookup fills them through FillInputDictionnaries
    /// when its own map is empty.
    /// </summary>
    private static Dictionary<TfInputID, ModuleID> m_InputsToModulesDictionary = new Dictionary<TfInputID, ModuleID>();
    private static Dictionary<TfTsInputID, ModuleID> m_ExtInputsToModulesDictionary = new Dictionary<TfTsInputID, ModuleID>();
    private static Dictionary<int, TfInputID> m_ConcatToInputsDictionary = new Dictionary<int, TfInputID>();
    private static Dictionary<int, TfTsInputID> m_ConcatToExtInputsDictionary = new Dictionary<int, TfTsInputID>();
    private static Dictionary<TfInputID, HAId> m_InputsToHaIdDictionary = new Dictionary<TfInputID, HAId>();
    private static Dictionary<TfTsInputID, HAId> m_ExtInputsToHaIdDictionary = new Dictionary<TfTsInputID, HAId>();

    #endregion
  }
}
