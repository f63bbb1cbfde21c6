/*
 * Wraps one IO setup entry for the view and ties its displayed IO type, activation flag and
 * per-type parameters to a live driver object. Most stored properties forward to Data.
 * ConstructExt, run by the internal constructor, wires change handlers: picking a display name
 * rewrites IOType, tears down the old driver and builds a new one through the MyIOSCB getter, and
 * ActivateAtStartup turns that driver on or off. GetParameter reads typed values from IOParams,
 * falls back to context defaults and writes them back through SetParameter, which can stop an
 * active driver and schedule ReActivateAtStartup. Extra wrappers made by AddCustomDW follow the
 * save, cancel and clear events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SyreDor.Class;
using IOs = SyreDor.IOs;
using IOsParams = SyreDor.IOsParams;
using ViewModels = SyreDor.ViewModels;

using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
  public sealed class MvvmExtCstIOSetupOneEntry : IMvvmPartialExtInterface
  {
    /// <summary>
    /// Per-instance extra wrappers, created on the first AddCustomDW call without a key; stays null
    /// if none are ever added.
    /// </summary>
    List<DrcBaseDataWrapper> m_CustomsDW;
    /// <summary>
    /// Static, so one keyed wrapper is shared by every entry, and saving, cancelling or clearing
    /// any entry also acts on all shared wrappers.
    /// </summary>
    static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
    public MvvmCstIOSetupOneEntry Data { get; private set; }
    public Object Parent { get; private set; }

    /// <summary>
    /// Backing field for the driver. It stays null until MyIOSCB is read while IOType holds a
    /// recognised id, and it is the field, not the property, that handlers test when they must not
    /// create a driver.
    /// </summary>
    private IO_Base m_myIOSCB = null;

    void ConstructExt()
    {
      // DisplayedIOType gets its first value before its change handler is attached below, so
      // building an entry never triggers the driver teardown and rebuild.
      DisplayedIOType = new CustomDataWrapper<string>();
      DisplayedIOType.Value = this.GetDisplayedIOTypeFromString(IOType.Value);
      Info = new CustomDataWrapper<string>();
      ConflictInSerial = new CustomDataWrapper<bool>();

      // Any change to Info reruns the serial port conflict check across all entries.
      Info.PropertyChanged += (s, a) =>
      {
        ViewModels.IOSetupViewModel.CheckSerialPortConflict();
      };
      Name.PropertyChanged += (s, a) =>
      {
        if (a.PropertyName == "Value")
        {
          // Tests the field rather than MyIOSCB so a name change refreshes an existing driver but
          // never creates one.
          if (m_myIOSCB != null)
          m_myIOSCB.UpdateValues();
        }
      };

      DisplayedIOType.PropertyChanged += (s, a) =>
      {
        if (a.PropertyName == "Value")
        {
          // Info is cleared first so the old type's text doesn't linger if the new type has no
          // driver.
          Info.Value = "";
          // An unknown display name such as the trailing "--" maps to an empty id, which makes
          // MyIOSCB return null and sends control to the else branch.
          IOType.Value = GetIOTypeIdFromString(DisplayedIOType.Value);
          if(m_myIOSCB != null)
          {
            var oldIO = m_myIOSCB;
            oldIO.CloseSerial();
            // Turning the old driver's Parent off runs the Off handler, whose MyIOSCB read already
            // builds the driver for the new IOType (or drops the field), so the old one is kept here.
            oldIO.Parent.ActivateAtStartup.Value = 0;
            oldIO.RegisterMyDrcMessages(false);
          }
          // This read of MyIOSCB builds the driver for the new IOType if the Off handler above
          // hasn't already done so.
          if (MyIOSCB != null)
          {
            MyIOSCB.UpdateValues();
            Info.Value = MyParams.Info;
            this.NotifyPropertyChanged("MyParams");

          }
          else
          {
            // No driver exists for this type, so the entry is forced to inactive.
            ActivateAtStartup.Value = 0;
          }
        }
      };

      // The handler doesn't filter on PropertyName, so any change notification from the wrapper
      // runs the conflict check and, for values 1 and 0, the switch below. Other values only run
      // the check.
      ActivateAtStartup.PropertyChanged += (s, a) =>
      {
        ViewModels.IOSetupViewModel.CheckSerialPortConflict();

        if (ActivateAtStartup.Value == 1)//On
        {
          // Reading MyIOSCB here creates the driver for the current IOType if none exists yet, so
          // both On and Off can build one.
          if (MyIOSCB != null)
          {
            MyIOSCB.SetActive(true);
            MyIOSCB.RegisterMyDrcMessages(true);
          }
        }
        else if (ActivateAtStartup.Value == 0)//Off
        {
          if (MyIOSCB != null)
          {
            MyIOSCB.CloseSerial();
            MyIOSCB.SetActive(false);
            MyIOSCB.RegisterMyDrcMessages(false);
          }

        }
      };
      // Drops stored parameters that belong to another IO type, so IOParams only holds entries for
      // the current IOType. The list is materialised first because the collection is changed
      // inside the loop.
      var toRemove = IOParams.Where(item => item.IOType.Value != IOType.Value).ToList();

      foreach (var itemToRemove in toRemove)
      {
        IOParams.Remove(itemToRemove);
      }
    }

    /// <summary>
    /// Creates an extra wrapper with an initial and a default value. Without a key it belongs to
    /// this entry alone. With a key, the first caller creates it and later callers from any entry
    /// get the same object, so their initial and default values are ignored.
    /// </summary>
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
    {
      CustomDataWrapper<FieldT> result;
      if (staticKey == null)
      {
        if (m_CustomsDW == null)
          m_CustomsDW = new List<DrcBaseDataWrapper>();

        result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
        m_CustomsDW.Add(result);
      }
      else
      {
        if (m_SharedCustomsDW == null)
          m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();

        DrcBaseDataWrapper res;
        if (!m_SharedCustomsDW.TryGetValue(staticKey, out res))
        {
          result = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
          m_SharedCustomsDW.TryAdd(staticKey, result);
        }
        else
        {
          result = (CustomDataWrapper<FieldT>)res;
        }
      }

      return result;
    }

    /// <summary>
    /// Same as the overload above, except the new wrapper is built over linked storage instead of
    /// an initial value.
    /// </summary>
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
    {
      CustomDataWrapper<FieldT> result;
      if (staticKey == null)
      {
        if (m_CustomsDW == null)
          m_CustomsDW = new List<DrcBaseDataWrapper>();

          result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
          m_CustomsDW.Add(result);
      }
      else
      {
        if (m_SharedCustomsDW == null)
          m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();

        DrcBaseDataWrapper res;
        if (!m_SharedCustomsDW.TryGetValue(staticKey, out res))
        {
          result = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
          m_SharedCustomsDW.TryAdd(staticKey, result);
        }
        else
        {
          result = (CustomDataWrapper<FieldT>)res;
        }
      }

      return result;
    }
    /// <summary>
    /// The private parameterless constructor means entries are only built through the internal one.
    /// </summary>
    private MvvmExtCstIOSetupOneEntry() { }
    /// <summary>
    /// Data and Parent must be set before ConstructExt runs, because its handlers attach to
    /// properties read through Data.
    /// </summary>
    internal MvvmExtCstIOSetupOneEntry(MvvmCstIOSetupOneEntry data, Object parent) { Data = data; Parent = parent; ConstructExt(); }
    public DrcSimpleDataWrapper<string> Name => Data.Name;
    public DrcSimpleDataWrapper<string> IOType => Data.IOType;
    public DrcSimpleDataWrapper<string> IOComType => Data.IOComType;
    public DrcSimpleDataWrapper<string> ComParam => Data.ComParam;
    public DrcSimpleDataWrapper<string> PROFile => Data.PROFile;
    public DrcSimpleDataWrapper<string> OUPFile => Data.OUPFile;
    public DrcSimpleDataWrapper<int> ActivateAtStartup => Data.ActivateAtStartup;
    /// <summary>
    /// On the first read it attaches an extension wrapper to the data's parameter map and caches it
    /// in m_PartialExt, so later reads return the same wrapper and the same map.
    /// </summary>
    public MvvmExtCstIOSetupParamObsMapString IOParams { get { var obsMap = Data.IOParams; if (obsMap.m_PartialExt == null) obsMap.m_PartialExt = new MvvmExtCstIOSetupParamObsMapString(obsMap, this); return obsMap.m_PartialExt as MvvmExtCstIOSetupParamObsMapString; } }
    public DrcSimpleDataWrapper<int> LinkOn => Data.LinkOn;

    void SaveExt() { /* save ext */ }
    void CancelExt() { /* Cancel ext */ }
    void ClearExt() { /* Clear ext */ }
    void CopyToExt(MvvmExtCstIOSetupOneEntry destination) { /* CopyTo ext */ }

    // Events from DrcDataMode.Mvvm 
    public void OnSave()
    {
      // Saves this entry's own wrappers, then the shared ones, then runs the SaveExt hook.
      if (m_CustomsDW != null)
        foreach (var cdw in m_CustomsDW)
          cdw.Save();
       if (m_SharedCustomsDW != null)
        foreach (var cdw in m_SharedCustomsDW.Values)
          cdw.Save();

      SaveExt();
     }
    public void OnSaved()   { /* Saved ext */ }
    public void OnCommit() { /* Commit ext */ }
    public void OnCancel()
    {
      // Cancel(true) is passed to every per-instance and shared wrapper before the CancelExt hook.
      if (m_CustomsDW != null)
        foreach (var cdw in m_CustomsDW)
          cdw.Cancel(true);
        if (m_SharedCustomsDW != null)
        foreach (var cdw in m_SharedCustomsDW.Values)
          cdw.Cancel(true);
      CancelExt();
    }
    public void OnClear()
    {
      // Clears the wrappers in the same order as OnSave, with the ClearExt hook last.
      if (m_CustomsDW != null)
        foreach (var cdw in m_CustomsDW)
          cdw.Clear();
       if (m_SharedCustomsDW != null)
        foreach (var cdw in m_SharedCustomsDW.Values)
          cdw.Clear();
       ClearExt();
    }
    /// <summary>
    /// Copies only per-instance wrappers, pairing them by index, and only when both entries have
    /// lists of equal length. Shared wrappers are left alone, and CopyToExt runs only when the
    /// destination is this type.
    /// </summary>
    public void OnCopyTo(IMvvmPartialExtInterface dest) { if (dest is MvvmExtCstIOSetupOneEntry trg) { if ((m_CustomsDW != null) && (trg.m_CustomsDW != null) && (m_CustomsDW.Count == trg.m_CustomsDW.Count)) for (int i = 0; i < m_CustomsDW.Count; i++) m_CustomsDW[i].CopyTo(trg.m_CustomsDW[i]); CopyToExt(trg); } }
    public void OnRemove()  { /* remove ext */ }
    public void OnDispose() { /* dispose ext */ }

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raises PropertyChanged with this extension as sender. NeedsNotifyPropertyChange is true only
    /// while at least one handler is subscribed.
    /// </summary>
    public void OnNotifyPropertyChange(PropertyChangedEventArgs args) { PropertyChanged?.Invoke(this, args); }
    public bool NeedsNotifyPropertyChange => PropertyChanged != null;
    public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args) { /* NotifyCollectionChange ext */ }
    public void OnCollectionChange() { /* CollectionChange ext */ }
    public IMvvmObjectInfo ObjectInfo => Data.ObjectInfo;
    public void OnCreateItem(IMvvmObjectInfo objectInfo) { /* CreateItem */ }

    // IMvvmPartialExtInterface
    public int ExtVersion => 5;

    /// <summary>
    /// These members pass state and persistence calls straight to Data. CopyTo unwraps the
    /// destination to its Data.
    /// </summary>
    public void Cancel(bool useLocalValue = true) { Data.Cancel(useLocalValue); }
    public bool IsDirty { get => Data.IsDirty; set => Data.IsDirty = value; }
    public bool IsDrcNotificationActive { get => Data.IsDrcNotificationActive; set => Data.IsDrcNotificationActive = value; }
    public string MemberName => Data.MemberName;
    public bool IsLocal => Data.IsLocal;
    public bool IsMvvmNotificationActive { get => Data.IsMvvmNotificationActive; set => Data.IsMvvmNotificationActive = value; }
    public bool IsNotValidIfMaxVal { get => Data.IsNotValidIfMaxVal; set => Data.IsNotValidIfMaxVal = value; }
    public bool IsNotValidIfMinVal { get => Data.IsNotValidIfMinVal; set => Data.IsNotValidIfMinVal = value; }
    public bool IsReadOnly { get => Data.IsReadOnly; set => Data.IsReadOnly = value; }
    public void Parse(string s, StPrecision stTimePrecision = StPrecision.Second) { Data.Parse(s, stTimePrecision); }
    public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.CheckSessionNbr) { Data.Save(autoCommit); }
    public void SaveAsXml(string csFullPath) { Data.SaveAsXml(csFullPath); }
    public void Commit(DrcCommitFlags flags = DrcCommitFlags.Asynchronous) { Data.Commit(flags); }
    public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = default(bool?), bool? enableDrcNotification = default(bool?), bool? enableAutomaticCommit = default(bool?)) { Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit); }
    public string ToString(string format, IFormatProvider formatProvider) { return Data.ToString(format, formatProvider); }
    public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Second) { return Data.TryParse(s, stTimePrecision); }
    public void CopyTo(MvvmExtCstIOSetupOneEntry destination) { Data.CopyTo(destination.Data); }
    public void Clear() { Data.Clear(); }
    public void ResetData() { Data.ResetData(); }
    public void ResetUI() { Data.ResetUI(); }
    public ADrcContext DataContext { get => Data.DataContext; set => Data.DataContext = value; }
    public void Dispose() { Data.Dispose(); }
    public CustomDataWrapper<bool> ConflictInSerial { get; set; }
    public CustomDataWrapper<string> DisplayedIOType { get; set; }
    /// <summary>
    /// Builds a new collection on every read from the translated list. If the translation isn't a
    /// string array, the collection holds only "--". The "--" entry always comes last, and the
    /// positions line up with InternalIOsTypes.
    /// </summary>
    public ObservableCollection<string> DisplayedIOTypes
    {
      get
      {
        var result = new ObservableCollection<string>();
        var temp = DradeZa.Quantum.Translation.TranslationManager.Instance.Translate("IOSetupListOfIOsDisplayed", "#SCB_Numeric|SCB_Alpha|DH_LST_Files|DH_OSM6|DH_Splash|SCB_Finish_Light") as string[];
        if (temp != null)
        {
          foreach (var itemTemp in temp)
          {
            result.Add(itemTemp);
          }
        }
        result.Add("--");
        return result;
      }
    }

    /// <summary>
    /// Translated list of internal type ids, index-aligned with DisplayedIOTypes. It is fetched
    /// again on every read.
    /// </summary>
    static string[] InternalIOsTypes
    {
      get => DradeZa.Quantum.Translation.TranslationManager.Instance.Translate("IOSetupListOfIOsIDs", "#IDSCBNumeric|IDSCBAlphanumeric|IDDHLSTFiles|IDDHOSM6|IDDHSplash|IDSCBFinishLight") as string[];
    }

    /// <summary>
    /// Maps a display name to the id at the same position. If both lists hold n entries, "--" sits
    /// at index n and fails the bound test, so it maps to "". A name not in the list gives index
    /// -1, which also maps to "".
    /// </summary>
    public string GetIOTypeIdFromString(string iotypename)
    {
      int ind = DisplayedIOTypes.IndexOf(iotypename);
     
      if (ind >= 0 && ind < InternalIOsTypes.Count())
        return InternalIOsTypes[ind];
      return "";
    }
    /// <summary>
    /// Scans every id and keeps the last match, then returns the display name at that position. An
    /// id missing from the translated list, or an empty id, returns "".
    /// </summary>
    public string GetDisplayedIOTypeFromString(string iotypeid)
    {
      var internalIO = InternalIOsTypes;
      int ind2 = -1;

      for (int i = 0; i < internalIO.Count(); i++)
        if (internalIO[i] == iotypeid)
          ind2 = i;

      var displayedio = DisplayedIOTypes;
      if (ind2 >= 0 && ind2 < displayedio.Count)
        return DisplayedIOTypes[ind2];
      return "";
    }
    public bool IOHasBeenCreated { get => m_myIOSCB != null; }

    /// <summary>
    /// Returns the driver for the current IOType and replaces it when the type no longer matches. A
    /// mismatched old driver has its messages unregistered and its serial closed before a new one
    /// is built. Alphanumeric and Ertd share the Alpha class, so switching between them keeps the
    /// instance and only resets ProtocolUsed on each read. Any other id, including empty, sets the
    /// field to null and returns null.
    /// </summary>
    public IO_Base MyIOSCB
    {
      get
      {
        if (IOType.Value == "IDSCBNumeric")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IOSCB_Calypso))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }
          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IOSCB_Calypso))
            m_myIOSCB = new IOs.IOSCB_Calypso(this);
        }
        else if (IOType.Value == "IDSCBAlphanumeric")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IOSCB_Alpha))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IOSCB_Alpha))
            m_myIOSCB = new IOs.IOSCB_Alpha(this);
          (m_myIOSCB as IOs.IOSCB_Alpha).ProtocolUsed = "ST_CUSTOM";
        }
        else if (IOType.Value == "IDSCBErtd")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IOSCB_Alpha))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IOSCB_Alpha))
            m_myIOSCB = new IOs.IOSCB_Alpha(this);
          (m_myIOSCB as IOs.IOSCB_Alpha).ProtocolUsed = "ERTD";
        }
        else if (IOType.Value == "IDDHLSTFiles")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IODH_LstFiles))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IODH_LstFiles))
            m_myIOSCB = new IODH_LstFiles(this);
        }
        else if (IOType.Value == "IDDHOSM6")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IODH_OSM6))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IODH_OSM6))
            m_myIOSCB = new IODH_OSM6(this);
        }
        else if (IOType.Value == "IDDHHytek")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IODH_Hytek))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IODH_Hytek))
            m_myIOSCB = new IOs.IODH_Hytek(this);
        }
        else if (IOType.Value == "IDDHSplash")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IODH_Splash))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IODH_Splash))
            m_myIOSCB = new IOs.IODH_Splash(this);
        } 
        else if (IOType.Value == "IDDHSplashTCP")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IODH_SplashTCP))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IODH_SplashTCP))
            m_myIOSCB = new IOs.IODH_SplashTCP(this);
        }
        else if (IOType.Value == "IDSCBFinishLight")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IOSCB_FinishLight))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IOSCB_FinishLight))
            m_myIOSCB = new IOs.IOSCB_FinishLight(this);
        }
        else if (IOType.Value == "IDRecordOutput")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IO_RecordOutput))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IO_RecordOutput))
            m_myIOSCB = new IOs.IO_RecordOutput(this);
        }
        else if (IOType.Value == "IDSCBSITB")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IOSCB_SITB))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          // The mode argument is what sets this type apart from IDDHSWIMIFY, which uses the same
          // class.
          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IOSCB_SITB))
            m_myIOSCB = new IOs.IOSCB_SITB(this, IOs.IOSCB_SITB.SITB_Mode.SCB_SITB);
        }
        else if (IOType.Value == "IDDHSWIMIFY")
        {
          if (IOHasBeenCreated && !(m_myIOSCB is IOs.IOSCB_SITB))
          {
            m_myIOSCB.RegisterMyDrcMessages(false);
            m_myIOSCB.CloseSerial();
            m_myIOSCB = null;
          }

          if (m_myIOSCB == null || !(m_myIOSCB is IOs.IOSCB_SITB))
            m_myIOSCB = new IOs.IOSCB_SITB(this, IOs.IOSCB_SITB.SITB_Mode.DH_Swimify);
        }
        else
        {
          m_myIOSCB = null;
        }
        return m_myIOSCB;
      }
    }

    public IOsParams.IParams MyParams
    {
      get
      {
        // Returns null without building a driver when none has been created yet. Otherwise MyIOSCB
        // is read again, which may replace the driver if IOType changed.
        if (m_myIOSCB == null)
          return null;
        var res = MyIOSCB?.MyParamsObject as IOsParams.IParams;
        if (res != null)
        {
          // Reading MyParams also copies the driver's info text into Info, and that runs the
          // conflict check.
          Info.Value = res.Info;
          return res;
        }
        return null;
      }
    }

    public CustomDataWrapper<int> DwInt { get; private set; }
    public CustomDataWrapper<string> Info { get; private set; }

    /// <summary>
    /// Reads a bool parameter. An empty IOType returns the default without touching storage. A
    /// stored value is used as it is. A missing one is taken from the context default and written
    /// back with fCloseOnChanges false, so a plain read doesn't restart the driver.
    /// </summary>
    public bool GetParameter(string prmName, bool defaultValue = false)
    {

      if (String.IsNullOrEmpty(IOType.Value))
        return defaultValue;
      var isStored = false;
      string res = defaultValue.ToString();
      if (IOParams.ContainsKey(prmName))
      {
        res = IOParams[prmName].Value.Value;
        isStored = true;
      }
      else
      {
        res = SyreDor.DataAccess.DRCAccessIOSetupContextMgr.Instance.IOSetupContext.GetDefaultParameter(prmName, IOType.Value, res);
        SetParameter(prmName, res, false);
      }

      bool val;

      // Text that doesn't parse is overwritten with the default and saved with fCloseOnChanges
      // true, which restarts an active driver. For example, stored "yes" with default false is
      // replaced by "False", and false is returned.
      if (!bool.TryParse(res, out val))
      {
        SetParameter(prmName, defaultValue.ToString(), true);
        val = defaultValue;
      }

      // Logs the type, whether the value came from storage, the name, the default, the result and
      // the entry key.
      AQDebugAccess.Instance.DebugMessage(DebugCategory.InterfaceIO, "IOSetupOneEntry[{5}] {0} GetParameter {1}: {2}, default:{3}, return: {4}", IOType.Value, isStored, prmName, defaultValue, val, this.ObjectInfo.Key.ToString());

      return val;
    }
    /// <summary>
    /// Int version of the same lookup. Stored "abc" with default 5 fails int.TryParse, so "5" is
    /// saved and 5 is returned.
    /// </summary>
    public int GetParameter(string prmName, int defaultValue = 0)
    {

      if (String.IsNullOrEmpty(IOType.Value))
        return defaultValue;
      var isStored = false;
      string res = defaultValue.ToString();
      if (IOParams.ContainsKey(prmName))
      {
        res = IOParams[prmName].Value.Value;
        isStored = true;
      }
      else
      {
        res = SyreDor.DataAccess.DRCAccessIOSetupContextMgr.Instance.IOSetupContext.GetDefaultParameter(prmName, IOType.Value, res);
        SetParameter(prmName, res, false);
      }

      int val;

      if (!int.TryParse(res, out val))
      {
        SetParameter(prmName, defaultValue.ToString(), true);
        val = defaultValue;
      }

      AQDebugAccess.Instance.DebugMessage(DebugCategory.InterfaceIO, "IOSetupOneEntry[{5}] {0} GetParameter {1}: {2}, default:{3}, return: {4}", IOType.Value, isStored, prmName, defaultValue, val, this.ObjectInfo.Key.ToString());

      return val;
    }
    /// <summary>
    /// Double version. The default is formatted with ToString and parsed with TryParse, both using
    /// the current culture, so the written-back text parses again.
    /// </summary>
    public double GetParameter(string prmName, double defaultValue = 0)
    {

      if (String.IsNullOrEmpty(IOType.Value))
        return defaultValue;
      var isStored = false;
      string res = defaultValue.ToString();
      if (IOParams.ContainsKey(prmName))
      {
        res = IOParams[prmName].Value.Value;
        isStored = true;
      }
      else
      {
        res = SyreDor.DataAccess.DRCAccessIOSetupContextMgr.Instance.IOSetupContext.GetDefaultParameter(prmName, IOType.Value, res);
        SetParameter(prmName, res, false);
      }


      double val;

      if (!double.TryParse(res, out val))
      {
        SetParameter(prmName, defaultValue.ToString(), true);
        val = defaultValue;
      }
      AQDebugAccess.Instance.DebugMessage(DebugCategory.InterfaceIO, "IOSetupOneEntry[{5}] {0} GetParameter {1}: {2}, default:{3}, return: {4}", IOType.Value, isStored.ToString(), prmName, defaultValue, val, this.ObjectInfo.Key.ToString());

      return val;
    }
    /// <summary>
    /// The string version never validates: the stored or context-default text is returned as it is,
    /// and a missing value is written back without restarting the driver.
    /// </summary>
    public string GetParameter(string prmName, string defaultValue = "")
    {

      if (String.IsNullOrEmpty(IOType.Value))
        return defaultValue;
      var isStored = false;
      string res;
      if (IOParams.ContainsKey(prmName))
      {
        res = IOParams[prmName].Value.Value;
        isStored = true;
      }
      else
      {
        res = SyreDor.DataAccess.DRCAccessIOSetupContextMgr.Instance.IOSetupContext.GetDefaultParameter(prmName, IOType.Value, defaultValue);
        SetParameter(prmName, res, false);
      }

     
      AQDebugAccess.Instance.DebugMessage(DebugCategory.InterfaceIO, "IOSetupOneEntry[{5}] {0} GetParameter {1}: {2}, default:{3}, return: {4}", IOType.Value, isStored.ToString(), prmName, defaultValue, res, this.ObjectInfo.Key.ToString());

      return res;
    }

    /// <summary>
    /// Writes one parameter record, including its name, value, owning IOType and a language key in
    /// the form "IOSETUP_" + type + "_" + name, then saves the map. The parameter named
    /// defaultValue is the value that gets stored.
    /// </summary>
    public void SetParameter(string prmName, string defaultValue ="", bool fCloseOnChanges = true)
    {
      IOParams[prmName].Name.Value = prmName;
      IOParams[prmName].Value.Value = defaultValue;
      IOParams[prmName].IOType.Value = IOType.Value;
      IOParams[prmName].LanguageId.Value = "IOSETUP_" + IOType.Value + "_" + prmName;
      IOParams.Save(DrcCommitFlags.CheckSessionNbr);

      // A change to an active driver turns it off through the ActivateAtStartup handler. The
      // callback is removed and then scheduled again with this entry as its object argument, so
      // ReActivateAtStartup later switches it back on.
      if (fCloseOnChanges && IOHasBeenCreated && this.ActivateAtStartup.Value == 1)
      {
        this.ActivateAtStartup.Value = 0;
        DrcApp.Remove(ReActivateAtStartup);
        DrcApp.Timer(ReActivateAtStartup, 0, 0, this, 1000, 0, DrcCmd.MinHigh);
      }
      // Reading MyParams never creates a driver, so Info is only refreshed when one already
      // exists.
      if (this.MyParams != null)
      {
        Info.Value = this.MyParams.Info;
      }
    }

    /// <summary>
    /// Timer callback. The entry arrives as obj, and setting ActivateAtStartup to 1 makes its
    /// handler reactivate the driver and register its messages. Any other obj is ignored.
    /// </summary>
    public void ReActivateAtStartup(long p1, long p2, object obj, object sender)
    {

      var self = obj as MvvmExtCstIOSetupOneEntry;
      if (self != null)
      {
        self.ActivateAtStartup.Value = 1;
      }
    }
  }
}
