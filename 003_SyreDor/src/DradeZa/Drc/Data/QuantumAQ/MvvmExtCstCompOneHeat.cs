using Newtonsoft.Json.Linq;
using SyreDor;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using SyreDor.ExtensionMethod;
using SyreDor.Print;
using SyreDor.Views;
using DradeZa;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Wpf.Framework;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.Services;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using BaseView = DradeZa.Quantum.UILib.BaseView;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Mvvm "extension" class for cst object 'CompOneHeat'.
    /// </summary>
    public sealed class MvvmExtCstCompOneHeat : IMvvmPartialExtInterface, IDrcEditableObject, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Custom list all custom DataWrapper objects
        /// </summary>
        private List<DrcBaseDataWrapper> m_CustomsDW;

        /// <summary>
        /// Custom static dictionary all custom shared DataWrapper objects
        /// </summary>
        private static ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW;

        /// <summary>
        /// Indicates that the pool config must be refreshed from the meet globals
        /// </summary>
        private bool m_refreshPoolConfig;

        /// <summary>
        /// Main mvvm object, that was mapped to this class and is binded into the IRaceContext
        /// </summary>
        public MvvmCstCompOneHeat Data { get; private set; }

        /// <summary>
        /// Mvvm parent object that generates this item
        /// </summary>
        public Object Parent { get; private set; }

        private MvvmExtCstCompOneHeat() { }
        internal MvvmExtCstCompOneHeat(MvvmCstCompOneHeat data, Object parent)
        {
            this.Data = data;
            Parent = parent;

            ConstructExt();
        }

        /// <summary>
        /// All mvvm objects inside this mvvm object
        /// </summary>
        public MvvmExtCstCompOneLaneObsMapBin LaneResults
        {
            get
            {
                var dsvm = Data.LaneResults;
                if (dsvm.m_PartialExt == null)
                {
                    dsvm.m_PartialExt = new MvvmExtCstCompOneLaneObsMapBin(dsvm, this);
                }
                return dsvm.m_PartialExt as MvvmExtCstCompOneLaneObsMapBin;
            }
        }

        /// <summary>
        /// All mvvm objects inside this mvvm object
        /// </summary>
        public MvvmExtCstPoolConfig PoolConfig
        {
            get
            {
                var dsvm = Data.PoolConfig;
                if (dsvm.m_PartialExt == null)
                {
                    dsvm.m_PartialExt = new MvvmExtCstPoolConfig(dsvm, this);
                }
                return dsvm.m_PartialExt as MvvmExtCstPoolConfig;
            }
        }

        /// <summary>
        /// backend field wrapper of HeatId
        /// </summary>
        public DrcSimpleDataWrapper<String> HeatId
        {
            get { return Data.HeatId; }
        }

        /// <summary>
        /// backend field wrapper of SortId
        /// </summary>
        public DrcSimpleDataWrapper<Int32> SortId
        {
            get { return Data.SortId; }
        }

        /// <summary>
        /// backend field wrapper of HeatStatus
        /// </summary>
        public DrcSimpleDataWrapper<Int32> HeatStatus
        {
            get { return Data.HeatStatus; }
        }

        /// <summary>
        /// All mvvm objects inside this mvvm object
        /// </summary>
        public MvvmExtCstStringObsMapString Params
        {
            get
            {
                var dsvm = Data.Params;
                if (dsvm.m_PartialExt == null)
                {
                    dsvm.m_PartialExt = new MvvmExtCstStringObsMapString(dsvm, this);
                }
                return dsvm.m_PartialExt as MvvmExtCstStringObsMapString;
            }
        }

        /// <summary>
        /// Creates the custom wrappers, the commands and the event handlers of the heat
        /// </summary>
        private void ConstructExt()
        {
            // ExtHeatStatus is linked to the stored HeatStatus, so the enum and the saved integer
            // stay in step.
            ExtHeatStatus = AddCustomDW<RacesStatus>((DrcBaseDataWrapper)HeatStatus, RacesStatus.Idle);
            SwimmersCount = new CustomDataWrapper<int>();
            SwimmersCountString = new CustomDataWrapper<string>();
            CurrentLap = new CustomDataWrapper<int>();
            RightRaceDistance = new CustomDataWrapper<string>();
            LeftRaceDistance = new CustomDataWrapper<string>();
            ArmingTimes = new CustomDataWrapper<string>();
            RightReactionLabelVisibility = new CustomDataWrapper<bool>();
            LeftReactionLabelVisibility = new CustomDataWrapper<bool>();
            ActiveSide = new CustomDataWrapper<HASide>();
            LeftFirstLaneStatus = new CustomDataWrapper<LaneStatus>();
            RightFirstLaneStatus = new CustomDataWrapper<LaneStatus>();
            AreAllLeftUnArmed = new CustomDataWrapper<bool>();
            AreAllRightUnArmed = new CustomDataWrapper<bool>();
            IsCurrentHeat = new CustomDataWrapper<bool>();
            CompetitorsList = new CustomDataWrapper<ObservableCollection<OneCompetitor>>() { Value = new ObservableCollection<OneCompetitor>() };
            DisplayRelays = new CustomDataWrapper<bool>();
            TPDisabledForSplits = new CustomDataWrapper<bool>();
            LapsTimingViewUpdateTrigger = new CustomDataWrapper<bool>();
            ShowContextMenu = new CustomDataWrapper<bool>();
            TotalLeftLaps = new CustomDataWrapper<int>();
            TotalRightLaps = new CustomDataWrapper<int>();

            // The defaults are set before DetermineRaceStatus runs. Swimmer count and status are
            // computed from the lanes already loaded.
            SetDefaultValues();
            LapsTimingViewUpdateTrigger.Value = false;
            UpdateSwimmersCount();
            DetermineRaceStatus();

            ((DrcBaseDataWrapper)DisplayRelays).PropertyChanged += (s, a) => OnHandleDisplayRelaysChange(a);

            ShortCutsCommand = new StCommand();
            ShortCutsCommand.CanExecuteDelegate = CanShortCutsCommand;
            ShortCutsCommand.ExecuteDelegate = OnShortCutsCommand;

            HeatStatus.ValueChanged += HeatStatus_ValueChanged;

            ((CollectionView)CollectionViewSource.GetDefaultView(LaneResults)).SortDescriptions.Add(new SortDescription("SortId.Value", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Extension hook called on save
        /// </summary>
        private void SaveExt()
        {
        }

        /// <summary>
        /// Extension hook called on cancel
        /// </summary>
        private void CancelExt()
        {
        }

        /// <summary>
        /// Extension hook called on clear
        /// </summary>
        private void ClearExt()
        {
        }

        /// <summary>
        /// Extension hook called on copy
        /// </summary>
        private void CopyToExt(MvvmExtCstCompOneHeat destination)
        {
        }

        /// Implementation of OnSave and OnAfterSave BEGIN

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnSave()
        {
            // Custom dirty wrapper save
            if (m_CustomsDW != null)
                foreach (var dw in m_CustomsDW)
                    dw.Save(DrcCommitFlags.BypassDirtyFlags);

            if (m_SharedCustomsDW != null)
                foreach (var dw in m_SharedCustomsDW.Values)
                    dw.Save(DrcCommitFlags.BypassDirtyFlags);

            SaveExt();
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnSaved()
        {
            // Nothing to do
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnCommit()
        {
            // Nothing to do
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnCancel()
        {
            // Custom dirty wrapper cancel
            if (m_CustomsDW != null)
                foreach (var dw in m_CustomsDW)
                    dw.Cancel();

            if (m_SharedCustomsDW != null)
                foreach (var dw in m_SharedCustomsDW.Values)
                    dw.Cancel();

            CancelExt();
        }


        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnClear()
        {
            // Custom dirty wrapper clear
            if (m_CustomsDW != null)
                foreach (var dw in m_CustomsDW)
                    dw.Clear();

            if (m_SharedCustomsDW != null)
                foreach (var dw in m_SharedCustomsDW.Values)
                    dw.Clear();

            ClearExt();
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnCopyTo(IMvvmPartialExtInterface dest)
        {
            var dsvmDest = dest as MvvmExtCstCompOneHeat;

            if (dsvmDest != null)
            {
                // Custom dirty wrapper copyTo
                if (m_CustomsDW != null && dsvmDest.m_CustomsDW != null && m_CustomsDW.Count == dsvmDest.m_CustomsDW.Count)
                {
                    for (int i = 0; i < m_CustomsDW.Count; i++)
                    {
                        m_CustomsDW[i].CopyTo(dsvmDest.m_CustomsDW[i]);
                    }
                }

                CopyToExt(dsvmDest);
            }
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnRemove()
        {
            // Nothing to do
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnDispose()
        {
            // Nothing to do
        }

        /// <summary>
        /// Property change Event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, args);
        }

        /// <summary>
        /// Indicates whether the OnNotifyPropertyChange should be called or not
        /// </summary>
        public bool NeedsNotifyPropertyChange
        {
            // We use a strong referenced event, so with no listeners, its for sure null
            get { return PropertyChanged != null; }
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
        {
            // Nothing to do
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnCollectionChange()
        {
            // Nothing to do
        }

        /// <summary>
        /// IMvvmObjectInfo of the Cst object
        /// </summary>
        public IMvvmObjectInfo ObjectInfo
        {
            get { return Data.ObjectInfo; }
        }

        /// <summary>
        /// Internal method, do no call this method.
        /// It is called and managed by the DRC automatically
        /// </summary>
        public void OnCreateItem(IMvvmObjectInfo objectInfo)
        {
            //nothing to do
        }
        
        /// Implementation of OnSave and OnAfterSave END

        /// <summary>
        /// DRC internal extension version
        /// </summary>
        public int ExtVersion { get { return 5; } }




        /// <summary>
        /// Cancel all changes (not saved) since the last save, on this object
        /// </summary>
        /// <param name="useLocalValue">True: old dirty values are set back, false: dirty values are forgetten and reset to default value</param>
        public void Cancel(bool useLocalValue = true)
        {
            Data.Cancel(useLocalValue);
        }

        /// <summary>
        /// Force the dirty info of this MvvmObject, best used by a MvvmCollection call
        /// </summary>
        public bool IsDirty
        {
            get { return Data.IsDirty; } set { Data.IsDirty = value; }
        }

        /// <summary>
        /// Configure drc notification
        /// </summary>
        public bool IsDrcNotificationActive
        {
            get { return Data.IsDrcNotificationActive; } set { Data.IsDrcNotificationActive = value; }
        }

        /// <summary>
        /// member Name in the database
        /// </summary>
        public string MemberName
        {
            get { return Data.MemberName; }
        }

        /// <summary>
        /// Cmd object is local
        /// </summary>
        public bool IsLocal
        {
            get { return Data.IsLocal; }
        }

        /// <summary>
        /// Configure Mvvm notification
        /// </summary>
        public bool IsMvvmNotificationActive
        {
            get { return Data.IsMvvmNotificationActive; } set { Data.IsMvvmNotificationActive = value; }
        }

        /// <summary>
        /// Mark the property as not valid when the value of the property is set to the MaxVal of the property.
        /// </summary>
        public bool IsNotValidIfMaxVal
        {
            get { return Data.IsNotValidIfMaxVal; } set { Data.IsNotValidIfMaxVal = value; }
        }

        /// <summary>
        /// Mark the property as not valid when the value of the property is set to the MinVal of the property.
        /// </summary>
        public bool IsNotValidIfMinVal
        {
            get { return Data.IsNotValidIfMinVal; } set { Data.IsNotValidIfMinVal = value; }
        }

        /// <summary>
        /// Indicates that the Cst object is Read-Only
        /// </summary>
        public bool IsReadOnly
        {
            get { return Data.IsReadOnly; } set { Data.IsReadOnly = value; }
        }

        /// <summary>
        /// Done nothing to do
        /// </summary>
        /// <param name="s">Done nothing to do</param><param name="stTimePrecision">Done nothing to do</param>
        public void Parse(String s, StPrecision stTimePrecision = StPrecision.x100)
        {
            Data.Parse(s, stTimePrecision);
        }

        /// <summary>
        /// Save all changes on this object and commit the changes in the database
        /// </summary>
        /// <param name="autoCommit">Flag to indicates witch commit auto behavior is used</param>
        public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.Default)
        {
            Data.Save(autoCommit);
        }

        /// <summary>
        /// Save the object as xml to a file
        /// </summary>
        /// <param name="csFullPath">The full path where the xml will be saved</param>
        public void SaveAsXml(String csFullPath)
        {
            Data.SaveAsXml(csFullPath);
        }

        /// <summary>
        /// Commit changes that was saved in the database
        /// </summary>
        /// <param name="flags">Specific commit flags</param>
        public void Commit(DrcCommitFlags flags = DrcCommitFlags.IgnoreConnectionState)
        {
            Data.Commit(flags);
        }

        /// <summary>
        /// Set the data mode to the object and optional children, which allow to control the behavior of the data access
        /// </summary>
        /// <param name="dataMode">Value for the data mode</param>      
        /// <param name="enableMvvmNotification">Value for Notification with in the program</param>      
        /// <param name="enableDrcNotification">Value for notification with the drc</param>      
        /// <param name="enableAutomaticCommit">Value for automatic commitment</param>      
        public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
        {
            Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
        }

        /// <summary>
        /// Done nothing to do
        /// </summary>
        /// <param name="format">Done nothing to do</param><param name="formatProvider">Done nothing to do</param>
        public String ToString(String format, IFormatProvider formatProvider)
        {
            return Data.ToString(format, formatProvider);
        }

        /// <summary>
        /// Done nothing to do
        /// </summary>
        /// <param name="s">Done nothing to do</param><param name="stTimePrecision">Done nothing to do</param>
        public bool TryParse(String s, StPrecision stTimePrecision = StPrecision.x100)
        {
            return Data.TryParse(s, stTimePrecision);
        }

        /// <summary>
        /// Copy This instance to the specified destination.
        /// </summary>
        /// <param name="destination">The destination.</param>
        public void CopyTo(MvvmExtCstCompOneHeat destination)
        {
            Data.CopyTo(destination.Data);
        }

        /// <summary>
		/// clear the object the same way as creating a new one
		/// </summary>
        public void Clear()
        {
            Data.Clear();
        }

        /// <summary>
        /// Reset the data both in UI and backend
        /// </summary>
        public void ResetData()
        {
            Data.ResetData();
        }

        /// <summary>
        /// Reset only the data in the UI field
        /// </summary>
        public void ResetUI()
        {
            Data.ResetUI();
        }

        /// <summary>
        /// The DataContext on this object
        /// </summary>
        public ADrcContext DataContext
        {
            get { return Data.DataContext; } set { Data.DataContext = value; }
        }

        /// <summary>
        /// Dispose and remove the DRC object
        /// </summary>
        public void Dispose()
        {
            Data.Dispose();
        }

        /// <summary>
        /// Add a user DataWrapper that is linked to this DRC instance. This list can then be used
        /// for copying, cancel, save, clear and compare all linked object at once.
        /// </summary>
        /// <param name="initialValue">Set Initial value of the DataWrapper</param>  
        /// <param name="defaultValue">Set Default value of the DataWrapper</param>  
        /// <param name="staticKey">Use for a static wrapper. Is used to create a unique key to identify the static wrapper that is shared between all instancies of this drc object.</param>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dw;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();

                dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                m_CustomsDW.Add(dw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();

                DrcBaseDataWrapper dwTry;
                // A shared wrapper is created once per staticKey and reused by every instance. The
                // cast throws if the same key was first used with another type.
                if (m_SharedCustomsDW.TryGetValue(staticKey, out dwTry))
                {
                    dw = (CustomDataWrapper<FieldT>)dwTry;
                }
                else
                {
                    dw = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, dw);
                }
            }
            return dw;
        }

        /// <summary>
        /// Add a user DataWrapper that is linked to this DRC instance. This list can then be used
        /// for copying, cancel, save, clear and compare all linked object at once.
        /// </summary>
        /// <param name="linkedEnumStorage">Set LinkedEnumStorage of the DataWrapper</param>    
        /// <param name="defaultValue">Set Default value of the DataWrapper</param>  
        /// <param name="staticKey">Use for a static wrapper. Is used to create a unique key to identify the static wrapper that is shared between all instancies of this drc object.</param>
        internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
        {
            CustomDataWrapper<FieldT> dw;
            if (staticKey == null)
            {
                if (m_CustomsDW == null)
                    m_CustomsDW = new List<DrcBaseDataWrapper>();

                dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                m_CustomsDW.Add(dw);
            }
            else
            {
                if (m_SharedCustomsDW == null)
                    m_SharedCustomsDW = new ConcurrentDictionary<string, DrcBaseDataWrapper>();

                DrcBaseDataWrapper dwTry;
                if (m_SharedCustomsDW.TryGetValue(staticKey, out dwTry))
                {
                    dw = (CustomDataWrapper<FieldT>)dwTry;
                }
                else
                {
                    dw = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
                    m_SharedCustomsDW.TryAdd(staticKey, dw);
                }
            }
            return dw;
        }



        /// <summary>
        /// backend field wrapper of ExtHeatStatus
        /// </summary>
        public CustomDataWrapper<RacesStatus> ExtHeatStatus { get; set; }

        /// <summary>
        /// Command ShortCutsCommand
        /// </summary>
        public StCommand ShortCutsCommand { get; private set; }
        private void HeatStatus_ValueChanged(int obj)
        {
            GetRaceParent().UpdateFromHeatStatus();
        }

        /// <summary>
        /// backend field wrapper of DisplayRelays
        /// </summary>
        public CustomDataWrapper<bool> DisplayRelays { get; private set; }

        /// <summary>
        /// Indicates whether the TP results are disable for displaying split times.
        /// </summary>
        /// <value>
        ///   <c>true</c> if TP are disabled for splits; otherwise, <c>false</c>.
        /// </value>
        public CustomDataWrapper<bool> TPDisabledForSplits { get; set; }

        /// <summary>
        /// Gets the competitors list.
        /// </summary>
        /// <value>
        /// The competitors list.
        /// </value>
        public CustomDataWrapper<ObservableCollection<OneCompetitor>> CompetitorsList { get; private set; }

        /// <summary>
        /// Gets or sets the total left laps.
        /// </summary>
        /// <value>
        /// The total left laps.
        /// </value>
        public CustomDataWrapper<int> TotalLeftLaps { get; set; }

        /// <summary>
        /// Gets or sets the total right laps.
        /// </summary>
        /// <value>
        /// The total right laps.
        /// </value>
        public CustomDataWrapper<int> TotalRightLaps { get; set; }


        /// <summary>
        /// First lane status for left tap tag
        /// </summary>
        public CustomDataWrapper<LaneStatus> LeftFirstLaneStatus { get; private set; }
        /// <summary>
        /// First lane status for right tap tag
        /// </summary>
        public CustomDataWrapper<LaneStatus> RightFirstLaneStatus { get; private set; }

        /// <summary>
        /// Gets the swimmers count string.
        /// </summary>
        /// <value>
        /// The swimmers count string.
        /// </value>
        public CustomDataWrapper<string> SwimmersCountString { get; private set; }

        /// <summary>
        /// Gets the swimmers count.
        /// </summary>
        /// <value>
        /// The swimmers count.
        /// </value>
        public CustomDataWrapper<int> SwimmersCount { get; private set; }

        /// <summary>
        /// Gets the current lap of the heat
        /// </summary>
        /// <value>
        /// The current lap.
        /// </value>
        public CustomDataWrapper<int> CurrentLap { get; private set; }

        /// <summary>
        /// Gets or sets the right race distance.
        /// </summary>
        /// <value>
        /// The right race distance.
        /// </value>
        public CustomDataWrapper<string> RightRaceDistance { get; set; }

        /// <summary>
        /// Gets or sets the left race distance.
        /// </summary>
        /// <value>
        /// The left race distance.
        /// </value>
        public CustomDataWrapper<string> LeftRaceDistance { get; set; }

        /// <summary>
        /// Gets or sets the arming times.
        /// </summary>
        /// <value>
        /// The arming timesactually 
        /// a combination of Arm time and FHT arm time.
        /// </value>
        public CustomDataWrapper<string> ArmingTimes { get; set; }

        /// <summary>
        /// backend field wrapper of RightReactionLabelVisibility
        /// </summary>
        public CustomDataWrapper<bool> RightReactionLabelVisibility { get; set; }

        /// <summary>
        /// backend field wrapper of LeftReactionLabelVisibility
        /// </summary>
        public CustomDataWrapper<bool> LeftReactionLabelVisibility { get; set; }

        /// <summary>
        /// Gets or sets the side.
        /// </summary>
        /// <value>
        /// The active side.
        /// </value>
        public CustomDataWrapper<HASide> ActiveSide { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is current heat.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is current heat; otherwise, <c>false</c>.
        /// </value>
        public CustomDataWrapper<bool> IsCurrentHeat { get; private set; }


        /// <summary>
        /// Gets or sets a value indicating whether all left taps are unarmed or not
        /// </summary>
        /// <value>
        ///   <c>true</c> if all taps are unarmed; otherwise, <c>false</c>.
        /// </value>
        public CustomDataWrapper<bool> AreAllLeftUnArmed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether all right taps are unarmed or not
        /// </summary>
        /// <value>
        ///   <c>true</c> if all taps are unarmed; otherwise, <c>false</c>.
        /// </value>
        public CustomDataWrapper<bool> AreAllRightUnArmed { get; set; }

        /// <summary>
        /// backend field wrapper of LapsTimingViewUpdateTrigger
        /// </summary>
        public CustomDataWrapper<bool> LapsTimingViewUpdateTrigger { get; private set; }

        /// <summary>
        /// backend field wrapper of ShowContextMenu
        /// </summary>
        public CustomDataWrapper<bool> ShowContextMenu { get; private set; }

        /// <summary>
        /// Gets the pool config, refreshed from the meet globals when needed.
        /// </summary>
        /// <value>
        /// The pool config.
        /// </value>
        public MvvmExtCstPoolConfig MyPoolConfig
        {
            get
            {
                // The pool config is copied from the meet globals when a refresh was requested, or
                // when it has no lanes yet.
                if (m_refreshPoolConfig || PoolConfig.Lanes.Count() == 0)
                {
                    // Scheduling is reconnected only if this getter was the one that disconnected
                    // it.
                    bool fDisconnected = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();
                    DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig.CopyTo2(PoolConfig);
                    PoolConfig.UpdateDictionaries();
                    if (fDisconnected)
                        DRCAccessRace.Instance.RaceContext.ScheduleConnect();
                    m_refreshPoolConfig = false;
                }
                return PoolConfig;
            }
        }

        /// <summary>
        /// The private member of the LapsInfo property
        /// </summary>
        private SyreDor.Class.LapsInfo m_LapsInfo;

        /// <summary>
        /// Gets the lap info.
        /// </summary>
        /// <value>
        /// The lap info.
        /// </value>
        public SyreDor.Class.LapsInfo LapsInfo
        {
            get
            {
                if (m_LapsInfo == null)
                    m_LapsInfo = new SyreDor.Class.LapsInfo(this);
                return m_LapsInfo;
            }
            set
            {
                m_LapsInfo = value;
            }
        }

        /// <summary>
        /// Gets the current meet globals CTX.
        /// </summary>
        /// <value>
        /// The current meet globals CTX.
        /// </value>
        public SyreDor.Class.GlobalsContext CurrentMeetGlobalsCtx
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            }
        }

        /// <summary>
        /// UML string for HeatId
        /// </summary>
        public string HeatStr
        {
            get
            {
                string heatString = HeatId.Value;
                var parent = GetRaceParent();
                int heat;
                if (int.TryParse(HeatId.Value, out heat))
                {
                    heatString = CurrentMeetGlobalsCtx.GetRoundTextFromHeatId(parent.RoundId.Value, heat, true);
                }
                return heatString.Trim();
            }
        }

        /// <summary>
        /// Heat context menu
        /// </summary>
        public ObservableCollection<WPFMenuItem> HeatContextMenu
        {
            get
            {
                var result = new ObservableCollection<WPFMenuItem>();
                WPFMenuItem item;
                item = new WPFMenuItem(TranslateProvider.GetTranslation("TimeTableView_CopyHeatResults_MN", "Heat Results: copy from here"));
                item.Command = ShortCutsCommand;
                item.CommandParameter = "CopyHeatResults";
                result.Add(item);

                item = new WPFMenuItem(TranslateProvider.GetTranslation("TimeTableView_PasteHeatResults_MN", "Heat Results: Paste here"));
                item.Command = ShortCutsCommand;
                item.CommandParameter = "PasteHeatResults";
                result.Add(item);

                item = new WPFMenuItem((String)null);
                result.Add(item);

                item = new WPFMenuItem(TranslateProvider.GetTranslation("TimeTableView_CopyHeatStartList_MN", "Copy Heat StartList"));
                item.Command = ShortCutsCommand;
                item.CommandParameter = "CopyHeatStartList";
                result.Add(item);

                item = new WPFMenuItem(TranslateProvider.GetTranslation("TimeTableView_PasteHeatStartList_MN", "Paste Heat StartList"));
                item.Command = ShortCutsCommand;
                item.CommandParameter = "PasteHeatStartList";
                result.Add(item);

                item = new WPFMenuItem((String)null);
                result.Add(item);

                item = new WPFMenuItem(TranslateProvider.GetTranslation("TimeTableView_PrintHeat_MN", "Print Heat"));
                item.Command = ShortCutsCommand;
                item.CommandParameter = "PrintHeat";
                result.Add(item);
                return result;
            }
        }

        /// <summary>
        /// m_records field
        /// </summary>
        private ObservableCollection<MvvmExtCstRecordEntry> m_records;


        /// <summary>
        /// Property Records
        /// </summary>
        public ObservableCollection<MvvmExtCstRecordEntry> Records
        {
            get
            {
                if (m_records == null)
                {
                    m_records = new ObservableCollection<MvvmExtCstRecordEntry>();
                }
                var globalRecords = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Records;
                // Every read of Records clears and refills the same collection, so bindings keep
                // their instance but see new content. Use RecordsNoRefresh when a rebuild is not
                // wanted.
                m_records.Clear();
                // Up to three record keys are looked up for the race (indexes 0 to 2). Entries
                // whose time is 0 are left out as unset.
                for (int i = 0; i < 3; i++)
                {
                    string key = MvvmExtCstRecordEntry.KeyFromRace(GetRaceParent(), i);
                    if (globalRecords.ContainsKey(key))
                    {
                        MvvmExtCstRecordEntry entry = globalRecords[key];
                        if (entry.Time.Value.Time != 0)
                        {
                            m_records.Add(entry);
                        }
                    }
                }
                return m_records;
            }
        }

        /// <summary>
        /// Property Records without refreshing the list
        /// </summary>
        public ObservableCollection<MvvmExtCstRecordEntry> RecordsNoRefresh
        {
            get
            {
                if (m_records == null)
                    return Records;
                else
                    return m_records;
            }
        }

        /// <summary>
        /// Indicates if the result is official or not
        /// </summary>
        public bool IsResultOfficial
        {
            get { return ExtHeatStatus.Value == RacesStatus.Official; }
        }

        /// <summary>
        /// Handles the DisplayRelays change.
        /// </summary>
        /// <param name="a">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnHandleDisplayRelaysChange(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
                return;
            UpdateCompetitorsList();
        }


        #region Commands Handlers

        /// <summary>
        /// Condition of enabled on short cuts command.
        /// Used to disable menu items
        /// </summary>
        /// <param name="c">The parameter</param>
        /// <returns></returns>
        private bool CanShortCutsCommand(object c)
        {
            if (c == null)
                return true;

            try
            {
                string strPrm = c as string;
                // strPrm is null when the parameter is not a string, and Length then throws into
                // the catch below. The method then returns true, so the command stays enabled.
                if (strPrm.Length == 0)
                    return true;

                // Parameters take the form "name|args". Only the part before the first '|' chooses
                // the action.
                string[] splitPrm = strPrm.Split('|');
                string prm = splitPrm[0];

                switch (prm)
                {
                    case "PasteHeatResults":
                        if (GetFileParent().CopyResultsFromHeat == null)
                            return false;
                        break;
                    case "CopyHeatResults":
                        // Results can only be copied from a heat that has a result, meaning one
                        // that is Official, Finished or Unfinished.
                        if (ExtHeatStatus.Value == RacesStatus.Official || ExtHeatStatus.Value == RacesStatus.Finished || ExtHeatStatus.Value == RacesStatus.Unfinished)
                            return true;
                        return false;
                    case "PasteHeatStartList":
                        if (GetFileParent().CopyStartListFromHeat != null)
                            return true;
                        return false;
                    case "CopyHeatStartList":
                        // A start list can be copied when at least one lane has a competitor with
                        // an id above 0.
                        return LaneResults.Any(item => item.CompetitorId.Any(id => id.CompetitorId.Value > 0));
                    default: return true;
                }

                return true;

            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
            return true;
        }

        /// <summary>
        /// Execute the short cuts command.
        /// </summary>
        /// <param name="o">The parameter (string+parameters)</param>
        private void OnShortCutsCommand(Object o)
        {
            try
            {
                string strPrm = o as string;
                if (strPrm.Length == 0)
                    return;

                AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, strPrm);

                string[] splitPrm = strPrm.Split('|');
                string prm = splitPrm[0];

                switch (prm)
                {
                    case "ShowContextMenu":
                        OpenHeatContextMenu();
                        break;
                    case "CopyHeatResults":
                        GetFileParent().CopyResultsFromHeat = this;
                        break;
                    case "PasteHeatResults":
                        PasteHeatResults();
                        break;
                    case "CopyHeatStartList":
                        GetFileParent().CopyStartListFromHeat = this;
                        break;
                    case "PasteHeatStartList":
                        {
                            var sourceHeat = GetFileParent().CopyStartListFromHeat;
                            if (sourceHeat == null)
                                break;
                            foreach (var lane in sourceHeat.LaneResults)
                            {
                                // Competitors are copied by lane number. Source lanes that have no
                                // matching lane here are skipped.
                                var newlane = lane;
                                MvvmExtCstCompOneLane laneObj = GetLane(lane.Lane.Value);
                                if (laneObj != null)
                                {
                                    newlane.CompetitorId.CopyTo(laneObj.CompetitorId);
                                }
                            }
                            UpdateSwimmersCount();
                        }
                        break;
                    case "PrintHeat":
                        FullPrinter printer = new FullPrinter(this);
                        printer.Print();
                        break;

                }

            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }


        #endregion





        /// <summary>
        /// Paste the copied heat into this one.
        /// </summary>
        public void PasteHeatResults()
        {
            // lol records progress for the log, and it is encoded as lane*1000 plus the lap count.
            int lol = 0;
            try
            {
                TimingEvents eventFrom = GetFileParent().CopyResultsFromHeat.MyTimingEvent;
                TimingEvents eventTo = this.MyTimingEvent;
                // Notifications and auto-commit are off during the bulk copy of the pool event
                // tree. Everything is saved once, and database mode is then restored.
                eventTo.MyPoolEventMvvmTree.SetDrcDataMode(DrcDataMode.NoNotifications, false, false, false);
                eventFrom.MyPoolEventMvvmTree.CopyTo(eventTo.MyPoolEventMvvmTree);
                eventTo.MyPoolEventMvvmTree.Save();
                eventTo.MyPoolEventMvvmTree.SetDrcDataMode(DrcDataMode.Database, true, true, true);

                lol = 10;

                foreach (var item in MyTimingEvent.MyPoolEventMvvmTree)
                {
                    // After the copy, the partial members of each pulse are tied back to this
                    // heat.
                    item.UpdatePartialMembers(this, null);
                }

                LaneResults.SetDrcDataMode(DrcDataMode.NoNotifications, false);
                MvvmExtCstCompOneHeat heatFrom = GetFileParent().CopyResultsFromHeat;
                foreach (var lane in heatFrom.LaneResults)
                {
                    lol = lane.Lane.Value * 1000;
                    MvvmExtCstCompOneLane laneObj = GetLane(lane.Lane.Value);
                    if (laneObj != null)
                    {
                        /*Clear the old laps*/
                        laneObj.ClearLaps();
                        for (int i = 0; i < lane.Laps.Count(); i++)
                        {
                            lol++;
                            // Only laps that already exist on the target lane are copied. Extra
                            // laps from the source are dropped.
                            if (i < laneObj.Laps.Count())
                            {
                                MvvmExtCstCompOneLap lapFrom = lane.GetLap(i);
                                MvvmExtCstCompOneLap lapTo = laneObj.GetLap(i);
                                lapFrom.CopyTo(lapTo);
                            }
                        }
                        laneObj.CurrentLap.Value = lane.CurrentLap.Value;
                        laneObj.StatusId.Value = lane.StatusId.Value;
                        laneObj.UpdateStatusStrings();
                    }
                }
                LaneResults.Save();
                LaneResults.SetDrcDataMode(DrcDataMode.Database, true, true, true);
                /*Copy the rest of the heat parameters*/
                HeatStatus.Value = heatFrom.HeatStatus.Value;
                CurrentLap.Value = heatFrom.CurrentLap.Value;
                // The copy source is cleared, so the pasted results can only be used once.
                GetFileParent().CopyResultsFromHeat = null;


            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, lol, ex.Message, System.Diagnostics.EventLogEntryType.Error);

            }
        }


        /// <summary>
        /// Changes the distance (between events or on heats that haven't started)
        /// </summary>
        /// <param name="newDistance">The new distance</param>
        public void ChangeDistance(MvvmExtCstDistance newDistance)
        {
            // The old laps info is kept so the lap count before the change can be compared with
            // the new one.
            SyreDor.Class.LapsInfo oldInfo = LapsInfo;
            SyreDor.Class.LapsInfo li = new SyreDor.Class.LapsInfo();
            li.FillLapsList(newDistance, MyPoolConfig);
            LapsInfo = li;

            switch (ExtHeatStatus.Value)
            {
                // A heat that has not started is simply reinitialised with the new laps.
                case RacesStatus.Idle:
                case RacesStatus.WaitingForStart:
                    InitHeat(li);
                    break;
                case RacesStatus.Started:

                    InitDistances();
                    // If a running heat gets shorter, lanes already at or beyond the new finish
                    // lap are marked finished on the finish side and their arming is reset.
                    if (LapsInfo.GetNbOfLaps(HASide.None) < oldInfo.GetNbOfLaps(HASide.None))
                    {
                        /*Set the lane status*/
                        foreach (var lane in this.LaneResults)
                        {
                            if (lane.CurrentLap.Value >= LapsInfo.GetNbOfLaps(HASide.None))
                            {
                                if (LapsInfo.GetFinishLapInfo().Side == HASide.Left)
                                    lane.LeftLaneStatus.Value = LaneStatus.Finished;
                                if (LapsInfo.GetFinishLapInfo().Side == HASide.Right)
                                    lane.RightLaneStatus.Value = LaneStatus.Finished;
                                lane.LeftArmProgress.Reset();
                                lane.RightArmProgress.Reset();
                            }
                        }
                    }
                    break;
                case RacesStatus.Official:
                    break;
                case RacesStatus.Finished:
                    {
                        /*Initialize distances*/
                        InitDistances();
                        // If a finished heat gets longer, every lane is rearmed on the side of the
                        // lap that follows the old finish, so timing can go on.
                        if (LapsInfo.GetNbOfLaps(HASide.None) > oldInfo.GetNbOfLaps(HASide.None))
                        {
                            int newFinishLap = oldInfo.GetFinishLapInfo().Lap;
                            SyreDor.Class.OneLapInfo lapInfo = LapsInfo.GetNextLap(newFinishLap);
                            /*Set the lane status*/
                            foreach (var lane in this.LaneResults)
                            {
                                lane.ArmDisarmTP(lapInfo.Side, true, ArmTPSource.ManualCommand);
                            }
                        }
                    }
                    break;
                case RacesStatus.Unfinished:
                    break;
            }

        }

        /// <summary>
        /// Deferred call of RestartRt
        /// </summary>
        /// <param name="cmd">The command</param>
        /// <param name="par">The parameter</param>
        /// <param name="data">The object</param>
        /// <param name="sender">The sender</param>
        private void RestartRT(long cmd, long par, object data, object sender)
        {
            TimerActionAccess.Instance.RestartRunningTime(this, false);
        }

        /// <summary>
        /// Checks for official record. Called full if there was already a result. Only checks for new one if there is no
        /// result yet.
        /// </summary>
        /// <param name="P">The pulse</param>
        /// <returns>
        /// The type of the record that has been broken
        /// </returns>
        public string CheckForBrokenRecord(MvvmExtCstPoolEventsOnePulse P)
        {
            string type = "";
            foreach (MvvmExtCstRecordEntry rec in Records)
            {
                // A null net time never breaks a record. The type of the first broken record in
                // Records order is the one returned.
                if (P.NetTime.Value != null && P.NetTime.Value < rec.Time.Value)
                {
                    /*Yes!*/
                    rec.IsBroken.Value = true;
                    if (String.IsNullOrEmpty(type))
                        type = rec.Type;
                }
            }
            return type;
        }

        /// <summary>
        /// Resets the broken record.
        /// </summary>
        public void ResetBrokenRecord()
        {
            foreach (MvvmExtCstRecordEntry rec in Records)
            {
                rec.IsBroken.Value = false;
            }
        }

        /// <summary>
        /// Updates the broken record.
        /// </summary>
        public void UpdateBrokenRecord()
        {
            try
            {
                // Records is rebuilt here, and the IsBroken flags survive because the entries come
                // from the meet globals.
                List<MvvmExtCstRecordEntry> listBroken = (from p in Records where p.IsBroken.Value == true select p).ToList();

                if (listBroken.Count == 0)
                    return;
                if (MvvmExtCstRecordEntry.AutomaticallyUpdateRecords == false)
                    return;

                string message = TranslateProvider.GetTranslation("LapsTimingView_UpdateRecords", "Do you want to update the following records:\n{0}");
                string r = "";
                foreach (var record in listBroken)
                {
                    r += record.RecordTimeAndText;
                    r += "\n";
                }

                string strTitle = TranslateProvider.GetTranslation("LapsTimingView_UpdateRecords_CAP", "UPDATE RECORDS ?");
                string yesButton = TranslateProvider.GetTranslation("ID_Yes", "_Yes");
                string noButton = TranslateProvider.GetTranslation("ID_No", "_No");
                message = String.Format(message, r);
                CustomDialogResults res = ServiceProvider.Instance.Resolve<IMessageBoxService>().Show(
                       message, null,
                       strTitle,
                       DradeZa.Wpf.Framework.Services.CustomDialogButtons.YesNo,
                       DradeZa.Wpf.Framework.Services.CustomDialogIcons.None,
                       CustomDialogResults.OK);


                if (res != CustomDialogResults.Yes)
                    return;



                /*Yes!*/
                MvvmExtCstCompOneLane winLane = LaneResults.First(l => l.Rank.Value == 1);
                var NT = winLane.Laps[winLane.LapsInfo.GetFinishLapInfo().Lap].OfficialTimePulse.NetTime.Value;

                foreach (MvvmExtCstRecordEntry record in listBroken)
                {
                    // Only records that are strictly slower than the winner's net time are
                    // overwritten.
                    if (NT < record.Time.Value)
                    {
                        record.Time.Value = NT;
                        record.Name.Value = winLane.GetCompetitorName(0);

                        record.Date.Value = DateTime.Now;
                        string r2 = "";
                        // Lap 0 (the start) and the last lap (the finish) are left out of the
                        // split text, and so are laps whose number is 0.
                        for (int i = 1; i < (winLane.Laps.Count - 1); i++)
                        {
                            MvvmExtCstCompOneLap onelap = winLane.Laps[i];
                            if (onelap.Lap.Value != 0)
                            {
                                r2 += winLane.LapsInfo.GetLapInfo(onelap.Lap.Value).Distance + " " + onelap.OfficialTimePulse.NetTime.Value.AQFormated() + "; ";
                            }

                        }
                        record.SplitAsString = r2;

                    }
                    record.IsBroken.Value = true;
                }
                CurrentMeetGlobalsCtx.Records.Save();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Check that all laps of races are valid or not
        /// </summary>
        public void CheckValidity()
        {
            LapsInfo.FillLapsList(this);
            foreach (var laneObj in LaneResults.ToList())
            {
                laneObj.CheckValidity();
            }
        }

        /// <summary>
        /// Sets the first lane status of each side from the first two laps of the race
        /// </summary>
        public void UpdateLanesData()
        {
            /*Check where the buttons must be*/
            SyreDor.Class.OneLapInfo firstLapInfo = LapsInfo.LapList[0];
            SyreDor.Class.OneLapInfo secondLapInfo = LapsInfo.LapList[1];

            // Both sides are reset first so that a side not named by either lap stays Unknown.
            LeftFirstLaneStatus.Value = LaneStatus.Unknown;
            RightFirstLaneStatus.Value = LaneStatus.Unknown;
            /*Update the first lane status*/
            if (secondLapInfo.Side == HASide.Left)
            {
                if (secondLapInfo.IsFinish)
                    LeftFirstLaneStatus.Value = LaneStatus.WaitingFinish;
                else
                    LeftFirstLaneStatus.Value = LaneStatus.WaitingSplit;
            }
            else
            {
                if (secondLapInfo.IsFinish)
                    RightFirstLaneStatus.Value = LaneStatus.WaitingFinish;
                else
                    RightFirstLaneStatus.Value = LaneStatus.WaitingSplit;
            }
            // The start lap's side is written last, so if both laps are on the same side,
            // WaitingStart wins.
            if (firstLapInfo.Side == HASide.Left)
            {
                LeftFirstLaneStatus.Value = LaneStatus.WaitingStart;
            }
            else
            {
                RightFirstLaneStatus.Value = LaneStatus.WaitingStart;
            }


        }

        /// <summary>
        /// Sets the current heat.
        /// </summary>
        /// <param name="fCurrent">if set to <c>true</c> [f current].</param>
        /// <param name="resetUI">if set to <c>true</c> [reset UI].</param>
        public void SetCurrentHeat(bool fCurrent, bool resetUI = true)
        {
            IsCurrentHeat.Value = fCurrent;

            GetRaceParent().IsCurrentRace.Value = fCurrent;

            if (fCurrent == false)
            {
                DetermineRaceStatus();
                if (TimingEventsManager.Instance.CurrentHeat == this)
                    TimingEventsManager.Instance.CurrentHeat = null;

                StopArmTimer();
            }
            else
            {
                DetermineRaceStatus();

                TimingEventsManager.Instance.CurrentHeat = this;
            }
            AQDebugAccess.Instance.DebugMessage(DebugCategory.MeetMgmt, "Race {2} Heat {0} set to {1}", HeatId.Value,
                                                  IsCurrentHeat.Value, GetRaceParent().RaceId.Value);
        }


        /// <summary>
        /// Gets the laps in order.
        /// </summary>
        /// <param name="sort">The sort.</param>
        /// <param name="lap">The lap.</param>
        /// <returns></returns>
        public IEnumerable<MvvmExtCstCompOneLap> GetLapsInOrder(LaneSort sort, int lap)
        {
            if (sort == LaneSort.ByRank)
            {
                // Laps.Count() > lap makes sure the lap index exists before it is read.
                return LaneResults.Where(lane => lane.Laps.Count() > lap && lane.Laps[lap].Rank.Value > 0).OrderBy(lane => lane.Laps[lap].Rank.Value).Select(lane => lane.GetLap(lap));
            }
            else if (sort == LaneSort.ByLane)
            {
                return LaneResults.Where(lane => lane.Laps.Count() >= lap).OrderBy(lane => lane.Lane.Value).Select(lane => lane.GetLap(lap));
            }
            else
                return LaneResults.Where(lane => lane.Laps.Count() >= lap).OrderBy(lane => MyPoolConfig.GetVisualPositionFromLaneNb(lane.Lane.Value)).Select(lane => lane.GetLap(lap));
        }

        /// <summary>
        /// Gets the lanes in order.
        /// </summary>
        /// <param name="sort">The sort.</param>
        /// <returns></returns>
        public IEnumerable<MvvmExtCstCompOneLane> GetLanesInOrder(LaneSort sort)
        {
            if (sort == LaneSort.ByRank)
            {
                return LaneResults.Where(lane => lane.Rank.Value > 0).OrderBy(lane => lane.RankOrder.Value);
            }
            else if (sort == LaneSort.FinalRankWithDSQs)
            {
                // Timed and ranked lanes come first, ordered by rank on their current lap,
                // followed by DNF, then DSQ, then scratched lanes.
                var withoutDSQList = LaneResults.Where(lane => lane.CurrentLap.Value >= 0 && lane.GetLap(lane.CurrentLap.Value).Rank.Value != 0 && lane.GetLap(lane.CurrentLap.Value).Time[0].Item != null).OrderBy(lane => lane.GetLap(lane.CurrentLap.Value).Rank.Value).ToList();
                var dnfList = LaneResults.Where(lane => lane.StatusId.Value == (int)CompetitorStatus.DNF);
                var dsqList = LaneResults.Where(lane => lane.StatusId.Value == (int)CompetitorStatus.DSQ);
                var scratchList = LaneResults.Where(lane => lane.StatusId.Value == (int)CompetitorStatus.DNS);
                withoutDSQList.AddRange(dnfList);
                withoutDSQList.AddRange(dsqList);
                withoutDSQList.AddRange(scratchList);
                return withoutDSQList;
            }
            else if (sort == LaneSort.ByLane)
            {
                return LaneResults.OrderBy(lane => lane.Lane.Value);
            }
            else
                return LaneResults.OrderBy(lane => MyPoolConfig.GetVisualPositionFromLaneNb(lane.Lane.Value));
        }

        /// <summary>
        /// Refresh all partial members.
        /// </summary>
        public void RefreshAllPartial()
        {
            TimingEvents tevent = this.MyTimingEvent;
            tevent.RefreshStartTime();

            foreach (var lane in LaneResults)
            {
                foreach (var lap in lane.Laps)
                {
                    if (lap.Lap.Value != 0)
                    {
                        var plat = lap.PlatformTimePulse;
                        var off = lap.OfficialTimePulse;
                        // Each platform pulse is linked to its lap's official pulse by sequence id
                        // before the partial members are refreshed.
                        if (plat != null && off != null)
                            plat.ReferenceSeqId.Value = off.SeqID.Value;
                    }
                }
            }

            foreach (var item in tevent.MyPoolEventMvvmTree)
            {
                item.UpdatePartialMembers(this, this.MyPoolConfig);
                item.CallUpdateNetTime();
            }

            int maxLap = 0;
            foreach (var lane in LaneResults)
            {
                lane.RefreshCompetitorStatus();
                lane.UpdateStatusStrings();
                maxLap = Math.Max(maxLap, lane.CurrentLap.Value);
            }
            // CurrentLap is set to 0 first so that a change notification fires even when maxLap
            // equals the old value.
            CurrentLap.Value = 0;
            CurrentLap.Value = maxLap;
        }

        /// <summary>
        /// Clean and rebuild the LaneResults list to match existing lane
        /// </summary>
        public void ReorderLanes()
        {
            try
            {
                var lanesToRemove = new List<MvvmExtCstCompOneLane>();
                // A lane whose bin key differs from its lane number is removed and added again
                // under its lane number. It is not re-added if another lane already holds that
                // number.
                var lanesToDelete = LaneResults.Where(l => l.ObjectInfo.BinKey != (ulong)l.Lane.Value).ToList();
                bool laneAdded = false;
                if (lanesToDelete.Count > 0)
                {
                    // Delete each lane whose key doesn't match its lane number, to be added again later
                    foreach (var lane in lanesToDelete)
                    {
                        LaneResults.Remove(lane);
                    }
                    // Add a new lane at their right position
                    foreach (var lane in lanesToDelete)
                    {
                        if (!LaneResults.ContainsKey((ulong)lane.Lane.Value))
                            if (!LaneResults.Any(l => l.Lane.Value == lane.Lane.Value))
                                LaneResults.Add((ulong)lane.Lane.Value, lane); // Add an itme in Drc list
                    }
                }

                // Find every lane that is not in the pool conf should be added to a list
                foreach (var lane in LaneResults)
                {
                    // Lanes not in the pool config are dropped, and laneAdded is set so the
                    // competitor list is rebuilt for removals as well.
                    if (MyPoolConfig.Lanes.Where(c => c.m_LaneID.Value == lane.Lane.Value).Any() == false)
                        if (!lanesToRemove.Contains(lane))
                            lanesToRemove.Add(lane);
                }
                foreach (var lane in lanesToRemove)
                {
                    LaneResults.Remove(lane);
                    laneAdded = true;
                }
                foreach (var lane in MyPoolConfig.Lanes)
                {
                    int laneNumber = lane.m_LaneID.Value;
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.LaneAccess, "ReorderLanes {0}", laneNumber);
                    // Each configured lane is created if it is missing, and then gets its visual
                    // SortId, its number and cleared laps. Any laps a lane already had are lost
                    // here.
                    if (!LaneResults.ContainsKey((ulong)laneNumber))
                    {
                        LaneResults.CreateItem((ulong)laneNumber);
                        laneAdded = true;
                    }

                    var laneObj = GetLane(laneNumber);
                    if (laneObj != null)
                    {

                        laneObj.SortId.Value = MyPoolConfig.GetVisualPositionFromLaneNb(laneNumber);
                        laneObj.Lane.Value = laneNumber;
                        laneObj.ClearLaps();
                    }
                }
                if (laneAdded)
                {
                    UpdateCompetitorsList();
                }
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Updates the arming times display.
        /// </summary>
        public void UpdateArmingTimesDisplay()
        {
            var lti = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            // With NoSplitsWhenNoTP set and no touchpad at the finish end, arming times do not
            // apply, so a fixed text is shown instead.
            if (this.CurrentMeetGlobalsCtx.TimingParams.NoSplitsWhenNoTP && !MyPoolConfig.IsTP(LapsInfo.GetFinishLapInfo().Side))
            {
                this.ArmingTimes.Value = String.Format("No Splits");
            }
            else
            {
                // The 4 and 6 are only starting values. Both are always overwritten from the
                // timing params according to pool length, and any length other than 25 uses the 50
                // m values.
                int fht = 4;
                if (MyPoolConfig.GetPoolLength() == 25)
                    fht = lti.TimingParams.StartArmTime25m;
                else
                    fht = lti.TimingParams.StartArmTime50m;
                int armtime = 6;
                if (MyPoolConfig.GetPoolLength() == 25)
                    armtime = lti.TimingParams.ArmTime25m;
                else
                    armtime = lti.TimingParams.ArmTime50m;
                // Shows the arm time followed by the start arm time in brackets, for example
                // "6s(4s)".
                this.ArmingTimes.Value = String.Format("{0}s({1}s)", armtime, fht);
            }
        }

        /// <summary>
        /// Updates the competitors list.
        /// </summary>
        public void UpdateCompetitorsList()
        {
            try
            {
                AQDebugAccess.Instance.DebugMessage(DebugCategory.MeetMgmt, "Race {1},Heat {0}, Updatecompetitors list", HeatId.Value, GetRaceParent().RaceAndRoundID);
                UpdateSwimmersCount();
                CompetitorsList.Value.Clear();
                // Lanes are listed in visual order. Each lane's laps refresh their competitor name
                // afterwards.
                foreach (var laneObj in LaneResults.OrderBy(l => l.SortId.Value).ToList())
                {
                    if (GetRaceParent() == null)
                        return;
                    if (this.LapsInfo.IsRaceRelay && DisplayRelays.Value)
                    {
                        // Loops to create multiple lanes depending on the number of relays in the heat
                        for (int i = 0; i <= LapsInfo.GetNbOfRelays(HASide.None); i++)
                        {
                            OneCompetitor comp = new OneCompetitor(laneObj);
                            comp.id = laneObj.CompetitorId[(UInt64)i].CompetitorId.Value;
                            comp.Name.Value = laneObj.CompetitorId[(UInt64)i].CompetitorName;
                            comp.SortId.Value = laneObj.SortId.Value;
                            comp.RelayGroup.Value = laneObj.Lane.Value;
                            comp.Nation.Value = laneObj.CompetitorId[(UInt64)i].CompetitorNation;
                            if (i == 0)
                            {
                                comp.Lane.Value = laneObj.Lane.Value.ToString();
                                comp.RelayLane.Value = "";
                                comp.Pos.Value = comp.Lane.Value;
                            }
                            else
                            {
                                // Swimmer rows sort right after their team row. For example, in
                                // lane SortId 3, swimmer 2 gets 302 and shows as "lane-2".
                                comp.SortId.Value = (laneObj.SortId.Value * 100) + i;
                                comp.Lane.Value = "";
                                comp.RelayLane.Value = i.ToString();
                                comp.Pos.Value = laneObj.Lane.Value.ToString() + "-" + i.ToString();
                            }

                            CompetitorsList.Value.Add(comp);

                        }
                    }
                    else
                    {
                        OneCompetitor comp = new OneCompetitor(laneObj);
                        comp.id = laneObj.CompetitorId[(UInt64)0].CompetitorId.Value;
                        comp.Name.Value = laneObj.CompetitorId[(UInt64)0].CompetitorName;
                        comp.Nation.Value = laneObj.CompetitorId[(UInt64)0].CompetitorNation;
                        comp.Lane.Value = laneObj.Lane.Value.ToString();
                        comp.RelayGroup.Value = laneObj.Lane.Value;
                        comp.SortId.Value = laneObj.SortId.Value;
                        comp.Pos.Value = comp.Lane.Value;
                        comp.RelayLane.Value = "";
                        CompetitorsList.Value.Add(comp);
                    }
                    foreach (MvvmExtCstCompOneLap lap in laneObj.Laps)
                    {
                        lap.UpdateCompetitorName();
                    }
                }

            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Updates the are all arm arm values.
        /// </summary>
        public void UpdateAreAllArmed()
        {
            try
            {
                bool fLeftArmed = true;
                bool fLeftUnArmed = false;
                bool fRightArmed = true;
                bool fRightUnArmed = false;

                foreach (MvvmExtCstCompOneLane lane in LaneResults)
                {
                    // The "Armed" flags start true and are ANDed, so they stay true only when
                    // every lane is armed. The "UnArmed" flags start false and are ORed, so they
                    // become true when any lane is armed. When lanes are mixed, neither AreAll
                    // flag changes.
                    fLeftArmed = fLeftArmed && lane.IsLeftArmed.Value;
                    fLeftUnArmed = fLeftUnArmed || lane.IsLeftArmed.Value;
                    fRightArmed = fRightArmed && lane.IsRightArmed.Value;
                    fRightUnArmed = fRightUnArmed || lane.IsRightArmed.Value;
                }
                if (fLeftArmed)
                    AreAllLeftUnArmed.Value = false;
                if (fRightArmed)
                    AreAllRightUnArmed.Value = false;
                // With no lanes at all, both sides end up with AreAll... set to true, because the
                // ANDed flag stays true and the ORed flag stays false.
                if (fLeftUnArmed == false)
                    AreAllLeftUnArmed.Value = true;
                if (fRightUnArmed == false)
                    AreAllRightUnArmed.Value = true;
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Updates all ranks of each lane on the heat
        /// </summary>
        public void UpdateAllRanks()
        {
            try
            {
                foreach (MvvmExtCstCompOneLane lane in LaneResults)
                {
                    lane.UpdateCurrentRank();
                }
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Handles a lap change
        /// </summary>
        /// <param name="lane">The lane</param>
        /// <param name="lap">The lap</param>
        public void OnHandleLapChange(int lane, int lap)
        {
            // lol records how far processing got, and it is written to the log if an exception is
            // thrown.
            int lol = 0;
            try
            {
                /*Don't accept touchpads that are not on the screen*/
                if (MyPoolConfig.GetVisualPositionFromLaneNb(lane) == -1)
                    return;

                // Lap 0 is the start, and it never produces a split or a finish here.
                if (lap == 0)
                    return;

                MvvmExtCstCompOneLane laneObj = GetLane(lane);
                if (laneObj != null)
                {
                    lol = 20;
                    // Only the overall ranking is computed before ManageRaceStatus, because that
                    // method reads laneObj.Rank for the IO event. The full per-lap ranking is done
                    // afterwards, before splits and the finish are handled, because
                    // ManageSplitsAndFinish reads the lap's Rank to detect the leader.
                    ComputeRanking(lap, true);
                    lol = 30;
                    ManageRaceStatus(laneObj, lap);
                    ComputeRanking(lap);
                    lol = 40;
                    ManageSplitsAndFinish(laneObj, lap);
                    lol = 50;
                    lol = 60;
                }
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, lol, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Gets a lane object by its lane number
        /// </summary>
        public MvvmExtCstCompOneLane GetLane(int lane)
        {
            MvvmExtCstCompOneLane laneobj = null;
            LaneResults.TryGetValue((UInt64)lane, out laneobj);
            return laneobj;
        }

        /// <summary>
        /// Inits the distances.
        /// </summary>
        public void InitDistances()
        {
            int distLength = LapsInfo.GetFinishLapInfo().Distance;
            /*Initialize distances*/
            LeftRaceDistance.Value = String.Format("{0}/{1}", 0, distLength);
            RightRaceDistance.Value = String.Format("{0}/{1}", 0, distLength);

            /*Initialize laps count*/
            TotalLeftLaps.Value = LapsInfo.GetNbOfLaps(HASide.Left);
            TotalRightLaps.Value = LapsInfo.GetNbOfLaps(HASide.Right);
        }

        /// <summary>
        /// Sets each lane number
        /// </summary>
        public void InitializeLaneNumber()
        {
            ReorderLanes();
        }

        /// <summary>
        /// Increments the all laps on that side
        /// </summary>
        /// <param name="side">The lanes to increment</param>
        public void IncrementAllLaps(HASide side)
        {
            foreach (MvvmExtCstCompOneLane lane in LaneResults)
            {
                if (side == HASide.Left)
                    lane.OnShowLaneActions("AddLapLeft");
                else
                    lane.OnShowLaneActions("AddLapRight");
            }
        }

        /// <summary>
        /// Decrements the all laps on that side
        /// </summary>
        /// <param name="side">The lanes to remove</param>
        public void DecrementAllLaps(HASide side)
        {
            foreach (MvvmExtCstCompOneLane lane in LaneResults)
            {
                if (side == HASide.Left)
                    lane.OnShowLaneActions("RemoveLapLeft");
                else
                    lane.OnShowLaneActions("RemoveLapRight");
            }
        }

        /// <summary>
        /// Hides all lanes
        /// </summary>
        /// <param name="laneToKeepShown">A specific lane that stays visible</param>
        /// <param name="side">Side to hide</param>
        public void HideAllLanes(int laneToKeepShown, HASide side)
        {
            foreach (MvvmExtCstCompOneLane lane in LaneResults)
            {
                if (lane.Lane.Value != laneToKeepShown)
                    lane.HideLaneActions(0, 0, side, null);
            }
        }

        /// <summary>
        /// Clears all laps.
        /// </summary>
        public void ClearAllLaps()
        {
            CurrentLap.Value = 0;

            foreach (MvvmExtCstCompOneLane lane in LaneResults)
            {
                lane.ClearLaps();
            }
        }

        /// <summary>
        /// Contains the lap.
        /// </summary>
        /// <returns></returns>
        public bool ContainsLap()
        {
            return LaneResults.Any(item => item.Laps.Count > 0);
        }

        /// <summary>
        /// Resets the touchpads polarity. (Used only for reaction time)
        /// </summary>
        /// <param name="p1">The p1.</param>
        /// <param name="p2">The p2.</param>
        /// <param name="o1">The o1.</param>
        /// <param name="s">The s.</param>
        public void ResetTouchpadsPolarity(long p1, long p2, object o1, object s)
        {
            TimerActionAccess.Instance.InitTouchPadsForReactionTime(false, HAId.HA1);
            TimerActionAccess.Instance.InitTouchPadsForReactionTime(false, HAId.HA2);
        }

        /// <summary>
        /// Starts the heat.
        /// </summary>
        public void StartHeat()
        {
            // The status is set to Started before the lanes start, so lane logic that reads the
            // heat status sees a running heat.
            ExtHeatStatus.Value = RacesStatus.Started;

            TimerActionAccess.Instance.SetReady(false);
            foreach (MvvmExtCstCompOneLane lane in LaneResults)
            {
                lane.StartLane();
            }

            // Without a finish-end touchpad and with NoSplitsWhenNoTP set, intermediate laps are
            // skipped automatically after 2 s so that lanes wait straight for the finish.
            if (!MyPoolConfig.IsTP(LapsInfo.GetFinishLapInfo().Side) && CurrentMeetGlobalsCtx.TimingParams.NoSplitsWhenNoTP)
            {
                DrcApp.Timer(AddLapsToSkipSplits, 0, 0, null, 2000, 0, DrcCmd.CmdDebug);
            }

            AQPrinterAccess.Instance.PrintHeatStart();

            AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_STATUS_CHANGED.ToString(),
                                                 (long)RacesStatus.Started, 0, 0, null, DrcCmd.CmdDebug,
                                                 MethodBase.GetCurrentMethod().Name, this);
            /*Raise the RACE STATUS CHANGED IO DATA Event to start alarm sounds*/
            var startSeqId = MyTimingEvent.StartSeqId;
            IOData data = new IOData(this, IODType.RaceEvent, IODSRaceEvent.StartPulseReceived);
            data.PulseSeqId = startSeqId;
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(),
                                                 0, 0, data, this, DrcCmd.CmdDebug, MethodBase.GetCurrentMethod().Name, this);

            // ReactionHalfWindow is in seconds. The touchpad polarity is reset once that window
            // has passed, and any earlier reset timer is removed first so that only one stays
            // pending.
            int delay = CurrentMeetGlobalsCtx.TimingParams.ReactionHalfWindow * 1000;
            DrcApp.Remove(ResetTouchpadsPolarity);
            DrcApp.Timer(ResetTouchpadsPolarity, delay, 0, null, delay + 500, 0,
                    DrcCmd.CmdDebug);
            DetermineFirstLaneStatus(null);
        }

        /// <summary>
        /// Adds the laps to skip splits.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="data">The data.</param>
        /// <param name="sender">The sender.</param>
        private void AddLapsToSkipSplits(long cmd, long param, object data, object sender)
        {
            var raceinfo = LapsInfo;
            HASide side = raceinfo.GetFinishLapInfo().Side;
            int lap = raceinfo.GetFinishLapInfo().Lap;
            bool needScheduling = false;
            foreach (var lane in LaneResults)
            {
                // An unarmed lane on the finish side is first filled to half arm progress. An
                // armed lane that is still behind the finish lap gets one lap added. The method
                // reschedules itself every 200 ms until no lane needs any more work.
                if (lane.IsArmed(side) == false)
                {
                    lane.ArmProgress(side).SetFull1_2();
                    needScheduling = true;
                }
                else if (lane.GetExpectedLap(side) < lap)
                {
                    needScheduling = true;
                    lane.IncrementLaps(side, true);
                }
            }

            if (needScheduling)
                DrcApp.Timer(AddLapsToSkipSplits, 0, 0, null, 200, 0, DrcCmd.CmdDebug);
        }

        /// <summary>
        /// Gets the timing event.
        /// </summary>
        /// <value>
        /// The timing event.
        /// </value>
        public TimingEvents MyTimingEvent
        {
            get
            {
                return TimingEventsManager.Instance.TimingEventGet(this);
            }
            set
            {
                // Setting this property, whatever the value, only releases this heat's timing
                // event.
                TimingEventsManager.Instance.TimingEventRelease(this);
            }
        }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <returns></returns>
        public StTime GetStartTime()
        {
            var evt = MyTimingEvent;
            if (evt == null)
                return new StTime();
            return evt.StartTime;
        }

        /// <summary>
        /// Initializes the given heat.
        /// </summary>
        /// <param name="li">The li.</param>
        public void InitHeat(SyreDor.Class.LapsInfo li = null)
        {
            /*Resolve reactions time windows*/
            DrcApp.Remove(ResetTouchpadsPolarity);
            // Reaction-window and arm timers left over from a previous run of this heat are
            // cleared before the new laps are set up.
            StopArmTimer();
            /*Init official result record det association*/
            ResetBrokenRecord();
            // When li is null, m_LapsInfo is left null here so that the LapsInfo getter builds a
            // new one. The pool config is marked stale so it is reloaded from the meet globals,
            // and the lanes are rebuilt from it.
            m_LapsInfo = li;
            // Scheduling is disconnected during the bulk lane reset and reconnected only if this
            // call disconnected it. An outer disconnect therefore stays in force.
            bool fDisconnected = DRCAccessRace.Instance.RaceContext.ScheduleDisconnect();
            if (li == null)
            {
                m_refreshPoolConfig = true;
                ReorderLanes();
            }
            DrcApp.Remove(RestartRT);
            UpdateLanesData();

            // For a start in the water, the touchpads on the start side are set up for reaction
            // timing.
            if (GetRaceParent().IsStartInWater)
                SyreDor.Class.TimerActionAccess.Instance.InitTouchPadsForReactionTime(true, MyPoolConfig.GetHaId(LapsInfo.GetLapInfo(0).Side)); // start reactivated

            foreach (var lane in LaneResults)
            {
                // Every lane is reset to OK before InitLane, so statuses from a previous run of
                // the heat do not carry over.
                lane.SetCompetitorStatus(CompetitorStatus.OK);
                lane.InitLane();
                lane.RefreshCompetitorStatus();
            }
            ExtHeatStatus.Value = RacesStatus.WaitingForStart;

            InitDistances();
            UpdateArmingTimesDisplay();
            DetermineFirstLaneStatus(null);
            UpdateAreAllArmed();
            if (fDisconnected)
                DRCAccessRace.Instance.RaceContext.ScheduleConnect();
            // Ranking lap 0 sets each lane's start-lap SortId to its lane number.
            ComputeRanking(0);
            GetRaceParent().ResetUI();
            GetRaceParent().UpdateFromHeatStatus();
            this.NotifyPropertyChanged("MyPoolConfig");
            IOData data = new IOData(this, IODType.RaceEvent, IODSRaceEvent.WaitingForStart);
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(),
                                                     0, 0, data, this, DrcCmd.CmdDebug, MethodBase.GetCurrentMethod().Name, this);
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_STATUS_CHANGED.ToString(),
                                                 (long)RacesStatus.WaitingForStart, 0, 0u, this, DrcCmd.CmdDebug,
                                                 MethodBase.GetCurrentMethod().Name, this);
            AQPrinterAccess.Instance.PrintHeatOpen(this);
            // The arm timer starts last, after every lane has been initialised.
            StartArmTimer();
        }

        /// <summary>
        /// Starts the arm timer.
        /// </summary>
        public void StartArmTimer()
        {
            DrcApp.Remove(ArmTimerMgmt);
            // ArmTimerMgmt is first removed and then scheduled, so repeated calls never leave two
            // arm timers running.
            DrcApp.Timer(ArmTimerMgmt, 0, 0, null, 1000, 50, DrcCmd.CmdDebug);
        }

        /// <summary>
        /// Stops the arm timer.
        /// </summary>
        public void StopArmTimer()
        {
            DrcApp.Remove(ArmTimerMgmt);
        }

        /// <summary>
        /// Management of the arm timer count for balls up phase.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="par">The par.</param>
        /// <param name="data">The data.</param>
        /// <param name="sender">The sender.</param>
        private void ArmTimerMgmt(long cmd, long par, object data, object sender)
        {
            // The lanes are copied into a list first so that a lane update changing LaneResults
            // does not break the loop.
            List<MvvmExtCstCompOneLane> lanes = LaneResults.ToList();
            foreach (var lane in lanes)
            {
                lane.UpdateArmTimer();
            }
        }

        /// <summary>
        /// Arms or disarms all lanes of the given side.
        /// </summary>
        public void ArmAllLanes(HASide side)
        {
            // The button toggles: when all lanes of the side are shown as unarmed it arms them
            // all, and otherwise it disarms them all. The flag is flipped before the lanes are
            // processed.
            bool fArm;
            if (side == HASide.Left)
            {
                if (AreAllLeftUnArmed.Value)
                {
                    fArm = true;
                    AreAllLeftUnArmed.Value = false;
                }
                else
                {
                    AreAllLeftUnArmed.Value = true;
                    fArm = false;
                }

            }
            else
            {
                if (AreAllRightUnArmed.Value)
                {
                    fArm = true;
                    AreAllRightUnArmed.Value = false;
                }
                else
                {
                    fArm = false;
                    AreAllRightUnArmed.Value = true;
                }
            }

            foreach (var lane in LaneResults)
            {
                lane.ArmDisarmTP(side, fArm, ArmTPSource.ManualCommand);
            }
        }

        /// <summary>
        /// Open the heat context menu
        /// </summary>
        private void OpenHeatContextMenu()
        {
            try
            {
                var view = BaseView.Misc.GetFromDictionnary("SmallTimeTableView") as SmallTimeTableView;
                if (view != null)
                {
                    DataGrid grid = view.FindName("TimeTable_HeatList") as DataGrid;
                    if (grid != null)
                    {
                        // The row is found by the heat's index in the grid. Only rows that have
                        // been created can be reached.
                        int rowIndex = grid.Items.IndexOf(this);
                        var rowItemsList = grid.FindChildren(typeof(DataGridRow)).ToList();
                        if (rowIndex < rowItemsList.Count())
                        {
                            var contextButton = rowItemsList.ElementAt(rowIndex).FindChild<Button>("ContextMenuButton");
                            if (contextButton != null && contextButton.ContextMenu != null)
                            {
                                contextButton.ContextMenu.PlacementTarget = contextButton;
                                contextButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                                contextButton.ContextMenu.IsOpen = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }

        }

        /// <summary>
        /// Gets the race parent.
        /// </summary>
        /// <returns></returns>
        public MvvmExtCstScheduleOneEntry GetRaceParent()
        {
            MvvmExtCstCompOneHeatObsMapString parent = null;
            // The heat belongs to a heat map whose parent is the race. When the heat is not inside
            // that map, null is returned.
            if (Parent != null) parent = Parent as MvvmExtCstCompOneHeatObsMapString;
            if (parent != null)
                return parent.Parent as MvvmExtCstScheduleOneEntry;
            return (MvvmExtCstScheduleOneEntry)null;
        }

        /// <summary>
        /// Gets the file parent.
        /// </summary>
        /// <returns></returns>
        public MvvmExtQuantumAQFT_RACES GetFileParent()
        {
            if (GetRaceParent() != null)
                return GetRaceParent().GetFileParent();
            return null;
        }

        /// <summary>
        /// Gets the title for the selected view.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns></returns>
        public string GetTitle(HeatTitle mode)
        {
            int loc = 0;
            var race = GetRaceParent();
            try
            {
                switch (mode)
                {
                    case HeatTitle.TopLeftWindow:
                        {
                            loc = 1;
                            return race.RaceId.Value + "-" + HeatStr + "/" + GetRaceParent().Heats.Count.ToString() + ": " + race.CategoryAbbrevString.Value + " - " + race.DistanceString.Value + " " + race.StyleAbbrevString.Value + " - " + race.OneRoundString.Value;
                        }
                    case HeatTitle.ShortHeat:
                        {
                            loc = 2;
                            return race.RaceId.Value + "-" + HeatStr + ": " + race.CategoryAbbrevString.Value + " - " + race.DistanceString.Value + " " + race.StyleAbbrevString.Value + " - " + race.OneRoundString.Value;
                        }
                    case HeatTitle.TextLine17Char:
                        {
                            loc = 3;
                            // Each field is padded and then cut to a fixed width, so the result
                            // fits a 17-character line: 3 + 1 + 2 + 1 + 6 + 1 + 3.
                            return race.RaceId.Value.PadLeft(3).Substring(0, 3).Trim() + "-" + HeatStr.PadLeft(2).Substring(0, 2).Trim() + " " + race.DistanceString.Value.PadLeft(6).Substring(0, 6) + " " + race.StyleAbbrevString.Value.PadLeft(3).Substring(0, 3);
                        }
                    case HeatTitle.ScbTitle:
                        return race.TitleScb.Value;
                    case HeatTitle.PrtTitle:
                        if (String.IsNullOrEmpty(race.TitlePrint.Value))
                        {
                            // An empty print title is replaced with a default format, which is
                            // then stored on the race.
                            race.TitlePrint.Value = "{0} {1} {2}: {3} {4} {5}";
                        }
                        return String.Format(race.TitlePrint.Value, race.RaceId.Value, race.OneRoundString.Value, HeatStr, race.CategoryString, race.DistanceString.Value, race.StyleString.Value);
                    case HeatTitle.PrtSummaryTitle:
                        return String.Format(TranslateProvider.GetTranslation("PRT_SummaryTitle_TX", "{0}: {3} {4} {5} {1}"), race.RaceId.Value, race.RoundsString.Value, HeatStr, race.CategoryString, race.DistanceString.Value, race.StyleString.Value);
                }
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, loc, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
            return "";
        }

        /// <summary>
        /// Manages the splits and finish time of a swimmer
        /// </summary>
        /// <param name="laneObj">The lane</param>
        /// <param name="receivedLap">The lap</param>
        private void ManageSplitsAndFinish(MvvmExtCstCompOneLane laneObj, int receivedLap)
        {
            try
            {
                if (laneObj.StatusId.Value != (int)CompetitorStatus.OK)
                    return;

                /*Management of the split and finish time*/
                int holdTimeMillisec = CurrentMeetGlobalsCtx.TimingParams.NetHoldTime * 1000;
                var curLap = LapsInfo.GetLapInfo(receivedLap);
                bool fFinish = curLap != null && curLap.IsFinish;
                // Only the leader's pulse, rank 1 on the lap just received, moves the heat's lap
                // counter, restarts the running time and raises the split event. Other swimmers'
                // splits do not trigger these.
                if (laneObj.GetLap(receivedLap).Rank.Value == 1 && !fFinish)
                {
                    // CurrentLap only moves forward here, so a late pulse on an earlier lap cannot
                    // lower the heat's lap.
                    if (laneObj.CurrentLap.Value > CurrentLap.Value)
                        CurrentLap.Value = laneObj.CurrentLap.Value;

                    DetermineReactionTimeVisibility(laneObj);
                    TimerActionAccess.Instance.CancelRunningTimeStop();
                    // Any pending restart is removed first so that only one RestartRT is ever
                    // scheduled. Each new leader split pushes the restart back by the full hold
                    // time.
                    DrcApp.Remove(RestartRT);
                    DrcApp.Timer(RestartRT, 0, 0, null, holdTimeMillisec, 0,
                        DrcCmd.CmdDebug);
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + this.GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);
                    AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_STATUS_CHANGED.ToString(),
                                                        (int)RacesStatus.Started, laneObj.CurrentLap.Value,
                                                        laneObj.CurrentPulseSeqId.Value, null, DrcCmd.CmdDebug,
                                                        MethodBase.GetCurrentMethod().Name, this);
                }
                else if (laneObj.GetLap(receivedLap).Rank.Value == 1)
                {
                    if (laneObj.CurrentLap.Value > CurrentLap.Value)
                        CurrentLap.Value = laneObj.CurrentLap.Value;

                    // The first swimmer to touch on the finish lap marks the heat Finished. Status
                    // changes for later swimmers come from DetermineRaceStatus.
                    ExtHeatStatus.Value = RacesStatus.Finished;
                    AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_STATUS_CHANGED.ToString(),
                                                         (long)RacesStatus.Finished, laneObj.CurrentLap.Value,
                                                         laneObj.CurrentPulseSeqId.Value, null, DrcCmd.CmdDebug,
                                                         MethodBase.GetCurrentMethod().Name, this);
                }
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Determines the reaction time visibility.
        /// </summary>
        /// <param name="laneObj">The lane object.</param>
        private void DetermineReactionTimeVisibility(MvvmExtCstCompOneLane laneObj)
        {
            LeftReactionLabelVisibility.Value = LapsInfo.IsRelayPF(HASide.Left, laneObj.LeftLap.Value);
            RightReactionLabelVisibility.Value = LapsInfo.IsRelayPF(HASide.Right, laneObj.RightLap.Value);
        }

        /// <summary>
        /// Manages the race status.
        /// </summary>
        /// <param name="laneObj">The lane object.</param>
        /// <param name="receivedLap">The received lap.</param>
        private void ManageRaceStatus(MvvmExtCstCompOneLane laneObj, int receivedLap)
        {
            // Lanes that are not OK (DNF, DSQ or scratched) neither start nor finish the heat.
            if (laneObj.StatusId.Value != (int)CompetitorStatus.OK)
                return;
            /*Heat start check*/
            ExtHeatStatus.Value = RacesStatus.Started;
            var curLap = LapsInfo.GetLapInfo(receivedLap);
            bool  fFinish = curLap != null && curLap.IsFinish;
            if (fFinish)
            {
                ExtHeatStatus.Value = RacesStatus.Finished;
            }

            /*Raise the RACE STATUS CHANGED IO DATA Event*/
            IOData data = new IOData(this, IODType.RaceEvent, IODSRaceEvent.Started);
            // The subtype is Started by default and becomes Finished only when the received lap is
            // the finish lap.
            if (fFinish) { data.Subtype = IODSRaceEvent.Finished; }
            data.Rank = laneObj.Rank.Value;
            data.PulseSeqId = laneObj.CurrentPulseSeqId.Value;
            data.Lane = laneObj.Lane.Value;
            // The winner's event is sent synchronously, so its listeners run before this method
            // returns. Events from other ranks are posted to the queue.
            if (data.Rank == 1)
                AQTasksAccess.Instance.AQSendMessage(DRCMsg.IO_DATA.ToString(),
                                                 0, 0, data, this, MethodBase.GetCurrentMethod().Name, this);
            else
                AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(),
                                                 0, 0, data, this, DrcCmd.CmdDebug, MethodBase.GetCurrentMethod().Name, this);
        }

        /// <summary>
        /// Displays the distances
        /// </summary>
        public void DisplayDistances()
        {
            /*Compute the race distance for left and right separately*/
            int poolLength = MyPoolConfig.GetPoolLength();
            // LeftLap and RightLap count touches at each end. Each touch there covers two lengths
            // from the previous touch, and the side the start is on is one length behind. For
            // example, in a 50 m pool starting on the left with 2 right touches, the right
            // distance is 2*2*50-50 = 150.
            int maxLaneLeft = this.LaneResults.Max(l => l.LeftLap.Value);
            int maxLaneRight = this.LaneResults.Max(l => l.RightLap.Value);
            HASide side = LapsInfo.GetLapInfo(0).Side;

            int leftDistance = 0;
            int rightDistance = 0;

            if (side == HASide.Left)
            {
                leftDistance = (maxLaneLeft * 2) * poolLength;
                rightDistance = ((maxLaneRight * 2) * poolLength) - poolLength;
                // The side opposite the start would come out as -poolLength before its first
                // touch, so it is clamped to 0.
                if (rightDistance < 0) rightDistance = 0;
            }
            else
            {
                rightDistance = (maxLaneRight * 2) * poolLength;

                leftDistance = ((maxLaneLeft * 2) * poolLength) - poolLength;
                if (leftDistance < 0) leftDistance = 0;
            }

            int maxDistance = LapsInfo.GetFinishLapInfo().Distance;
            /*Leave the control handle the case of incomplete nb of laps*/
            LeftRaceDistance.Value = String.Format("{0}/{1}", leftDistance, maxDistance);
            RightRaceDistance.Value = String.Format("{0}/{1}", rightDistance, maxDistance);

        }

        /// <summary>
        /// Sets the default values.
        /// </summary>
        private void SetDefaultValues()
        {
            ArmingTimes.Value = "";
            LeftRaceDistance.Value = "";
            RightRaceDistance.Value = "";
            RightReactionLabelVisibility.Value = false;
            LeftReactionLabelVisibility.Value = false;
            LeftFirstLaneStatus.Value = LaneStatus.Finished;
            RightFirstLaneStatus.Value = LaneStatus.Finished;
            DisplayRelays.Value = true;
            AreAllLeftUnArmed.Value = true;
            AreAllRightUnArmed.Value = true;
            IsCurrentHeat.Value = false;
        }

        /// <summary>
        /// Abstraction of class for setting a parameter as a string
        /// </summary>
        /// <param name="prm">The param name</param>
        /// <param name="value">The string</param>
        public void SetParam(string prm, string value)
        {
            // A missing key is created before being written. GetParam returns "" for a missing key
            // instead of creating it.
            if (!Params.ContainsKey(prm))
            {
                Params.CreateItem(prm);
            }
            Params[prm].str.Value = value;
        }

        /// <summary>
        /// Abstraction of get parameter as string.
        /// </summary>
        /// <param name="prm">The param name</param>
        /// <returns>The param value</returns>
        public string GetParam(string prm)
        {
            if (!Params.ContainsKey(prm))
            {
                return "";
            }
            return Params[prm].str.Value;
        }

        /// <summary>
        /// Gets or sets the imported from.
        /// </summary>
        /// <value>
        /// The imported from.
        /// </value>
        public string ImportedFrom
        {
            get
            {
                // Unlike GetParam, this indexer is used without a key check.
                return Params[HeatParams.ImportedFrom.ToString()].str.Value;
            }
            set
            {
                Params[HeatParams.ImportedFrom.ToString()].str.Value = value;
            }
        }

        /// <summary>
        /// Determines whether [is there any ranked] [the specified lap].
        /// </summary>
        /// <param name="lap">The lap.</param>
        /// <returns></returns>
        public bool IsThereAnyRanked(int lap)
        {
            // Laps.Count - 1 >= lap makes sure the lap index exists before it is read.
            return LaneResults.Where(item => item.Laps.Count - 1 >= lap).Any(item => item.GetLap(lap).Rank.Value != 0);
        }

        /// <summary>
        /// Updates the highest lap that have ranks.
        /// </summary>
        /// <returns></returns>
        public int UpdateHighestLap()
        {
            // The search starts at the finish lap and goes down to find the highest lap with any
            // rank. CurrentLap is 0 if none is found.
            for (int i = LapsInfo.GetNbOfLaps(HASide.None); i > 0; i--)
            {
                if (IsThereAnyRanked(i))
                {
                    CurrentLap.Value = i;
                    return i;
                }
            }
            CurrentLap.Value = 0;
            return 0;
        }

        /// <summary>
        /// Updates the winner net time.
        /// </summary>
        public void UpdateWinnerNetTime()
        {
            int finishLap = LapsInfo.GetNbOfLaps(HASide.None);
            /*Detect official/finish*/
            foreach (var item in LaneResults)
            {
                if (item.Laps.Count - 1 >= finishLap && item.GetLap(finishLap).Rank.Value == 1)
                {
                    AQTasksAccess.Instance.AQPostMessage(DRCMsg.RACE_STATUS_CHANGED.ToString(),
                                                     (long)RacesStatus.Finished, finishLap,
                                                     item.CurrentPulseSeqId.Value, null, DrcCmd.CmdDebug,
                                                     MethodBase.GetCurrentMethod().Name, this);
                }
            }
        }

        /// <summary>
        /// Called when we need to update where each lane ranks on the heat.
        /// </summary>
        /// <param name="lap">The lap to rank.</param>
        /// <param name="fOverallOnly">if set to <c>true</c> only the overall ranking is computed.</param>
        public void ComputeRanking(int lap, bool fOverallOnly = false)
        {
            // Ranks are computed in two passes: first the overall order of all lanes, by whatever
            // lap each lane has reached, and then, unless fOverallOnly is set, the order on the
            // given lap. Ties are detected by comparing formatted net times, so two swimmers only
            // share a rank when their times print the same.
            int lol = 0;
            try
            {
                /*Update the overall race ranking first*/
                List<MvvmExtCstCompOneLane> sortedList = LaneResults.ToList();
                // The comparer is built with -1, meaning no specific lap. The list is sorted and
                // then reversed, so the comparer must order the best lane last for the first item
                // to get rank 1.
                sortedList.Sort(new SyreDor.Comparers.ComparerForLane(-1));
                sortedList.Reverse();
                lol = 10;
                //Overall ordering
                int myRank = 1;
                // exaequoIndex counts how many lanes in a row have had the same formatted time.
                // Subtracting it from myRank gives tied lanes the same rank, and the next lane
                // skips ahead. For example, with times 50.10, 50.10 and 50.30 the ranks are 1, 1
                // and 3.
                int exaequoIndex = 0;
                string exaequoTimeString = "";

                foreach (var item in sortedList)
                {
                    lol++;
                    // A StatusId of 0 is taken here as the normal competing state. Any other
                    // status, or a lane with no current lap, falls through to the else branch and
                    // gets rank 0.
                    if (item.StatusId.Value == 0 && item.CurrentMvvmLap != null)
                    {
                        if (item.CurrentMvvmLap.OfficialTimePulse != null)
                        {

                            string exaequoTimeStringLoc = item.CurrentMvvmLap.OfficialTimePulse.NetTime.Value.AQFormated();
                            // A lane with no official pulse leaves exaequoTimeString unchanged. It
                            // can therefore be compared against the previous lane's time, so a tie
                            // only holds between lanes that are next to each other and both have a
                            // pulse.
                            if (exaequoTimeStringLoc == exaequoTimeString)
                            {
                                exaequoIndex++;
                            }
                            else
                            {
                                exaequoIndex = 0;
                            }
                            exaequoTimeString = exaequoTimeStringLoc;
                        }

                        // A lane still on lap 0 has not swum yet and gets no rank, but it still
                        // takes a RankOrder line so that every lane has a display position.
                        if (item.CurrentLap.Value > 0)
                        {
                            item.Rank.Value = myRank - exaequoIndex;
                            // The lap-level rank is only written when the lane's current lap is
                            // the lap being ranked. This keeps ranks already set on earlier laps
                            // from being overwritten.
                            if (item.CurrentMvvmLap.Lap.Value == lap)
                            {
                                item.CurrentMvvmLap.Rank.Value = item.Rank.Value;
                            }
                        }
                        else
                        {
                            item.Rank.Value = 0;
                            if (item.CurrentMvvmLap.Lap.Value == lap)
                            {
                                item.CurrentMvvmLap.Rank.Value = 0;
                            }
                        }
                        // RankOrder always follows myRank without the tie correction, so it stays
                        // unique even when Rank values are equal. GetLanesInOrder sorts by it for
                        // this reason.
                        item.RankOrder.Value = myRank;

                        AQDebugAccess.Instance.DebugMessage(SyreDor.Class.DebugCategory.None, "ComputeRanking lane{0}, rank {1}, line {2}", item.Lane.Value, item.Rank.Value, item.RankOrder.Value);
                    }
                    else
                    {
                        item.Rank.Value = 0;
                        item.RankOrder.Value = myRank;
                        // This branch is also reached when CurrentMvvmLap is null, so it is
                        // checked first.
                        if (item.CurrentMvvmLap != null && item.CurrentMvvmLap.Lap.Value == lap)
                        {
                            item.CurrentMvvmLap.Rank.Value = item.Rank.Value;
                        }
                    }
                    myRank++;
                }

                // The second pass ranks lanes on the requested lap by their time on that lap.
                // Lanes that have not reached the lap are skipped.
                if (!fOverallOnly)
                {
                    //Resort lanes based on corresponding lap
                    List<MvvmExtCstCompOneLane> sortedLapList = LaneResults.ToList();
                    sortedLapList.Sort(new SyreDor.Comparers.ComparerForLane(lap));
                    sortedLapList.Reverse();

                    lol = 50;
                    //Rank lanes
                    myRank = 1;
                    exaequoIndex = 0;
                    exaequoTimeString = "";
                    foreach (var item in sortedLapList)
                    {
                        lol++;

                        // lap must be below Laps.Count() for the lap to exist. Laps is indexed
                        // from 0, and lap 0 is the start.
                        if (lap < item.Laps.Count())
                        {
                            var lapObj = item.GetLap(lap);
                            // On lap 0 the lap's SortId is the lane number, so the start list
                            // shows in lane order. No rank is assigned and myRank is not advanced.
                            if (lap == 0)
                            {
                                lapObj.SortId.Value = item.Lane.Value;
                            }
                            else
                            {
                                if (item.StatusId.Value == 0 && lapObj != null && lapObj.OfficialTimePulse != null)
                                {
                                    string exaequoTimeStringLoc = lapObj.OfficialTimePulse.NetTime.Value.AQFormated();
                                    if (exaequoTimeStringLoc == exaequoTimeString)
                                    {
                                        exaequoIndex++;
                                    }
                                    else
                                    {
                                        exaequoIndex = 0;
                                    }
                                    exaequoTimeString = exaequoTimeStringLoc;
                                    lapObj.Rank.Value = myRank - exaequoIndex;
                                    lapObj.SortId.Value = myRank;
                                    // ExAequo keeps how far into a tie group this lap sits, where
                                    // 0 means the first or only lane with that time.
                                    lapObj.ExAequo = exaequoIndex;
                                }
                                else
                                {
                                    lapObj.Rank.Value = 0;
                                    lapObj.SortId.Value = myRank;
                                }

                                // myRank advances for unranked laps too, so a lane with no pulse
                                // still takes a display slot after the timed lanes.
                                myRank++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, lol, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Determines the first lane status .
        /// </summary>
        /// <param name="laneObjPrm">The lane object from event reception.</param>
        public void DetermineFirstLaneStatus(MvvmExtCstCompOneLane laneObjPrm)
        {
            // The leader is the rank-1 lane on the highest lap. When there is none, the lane that
            // sent the event is used, and failing that the first lane. LaneResults must not be
            // empty, because Max would throw before any of this.
            int maxlap = LaneResults.Max(l => l.CurrentLap.Value);
            var leader = LaneResults.FirstOrDefault(l => l.CurrentLap.Value == maxlap && l.Rank.Value == 1);

            if (leader == null)
                leader = laneObjPrm;
            if (leader == null)
                leader = LaneResults.FirstOrDefault();


            var currentLapInfo = LapsInfo.GetLapInfo(leader.CurrentLap.Value);
            // The side of the leader's current lap is the side whose first-lane status is updated.
            var laneStatus = currentLapInfo.Side == HASide.Left ? LeftFirstLaneStatus : RightFirstLaneStatus;
            // WaitingStart is shown only before the start. A lap 0 found after the start counts as
            // a split wait.
            if (currentLapInfo.Lap == 0 && ExtHeatStatus.Value == RacesStatus.WaitingForStart)
            {
                laneStatus.Value = LaneStatus.WaitingStart;
            }
            else if (currentLapInfo.IsFinish)
            {
                laneStatus.Value = LaneStatus.Finished;
            }
            else
            {
                laneStatus.Value = LaneStatus.WaitingSplit;
            }

            // The status for the side the leader swims to next is updated as well. It is left as
            // it is when it is Undefined, and a Finished status is not moved back to WaitingSplit.
            var nextLapInfo = LapsInfo.GetNextLap(leader.CurrentLap.Value);

            if (nextLapInfo != null)
            {
                laneStatus = nextLapInfo.Side == HASide.Left ? LeftFirstLaneStatus : RightFirstLaneStatus;

                if (laneStatus.Value != LaneStatus.Unknown)
                {
                    if (nextLapInfo.IsFinish)
                    {
                        laneStatus.Value = LaneStatus.WaitingFinish;
                    }
                    else if (laneStatus.Value != LaneStatus.Finished)
                    {
                        laneStatus.Value = LaneStatus.WaitingSplit;
                    }
                }
            }
        }

        /// <summary>
        /// Determines the race status regarding lanes status
        /// </summary>
        public void DetermineRaceStatus()
        {
            // An official result is final, and lane changes never move it back to another status.
            if (ExtHeatStatus.Value == RacesStatus.Official)
                return;
            int maxlap = 0;
            // 99999 is a starting value larger than any lap count, so the first OK lane sets
            // minlap. When no lane is OK, minlap stays at 99999 and maxlap at 0, so the heat is
            // never reported as Finished.
            int minlap = 99999;
            int finish = LapsInfo.GetNbOfLaps(HASide.None);
            /*Get max lap and min lap*/
            foreach (var lane in LaneResults)
            {
                if (lane.StatusId.Value == (int)CompetitorStatus.OK)
                {
                    maxlap = Math.Max(maxlap, lane.CurrentLap.Value);
                    minlap = Math.Min(minlap, lane.CurrentLap.Value);
                }
            }
            // The heat counts as Finished only when every OK lane has reached the finish lap,
            // meaning the highest and lowest laps are both equal to it.
            if (maxlap == minlap && maxlap == finish)
            {
                ExtHeatStatus.Value = RacesStatus.Finished;
            }
            else if (maxlap > 0)
            {
                ExtHeatStatus.Value = RacesStatus.Unfinished;
            }
            else if (ExtHeatStatus.Value == RacesStatus.WaitingForStart)
            {
                CurrentLap.Value = 0;
            }
            else if (ExtHeatStatus.Value == RacesStatus.Started)
            {
                ExtHeatStatus.Value = RacesStatus.Unfinished;
            }
        }

        /// <summary>
        /// Updates the swimmers count.
        /// </summary>
        private void UpdateSwimmersCount()
        {
            int swimmerCount = 0;
            foreach (var item in LaneResults)
            {
                // A lane counts as a swimmer only when its first competitor has an id above 0.
                if (item.CompetitorId.Count > 0 && item.CompetitorId.ElementAt(0).CompetitorId.Value > 0)
                {
                    swimmerCount++;
                }
            }
            SwimmersCount.Value = swimmerCount;

            // Zero and one both use the singular label.
            if (swimmerCount > 1)
            {
                SwimmersCountString.Value = swimmerCount.ToString() + " " + TranslateProvider.GetTranslation("OneHeatSwimmersLabel_LB", "Swimmers");
            }
            else
            {
                SwimmersCountString.Value = swimmerCount.ToString() + " " + TranslateProvider.GetTranslation("OneHeatSwimmerLabel_LB", "Swimmer");
            }
        }
    }

} //namespace DradeZa.Drc.Data.QuantumAQ
