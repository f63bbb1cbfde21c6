using Newtonsoft.Json;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Quantum.UILib;
using DradeZa.Wpf.Framework;
using DradeZa.Quantum.Translation;
using DradeZa.Wpf.Framework.UI;
using SyreDor.DataAccess;
using SyreDor.Class;
using SyreDor.ViewModels;
using SyreDor;
using System;
using DradeZa.Wpf.Framework.ViewModel;
using SyreDor.Views;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using DradeZa.Drc;
using System.Windows;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ {
  /// <summary>
  /// [MvvmExtCstScheduleOneEntry]<br />
  /// This is a MVVM sequence extension for sequence of type MvvmCstScheduleOneEntry
  /// </summary>
  public  sealed partial class MvvmExtCstScheduleOneEntry : IMvvmPartialExtInterface {
    /// <summary>
    /// Custom wrappers created by AddCustomDW without a key are kept here so OnSave, OnCancel,
    /// OnClear and OnCopyTo can walk them; the list stays null until the first one is added.
    /// </summary>
    private List<DrcBaseDataWrapper> m_CustomsDW;
    /// <summary>
    /// Keyed wrappers are static, so one instance per key is shared by every schedule entry, and
    /// each entry's OnSave, OnCancel and OnClear acts on all of them.
    /// </summary>
    private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;
    /// <summary>
    /// [Data] <br />
    /// Give access to underlying data <br />
    /// <br />
    /// [NOTE] as this MVVM is an extension object you can access  all original methods of your data without any dot notation <br />
    /// ex with ADestAddressBook call with sender.AEntryAddress.<color #FF00007F>Data.</color>ToString(…)       <br />
    /// But you can also  access it directly ex  sender.AEntryAddress.<color #FF00007F>WithNoDotAccess</color> <br />
    /// <br />
    ///  [WithNoDotAccess ]                                            []<br />
    /// </summary>
    public  MvvmCstScheduleOneEntry  Data { get; private set; }
    /// <summary>
    /// This give you a link  to root you access your ExtData.Data object from ...
    /// </summary>
    public  object  Parent { get; private set; }


    /// <summary>
    /// The wrappers must exist before UpdatePartial runs, since it writes into them; the handlers
    /// are attached only after that first fill, so the initial values raise no round-trip through
    /// the handlers.
    /// </summary>
    private void ConstructExt() {
      Time             = new CustomDataWrapper<string>();
      Time.Value       = "";
      
      Date             = new CustomDataWrapper<string>();
      Date.Value       = "";
      
      StyleAbbrevString= new CustomDataWrapper<string>();
      StyleString      = new CustomDataWrapper<string>();
      
      DistanceString   = new CustomDataWrapper<string>();
      DistanceValue    = new CustomDataWrapper<int>();
      
      CategoryString   = new CustomDataWrapper<string>();
      CategoryAbbrevString = new CustomDataWrapper<string>();
      
      RoundsString     = new CustomDataWrapper<string>();
      OneRoundString     = new CustomDataWrapper<string>();
      OneRoundString.Value= "";
      RoundsAbbrevString  = new CustomDataWrapper<string>();

      IsCurrentRace       = new CustomDataWrapper<bool>();
      
      // Time and Date start as text copies of DateAndTime; later edits to the text are parsed back
      // into DateAndTime by OnHandleTimeChanged and OnHandleDateChanged.
      Time.Value = DateAndTime.Value.ToLongTimeString();
      Date.Value = DateAndTime.Value.ToShortDateString();

      StyleAbbrevString.Value = "";
      StyleString.Value       = "";
      
      CategoryString.Value      = "";
      CategoryAbbrevString.Value= "";
      
      DistanceString.Value = "";

      RoundsString.Value       = "";
      RoundsAbbrevString.Value = "";
      
      // UpdatePartial skips any id that is not below the count of its lookup table, so an unknown
      // id leaves the matching text empty instead of failing here.
      UpdatePartial();
      IsCurrentRace.Value = false;

      // These handlers index the global tables without a range check, so a later id with no entry
      // in its table throws inside the change notification.
      CategoryId.PropertyChanged     += (s, a) => OnHandleCategoryChanged(a);
      StyleId.PropertyChanged        += (s, a) => OnHandleStyleChanged(a);
      DistanceId.PropertyChanged     += (s, a) => OnHandleDistanceChanged(a);
      RoundId.PropertyChanged        += (s, a) => OnHandleRoundChanged(a);
      // OnHandleTimeChanged writes Time.Value again, which raises this event once more; the second
      // pass rebuilds the same time string, so the loop ends there.
      Time.PropertyChanged           += (s, a) => OnHandleTimeChanged(a);
      Date.PropertyChanged           += (s, a) => OnHandleDateChanged(a);
      
      ShortCutsCommand = new StCommand();
      ShortCutsCommand.CanExecuteDelegate = CanShortCutsCommand;
      ShortCutsCommand.ExecuteDelegate    = OnShortCutsCommand;
    } // ConstructExt

    /// <summary>
    /// Add CustomData to the CstSequence.
    /// </summary>
    /// <typeparam name="FieldT"></typeparam>
    /// <param name="initialValue">Initial value, default is null/value to initialize</param>
    /// <param name="defaultValue">The default value, default is null/value for default initialization</param>
    /// <param name="staticKey">[Optional if CstSequence type is static] the key used to retrieve or create the instance</param>
    /// <returns>Shared instance if type of sequence is static else new instance</returns>
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default, FieldT defaultValue = default, string staticKey = null)
    {
        // Both overloads follow the same rule: no key gives a fresh wrapper owned by this entry, a
        // key gives the shared wrapper stored under that key.
        CustomDataWrapper<FieldT> customData;
        if (staticKey == null)
        {
          // instance version
          if (m_CustomsDW == null)
          {
            m_CustomsDW = new List<DrcBaseDataWrapper>();
          }
          customData = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
          m_CustomsDW.Add(customData);
        }
        else
        {
          // static version, maintain list of shared instance by key
          if(m_SharedCustomsDW == null)
          {
            // The null check and creation are not locked, so two threads reaching this first
            // creation together can each build a dictionary and one may be lost.
            m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
          }
          DrcBaseDataWrapper outValueAsCustomData;
          // Only the first caller's initial and default values count for a key; later calls with
          // the same key get the stored wrapper and their arguments are ignored.
          if (! m_SharedCustomsDW.TryGetValue(staticKey, out outValueAsCustomData) )
          {
            customData = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
            m_SharedCustomsDW.TryAdd(staticKey, customData);
          }
          else
          {
            // The cast throws InvalidCastException if the key was first registered with a
            // different FieldT.
            customData = (CustomDataWrapper<FieldT>)outValueAsCustomData;
          }
        }
        return customData;
    } // AddCustomDW


    /// <summary>
    /// Add CustomData based on enum value storage to the CstSequence
    /// </summary>
    /// <typeparam name="FieldT">the description storage type</typeparam>
    /// <param name="linkedEnumStorage">the linked DrcBaseDataWrapper in CstSequence</param>
    /// <param name="defaultValue">[Optional] string representing the value used for default initialization</param>
    /// <param name="staticKey">[Optional if CstSequence type is static] The key used to retrieve or create the instance</param>
    /// <returns>Shared instance if type of sequence is static else new instance</returns>
    internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
    {
        CustomDataWrapper<FieldT> customData;
        if (staticKey == null)
        {
          // instance version
          if (m_CustomsDW == null)
          {
            m_CustomsDW = new List<DrcBaseDataWrapper>();
          }
          customData = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
          m_CustomsDW.Add(customData);
        }
        else
        {
          // static version, maintain list of shared instance by key
          if(m_SharedCustomsDW == null)
          {
            m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
          }
          DrcBaseDataWrapper outValueAsCustomData;
          // Same per-key rule as the overload above: the linked storage given on the first call
          // for a key is the one kept.
          if (! m_SharedCustomsDW.TryGetValue(staticKey, out outValueAsCustomData) )
          {
            customData = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
            m_SharedCustomsDW.TryAdd(staticKey, customData);
          }
          else
          {
            customData = (CustomDataWrapper<FieldT>)outValueAsCustomData;
          }
        }
        return customData;

    } // AddCustomDW

    /// <summary>
    /// [MvvmExtCstScheduleOneEntry] constructor
    /// </summary>
    private MvvmExtCstScheduleOneEntry() {
    } // MvvmExtCstScheduleOneEntry
    
    /// <summary>
    /// [MvvmExtCstScheduleOneEntry] constructor
    /// </summary>
    /// <param name="data">Data object for that extension</param>
    /// <param name="parent" >Give a link to the owner of that object</param>
    internal MvvmExtCstScheduleOneEntry(MvvmCstScheduleOneEntry data, object parent) {
      Data = data;
      Parent = parent;
      // Data must be assigned before ConstructExt, because the wrappers and handlers it sets up
      // read DateAndTime and the id wrappers through Data.
      ConstructExt();
    } // MvvmExtCstScheduleOneEntry
    

    ///<summary>
    ///CstSequence DateAndTime
    /// 
    ///mixed data date , time
    ///
    ///</summary>
    public DrcSimpleDataWrapper<System.DateTime> DateAndTime { get { return Data.DateAndTime; } }
    ///<summary>
    ///Race Id is a kind of meet-wide unique finder for a race in case the same race number will be repeated over multiple events.
    ///Quantum gets it from the meet's timing system.
    ///
    ///</summary>
    public DrcSimpleDataWrapper<string> RaceId { get { return Data.RaceId; } }
    ///<summary>
    ///CstSequence SortId
    /// 
    ///reference to TimingEvent
    ///
    ///</summary>
    public DrcSimpleDataWrapper<int> SortId { get { return Data.SortId; } }
    ///<summary>
    ///CstSequence StyleId
    /// 
    ///reference to Id
    ///
    ///</summary>
    public DrcSimpleDataWrapper<int> StyleId { get { return Data.StyleId; } }
    ///<summary>
    ///CstSequence CategoryId
    /// 
    ///reference to MapGender
    ///
    ///</summary>
    public DrcSimpleDataWrapper<int> CategoryId { get { return Data.CategoryId; } }
    ///<summary>
    ///CstSequence DistanceId
    /// 
    ///reference to Id
    ///
    ///</summary>
    public DrcSimpleDataWrapper<int> DistanceId { get { return Data.DistanceId; } }
    ///<summary>
    ///CstSequence RoundId
    /// 
    ///reference to Id
    ///
    ///</summary>
    public DrcSimpleDataWrapper<int> RoundId { get { return Data.RoundId; } }
    ///<summary>
    ///CstSequence Heats
    /// 
    ///reference to TimingEvent
    ///
    ///</summary>
    public MvvmExtCstCompOneHeatObsMapString Heats { get {
        DrcMvvmObsMap<string, Id2sCstCompOneHeat, MvvmCstCompOneHeat> data = Data.Heats;
        // The extension for the heat map is created once and cached on the map, so every read of
        // Heats returns the same object.
        if (data.m_PartialExt == null)
        {
          data.m_PartialExt = new MvvmExtCstCompOneHeatObsMapString(data, this);
        }
        return data.m_PartialExt as MvvmExtCstCompOneHeatObsMapString;
      }
    }
    ///<summary>
    ///CstSequence TitleScb
    /// 
    ///reference to TimingEventTranslation
    ///
    ///</summary>
    public DrcSimpleDataWrapper<string> TitleScb { get { return Data.TitleScb; } }
    ///<summary>
    ///CstSequence TitlePrint
    ///
    ///event title used for printing
    ///
    ///</summary>
    public DrcSimpleDataWrapper<string> TitlePrint { get { return Data.TitlePrint; } }
    ///<summary>
    ///CstSequence Params
    /// 
    /// 
    ///</summary>
    public MvvmExtCstStringObsMapString Params { get {
        // Cached on the map like Heats, so Params always returns one shared extension object.
        DrcMvvmObsMap<string, Id2sCstString, MvvmCstString> data = Data.Params;
        if (data.m_PartialExt == null)
        {
          data.m_PartialExt = new MvvmExtCstStringObsMapString(data, this);
        }
        return data.m_PartialExt as MvvmExtCstStringObsMapString;
      }
    }

    private void SaveExt() {
    } // SaveExt
    private void CancelExt() {
    } // CancelExt
    private void ClearExt() {
    } // ClearExt
    /// <summary>
    /// The destination's Time and Date are refreshed from this entry's DateAndTime, which is the
    /// value copied to the destination.
    /// </summary>
    private void CopyToExt(MvvmExtCstScheduleOneEntry destination) {
      // Time
      destination.Time.Value =  DateAndTime.Value.ToLongTimeString();
      // Date

      destination.Date.Value =  DateAndTime.Value.ToShortDateString();

    } // CopyToExt

    /// <summary>
    /// IMvvmPartialExtInterface OnSave() <br/>
    /// *This is automatically called when a <b>Save()</b> is called on the <i>Data</i> object* <br/>
    /// <br/>
    /// </summary>
    public void OnSave()
    {
      if(m_CustomsDW != null)
      {
        // Shared wrappers are saved on top of this entry's own, so saving any one entry also saves
        // the keyed wrappers used by all entries.
        foreach(var customDw in m_CustomsDW) customDw.Save(DrcCommitFlags.None | DrcCommitFlags.InternalState);
      }
      if(m_SharedCustomsDW != null)
      {
        foreach(var customDw in m_SharedCustomsDW.Values) customDw.Save(DrcCommitFlags.None | DrcCommitFlags.InternalState);
      }
      SaveExt();
    } // OnSave

    /// <summary>
    /// IMvvmPartialExtInterface OnSaved() <br/>
    /// *This is automatically called when a <b>Save()</b> is called on the <i>Data</i> object* <br/>
    /// <br/>
    /// </summary>
    public void OnSaved() {
    } // OnSaved

    /// <summary>
    /// IMvvmPartialExtInterface OnCommit() <br/>
    /// *This is automatically called when a <b>Commit()</b> is called on the <i>Data</i> object* <br/>
    /// <br/>
    /// </summary>
    public void OnCommit() {
    } // OnCommit

    /// <summary>
    /// IMvvmPartialExtInterface OnCancel() <br/>
    /// *This is automatically called when a <b>Cancel(true)</b> is called on the <i>Data</i> object* <br/>
    /// <br/>
    /// </summary>
    public void OnCancel() {
      if(m_CustomsDW != null)
      {
        foreach(var customDw in m_CustomsDW) customDw.Cancel(true);
      }
      if(m_SharedCustomsDW != null)
      {
        foreach(var customDw in m_SharedCustomsDW.Values) customDw.Cancel(true);
      }
      CancelExt();
    } // OnCancel

    /// <summary>
    /// IMvvmPartialExtInterface OnClear() <br/>
    /// *This is automatically called when a <b>Clear()</b> is called on the <i>Data</i> object* <br/>
    /// <br/>
    /// </summary>
    public void OnClear() {
      if(m_CustomsDW != null)
      {
        foreach(var customDw in m_CustomsDW) customDw.Clear();
      }
      if(m_SharedCustomsDW != null)
      {
        foreach(var customDw in m_SharedCustomsDW.Values) customDw.Clear();
      }
      ClearExt();
    } // OnClear

    /// <summary>
    /// IMvvmPartialExtInterface OnCopyTo() <br/>
    /// *This is automatically called when a <b>CopyTo()</b> is called on the <i>Data</i> object* <br/>
    /// <br/>
    /// </summary>
    /// <param name="dest">The destination object to copy this object to</param>
    public void OnCopyTo(IMvvmPartialExtInterface dest) {
      MvvmExtCstScheduleOneEntry destination = dest as MvvmExtCstScheduleOneEntry;
      if(destination != null)
      {
        // Instance wrappers are copied by position, so the copy only happens when both sides hold
        // the same number; otherwise they are left as they are.
        if(m_CustomsDW != null && destination.m_CustomsDW != null && m_CustomsDW.Count == destination.m_CustomsDW.Count)
        {
          for (int i=0 ; i < m_CustomsDW.Count; i++) m_CustomsDW[i].CopyTo(destination.m_CustomsDW[i]);
        }
        // Static shared CustomsDW is shared through all data object with unique key: the key is only used at creation time
        CopyToExt(destination);
      }
    } // OnCopyTo

    /// <summary>
    /// IMvvmPartialExtInterface OnRemove() <br/>
    /// *This is automatically called when a <b>OnRemove()</b> is called on the <i>Data</i> object* <br/>
    /// <br/>
    /// </summary>
    public void OnRemove() {
    } // OnRemove

    /// <summary>
    /// IMvvmPartialExtInterface OnDispose() <br/>
    /// *This is automatically called when a <b>OnRemove()</b> is called on the <i>Data</i> object* <br/>
    /// <br/>
    /// </summary>
    public void OnDispose() {
    } // OnDispose
    
    /// <summary>
    /// INotifyPropertyChanged PropertyChanged
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// INotifyPropertyChanged  OnNotifyPropertyChange, to send some triggers etc ... 
    /// </summary>
    /// 
    public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
    {
      if(PropertyChanged != null)
      {
        PropertyChanged(this, args);
      }
    } // OnNotifyPropertyChange
    
    /// <summary>
    /// Test if NotifyPropertyChange needs to be send, ex value.ChangeValue(newVal) != null ... MvvmExtData.NeedsNotifyPropertyChange &&  value.ChangeValue(newVal), TEST_OBJECT PROPERTY_NAME
    /// </summary>
    public bool NeedsNotifyPropertyChange
    {
      get {
        // False when nobody listens, so callers can skip building event arguments.
        return PropertyChanged != null;
      }
    } // NeedsNotifyPropertyChange

    /// <summary>
    /// INotifyCollectionChanged OnCollectionChange(NotifyCollectionChangedEventArgs args)
    /// </summary>
    public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
    {
    } // OnNotifyCollectionChange

    /// <summary>
    /// INotifyCollectionChanged OnCollectionChange()
    /// </summary>
    public void OnCollectionChange()
    {
    } // OnCollectionChange
    
    /// <summary>
    /// IMvvmObjectInfo : <br />
    /// This give you online acccess to the following informations:<br />
    /// <br />
    /// ├──<b>ObjectId</b>       the unique object Id, if -1 no objectId have been defined<br />
    /// ├──<b>keyStr</b>         the object keystr, ex "021FA12"<br />
    /// │  <br />
    /// ├──<b>CompositeFile</b>  The file struct of the current opened file if any<br />
    /// │  │<br />
    /// │  ├──<b>FullPath</b>       The full path filename of this file<br />
    /// │  │<br />
    /// │  └──<b>MvvmExt</b>        MvvmClientExt object that define the file struct<br />
    /// │<br />
    /// ├──<b>Property</b>       Corresponds to the Property or map key you have accessed<br />
    /// │  |<br />
    /// │  ├──<b>Name</b>           Property Name ex TimingEventStageIndex <br />
    /// │  │<br />
    /// │  └──<b>Index</b>          -1 if list is not use else the list index<br />
    /// │<br />
    /// ├──<b>List</b>           null if list not use per example WinId has no lists<br />
    /// │  |                                                              or<br />
    /// │  ├──<b>Name</b>            "TCompStageEntryCstList"<br />
    /// │  │<br />
    /// │  └──<b>Count</b>           ex 7  : The list have 7 entries <br />
    /// │<br />
    /// │<br />
    /// └──<b>FieldProperty</b>  null if varray structure do not allow you to set it<br />
    ///                     <br />
    /// </summary>
    public IMvvmObjectInfo ObjectInfo { get { return Data.ObjectInfo; } }

    /// <summary>
    /// Help to define the top most parent of the object, if the object is accessed via a list , TCompStageEntryList[index]  then the parent the list itself,
    /// do not needs re-implementation you've got the default here, allow us to quickly create a editor on registered key for composites files and recursive data referencing
    /// </summary>
    /// <param name="objectInfo"></param>
    public void OnCreateItem(IMvvmObjectInfo objectInfo)
    {
    } // OnCreateItem


    /// <summary>
    /// Client specific version for an MVVM extension
    /// </summary>
    public int ExtVersion { get { return 5; } }

    /// <summary>
    /// Clear the object and set it to the initial state, it will be considered dirty once it's been set
    /// </summary>
    public void Clear() {
      Data.Clear();
    } // Clear

    /// <summary>
    /// Reset an object to its initial state. This will not reset object or key connections.
    /// </summary>
    public void ResetData() {
      Data.ResetData();
    } // ResetData

    /// <summary>
    /// Reset an object DataMode to Auto so it is like a new object created from DRC engine
    /// </summary>
    public void ResetUI() {
      Data.ResetUI();
    } // ResetUI
    /// <summary>
    /// Get the context. A context can easily be created trough Initializer.<br />
    /// The context contains the current Client used for the object connexion.<br />
    /// If context is null the connexion is used is the following:<br />
    /// It search and used the first valid connexion it can find <- setted by user<br />
    /// <br />
    /// Se context allow user to connect to specific client multiple instance of it!<br />
    /// <br />
   /// </summary>
    public ADrcContext DataContext {
      get { return Data.DataContext; }
      set { Data.DataContext = value; }
    }

    #region IDisposable
    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose() {
      Data.Dispose();
    } // Dispose
    #endregion IDisposable
  } // class MvvmExtCstScheduleOneEntry

  /// <summary>
  /// [Id2sCstScheduleOneEntry] <br />
  /// ID2S Type for CstSequence
  /// </summary>
  public sealed partial class MvvmExtCstScheduleOneEntry :  IDrcEditableObject {

    ///<summary>
    /// Cancel the data (previously saved) <br />
    ///
    /// if autoCommitted was called the data is also restored to its initial save state<br />
    ///
    /// </summary>
    /// 
    public void Cancel(bool useLocalValue = true) {
      Data.Cancel(useLocalValue);
    } // Cancel

    ///<summary>
    /// true if the values have been modified since last Save or Read called. <br />
    ///
    /// </summary>
    /// 
    public bool IsDirty { get { return Data.IsDirty; } set { Data.IsDirty = value; } }
    ///<summary>
    /// <i>internal use</i> <br />
    ///
    /// </summary>
    /// 
    public bool IsDrcNotificationActive { get { return Data.IsDrcNotificationActive; } set { Data.IsDrcNotificationActive = value; } }
    ///<summary>
    /// MemberName <br />
    ///
    /// </summary>
    /// 
    public string  MemberName { get { return Data.MemberName; } }
    ///<summary>
    /// Check if this data wrapper was created from Composite file (IsLocal = True) OR from composite of ID2S  (IsLocal = False)
    /// 
    /// </summary>
    /// 
    public bool IsLocal { get { return Data.IsLocal; } }
    ///<summary>
    /// <i> internal use </i> - Set to True to enable sending NotifyPropertyChange of this instance to other threads <br />
    ///
    /// </summary>
    /// 
    public bool IsMvvmNotificationActive { get { return Data.IsMvvmNotificationActive; } set { Data.IsMvvmNotificationActive = value; } }
    ///<summary>
    /// <i>for internal use</i> 
    /// Set to true to raise an exception if max value is reached on setting a value
    /// 
    /// </summary>
    /// 
    public bool IsNotValidIfMaxVal { get { return Data.IsNotValidIfMaxVal; } set { Data.IsNotValidIfMaxVal = value; } }
    ///<summary>
    /// <i>for internal use</i> 
    /// Set to true to raise an exception if min value is reached on setting a value
    /// 
    /// </summary>
    /// 
    public bool IsNotValidIfMinVal { get { return Data.IsNotValidIfMinVal; } set { Data.IsNotValidIfMinVal = value; } }
    ///<summary>
    /// ReadOnly<br />
    ///
    /// </summary>
    /// 
    public bool IsReadOnly { get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; } }
    ///<summary>
    /// Parse values for TimeParser 
    /// </summary>
    /// <param name="s">string to parse</param>
    /// <param name="stTimePrecision">round to Time precision used, don't use this for continous values as distance speeds etc, round value for CompTime per example</param>
    public void Parse(string s, StPrecision stTimePrecision = StPrecision._01ms) {
      Data.Parse(s, stTimePrecision);
    } // Parse
    ///<summary>
    /// Save the data, that means store the values into the object memory.<br />
    ///
    /// </summary>
    /// 
    public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.InternalState) {
      Data.Save(autoCommit);
    } // Save
    /// <summary>
    /// Save the data, as XML and save file on csFullPath <br />
    /// </summary>
    /// <param name="csFullPath">final path (including filename to write to</param>
    public void SaveAsXml(string csFullPath) {
      Data.SaveAsXml(csFullPath);
    } // SaveAsXml

    /// <summary>
    /// Explicitly commit some parts. Calling this function is necessary when saving multiple files.
    /// </summary>
    public void Commit(DrcCommitFlags flags = DrcCommitFlags.FullSave) {
      Data.Commit(flags);
    } // Commit

    ///<summary>
    /// Define in which drcDataMode the object will be switched once consistence has been established withis ID2S obsmap <br />
    /// <i> You can use this method for update existing item in ID2S, fetch the item in the sub group then switch it to WriteOnly to commit new values </i> <br />
    /// <br />
    /// <b>When newly created in client object inherit global mode </b><br />
    /// <br />
    /// dataMode              : the mode to switch once consistence is made<br />
    /// enableMvvmNotification: mvvm notification (IsMvvmNotificationActive) will be set accordingly<br />
    /// enableDrcNotification:  drc notification (notify changes in object to other tools) will be set accordingly<br />
    /// enableAutomaticCommit:   Once consistence is ok, the Save-Commit will be launch, I advice not to use this flag, it does not work everytime<br />
    ///   best is to switch mode Huge or Manual and call .Save(DrcCommitFlags.Complete);  just after object is added to group<br />
    /// </summary>
    /// <param name="dataMode">the mode to switch once consistence is made</param>
    /// <param name="enableMvvmNotification">enableMvvmNotification: mvvm notification (IsMvvmNotificationActive) will be set accordingly</param>
    /// <param name="enableDrcNotification">drc notification (notify changes in object to other tools) will be set accordingly</param>
    /// <param name="enableAutomaticCommit">Once consistence is ok, the Save-Commit will be launch, I advice not to use this flag, it does not work everytime</param>
    public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null) {
      Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
    } // SetDrcDataMode

    ///<summary>
    /// ToString(format, formatProvider) <br />
    /// 
    /// Converts the numeric value to its equivalent string representation using the specified culture-specific format. <br />
    /// 
    /// </summary>
    /// <param name="format">valid format specification</param>
    /// <param name="formatProvider">format specification provider</param>
    /// <returns></returns>
    public string ToString(string format, System.IFormatProvider formatProvider) {
      return Data.ToString( format, formatProvider);
    } // ToString
    ///<summary>
    /// Try Parse for TimeParser <br />
    /// </summary>
    /// <param name="s">string to parse</param>
    /// <param name="stTimePrecision">round to Time precision used, don't use this for continous values as distance speeds etc, round value for CompTime per example</param>
    /// <returns></returns>
    public bool TryParse(string s, StPrecision stTimePrecision = StPrecision._01ms) {
      return Data.TryParse(s, stTimePrecision);
    } // TryParse

    /// <summary>
    /// Use this instead of copy, this respect all attributes
    /// </summary>
    /// <param name="destination"></param>
    public void CopyTo(MvvmExtCstScheduleOneEntry destination) {
      Data.CopyTo(destination.Data);
    } // CopyTo

  } // MvvmCstScheduleOneEntry
} // DradeZa.Drc.Data.QuantumAQ
